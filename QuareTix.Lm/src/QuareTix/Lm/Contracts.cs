using System;
using System.Runtime.InteropServices;

namespace QuareTix.Lm
{
    /// <summary>
    /// Marker of the events sent through the <see cref="EventAggregator"/>
    /// </summary>
    internal interface IApplicationEvent
    {
    }

    /// <summary>
    /// clock and file times, so the checks can be tried at other dates
    /// </summary>
    internal interface ITimeService
    {
        DateTime GetTime();
        DateTime GetLastWriteTime(string fileName);
    }

    /// <summary>
    /// a licence provider: reads the licence and gives it back
    /// </summary>
    internal interface ICp
    {
        LicenseValues Validate();
        bool UnRegister(bool all);
    }

    /// <summary>
    /// the registered licence (licence file)
    /// </summary>
    internal interface IFullVersion : ICp
    {
    }

    /// <summary>
    /// the trial (trial record)
    /// </summary>
    internal interface ITestVersion : ICp
    {
    }

    internal static class Cp
    {
        /// <summary>IID of ICLRStrongName</summary>
        internal const string Tb = "9FD93CCF-3280-4391-B3A9-96E1CDE77C8D";
    }

    /// <summary>
    /// ICLRStrongName of the .NET Framework; only the called member, after the slots before it
    /// </summary>
    [ComImport, Guid(Cp.Tb), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IClrStrongName
    {
        void _VtblGap1_20();

        [PreserveSig]
        int StrongNameSignatureVerificationEx([MarshalAs(UnmanagedType.LPWStr)] string wszFilePath,
            [MarshalAs(UnmanagedType.I1)] bool fForceVerification,
            [MarshalAs(UnmanagedType.I1)] out bool pfWasVerified);
    }

    internal class TimeService : ITimeService
    {
        public DateTime GetTime()
        {
            return DateTime.Now;
        }

        public DateTime GetLastWriteTime(string fileName)
        {
            return System.IO.File.GetLastWriteTime(fileName);
        }
    }
}
