/*
 * Loads a native library at most once per physical file and records the handles it loaded, so
 * Dispose can release them. On Windows, LoadOnce first searches the process's modules for the same
 * file, identified by volume serial and file index rather than by path. If that fails, it refuses
 * a same-named DLL loaded from another folder, and only then calls LoadLibraryEx. On Unix it
 * relies on dlopen and keeps one reference per full path. LoadOnce and Dispose share the _owned
 * map and serialize on _gate.
 */
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace QuareTix.MeteoSyn.Api.Helper
{
    public sealed class NativeLibraryLoader : IDisposable
    {
        /// <summary>
        /// Filter for EnumProcessModulesEx that lists both 32-bit and 64-bit modules.
        /// </summary>
        private const uint LIST_MODULES_ALL = 0x03;

        /// <summary>
        /// The sequential layout mirrors the Win32 BY_HANDLE_FILE_INFORMATION structure, so field
        /// order and types must stay as they are or GetFileInformationByHandle fills the wrong
        /// fields.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BY_HANDLE_FILE_INFORMATION
        {
            public uint dwFileAttributes;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
            public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
            public uint dwVolumeSerialNumber;
            public uint nFileSizeHigh;
            public uint nFileSizeLow;
            public uint nNumberOfLinks;
            /// <summary>
            /// Together with the volume serial, the two index halves identify the file whatever
            /// path was used to open it.
            /// </summary>
            public uint nFileIndexHigh;
            public uint nFileIndexLow;
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryW(string lpFileName);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("psapi.dll", SetLastError = true)]
        private static extern bool EnumProcessModulesEx(IntPtr hProcess, [Out] IntPtr[] lphModule, int cb, out int lpcbNeeded, uint dwFilterFlag);

        [DllImport("psapi.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetModuleFileNameExW(IntPtr hProcess, IntPtr hModule, [Out] StringBuilder lpFilename, int nSize);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryExW(string lpFileName, IntPtr hFile, uint dwFlags);

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern int GetFinalPathNameByHandle(SafeFileHandle hFile, StringBuilder lpszFilePath, int cchFilePath, int dwFlags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GetFileInformationByHandle(SafeFileHandle hFile, out BY_HANDLE_FILE_INFORMATION lpFileInformation);

        // Outside Windows (Mono on Linux) there is no kernel32/psapi: the loader opens the file with
        // the C library's dlopen, which itself maps one file only once.
        private static readonly bool IsUnix = Environment.OSVersion.Platform == PlatformID.Unix;

        /// <summary>
        /// This dlopen flag resolves all undefined symbols during the load, so a missing dependency
        /// fails here rather than at the first call.
        /// </summary>
        private const int RTLD_NOW = 2;

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlopen(string fileName, int flags);

        [DllImport("libdl.so.2")]
        private static extern IntPtr dlerror();

        [DllImport("libdl.so.2")]
        private static extern int dlclose(IntPtr handle);

        public IntPtr LoadOnce(string path, out bool loadedNow)
        {
            // Null or whitespace paths are rejected before any lookup, and relative paths are
            // resolved against the current directory.
            if (string.IsNullOrWhiteSpace(path)) throw new ArgumentNullException(nameof(path));
            string full = Path.GetFullPath(path);

            if (IsUnix)
            {
                lock (_gate)
                {
                    var handle = dlopen(full, RTLD_NOW);
                    if (handle == IntPtr.Zero)
                        throw new DllNotFoundException($"dlopen failed for '{full}': {Marshal.PtrToStringAnsi(dlerror())}");
                    // A repeated dlopen of a path already in _owned only raised the library's
                    // reference count. That extra reference is closed at once, so _owned keeps
                    // exactly one per full path, and loadedNow is true only on the first load
                    // through this instance.
                    loadedNow = !_owned.ContainsKey(full);
                    if (loadedNow)
                        _owned[full] = handle;
                    else
                        dlclose(handle);
                    return handle;
                }
            }

            // The lock covers both the module scan and the load, so two threads cannot both miss
            // the module and load it twice through this instance.
            lock (_gate)
            {
                // 1) If process already has *this* file loaded (by identity), reuse it.
                var fi = GetFileIdentityFromPath(full);
                // A module found here was not loaded by this instance, so it is returned without
                // entering _owned and Dispose never frees it. Errors from opening the target file
                // itself propagate to the caller.
                if (TryFindLoadedByIdentity(fi, out var existing))
                {
                    loadedNow = false;
                    return existing;
                }

                // 2) If a different file with the same name is already loaded, fail fast.
                string dllName = Path.GetFileName(full);
                // This runs only after the identity match failed, so a same-named module found in
                // another directory is a different file.
                if (TryFindLoadedByNameDifferentFolder(dllName, fi.Directory, out var conflictPath))
                    throw new InvalidOperationException(
                        $"A DLL named '{dllName}' is already loaded from a different directory: '{conflictPath}'. " +
                        $"Refusing to load '{full}' to prevent duplicate native state.");

                var h = LoadLibraryExW(full, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH);
                if (h == IntPtr.Zero)
                    throw new Win32Exception(Marshal.GetLastWin32Error(), $"LoadLibraryEx failed for '{full}'.");

                // Keyed by the resolved final path, whereas the Unix branch keys by the full input
                // path.
                _owned[fi.FinalPath] = h;
                loadedNow = true;
                return h;
            }
        }

        private bool TryFindLoadedByIdentity(FileIdentity target, out IntPtr handle)
        {
            handle = IntPtr.Zero;
            // Each module's file is opened to read its identity. Modules whose files cannot be
            // opened or queried are skipped by the empty catch.
            foreach (ProcessModule m in Process.GetCurrentProcess().Modules)
            {
                try
                {
                    var fi = GetFileIdentityFromPath(m.FileName);
                    if (fi.Equals(target))
                    {
                        // The module base address serves as its handle, as an HMODULE does.
                        handle = m.BaseAddress;
                        return true;
                    }
                }
                catch { /* ignore */ }
            }
            return false;
        }

        private bool TryFindLoadedByNameDifferentFolder(string dllName, string targetDir, out string conflictPath)
        {
            conflictPath = null;

            foreach (ProcessModule m in Process.GetCurrentProcess().Modules)
            {
                try
                {
                    var name = Path.GetFileName(m.FileName);
                    // File names are compared ignoring case, so a target of Foo.dll matches a
                    // loaded FOO.DLL.
                    if (!dllName.Equals(name, StringComparison.OrdinalIgnoreCase))
                        continue;

                    var dir = Path.GetDirectoryName(m.FileName);
                    // The first same-named module outside targetDir ends the scan and is reported
                    // as the conflict.
                    if (!PathsEqual(dir, targetDir)) { conflictPath = m.FileName; return true; }
                }
                catch { /* ignore */ }
            }
            return false;
        }

        private bool PathsEqual(string a, string b)
        {
            if (string.IsNullOrEmpty(a) || string.IsNullOrEmpty(b)) return false;
            // Trailing backslashes are trimmed so that C:\libs\ and C:\libs compare equal.
            var na = Path.GetFullPath(a).TrimEnd('\\');
            var nb = Path.GetFullPath(b).TrimEnd('\\');
            return string.Equals(na, nb, StringComparison.OrdinalIgnoreCase);
        }

        // Build a canonical identity for any existing file path:
        private FileIdentity GetFileIdentityFromPath(string path)
        {
            // ReadWrite and Delete sharing let the file be opened while other handles to it are
            // open.
            using (var fs = new FileStream(
                path,
                FileMode.Open,
                FileAccess.Read,
                FileShare.ReadWrite | FileShare.Delete))
            {
                var finalPath = GetFinalPath(fs.SafeFileHandle);
                GetFileInformationByHandle(fs.SafeFileHandle, out var bhfi);

                // FileIndex joins the two 32-bit halves. For example, high 0x1 and low 0x2 give
                // 0x100000002.
                var id = new FileIdentity
                {
                    FinalPath = finalPath,
                    Directory = Path.GetDirectoryName(finalPath),
                    VolumeSerial = bhfi.dwVolumeSerialNumber,
                    FileIndex = ((ulong)bhfi.nFileIndexHigh << 32) | bhfi.nFileIndexLow
                };
                return id;
            }
        }

        private string GetFinalPath(SafeFileHandle h)
        {
            const int FILE_NAME_NORMALIZED = 0;
            // The buffer holds 512 characters. A return of 0 means the call failed and raises a
            // Win32Exception with the last error.
            var sb = new StringBuilder(512);
            if (GetFinalPathNameByHandle(h, sb, sb.Capacity, FILE_NAME_NORMALIZED) == 0)
                throw new Win32Exception(Marshal.GetLastWin32Error(), "GetFinalPathNameByHandle failed.");
            return sb.ToString();
        }

        /// <summary>
        /// Releases the handles that this instance loaded.
        /// </summary>
        public void Dispose()
        {
            // Uses the same lock as LoadOnce, so no load can add to _owned while it is being
            // released and cleared.
            lock (_gate)
            {
                // Only handles this instance loaded are freed. Modules that were already in the
                // process were never added.
                foreach (var kv in _owned)
                {
                    if (kv.Value != IntPtr.Zero)
                    {
                        if (IsUnix)
                            dlclose(kv.Value);
                        else
                            FreeLibrary(kv.Value);
                    }
                }
                _owned.Clear();
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Enumerate modules in the current process and return the HMODULE whose full path matches.
        /// </summary>
        private static bool TryFindLoadedByFullPath(string fullPath, out IntPtr hModule)
        {
            // Unlike LoadOnce, this compares by normalized full path only, so the same file
            // reached through a different path is not found.
            fullPath = Path.GetFullPath(fullPath);

            using (var proc = Process.GetCurrentProcess())
            {
                // Start with a small buffer, double if needed.
                int capacity = 128;            // number of module handles
                IntPtr[] modules = null;
                int needed = 0;

                // Each pass allocates capacity handles. needed comes back in bytes, so dividing by
                // IntPtr.Size gives a count. For example, 200 modules on 64-bit report 1600 bytes;
                // 1600 / 8 = 200, which exceeds 128, so the loop retries with 200.
                while (true)
                {
                    modules = new IntPtr[capacity];

                    bool ok = EnumProcessModulesEx(
                        proc.Handle,
                        modules,
                        modules.Length * IntPtr.Size,
                        out needed,
                        LIST_MODULES_ALL);

                    // A failed call is retried only if the reported size exceeds the current
                    // buffer. Any other failure returns false with a zero handle.
                    if (!ok)
                    {
                        // Resize to what's needed (bytes) and retry
                        int neededCount = needed / IntPtr.Size;
                        if (neededCount > capacity)
                        {
                            capacity = neededCount;
                            continue; // retry with bigger array
                        }

                        // Other failure
                        hModule = IntPtr.Zero;
                        return false;
                    }

                    // If we got more than we asked, resize & retry to avoid truncation.
                    int returnedCount = needed / IntPtr.Size;
                    int allocatedCount = modules.Length;
                    if (returnedCount > allocatedCount)
                    {
                        capacity = returnedCount;
                        continue; // retry with bigger array
                    }

                    // Success, and we have a complete list.
                    break;
                }

                // Iterate over the enumerated modules and compare full paths.
                var sb = new StringBuilder(1024);
                int moduleCount = needed / IntPtr.Size;

                for (int i = 0; i < moduleCount; i++)
                {
                    // The builder is reset before each call. A return of 0 means the name could
                    // not be read, and the module is skipped.
                    sb.Length = 0;
                    if (GetModuleFileNameExW(proc.Handle, modules[i], sb, sb.Capacity) > 0)
                    {
                        var candidate = Path.GetFullPath(sb.ToString());
                        if (string.Equals(candidate, fullPath, StringComparison.OrdinalIgnoreCase))
                        {
                            hModule = modules[i];
                            return true;
                        }
                    }
                }
            }

            hModule = IntPtr.Zero;
            return false;
        }
        /// <summary>
        /// Loader flags for LoadLibraryEx.
        /// LOAD_WITH_ALTERED_SEARCH_PATH: search order is based on the DLL's folder.
        /// </summary>
        private const uint LOAD_WITH_ALTERED_SEARCH_PATH =
            0x00000008; // constant from WinBase.h

        // Robust identity keying: normalized path + volume + file index.
        // Use a SafeHandle-backed open to resolve the true final path.
        private struct FileIdentity
        {
            public string FinalPath;
            public string Directory;
            public uint VolumeSerial;
            public ulong FileIndex;
            /// <summary>
            /// Equality uses only the volume serial and file index. FinalPath and Directory are
            /// carried for keying and the folder check but are ignored here.
            /// </summary>
            public bool Equals(FileIdentity other) =>
                VolumeSerial == other.VolumeSerial && FileIndex == other.FileIndex;
        }

        // What we loaded (owned handles)
        private readonly Dictionary<string, IntPtr> _owned =
            new Dictionary<string, IntPtr>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The lock and the map belong to each instance, so separate loader instances neither share
        /// ownership nor serialize against each other.
        /// </summary>
        private readonly object _gate = new object();
    }
}
