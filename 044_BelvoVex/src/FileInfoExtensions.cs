/*
 * Extension methods that each test one flag of a file's attributes by masking it out and
 * comparing, so other set flags do not matter.
 */
using System.IO;

namespace BelvoVex
{
    /// <summary>
    /// Attribute checks on files.
    /// </summary>
    public static class FileInfoExtensions
    {
        public static bool IsHidden(this FileInfo file)
        {
            return (file.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
        }

        public static bool IsSystemFile(this FileInfo file)
        {
            return (file.Attributes & FileAttributes.System) == FileAttributes.System;
        }
    }
}
