/*
 * Extension that runs an action against a control on the thread that created it. When called from
 * another thread it marshals through Invoke, which blocks the caller until the action has
 * finished. On the owning thread it runs the action directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace QuareTix.MeteoSyn
{
    public static class ControlHelpers
    {
        /// <summary>
        /// A control can only be accessed from the thread it was created on.
        /// Marshalling is a mechanism for calling a method on the thread the control was created on regardless of which thread invoked the call.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="control"></param>
        /// <param name="action"></param>
        public static void InvokeOnUiThread<T>(this T control, Action<T> action) where T : ISynchronizeInvoke
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new Action(() => action(control)), null);
            }
            else
            {
                action(control);
            }
        }
    }
}
