/*
 * Declares kernel32 imports for loading a native DLL at run time, finding an exported function by
 * name, and unloading it.
 */
using System;
using System.Runtime.InteropServices;

namespace QuareTix.Common.Helper
{
  public static class NativeMethods
  {
    [DllImport("kernel32.dll")]
    public static extern IntPtr LoadLibrary(string dllToLoad);

    [DllImport("kernel32.dll")]
    public static extern IntPtr GetProcAddress(
      IntPtr hModule,
      string procedureName);

    [DllImport("kernel32.dll")]
    public static extern bool FreeLibrary(IntPtr hModule);
  }
}
