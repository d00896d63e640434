/*
 * Empty ModelBase subclass defining no members of its own.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Shells
{
    internal class EmptyModelFour : ModelBase
    {
    }
}
