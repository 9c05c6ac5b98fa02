/*
 * Static folder helpers over FolderPath. CopyDirectory checks its inputs and hands off to a
 * recursive copy. At each level that copy creates the destination folder through CreateDirectory,
 * copies the files there with overwrite, then descends into each subfolder under a destination
 * folder of the same name.
 */
using System;

namespace BelvoVex
{
    public static class SO_Folder
    {
        public static void CopyDirectory (FolderPath pathToSource, FolderPath pathToDestination)
        {
            if ((FolderPath)null == pathToSource || (FolderPath)null == pathToDestination)
                return;
            if (!pathToSource.FolderExists ())
                return;
            copyDirectory (new System.IO.DirectoryInfo (pathToSource.Path), pathToDestination, pathToSource);
        }

        private static void copyDirectory (System.IO.DirectoryInfo sourceInfo, FolderPath pathToDestination, FolderPath pathToSourceParent)
        {
            if (sourceInfo == null || (FolderPath)null == pathToDestination)
                return;
            if (!pathToDestination.FolderExists ())
                CreateDirectory (pathToDestination);
            foreach (System.IO.FileInfo file in sourceInfo.GetFiles ())
                file.CopyTo (System.IO.Path.Combine (pathToDestination.Path, file.Name), true);
            foreach (System.IO.DirectoryInfo directory in sourceInfo.GetDirectories ())
                copyDirectory (directory, new FolderPath (System.IO.Path.Combine (pathToDestination.Path, directory.Name)), pathToSourceParent);
        }

        public static void RenameDirectory (FolderPath originalPath, FolderPath newPath)
        {
            if ((FolderPath)null == originalPath || (FolderPath)null == newPath)
                return;
            // No existence checks are made here, so exceptions from Directory.Move reach the
            // caller.
            System.IO.Directory.Move (originalPath.Path, newPath.Path);
        }

        public static void CreateDirectory (FolderPath pathToDirectoryToCreate)
        {
            if ((FolderPath)null == pathToDirectoryToCreate)
                return;
            // An existing folder is left untouched, so this can be called freely before writing
            // into it.
            if (System.IO.Directory.Exists (pathToDirectoryToCreate.Path))
                return;
            System.IO.Directory.CreateDirectory (pathToDirectoryToCreate.Path);
        }
    }
}
