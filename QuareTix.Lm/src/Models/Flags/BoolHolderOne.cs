/*
 * Model wrapping a single mutable boolean flag, set by the constructor and changeable later
 * through SetFlag.
 */
using System;
using NwbqDLYCsRhOH9WR9Xh;

namespace Models.Flags
{
    internal class BoolHolderOne : ModelBase
    {
        private bool flag;

        internal bool GetFlag()
        {
            return flag;
        }

        internal void SetFlag(bool value)
        {
            flag = value;
        }

        internal BoolHolderOne(bool flag)
        {
            SetFlag(flag);
        }
    }

}
