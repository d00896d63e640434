/*
 * Empty ModelBase subclass, distinguishable only by its type.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Stubs
{
    internal class EmptyModelTwo : ModelBase
    {
    }
}
