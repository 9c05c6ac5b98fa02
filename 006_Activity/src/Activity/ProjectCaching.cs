using DentControlModul;
using DentInfoModul;
using FlatGUIFramework;
using SO.Resources;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tools;

namespace Activity
{
    /// <summary>
    /// 
    /// Provides methods for caching project data for editing, and retrieving updated project data after the user has 
    /// completed file cache editing.
    /// 
    /// </summary>
    internal class ProjectCaching
    {
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// Copies the original project folder into the cache folder, replacing what is there. Only
        /// the cache folder itself is created up front; MirrorFolder does the clearing and copying.
        /// </summary>
        public static void LoadIntoCache(TorneLin.ProjectModel project, MainWindow mainWindow)
        {
            Logger logger = Logger.GetLogger("Activity");
            logger.Info("Project folder caching: loading to file cache...");

            //
            // Mirror original project folder to project folder cache directory
            // 
            // This will either create the directory if it doesn't already exist, or do nothing if 
            // it already exists
            //
            Directory.CreateDirectory(project.FileCachePath.Path);

            MirrorFolder(
                mainWindow,
                new DirectoryInfo(project.OriginalProjectDirectory.Path),
                new DirectoryInfo(project.FileCachePath.Path),
                s_resources.MIRROR_PROJECT_TO_CACHE);
        }

        /// <summary>
        /// Writes the cache back over the original folder and then deletes the cache. If the user
        /// cancels a lock prompt, nothing is copied and the cache is kept, so the edits are not
        /// lost.
        /// </summary>
        public static void RetrieveFromCache(TorneLin.ProjectModel project, MainWindow mainWindow)
        {
            Logger logger = Logger.GetLogger("Activity");
            logger.Info("Project folder caching: retrieving from file cache...");

            //
            // If user is prevented from writing to original project folder due to lock, prompt until doable or canceled
            // 
            DirectoryInfo originalProjectDirectoryInfo = new DirectoryInfo(project.OriginalProjectDirectory.Path);
            if (!AssureFileAccess(originalProjectDirectoryInfo, mainWindow))
            {
                return;
            }
            // Only the top level and its direct subfolders are checked for locks; deeper files are
            // not probed before copying.
            foreach (DirectoryInfo subDirectoryInfo in originalProjectDirectoryInfo.EnumerateDirectories())
            {
                if (!AssureFileAccess(subDirectoryInfo, mainWindow, false))
                {
                    return;
                }
            }

            //
            // Mirror project file cache to original project folder
            //
            MirrorFolder(
                mainWindow,
                new DirectoryInfo(project.FileCachePath.Path),
                originalProjectDirectoryInfo,
                s_resources.MIRROR_PROJECT_FROM_CACHE);

            //
            // Remove project cache folder, now that we are done with it
            // 
            Directory.Delete(project.FileCachePath.Path, true);
        }

        /// <summary>
        /// Returns false as soon as the user cancels for any file. A locked file is prompted for
        /// again after each Retry until it is free or the user cancels.
        /// </summary>
        private static bool AssureFileAccess(DirectoryInfo dir, MainWindow mainWindow)
        {
            return AssureFileAccess(dir, mainWindow, true);
        }

