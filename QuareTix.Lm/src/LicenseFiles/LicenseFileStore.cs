/*
 * Keeps the license text in the file named by the configuration and reports each operation as a
 * result instead of throwing. Reading returns the whole file, or an empty string on failure.
 * Writing creates the license folder, then grants the Everyone group full control on the folder
 * and the file. Deleting removes the file.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using QuareTix.Lm;
using Serials;

namespace LicenseFiles {
    internal class LicenseFileStore : ISerialValidator {
        /// <summary>
        /// Supplies both the folder and the file path, and is read again on every call.
        /// </summary>
        private readonly CpConfiguration _c;

        public LicenseFileStore(CpConfiguration c) {
            _c = c;
        }

        public string GetSerial() {
            try {
                return File.ReadAllText(_c.LicenseFile);
            } catch (Exception) {
                return string.Empty;
            }
        }

        /// <summary>
        /// Any failure to read or change permissions is swallowed, so it never makes the caller
        /// fail.
        /// </summary>
        private void AssignAllAccess(string c) {
            try {
                var directoryInfo = new DirectoryInfo(c);
                var r = directoryInfo.GetAccessControl();
                // ObjectInherit and ContainerInherit with NoPropagateInherit pass the rule on to
                // the folder's direct children only.
                r.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
                directoryInfo.SetAccessControl(r);
            } catch (Exception) {
            }
        }

        /// <summary>
        /// Writes the given content to the license file rather than checking it. It returns false
        /// only if creating the folder or writing the file throws.
        /// </summary>
        public bool IsSerialValid(string content) {
            try {
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(_c.LicenseFolder);
                AssignAllAccess(_c.LicenseFolder);
                File.WriteAllText(_c.LicenseFile, content);
                AssignAllAccess(_c.LicenseFile);
                return true;
            } catch (Exception) {
                return false;
            }
        }

        /// <summary>
        /// Also returns true when the file is already gone, because File.Delete does not throw for
        /// a missing file in an existing folder.
        /// </summary>
        public bool IsOnline() {
            try {
                File.Delete(_c.LicenseFile);
                return true;
            } catch (Exception) {
                return false;
            }
        }
    }
}
