/*
 * Abstract base for a project: it holds the name, notes, sensor id, procedure type and original
 * folder, and owns a ProjectCache that copies the project into the file cache and back. While the
 * cache holds the project, ProjectDirectory returns the cache folder instead of the original one.
 */
using System;
using System.IO;
using SO.ApplicationSettings.Properties;
using BelvoVex;

namespace TorneLin
{
    public abstract class ProjectModel
    {
        #region Fields

        public enum ProcedureType : int
        {
            regular, continuation, restart, UnknownBecauseOfMissingReport
        }

        private readonly ProjectCache m_projectCache = new ProjectCache();
        #endregion

        public abstract bool IsNewScanWorkflow();

        public FolderPath ProjectDirectory
        {
            get
            {
                return m_projectCache.ProjectIsInCache ? m_projectCache.CachePath : OriginalProjectDirectory;
            }
        }

        public FolderPath OriginalProjectDirectory { get; protected set; }

        public bool FileCacheEnabled { get; protected set; }

        public string ProjectName { get; protected set; }

        public string Notes { get; protected set; }

        public string SensorId { get; set; }

        public ProcedureType Procedure { get; set; }

        #region Methods

        /// <summary>
        /// Procedure is set to regular explicitly; the single-argument constructor leaves it at
        /// zero, which is also regular.
        /// </summary>
        protected ProjectModel(string name, string notes, FolderPath projectDirectory)
            : this(projectDirectory)
        {
            ProjectName = name;
            Notes = notes;
            Procedure = ProcedureType.regular;
        }

        protected ProjectModel(FolderPath projectDirectory)
        {
            OriginalProjectDirectory = projectDirectory;
            // Read once at construction, so later setting changes don't affect this instance.
            FileCacheEnabled = Settings.Default.EnableFileCache;
        }

        public void LoadIntoCache(Action<int> progressHandler)
        {
            m_projectCache.LoadIntoCache(this, progressHandler);
        }

        public void RetrieveFromCache(Action<int> progressHandler)
        {
            m_projectCache.RetrieveFromCache(this, progressHandler);
        }

        public bool RetrieveFromCachePossible
        {
            get
            {
                // True only when GetFirstLockedFileRecursive finds no locked file in the original
                // project folder and returns null.
                return Files.GetFirstLockedFileRecursive(new DirectoryInfo(OriginalProjectDirectory.Path)) == null;
            }
        }
        #endregion
    }
}
