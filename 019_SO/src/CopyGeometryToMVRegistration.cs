/*
 * Turns the finished result of another geometry task into a multi-view registration object and
 * registers it with the shared registration resource pool. When it runs, each measurement of the
 * upstream geometry is saved as a PCM file in an "MVR-Data" folder under the file cache, and those
 * files are listed in a new PCM registration object. The object then gets its colors and
 * orientation flags, is added to the pool as a pagoda object and, only with auto registration on,
 * is also added to the scene. RevertWork undoes both pool entries and deletes the written files.
 * Dispose reverts as well, and it also removes the exchange folder once that folder is empty.
 */
using System.Drawing;
using System.IO;
using MultiViewRegistration;
using SO_Data3D;
using AlneVik;
using BelvoVex;
using static MultiViewRegistration.ResourcePool;
using static SO.ApplicationSettings.Properties.Settings;

namespace SO
{
    /// <summary>
    /// TGeometry must be a PointcloudMaybeMeshed, because getMeasurements is read from the upstream
    /// result; this task's own Result is the registration object it builds.
    /// </summary>
    internal sealed class CopyGeometryToMVRegistration<TGeometry> :
        GeometryTask<RegistrationObjectDesc> where TGeometry : PointcloudMaybeMeshed
    {
        /// <summary>
        /// Upstream task whose Result is read in TriggerWork; the constructor registers it as this
        /// task's dependency.
        /// </summary>
        private readonly GeometryTask<TGeometry> m_geometryTaskToAdd;
        /// <summary>
        /// Serves both as the registration object's name and as the prefix of every PCM file
        /// written for it.
        /// </summary>
        private readonly string m_nameOfGeometryToAdd;
        private readonly MVRRegistrationType m_regType;
        private readonly Color m_color;
        /// <summary>
        /// Decides whether the object is also placed in the scene; RevertWork checks the same flag
        /// so it removes only what was added.
        /// </summary>
        private readonly bool m_enableAutoRegistration;
        private bool m_disposed;
        private readonly bool m_isUpsideDown;
        /// <summary>
        /// Shared exchange folder "&lt;FileCachePath&gt;/MVR-Data"; it is created on demand and
        /// deleted only when it holds no files.
        /// </summary>
        private readonly FolderPath m_mvrFolderPath;

        public CopyGeometryToMVRegistration(TabVM tabVm,
            GeometryTask<TGeometry> geometryToAdd,
            string nameOfGeometryToAdd,
            MVRRegistrationType regType,
            Color color,
            bool enableAutoRegistration,
            bool isUpsideDown) :
            base($"Add {nameOfGeometryToAdd} to MultiViewRegistration",
                "To MVR",
                tabVm,
                subTaskWeight: 5.0f)
        {
            this.m_geometryTaskToAdd = geometryToAdd;
            this.m_nameOfGeometryToAdd = nameOfGeometryToAdd;
            this.m_regType = regType;
            this.m_color = color;
            this.m_enableAutoRegistration = enableAutoRegistration;
            this.m_isUpsideDown = isUpsideDown;
            this.m_mvrFolderPath = new FolderPath(Path.Combine(Default.FileCachePath.FullName, "MVR-Data"));

            // A null Result tells RevertWork and DeleteMvrExchangeFiles that nothing has been
            // created or written yet.
            Result = null;

            AddDependency(geometryToAdd);
        }

        protected override void Dispose(bool disposing)
        {
            // Guards against a second Dispose reverting or deleting again.
            if (this.m_disposed) return;

            if (disposing)
            {
                // Reverting removes the object from the pool and clears Result, so the file
                // cleanup that follows then only removes an empty folder.
                RevertWork();
            }

            // Runs on both the disposing and the non-disposing path, so exchange files are cleaned
            // up even when RevertWork is skipped.
            DeleteMvrExchangeFiles();

            m_disposed = true;
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {
            // The PCM files are written synchronously inside this call, one per upstream
            // measurement.
            Result = CreateRegistrationObjectFromGeometry(m_geometryTaskToAdd.Result);
            Result.IgnoreVertexColors = true;
            Result.IsUpsideDown = m_isUpsideDown;
            // Only the normal color comes from the constructor; the selected color (blue) and the
            // failed-registration color (red) are fixed.
            Result.NormalColor = RegistrationObjectDesc.MakeColor(
                m_color.R,
                m_color.G,
                m_color.B);
            Result.SelectedColor = RegistrationObjectDesc.MakeColor(0, 0, 255);
            Result.RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);

            // The object is always added as a pagoda object, but goes into the scene only when
            // auto registration is enabled.
            Instance().AddPagodaObject(Result);
            if (m_enableAutoRegistration)
            {
                Instance().AddToScene(Result, m_regType);
            }
            FinishedWork();
        }

        protected override void RevertWork()
        {
            base.RevertWork();
            if (Result != null)
            {
                var rp = Instance();
                // Waits for the pool's queued background commands before removing, so removal does
                // not run while earlier commands are still pending.
                rp.WaitForBackgroundCommands();

                if (m_enableAutoRegistration)
                {
                    rp.RemoveSceneObject(Result.ObjectName);
                }

                //note: the function RemovePagodaObjectAndObjectInfo also needs to be
                //      called when m_enableAutoRegistration = false because the same
                //      m_result is added twice to the resource pool
                rp.RemovePagodaObjectAndObjectInfo(Result.ObjectName);
                // Has to run before Result is cleared, because DeleteMvrExchangeFiles reaches the
                // files through Result.
                DeleteMvrExchangeFiles();
                Result = null;
                Result = null;
            }
        }

        /// <summary>
        /// For a name "Upper" and a measurement named "M1", the file is
        /// "MVR-Data/Upper_M1_forMVR.pcm". Each file is flagged as primary when the measurement's
        /// own PCM file name is a primary camera PCM. A geometry with no measurements creates no
        /// folder and returns an object with no files.
        /// </summary>
        private PCMRegistrationObjectDesc CreateRegistrationObjectFromGeometry(TGeometry geometryToAdd)
        {
            var registrationObject =
                new PCMRegistrationObjectDesc(this.m_nameOfGeometryToAdd)
                {
                    CouldBeUpsideDown = true
                };

            foreach (var measurement in geometryToAdd.getMeasurements())
            {
                // The folder is created lazily, just before the first file needs it.
                if(!m_mvrFolderPath.FolderExists())
                {
                    Directory.CreateDirectory(m_mvrFolderPath.Path);
                }

                var pcmFile = new PcmFilePath(m_mvrFolderPath, m_nameOfGeometryToAdd + "_" + measurement.getName() + "_forMVR.pcm");
                measurement.savePCM(pcmFile);
                registrationObject.AddPCMFile(pcmFile.Path,
                    PcmFilePath.IsPrimaryCameraPcm(measurement.getPcmFilename()));
            }

            return registrationObject;
        }

        private void DeleteMvrExchangeFiles()
        {
            Result?.DeleteDataFromDisk();
            // The folder is removed only when empty, so files other objects wrote into the shared
            // folder are kept.
            if(m_mvrFolderPath.FolderExists() && Directory.GetFiles(m_mvrFolderPath.Path).Length == 0)
            {
                Directory.Delete(m_mvrFolderPath.Path);
            }
        }
    }
}
