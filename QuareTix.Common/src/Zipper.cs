/*
 * Extracts a zip archive into a fresh directory and builds a zip archive from single files and
 * whole folders, using the Ionic.Zip ZipFile class. The two methods share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ionic.Zip;

namespace QuareTix.Common
{
    public class Zipper
    {
        public void UnzipFiles(string fileName, string directoryName)
        {
            using (var zip = new ZipFile(fileName))
            {
                try
                {
                    // The target directory is deleted recursively first, so any file there that is
                    // not in the archive is lost.
                    if (Directory.Exists(directoryName))
                        Directory.Delete(directoryName, true);
                    Directory.CreateDirectory(directoryName);
                    zip.ExtractAll(directoryName, ExtractExistingFileAction.OverwriteSilently);
                }
                catch (Exception ex)
                {
                    // Only the message is passed on, not the original exception type or stack
                    // trace.
                    throw new Exception(ex.Message);
                }
            }
        }

        public void ZipFiles(List<string> fileList, List<string> folderList, string desFileName)
        {
            if (File.Exists(desFileName))
            {
                try
                {
                    File.Delete(desFileName);
                }
                catch (Exception)
                {
                }

            }
            using (var zip = new ZipFile(desFileName))
            {

                foreach (var item in fileList)
                {
                    var f = item;
                    // The empty archive path puts every file at the archive root, whatever folder
                    // it came from.
                    zip.AddFile(f, "");
                }
                foreach (var item in folderList)
                {
                    var folder = item;

                    var sep = Path.DirectorySeparatorChar;
                    var parts = folder.Split(sep);
                    var folderName = parts[parts.Length - 1];
                    // With a trailing separator, "a\b\" splits into "a", "b" and "", so the
                    // second-to-last part, "b", names the folder inside the archive.
                    if (folderName.IsEmpty())
                    {
                        folderName = parts[parts.Length - 2];
                    }
                    zip.AddDirectory(folder, folderName);
                }
                if (File.Exists(desFileName))
                {
                    try
                    {
                        File.Delete(desFileName);
                    }
                    catch (Exception)
                    {
                    }

                }
                // The archive is written to desFileName, the path given to the constructor, only
                // at this point.
                zip.Save();
            }
        }
    }
}
