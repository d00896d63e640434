/*
 * Keeps named values as one-line text files in the folder of the running assembly. Each name maps
 * to one file path. Reads and writes swallow every exception, so a missing or unreadable file
 * reads as null.
 */
using System;
using System.IO;
using System.Reflection;
using StringResources;
using Storage;

namespace FileSystemStorage {
    internal class FileValueStore : IStorage {
        /// <summary>
        /// The path is the assembly's folder joined with a string-table prefix, the name and a
        /// string-table suffix.
        /// </summary>
        private string GetFilePath(string name) {
            var u = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            return Path.Combine(u, StringTable.wkZluvAhJL(-362436285 ^ -362438169) + name + StringTable.wkZluvAhJL(unchecked(-1452341188 - -925860106) ^ -526482950));
        }

        public string ReadValue(string name) {
            try {
                using (var fs = new FileStream(GetFilePath(name), FileMode.Open, FileAccess.Read)) {
                    using (var sr = new StreamReader(fs)) {
                        return sr.ReadLine();
                    }
                }
            } catch (Exception) {
            }

            // Reached only when opening or reading throws, for example when the file does not
            // exist.
            return null;
        }

        /// <summary>
        /// Deletes the file for the name instead of writing to it, and does nothing if it is
        /// absent.
        /// </summary>
        public void WriteValue(string name) {
            var fileFilePath = GetFilePath(name);
            if (File.Exists(fileFilePath)) {
                File.Delete(fileFilePath);
            }
        }

        public void WritePair(string name, string value) {
            try {
                // FileMode.Create truncates an existing file, so the new value fully replaces the
                // old one.
                using (var fs = new FileStream(GetFilePath(name), FileMode.Create)) {
                    using (var sw = new StreamWriter(fs)) {
                        sw.WriteLine(value);
                    }
                }
            } catch (Exception) {
            }
        }

        public bool Exists(string name) => File.Exists(GetFilePath(name));
    }
}
