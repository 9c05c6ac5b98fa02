/*
 * Wraps System.IO.File operations around FilePath values, turning null paths, missing files and
 * refused conditions into false or default results from these checks instead of exceptions.
 * CopyFile relies on DeleteFile to clear an existing target. DeleteFile and RemoveFileAttribute
 * read attributes through IsFileAttributeSet, which reaches the file through GetFileAttributes and
 * GetFileInfo.
 */
using System;

namespace BelvoVex
{
    public class SO_File
    {
        protected FilePath myPathToFile;

        public SO_File (FilePath pathToFile)
        {
            myPathToFile = pathToFile;
        }

        public static bool FileExists (FilePath pathToFile)
        {
            if ((FilePath)null == pathToFile)
                return false;
            return System.IO.File.Exists (pathToFile.Path);
        }

        public static bool CopyFile (FilePath pathToSource, FilePath pathToDestination, bool overwrite, bool forceIfReadOnly)
        {
            if ((FilePath)null == pathToSource || (FilePath)null == pathToDestination)
                return false;
            if (!FileExists (pathToSource))
                return false;
            // Copying a file onto itself is refused, as judged by FilePath.Equals.
            if (pathToSource.Equals ((object)pathToDestination))
                return false;
            if (FileExists (pathToDestination))
            {
                // An existing target is removed first because the File.Copy below is called
                // without overwrite; if the deletion is refused, the copy is abandoned.
                if (!overwrite || !DeleteFile (pathToDestination, forceIfReadOnly))
                    return false;
            }
            // Creates the destination folder when it is missing.
            SO_Folder.CreateDirectory (pathToDestination.Directory);
            System.IO.File.Copy (pathToSource.Path, pathToDestination.Path);
            return true;
        }

        public static bool DeleteFile (FilePath pathToFileToDelete, bool forceIfReadOnly)
        {
            if ((FilePath)null == pathToFileToDelete)
                return false;
            if (!FileExists (pathToFileToDelete))
                return false;
            // Read-only files are deleted only when forced; the flag is cleared first because
            // File.Delete fails on a read-only file.
            if (IsFileReadOnly (pathToFileToDelete) && forceIfReadOnly)
                RemoveFileAttribute (pathToFileToDelete, System.IO.FileAttributes.ReadOnly);
            else if (IsFileReadOnly (pathToFileToDelete))
                return false;
            System.IO.File.Delete (pathToFileToDelete.Path);
            return true;
        }

        public static System.IO.FileInfo GetFileInfo (FilePath pathToFile)
        {
            if (!FileExists (pathToFile))
                return (System.IO.FileInfo)null;
            return new System.IO.FileInfo (pathToFile.Path);
        }

        public static System.IO.FileAttributes GetFileAttributes (FilePath pathToFile)
        {
            // A missing file reports no attributes, so every attribute check on it is false,
            // except a check for an empty mask.
            if (!FileExists (pathToFile))
                return (System.IO.FileAttributes)0;
            return GetFileInfo (pathToFile).Attributes;
        }

        public static bool IsFileAttributeSet (FilePath pathToFile, System.IO.FileAttributes attributeToCheck)
        {
            // True only when all bits of the mask are set: for attributes ReadOnly|Archive (0x21)
            // and mask ReadOnly (0x01), 0x21 & 0x01 = 0x01, so the result is true.
            return (int)attributeToCheck == ((int)GetFileAttributes (pathToFile) & (int)attributeToCheck);
        }

        public static bool IsFileReadOnly (FilePath pathToFile)
        {
            return IsFileAttributeSet (pathToFile, System.IO.FileAttributes.ReadOnly);
        }

        public static void RemoveFileAttribute (FilePath pathToFile, System.IO.FileAttributes attributeToRemove)
        {
            if (!FileExists (pathToFile) || !IsFileAttributeSet (pathToFile, attributeToRemove))
                return;
            // Subtracting the mask clears exactly its bits because the check above confirmed they
            // are all set; 0x21 - 0x01 leaves 0x20, which is Archive.
            System.IO.File.SetAttributes (pathToFile.Path, (System.IO.FileAttributes)((int)System.IO.File.GetAttributes (pathToFile.Path) - (int)attributeToRemove));
        }
    }
}
