/*
 * Stores one string secret per program as a value under a current-user registry key. The value
 * name is built from the program name plus two constants. Every method swallows failures instead
 * of throwing.
 */
using System;
using Microsoft.Win32;

namespace QuareTix.Lm
{
    class RegistrySecretStore: ISecretStore
    {
        /// <summary>
        /// Registry key path under the current-user hive, shared by all four methods.
        /// </summary>
        string CreateSubKey = Cp.Tw;

        public string ReadSecret(string programm)
        {
            try
            {
                RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CreateSubKey, false);
                // A missing key leaves subkey null, so this call throws and the catch returns
                // null; a missing value makes GetValue return null directly.
                String str = (String)subkey.GetValue(programm + Cp.Te + Cp.TsolVersion);
                return str;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void DeleteSecret(string programm)
        {
            try
            {
                RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CreateSubKey, true);
                subkey.DeleteValue(programm + Cp.Te + Cp.TsolVersion);
            }
            catch (Exception)
            {
            }
        }

        public void WriteSecret(string programm, string content)
        {
            try
            {
                DeleteSecret(programm);
                // Creates the key when it is absent so that the writable open below can find it.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(CreateSubKey);
                RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(CreateSubKey, true);
                subkey.SetValue(programm + Cp.Te + Cp.TsolVersion, content);
            }
            catch (Exception)
            {
            }
        }

        public bool FileExists(string programm)
        {
            return ReadSecret(programm) != null;
        }

    }
}
