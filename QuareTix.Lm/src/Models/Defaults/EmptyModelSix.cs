/*
 * Empty ModelBase subclass that carries nothing but its own type.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Defaults
{
    internal class EmptyModelSix : ModelBase
    {
    }
}
