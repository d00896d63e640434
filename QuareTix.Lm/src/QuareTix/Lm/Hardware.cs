/*
 * Collects machine identifiers as strings. These are the serial of the volume that holds the
 * Windows system directory, the first processor's ProcessorId from WMI, the MachineGuid registry
 * value and the baseboard serial from WMI. Each public method asks its own source and no state is
 * shared, so they can be called in any order. Errors are handled differently: MotherBoardId
 * catches exceptions and returns what it has, while CpuId and MachineGuid let them reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class Hardware : IHardware
    {
        #region Constructors and Destructors


        /// <summary>
        /// Win32 call that reports the volume name, serial number, maximum component length, flags
        /// and file system name for a root path; only the serial number is used here.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        private static extern bool GetVolumeInformation(
            string RootPathName,
            StringBuilder VolumeNameBuffer,
            uint VolumeNameSize,
            out uint VolumeSerialNumber,
            out uint MaximumComponentLength,
            out uint FileSystemFlags,
            StringBuilder FileSystemNameBuffer,
            uint FileSystemNameSize);

        private uint GetVolumeSerial()
        {
            var str = Environment.SystemDirectory;
            // Takes the root of the system directory's path, so the serial comes from the volume
            // Windows runs from.
            var driveLetter = Path.GetPathRoot(Environment.SystemDirectory);
            return GetVolumeSerial(driveLetter);
        }

        private uint GetVolumeSerial(string strDriveLetter)
        {
            uint serNum;
            uint maxCompLen;
            uint sysFlags;
            var volumename = new StringBuilder(256);
            var sysname = new StringBuilder(256);
            // Both text buffers hold 256 characters and are passed with a size one below capacity;
            // their contents are discarded and only serNum is returned.
            GetVolumeInformation(
                strDriveLetter,
                volumename,
                (uint)volumename.Capacity - 1,
                out serNum,
                out maxCompLen,
                out sysFlags,
                sysname,
                (uint)sysname.Capacity - 1);
            return serNum;
        }


        #endregion Constructors and Destructors

        #region Methods

        /// <summary>
        /// Formats the serial as a decimal string, then may drop one leading character in each of
        /// the two steps below.
        /// </summary>
        public string HarddiskId()
        {
            var volumeSerial = GetVolumeSerial();
            var strVolSerial = volumeSerial.ToString("D");
            if (strVolSerial.StartsWith("-"))
            {
                // for some legacy reason I only get valid ids on Windows when I reject all negative numbers
                var regex = new Regex(Regex.Escape("-"));
                strVolSerial = regex.Replace(strVolSerial, "", 1); // Do not remove 1, replaces only first occurence 
            }

            // Only the first character is removed, and only when it is a 3: 3558229128 becomes
            // 558229128, while 1234 is left as it is.
            if (strVolSerial.StartsWith("3"))
            {
                // Windows 8 gives me something like 3 558 229 128
                var regex = new Regex(Regex.Escape("3"));
                strVolSerial = regex.Replace(strVolSerial, "", 1);
            }

            return strVolSerial;
        }

        /// <summary>
        /// Takes the ProcessorId of the first Win32_Processor instance and stops. With no instances
        /// it returns an empty string, and WMI exceptions are not caught here.
        /// </summary>
        public string CpuId() // Reads in Cpu Id from Win32
        {
            // Pressumes only 1 result.
            const string clsId = "Win32_Processor";
            var retVal = string.Empty;
            var mc = new ManagementClass(clsId);
            var moc = mc.GetInstances();
            foreach (var t in moc)
            {
                var mo = (ManagementObject)t;
                retVal = mo.Properties["ProcessorId"].Value.ToString();
                break;
            }

            return retVal;
        }

        public string MachineGuid()
        {
            // The 64-bit registry view is opened explicitly so a 32-bit process reads the same key
            // as a 64-bit one. A missing key or value throws, so callers must handle
            // KeyNotFoundException or IndexOutOfRangeException.
            using (var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                using (var softwareMicrosoft = rk.OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                {
                    if (softwareMicrosoft == null) throw new KeyNotFoundException(string.Format("Registry key {0} not found", @"SOFTWARE\Microsoft\Cryptography"));
                    var machineGuid = softwareMicrosoft.GetValue("MachineGuid");

                    if (machineGuid == null) throw new IndexOutOfRangeException(string.Format("Registry key MachineGuid in {0} not found", @"SOFTWARE\Microsoft\Cryptography"));
                    return machineGuid.ToString();
                }
            }
        }

        public string MotherBoardId()
        {
            // Pressuming only 1 result, result is being overwritten
            var result = "";
            try
            {
                var searcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                var data = searcher.Get();
                // With no rows the empty string is returned; with several rows the last serial
                // read is kept.
                foreach (var managementBaseObject in data)
                {
                    var mo = (ManagementObject)managementBaseObject;
                    result = mo["SerialNumber"].ToString();
                }
                return result;
            }
            catch (Exception)
            {
                // Any failure returns the serial read before it, or the empty string if none was
                // read.
                return result;
            }
        }

        #endregion Methods
    }
}
