/*
 * Keeps string name/value pairs as values under one per-user registry key. The constructor creates
 * the key if it is absent, disposes that handle, and reopens it writable; that one held key then
 * serves every read, write and existence check.
 */
using Microsoft.Win32;
using System;
using StringResources;
using Storage;

namespace RegistryStorage {
    internal class RegistryValueStore : IStorage {
        private string _applicationKeyRootName;
        private RegistryKey _parent;

        public RegistryValueStore() {
            _applicationKeyRootName = StringTable.wkZluvAhJL(-1380520414 << 1 ^ 1533926280);
            Registry.CurrentUser.CreateSubKey(_applicationKeyRootName)?.Dispose();
            _parent = Registry.CurrentUser.OpenSubKey(_applicationKeyRootName, true);
        }

        /// <summary>
        /// Gives null if the value is missing, is not a string, or cannot be read.
        /// </summary>
        public string ReadValue(string name) {
            try {
                return (string)_parent.GetValue(name);
            } catch (Exception) {
                return null;
            }
        }

        /// <summary>
        /// Deletes the named value, and any failure, such as a missing name, is swallowed.
        /// </summary>
        public void WriteValue(string name) {
            try {
                _parent.DeleteValue(name);
            } catch (Exception) {
            }
        }

        public void WritePair(string name, string value) => _parent.SetValue(name, value);

        /// <summary>
        /// True for a value of any type, not only strings.
        /// </summary>
        public bool Exists(string name) => _parent.GetValue(name) != null;
    }
}
