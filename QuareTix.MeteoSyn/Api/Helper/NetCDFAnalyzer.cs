using Dapper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Process = System.Diagnostics.Process;

namespace QuareTix.MeteoSyn.Api.Helper
{
    /// <summary>
    /// Diagnoses why a climate data file cannot be used. Each check returns an empty string when
    /// nothing is wrong and a readable message otherwise.
    /// </summary>
    internal class NetCDFAnalyzer
    {
        public string CheckAccessRightsForFile(string datafile)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(datafile)) return "Path is null/empty.";
                if (!System.IO.File.Exists(datafile)) return $"File does not exist: {datafile}";

                // Quick open (read) to catch immediate lock/ACL issues in normal user context
                using (var fs = new System.IO.FileStream(datafile, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    if (fs.Length == 0)
                        return $"File is empty: {datafile}";
                }

                var report = AccessDiagnostics.AccessDiagnostic(datafile);
                if (report.Status != AccessStatus.Ok)
                {
                    // print/log the verdict when a problem exists
                    return report.ToLogString();
                }

                // An empty string means no problem was found; callers test for emptiness rather
                // than null.
                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }


        /// <summary>
        /// Performs a basic sanity check that a NetCDF file is not obviously corrupted.
        /// NetCDF-Headers are reachable through basic API calls.
        ///
        /// NetCDF File will be opened in readonly mode.
        /// </summary>
        /// <param name="pathToNetCDFFile">full path to netcdf file</param>
        /// <returns>empty string if file opens up, otherwise an error message containing detailed information for manual file repair</returns>
        public string CheckForNetCdfFileHealth(string pathToNetCDFFile)
        {
            var messages = new List<string>();

            // 1) File size
            var fi = new System.IO.FileInfo(pathToNetCDFFile);
            if (!fi.Exists)
                return $"File does not exist: {pathToNetCDFFile}";
            // 8 bytes is the length of the HDF5 signature, the longer of the two headers checked
            // below.
            if (fi.Length < 8)
                messages.Add($"File too small to be NetCDF/HDF5: {fi.Length} bytes.");

            // 2) Magic bytes
            byte[] head = ReadHeader(pathToNetCDFFile, 16);
            var kind = DetectNetCdfFormat(head);
            if (kind == NetCdfFormat.Unknown)
                messages.Add("No valid NetCDF (CDF1/2/5) or HDF5 magic header detected.");

            // (Optional) 3) Compute a small checksum to detect torn/denied reads (and include error path)
            if (messages.Count > 0)
            {
                try
                {
                    var sha = TryComputeSha256(pathToNetCDFFile);
                    if (!string.IsNullOrEmpty(sha))
                        messages.Add("SHA-256: " + sha);
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is System.IO.IOException)
                {
                    messages.Add($"Checksum read failed for {pathToNetCDFFile}: {ex.Message}");
                }
            }

            return string.Join(Environment.NewLine, messages);
        }

