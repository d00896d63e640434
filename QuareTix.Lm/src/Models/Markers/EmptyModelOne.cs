/*
 * Empty ModelBase subclass that has no fields or methods.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Markers
{
    internal class EmptyModelOne : ModelBase
    {
    }
}
