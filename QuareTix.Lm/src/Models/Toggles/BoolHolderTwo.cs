/*
 * Model holding one mutable enabled flag, set in the constructor and changeable later through
 * SetEnabled.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Toggles
{
    internal class BoolHolderTwo : ModelBase
    {
        private bool enabled;

        internal bool GetEnabled()
        {
            return enabled;
        }

        internal void SetEnabled(bool value)
        {
            enabled = value;
        }

        internal BoolHolderTwo(bool enabled)
        {
            SetEnabled(enabled);
        }
    }

}
