/*
 * Fires each subscriber of a delegate separately, so one that throws does not stop the rest.
 * Exceptions are discarded, and a null delegate does nothing.
 */
using System;

namespace QuareTix.MeteoSyn
{
    public static class EventsHelper
    {
        public static void Fire(Delegate del, params object[] args)
        {
            if (del == null) return;

            var dels = del.GetInvocationList();
            foreach (var d in dels)
            {
                try
                {
                    d.DynamicInvoke(args);
                }
                catch (Exception)
                {
                    // ignored
                }
            }
        }
    }
}
