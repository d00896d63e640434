/*
 * Keeps one line of secret text per program in a machine-wide isolated storage file. The file name
 * is a hash of the program name and the running executable's version. The store is scoped to the
 * assembly when this assembly's strong-name signature verifies, and to the domain otherwise. Each
 * method opens the store, derives the same file name and disposes everything before returning.
 * Reading and writing swallow exceptions, while deleting and the existence check let them
 * propagate.
 */
using QuareTix.Lm.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace QuareTix.Lm
{
    class SecretStore:ISecretStore
    {
        /// <summary>
        /// Asks the runtime's strong-name interface to verify this assembly's file with forced
        /// verification, and reports true only for a zero result.
        /// </summary>
        internal static bool HasStrongName()
        {
            try
            {
                IClrStrongName iClrSn = (IClrStrongName)RuntimeEnvironment.GetRuntimeInterfaceAsObject(new Guid("B79B0ACD-F5CD-409b-B5A5-A16244610B92"), new Guid(Cp.Tb));
                bool strongNameUsed;
                string fileName = Assembly.GetAssembly(typeof(SecretStore)).Location;
                int result = iClrSn.StrongNameSignatureVerificationEx(fileName, true, out strongNameUsed);
                return result == 0;
            }
            catch (NotSupportedException)
            {
                // Mono has no CLR strong-name interface: the store of a program without strong name
                return false;
            }
        }

        /// <summary>
        /// Gets the IsolatedStorage in a way dependent if we have a strong name or not
        /// </summary>
        /// <returns>The IsolatedStorageFile object</returns>
        private static IsolatedStorageFile GetIsolatedStorage()
        {
            // Uses assembly scope when the assembly is signed and domain scope otherwise, so a
            // change in signing status points every method at a different store.
            if (HasStrongName())
            {
                return IsolatedStorageFile.GetMachineStoreForAssembly();
            }
            else
            {
                return IsolatedStorageFile.GetMachineStoreForDomain();
            }
        }

        /// <summary>
        /// Hashes the program name joined directly with the executable's major, minor and build
        /// numbers, leaving out the revision. For example, program "A" at version 1.2.3 hashes
        /// "A123".
        /// </summary>
        public string GetVersionString(string programm)
        {
            FileVersionInfo ver = Process.GetCurrentProcess().MainModule.FileVersionInfo;
            var hashcodeStr = Helper.ComputeHashCode(programm + ver.FileMajorPart.ToString() + ver.FileMinorPart.ToString() + ver.FileBuildPart.ToString());
            // Replaces characters a file name cannot hold with hyphens, since the hash text may
            // contain them.
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                hashcodeStr = hashcodeStr.Replace(c, '-');
            }
            return hashcodeStr;
        }

        /// <summary>
        /// Reads the stored passworddata and returns them to the callee
        /// </summary>
        public string ReadSecret(string programm)
        {
            try
            {
                using (IsolatedStorageFile isoStore = GetIsolatedStorage())
                {
                    string fileName = GetVersionString(programm);
                    // OpenOrCreate means reading a missing secret creates an empty file, so
                    // ReadLine returns null and a later FileExists call reports true.
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(fileName, System.IO.FileMode.OpenOrCreate, isoStore))
                    {
                        using (StreamReader reader = new StreamReader(isoStream))
                        {
                            string str = reader.ReadLine();
                            return str;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any failure, including failure to open the store, reads as no secret.
                return null;
            }
        }

        /// <summary>
        /// Deletes the stored data
        /// </summary>
        public void DeleteSecret(string programm)
        {
            // Unlike reading and writing, failures here propagate to the caller.
            using (IsolatedStorageFile isoStore = GetIsolatedStorage())
            {
                string fileName = GetVersionString(programm);
                if (isoStore.FileExists(fileName))
                {
                    isoStore.DeleteFile(fileName);
                }
            }
        }

        /// <summary>
        /// Stores the given password data
        /// </summary>
        /// <param name="content">The password data to store</param>
        public void WriteSecret(string programm, string content)
        {
            try
            {
                using (IsolatedStorageFile isoStore = GetIsolatedStorage())
                {
                    string fileName = GetVersionString(programm);
                    // The existing file is not truncated. WriteLine ends the content with a
                    // newline and ReadSecret reads only the first line, so bytes left over from a
                    // longer earlier write sit after that line.
                    using (IsolatedStorageFileStream isoStream = new IsolatedStorageFileStream(fileName, FileMode.OpenOrCreate, isoStore))
                    {
                        using (StreamWriter writer = new StreamWriter(isoStream))
                        {
                            writer.WriteLine(content);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public bool FileExists(string programm)
        {
            string filename = GetVersionString(programm);
            using (IsolatedStorageFile isoStore = GetIsolatedStorage())
            {
                return isoStore.FileExists(filename);
            }
        }
    }
}
