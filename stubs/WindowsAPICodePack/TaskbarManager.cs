// Stand-in for Microsoft.WindowsAPICodePack.Taskbar (Windows API Code Pack): there is no Windows
// taskbar here, so IsPlatformSupported is false and the progress calls do nothing.
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public class TaskbarManager
    {
        private static readonly TaskbarManager instance = new TaskbarManager();

        public static bool IsPlatformSupported => false;

        public static TaskbarManager Instance => instance;

        public void SetProgressValue(int currentValue, int maximumValue, IntPtr windowHandle)
        {
        }

    }
}
