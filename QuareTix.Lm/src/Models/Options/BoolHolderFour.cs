/*
 * Model holding one mutable visible flag, given at construction and changeable through SetVisible.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Options
{
    internal class BoolHolderFour : ModelBase
    {
        private bool visible;

        internal bool GetVisible()
        {
            return visible;
        }

        internal void SetVisible(bool value)
        {
            visible = value;
        }

        internal BoolHolderFour(bool visible)
        {
            SetVisible(visible);
        }
    }

}
