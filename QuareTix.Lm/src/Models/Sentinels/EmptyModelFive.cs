/*
 * Empty ModelBase subclass with nothing but its type.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Sentinels
{
    internal class EmptyModelFive : ModelBase
    {
    }
}
