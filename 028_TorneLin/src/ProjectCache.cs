/*
 * Copies a project folder into a timestamped folder under the configured file cache, and later
 * mirrors it back and deletes the cache copy. ProjectIsInCache and CachePath are shared state that
 * ProjectModel.ProjectDirectory reads to redirect callers to the cache. RetrieveFromCache needs a
 * prior LoadIntoCache, because CachePath is null until then.
 */
using System;
using System.IO;
using System.Linq;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using BelvoVex;

namespace TorneLin
{
    internal sealed class ProjectCache
    {
        public bool ProjectIsInCache { get; private set; }
        public FolderPath CachePath { get; private set; }

        public void LoadIntoCache(ProjectModel project, Action<int> progressHandler)
        {
            Logger.GetLogger("Activity").Info("Project folder caching: loading to file cache...");

            // The folder name is the project's last folder name plus a yyMMdd-HHmmss stamp, so two
            // loads of the same project within one second share a folder, which MirrorFolder then
            // clears and refills.
            CachePath = new FolderPath(Path.Combine(Settings.Default.FileCachePath.FullName, project.OriginalProjectDirectory.LastFolderName + "_" + DateTime.Now.ToString("yyMMdd-HHmmss")));
            Directory.CreateDirectory(CachePath.Path);

            MirrorFolder(new DirectoryInfo(project.OriginalProjectDirectory.Path), new DirectoryInfo(CachePath.Path), progressHandler);

            ProjectIsInCache = true;
        }

        public void RetrieveFromCache(ProjectModel project, Action<int> progressHandler)
        {
            Logger.GetLogger("Activity").Info("Project folder caching: retrieving from file cache...");

            var originalProjectDirectory = new DirectoryInfo(project.OriginalProjectDirectory.Path);

            MirrorFolder(new DirectoryInfo(CachePath.Path), originalProjectDirectory, progressHandler);

            // Runs only after mirroring succeeds; if MirrorFolder throws, the cache folder stays
            // and ProjectIsInCache remains true.
            Directory.Delete(CachePath.Path, true);

            ProjectIsInCache = false;
        }

        #region Private Methods

        /// <summary>
        /// Makes targetDir match sourceDir: stale files and subfolders are deleted, subfolders are
        /// mirrored recursively, and files are copied with overwrite. Hidden and system files are
        /// neither deleted from the target nor copied from the source, while subfolders are handled
        /// whatever their attributes.
        /// </summary>
        private static void MirrorFolder(DirectoryInfo sourceDir, DirectoryInfo targetDir, Action<int> progressHandler = null)
        {
            Logger.GetLogger("Activity").Info("Mirroring folder from {0} to {1}", sourceDir.FullName, targetDir.FullName);

            if (!sourceDir.Exists)
                throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDir.FullName);

            // Create the destination dir (recursively)
            targetDir.Create();

            // Delete all stale files and subdirs found in the target dir (recursive)
            foreach (var file in targetDir.EnumerateFiles().Where(f => !f.IsSystemFile() && !f.IsHidden()))
                file.Delete();

            // Target subfolders absent from the source are removed, hidden or not; the others are mirrored below.
            foreach (var subDir in targetDir.EnumerateDirectories().Where(d => !Directory.Exists(Path.Combine(sourceDir.FullName, d.Name))))
                subDir.Delete(recursive: true);

            var subDirs = sourceDir.GetDirectories();
            var sourceFiles = sourceDir.GetFiles();
            // Progress counts the subfolders and all files, including hidden ones that are not
            // copied: with 2 subfolders and 2 files, one of them hidden, the reports run 25, 50,
            // 75 and never reach 100.
            var itemCountTotal = (float)(subDirs.Length + sourceFiles.Length);
            var itemCount = 0f;

            // Copy (create, resp.) subdirs (recursive)
            foreach (var subDir in subDirs)
            {
                var newTargetDir = targetDir.CreateSubdirectory(subDir.Name);
                // The recursive call gets no handler, so only the top folder's items report
                // progress.
                MirrorFolder(subDir, newTargetDir);

                progressHandler?.Invoke((int) Math.Floor(100 * (++itemCount / itemCountTotal)));
            }

            // Copy source files to the destination dir
            foreach (var file in sourceFiles.Where(f => !f.IsSystemFile() && !f.IsHidden()))
            {
                file.CopyTo(Path.Combine(targetDir.FullName, file.Name), overwrite: true);

                progressHandler?.Invoke((int) Math.Floor(100 * (++itemCount / itemCountTotal)));
            }
        }

        #endregion
    }
}
