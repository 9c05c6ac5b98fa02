using System;
using System.IO;

namespace BelvoVex
{
    /// <summary>
    /// File name checks by extension (case ignored) and file helpers.
    /// </summary>
    public static partial class Files
    {
        public static bool IsPCMFilename(string fileName) { return hasExtension(fileName, ".pcm"); }
        public static bool IsSTLFilename(string fileName) { return hasExtension(fileName, ".stl"); }
        public static bool IsPLYFilename(string fileName) { return hasExtension(fileName, ".ply"); }
        public static bool IsMSHFilename(string fileName) { return hasExtension(fileName, ".msh"); }
        public static bool IsXDTFilename(string fileName) { return hasExtension(fileName, ".xdt"); }
        /// <summary>A mesh file: STL, PLY or MSH.</summary>
        public static bool IsMeshFilename(string fileName) { return IsSTLFilename(fileName) || IsPLYFilename(fileName) || IsMSHFilename(fileName); }

        /// <summary>
        /// The file name with the suffix appended to its name and the extension replaced, e.g.
        /// ("C:\a\scan.pcm", "2", ".pcm") gives "C:\a\scan2.pcm".
        /// </summary>
        public static string ExtendFilename(string fileName, string suffix, string extension)
        {
            return Path.Combine(Path.GetDirectoryName(fileName) ?? "", Path.GetFileNameWithoutExtension(fileName) + suffix + extension);
        }

        /// <summary>
        /// The first file below the folder (the folder's own files first) that can't be opened
        /// for exclusive writing, or null when there is none or the folder doesn't exist.
        /// </summary>
        public static FileInfo GetFirstLockedFileRecursive(DirectoryInfo folder)
        {
            if (!folder.Exists)
                return null;
            foreach (FileInfo file in folder.GetFiles())
            {
                try
                {
                    using (file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                }
                catch (IOException)
                {
                    return file;
                }
                catch (UnauthorizedAccessException)
                {
                    return file;
                }
            }
            foreach (DirectoryInfo subFolder in folder.GetDirectories())
            {
                FileInfo locked = GetFirstLockedFileRecursive(subFolder);
                if (locked != null)
                    return locked;
            }
            return null;
        }

        /// <summary>
        /// The time a scan file was last written (UTC ticks), 0 when it doesn't exist: a result
        /// worked out from scan files is older than a scan file with a later timestamp.
        /// </summary>
        public static long GetTimestampOfScanfile(string fileName)
        {
            return File.Exists(fileName) ? File.GetLastWriteTimeUtc(fileName).Ticks : 0;
        }

        /// <summary>The latest timestamp of the scan files, 0 when there is none.</summary>
        public static long GetLatestTimestampOfScanfiles(System.Collections.Generic.IEnumerable<string> fileNames)
        {
            long latest = 0;
            foreach (string fileName in fileNames)
                latest = Math.Max(latest, GetTimestampOfScanfile(fileName));
            return latest;
        }

        private static bool hasExtension(string fileName, string extension)
        {
            return fileName != null && fileName.EndsWith(extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
