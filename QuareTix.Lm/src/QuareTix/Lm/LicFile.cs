/*
 * Reads, writes and deletes the license file whose path comes from CpConfiguration. Every public
 * method catches its own exceptions, so callers see only an empty string or false and never the
 * error itself. Write creates the license folder, grants the Everyone group full control on the
 * folder and on the file, and writes the text. Failing to set permissions does not make Write
 * fail.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class LicFile : ILicFile
    {
        private readonly CpConfiguration _configuration;

        public LicFile(CpConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// A missing or unreadable file gives the same empty string as an empty file, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public  string Read()
        {
            try
            {
                return File.ReadAllText(_configuration.LicenseFile);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
 
        /// <summary>
        /// Any error, including an ACL change that is refused, is swallowed so that Write still
        /// goes on.
        /// </summary>
        private void SetForAll(string filePath)
        {
            try
            {
                var directoryInfo = new DirectoryInfo(filePath);
                var directorySecurity = directoryInfo.GetAccessControl();
                var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null); // add all to update
                // The rule lets Everyone create and replace entries; NoPropagateInherit limits the
                // inherited rule to direct children of the folder.
                directorySecurity.AddAccessRule(
                    new FileSystemAccessRule(
                        everyone, FileSystemRights.FullControl,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                directoryInfo.SetAccessControl(directorySecurity);

            }
            catch (Exception)
            {
            }
        }

        public  bool Write(string content)
        {
            try
            {
                // The folder must exist and have its permissions set before the file is written,
                // so the new file inherits the folder rule.
                Directory.CreateDirectory(_configuration.LicenseFolder);
                SetForAll(_configuration.LicenseFolder);
                File.WriteAllText(_configuration.LicenseFile, content);
                SetForAll(_configuration.LicenseFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public  bool Delete()
        {
            try
            {
                // File.Delete does not throw when the file is missing, so that case also returns
                // true; only errors such as denied access return false.
                File.Delete(_configuration.LicenseFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
