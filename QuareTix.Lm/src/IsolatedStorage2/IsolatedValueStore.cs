/*
 * Keeps named values in machine-scoped isolated storage under hashed file names. The store is
 * chosen again on each call: per assembly when its strong-name signature verifies, otherwise per
 * domain. The file name mixes the value name with the host executable's major and minor file
 * version, so values written under one version are not found after that version changes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using QuareTix.Lm;
using QuareTix.Lm.Helpers;
using StringResources;
using Storage;

namespace IsolatedStorage2 {
    internal class IsolatedValueStore : IStorage {
        /// <summary>
        /// Asks the runtime for its strong-name interface, using two GUIDs from the string table as
        /// the class and interface ids. Verification is forced for this assembly's file, and only a
        /// zero (S_OK) return counts as verified.
        /// </summary>
        internal static bool VerifyStrongName() {
            IClrStrongName appAuthority = (IClrStrongName)System.Runtime.InteropServices.RuntimeEnvironment.GetRuntimeInterfaceAsObject(
                        new Guid(StringTable.wkZluvAhJL(-55623419 << 1 ^ -111244794)),
                        new Guid(StringTable.wkZluvAhJL(~682163204 ^ -682161245)));
            bool verified;
            var file = System.Reflection.Assembly.GetAssembly(typeof(IsolatedValueStore)).Location;
            return appAuthority.StrongNameSignatureVerificationEx(file, true, out verified) == 0;
        }

        private static IsolatedStorageFile GetStoreForFx() => VerifyStrongName() ? IsolatedStorageFile.GetMachineStoreForAssembly() : IsolatedStorageFile.GetMachineStoreForDomain();

        public string BuildFileName(string name) {
            var a = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
            // Major and minor are appended with no separator, so the text "key" with version 2.5
            // is hashed as "key25".
            var fileName = Helper.ComputeMd5Base64(name + a.FileMajorPart + a.FileMinorPart);
            // Base64 output can contain '/', which is not allowed in file names, so every invalid
            // character is replaced with '-'.
            foreach (var c in Path.GetInvalidFileNameChars()) {
                fileName = fileName.Replace(c, '-');
            }

            return fileName;
        }

        public string ReadValue(string name) {
            try {
                using (var store = GetStoreForFx()) {
                    // OpenOrCreate makes an empty file when none exists. ReadLine then returns
                    // null, and afterwards Exists reports true for that name.
                    using (var stream = new IsolatedStorageFileStream(BuildFileName(name), FileMode.OpenOrCreate, store)) {
                        using (var reader = new StreamReader(stream)) {
                            return reader.ReadLine();
                        }
                    }
                }
            } catch (Exception) {
                // Any failure, including a store that cannot be opened, reads as null.
                return null;
            }
        }

        /// <summary>
        /// Deletes the stored file and does nothing if it is absent.
        /// </summary>
        public void WriteValue(string name) {
            using (var store = GetStoreForFx()) {
                var filename = BuildFileName(name);
                if (store.FileExists(filename)) {
                    store.DeleteFile(filename);
                }
            }
        }

        public void WritePair(string name, string value) {
            try {
                using (var store = GetStoreForFx()) {
                    // OpenOrCreate does not truncate, so if the old content was longer, its tail
                    // stays after the new line. ReadValue returns only the first line.
                    using (var stream = new IsolatedStorageFileStream(BuildFileName(name), FileMode.OpenOrCreate, store)) {
                        using (var writer = new StreamWriter(stream)) {
                            writer.WriteLine(value);
                        }
                    }
                }
            } catch (Exception) {
            }
        }

        public bool Exists(string name) {
            var filename = BuildFileName(name);
            using (var store = GetStoreForFx()) {
                return store.FileExists(filename);
            }
        }
    }
}
