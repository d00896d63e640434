/*
 * Names the current thread only if it has no name yet, leaving any existing name unchanged.
 */
using System.Threading;

namespace QuareTix.MeteoSyn
{
    public class ThreadHelper
    {
        public static void SetThreadName(string name)
        {
            if (Thread.CurrentThread.Name == null)
            {

                Thread.CurrentThread.Name = name;
            }
        }

    }
}