        private static bool AssureFileAccess(DirectoryInfo dir, MainWindow mainWindow, bool spareHiddenAndSystem)
        {
            foreach (FileInfo fileInfo in dir.EnumerateFiles())
            {
                bool isLocked = true;
                bool userCanceled = false;
                while (isLocked && !userCanceled)
                {
                    // In the top-level folder, locked system or hidden files count as free, because
                    // MirrorFolder never deletes or overwrites those files there.
                    isLocked = fileInfo.IsLocked() && (!spareHiddenAndSystem || (!fileInfo.IsSystemFile() && !fileInfo.IsHidden()));
                    if (isLocked)
                    {
                        userCanceled = System.Windows.Forms.DialogResult.Cancel == GUIFactory.ShowMessageBox(
                            mainWindow, s_resources.FILE_ACCESS_DENIED_TITLE, 
                            String.Format(s_resources.FILE_ACCESS_DENIED_MESSAGE, fileInfo.FullName),
                            System.Windows.Forms.MessageBoxButtons.RetryCancel);
                    }
                }
                if (userCanceled)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clears the target, then copies the source tree into it recursively. System and hidden
        /// files are never deleted from the target and never copied from the source. UI progress is
        /// set up only when showProgress is true and message is not empty.
        /// </summary>
        private static void MirrorFolder(
            MainWindow mainWindow,
            DirectoryInfo sourceDir, 
            DirectoryInfo targetDir,
            string message = "",
            bool showProgress = true
        )
        {
            Logger logger = Logger.GetLogger("Activity");
            logger.Info("Mirroring folder from {0} to {1}", sourceDir.FullName, targetDir.FullName); 

            // Check if the source directory exists
            if (!sourceDir.Exists)
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDir.FullName);

            // Otherwise, create the target directory
            targetDir.Create();

            //
            // First delete everything in the target directory
            //
            foreach (FileInfo fileInfo in targetDir.EnumerateFiles())
            {
                // Don't delete files that are supposed to be hidden or serve a necessary system function
                if (!fileInfo.IsSystemFile() && !fileInfo.IsHidden())
                {
                    fileInfo.Delete();
                }
            }
            // Subfolders missing from the source are deleted with all their contents; the others
            // are mirrored below, so hidden or system files inside them are spared too.
            foreach (DirectoryInfo subDirectoryInfo in targetDir.EnumerateDirectories())
            {
                if (!Directory.Exists(Path.Combine(sourceDir.FullName, subDirectoryInfo.Name)))
                {
                    subDirectoryInfo.Delete(true);
                }
            }

            //
            // Set up progress indication
            //
            if (showProgress && String.IsNullOrEmpty(message) == false)
            {
                mainWindow.enableProjectOptions(false);
                mainWindow.enableAbortButton(false);
                mainWindow.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                mainWindow.changeStatusMessage(message);
                mainWindow.updateInfoButtons();
                // Pumps the message loop so the status changes are painted before the long copy
                // blocks the UI thread.
                System.Windows.Forms.Application.DoEvents();
            }

            //
            // Copy sub-directories and files 
            //
            DirectoryInfo[] subDirectories = sourceDir.GetDirectories();
            FileInfo[] files = sourceDir.GetFiles();
            // Progress counts only the top-level entries of this folder, so each subfolder is one
            // step however large it is. For example, 2 subfolders and 3 files give steps of 20,
            // 40, 60, 80 and 100.
            float totalFilesAndDirectories = (float)subDirectories.Count() + (float)files.Count();
            float currentFileOrDirectory = 0;

            // Copy directories 
            // 
            foreach (DirectoryInfo subDir in subDirectories)
            {
                // Create the target directory
                DirectoryInfo newDestinationDir = targetDir.CreateSubdirectory(subDir.Name);

                // Recursively call method for directory copy 
                MirrorFolder(mainWindow, subDir, newDestinationDir, "", false);

                // Update progress indication 
                if (showProgress)
                {
                    mainWindow.updateProgress((int)Math.Floor(100.0f * (++currentFileOrDirectory / totalFilesAndDirectories)));
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            // Copy files, overwriting them any that already exist
            // 
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(targetDir.FullName, file.Name);
                
                // Don't mirror files that are supposed to be hidden or serve a necessary system function
                if (!file.IsSystemFile() && !file.IsHidden())
                {
                    file.CopyTo(temppath, true);
                }

                // Update progress indication 
                if (showProgress)
                {
                    // Skipped hidden and system files still advance the counter so the bar reaches
                    // 100.
                    mainWindow.updateProgress((int)Math.Floor(100.0f * (++currentFileOrDirectory / totalFilesAndDirectories)));
                    System.Windows.Forms.Application.DoEvents();
                }
            }

            //
            // Reset UI 
            //
            if (showProgress)
            {
                mainWindow.enableProjectOptions(true);
                mainWindow.Cursor = System.Windows.Forms.Cursors.Default;
                mainWindow.setAllStatusMessages("", "", "", "");
                mainWindow.updateInfoButtons();
                mainWindow.updateProgress(0);
                System.Windows.Forms.Application.DoEvents();
            }
        }
    }
}
