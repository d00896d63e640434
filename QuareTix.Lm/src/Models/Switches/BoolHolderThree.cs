/*
 * Model holding one mutable active flag, set in the constructor and changeable later through
 * SetActive.
 */
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Switches
{
    internal class BoolHolderThree : ModelBase
    {
        private bool active;

        internal bool GetActive()
        {
            return active;
        }

        internal void SetActive(bool value)
        {
            active = value;
        }

        internal BoolHolderThree(bool active)
        {
            SetActive(active);
        }
    }

}