        public string GetHashOfFileAndWriteToConsole(string file, bool writeToConsole = true)
        {
            try
            {
                var sha = TryComputeSha256(file);
                if (writeToConsole)
                    Console.WriteLine($"[File : {file}] [Hash : {sha}]");
                return sha;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        private enum NetCdfFormat { Unknown, CDF1, CDF2, CDF5, HDF5_NetCDF4 }

        private NetCdfFormat DetectNetCdfFormat(byte[] head)
        {
            // Byte 3 of a classic file is its version: 1, 2 or 5 map to CDF1, CDF2 and CDF5; any
            // other value is Unknown.
            if (head == null || head.Length < 4) return NetCdfFormat.Unknown;
            // CDF classic: 'C','D','F' + version byte
            if (head[0] == (byte)'C' && head[1] == (byte)'D' && head[2] == (byte)'F')
                return head[3] == 1 ? NetCdfFormat.CDF1 :
                       head[3] == 2 ? NetCdfFormat.CDF2 :
                       head[3] == 5 ? NetCdfFormat.CDF5 : NetCdfFormat.Unknown;

            // HDF5 signature: 89 48 44 46 0D 0A 1A 0A ("‰HDF\r\n\x1A\x0A")
            if (head.Length >= 8 &&
                head[0] == 0x89 && head[1] == 0x48 && head[2] == 0x44 && head[3] == 0x46 &&
                head[4] == 0x0D && head[5] == 0x0A && head[6] == 0x1A && head[7] == 0x0A)
                return NetCdfFormat.HDF5_NetCDF4;

            return NetCdfFormat.Unknown;
        }

        private byte[] ReadHeader(string path, int count)
        {
            try
            {
                using (var fs = new System.IO.FileStream(path,
                    System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read))
                {
                    // A shorter file yields a shorter array, and DetectNetCdfFormat then returns
                    // Unknown rather than failing.
                    int toRead = (int)Math.Min(count, fs.Length);
                    var buf = new byte[toRead];
                    fs.Read(buf, 0, toRead);
                    return buf;
                }
            }
            catch
            {
                return Array.Empty<byte>();
            }
        }

        private string TryComputeSha256(string path)
        {
            // Delays double from 100 ms up to a 1000 ms cap (100, 200, 400, 800, 1000...) until 5
            // seconds have passed, then null is returned.
            const int maxRetryMs = 5000;          // total retry window
            int retryDelayMs = 100;               // start small, backoff
            var endBy = DateTime.UtcNow + TimeSpan.FromMilliseconds(maxRetryMs);

            while (true)
            {
                try
                {
                    using (var fs = new System.IO.FileStream(
                               path,
                               System.IO.FileMode.Open,
                               System.IO.FileAccess.Read,
                               System.IO.FileShare.Read | System.IO.FileShare.Write | System.IO.FileShare.Delete))
                    using (var sha = System.Security.Cryptography.SHA256.Create())
                    {
                        var hash = sha.ComputeHash(fs);
                        var sb = new StringBuilder(hash.Length * 2);
                        foreach (var b in hash) sb.Append(b.ToString("x2"));
                        return sb.ToString();
                    }
                }
                catch (System.IO.IOException ioex) when ((ioex.HResult & 0xFFFF) == 32 /* sharing violation */)
                {
                    if (DateTime.UtcNow >= endBy) return null;
                    System.Threading.Thread.Sleep(retryDelayMs);
                    retryDelayMs = Math.Min(retryDelayMs * 2, 1000);
                }
            }

        }

        /// <summary>
        /// Looks for DLL <paramref name="dllNameOrPath"/> among loaded native modules of the current process.
        /// Returns an error string if it’s loaded from multiple locations; otherwise empty string.
        /// Populates <paramref name="loadedFrom"/> with the unique absolute paths found.
        /// </summary>
        public string CheckDuplicateNativeDll(string dllNameOrPath, out List<string> loadedFrom)
        {
            loadedFrom = new List<string>();
            if (string.IsNullOrWhiteSpace(dllNameOrPath))
                return "DLL name/path is null or empty.";

            // Normalize to a file name we can look for.
            // If caller passed a full path, we’ll compare by file name instead.
            var target = dllNameOrPath;
            try
            {
                // A full path is cut down to its file name, so copies from any folder count as
                // matches.
                var nameOnly = System.IO.Path.GetFileName(dllNameOrPath);
                if (!string.IsNullOrEmpty(nameOnly))
                    target = nameOnly;
                // Ensure .dll extension if not present
                if (System.IO.Path.GetExtension(target).Length == 0)
                    target += ".dll";
            }
            catch { /* ignore */ }

            try
            {
                foreach (ProcessModule m in System.Diagnostics.Process.GetCurrentProcess().Modules)
                {
                    if (string.Equals(System.IO.Path.GetFileName(m.ModuleName), target, StringComparison.OrdinalIgnoreCase) &&
                        !string.IsNullOrEmpty(m.FileName))
                    {
                        var full = SafeFullPath(m.FileName);
                        if (!string.IsNullOrEmpty(full) && !loadedFrom.Contains(full, StringComparer.OrdinalIgnoreCase))
                            loadedFrom.Add(full);
                    }
                }

                // One location or none is the normal case and yields no message.
                if (loadedFrom.Count <= 1)
                    return string.Empty;

                var sb = new StringBuilder();
                sb.AppendLine($"DLL '{target}' is loaded from multiple locations:");
                foreach (var p in loadedFrom)
                    sb.AppendLine($" - {p}");
                return sb.ToString().TrimEnd();
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private string SafeFullPath(string p)
        {
            try { return System.IO.Path.GetFullPath(p); }
            catch { return p; }
        }
    }
}
