/*
 * Empty ModelBase subclass with no members beyond its type.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Fallbacks
{
    internal class EmptyModelThree : ModelBase
    {
    }
}
