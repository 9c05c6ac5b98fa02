/*
 * Turns the point cloud produced by another task into a registration object for multi-view
 * registration. When the dependency finishes, TriggerWork writes every measurement as a PCM file
 * into an MVR-Data folder under the file cache and lists those files in a
 * PCMRegistrationObjectDesc. It then colours the descriptor and hands it to the ResourcePool
 * singleton, adding it to the scene only when auto registration is on. RevertWork undoes this in
 * reverse order: scene, then pool, then the exchange files and, once empty, the folder.
 */
using System.IO;
using System.Linq;
using MultiViewRegistration;
using SO_Data3D;
using AlneVik;
using BelvoVex;
using RaltaTor;
using Tools;
using System.Drawing;

namespace SO
{
    public class AddGeometryToMVRegistration<GeometryType> : GeometryTask<RegistrationObjectDesc> where GeometryType : PointcloudMaybeMeshed
    {
        private readonly GeometryTask<GeometryType> m_geometryTaskToAdd;
        private readonly string m_nameOfGeometryToAdd;
        private readonly MVRRegistrationType m_regType;
        private readonly Color m_color;
        private readonly bool m_enableAutoRegistration;
        private readonly bool m_isUpsideDown;
        /// <summary>
        /// Depends only on the cache setting, so all instances write into the same folder;
        /// DeleteMvrExchangeFiles therefore removes it only when no files remain.
        /// </summary>
        private readonly FolderPath m_mvrFolderPath;
        private bool m_disposed;

        public AddGeometryToMVRegistration(ViewUI viewUi, GeometryTask<GeometryType> geometryToAdd, string nameOfGeometryToAdd, 
            MVRRegistrationType regType, Color color, 
            bool enableAutoRegistration, bool isUpsideDown) : base($"Add {nameOfGeometryToAdd} to MultiViewRegistration",
            "To MVR", viewUi, 5)
        {
            m_geometryTaskToAdd = geometryToAdd;
            m_nameOfGeometryToAdd = nameOfGeometryToAdd;
            m_regType = regType;
            m_color = color;
            m_enableAutoRegistration = enableAutoRegistration;
            m_isUpsideDown = isUpsideDown;

            m_mvrFolderPath = new FolderPath(Settings.PathToFileCache.Path + @"\MVR-Data\");
            Result = null;

            AddDependency(geometryToAdd);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed) return;

            // Only a managed dispose reverts the pool and scene entries; the exchange files are
            // deleted on both paths, and m_disposed makes a second call a no-op.
            if (disposing)
            {
                RevertWork();
            }

            DeleteMvrExchangeFiles();
            m_disposed = true;
            base.Dispose(disposing);
        }

        protected override void TriggerWork()
        {           
            Result = CreateRegistrationObjectFromGeometry(m_geometryTaskToAdd.Result);

            Result.IgnoreVertexColors = true;
            Result.IsUpsideDown = m_isUpsideDown;
            // The normal colour comes from the constructor; selected is fixed blue (0,0,255) and
            // failed registration is fixed red (255,0,0).
            Result.NormalColor = RegistrationObjectDesc.MakeColor(m_color.R, m_color.G, m_color.B);
            Result.SelectedColor = RegistrationObjectDesc.MakeColor(0, 0, 255);
            Result.RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);
            
            ResourcePool.Instance().AddPagodaObject(Result);

            // The scene entry uses m_regType and is made only with auto registration; RevertWork
            // checks the same flag before removing it.
            if (m_enableAutoRegistration)
                ResourcePool.Instance().AddToScene(Result, m_regType);


            FinishedWork();
        }

        protected override void RevertWork()
        {

            base.RevertWork();

            if (Result != null)
            {
                var resourcePool = ResourcePool.Instance();
                // Lets pending background commands finish before the object is removed by its
                // name.
                resourcePool.WaitForBackgroundCommands();
                if (m_enableAutoRegistration)
                    resourcePool.RemoveSceneObject(Result.ObjectName);
                resourcePool.RemovePagodaObject(Result.ObjectName);
                DeleteMvrExchangeFiles();

                Result = null;
                Result = null;
            }
        }

        private RegistrationObjectDesc CreateRegistrationObjectFromGeometry(GeometryType geometryToAdd)
        {

            var result = new PCMRegistrationObjectDesc(m_nameOfGeometryToAdd) { CouldBeUpsideDown = true };

            foreach (var measurement in geometryToAdd.getMeasurements())
            {
                // The folder is created lazily inside the loop, so a geometry without measurements
                // yields an empty descriptor and no folder.
                if (!m_mvrFolderPath.FolderExists())
                    Directory.CreateDirectory(m_mvrFolderPath.Path);
              
                // Example: name "Scan" and measurement "M1" give "Scan_M1_forMVR.pcm".
                var tempFilepath = new PcmFilePath(m_mvrFolderPath, m_nameOfGeometryToAdd + "_" + measurement.getName() + "_forMVR.pcm");
                measurement.savePCM(tempFilepath);
                // The primary-camera flag is derived from the measurement's own PCM filename, not
                // from the copied file.
                result.AddPCMFile(tempFilepath.Path, PcmFilePath.IsPrimaryCameraPcm((measurement.getPcmFilename())));
            }

            return result;
        }

        private void DeleteMvrExchangeFiles()
        {
            if (Result != null)
                Result.DeleteDataFromDisk();

            if (m_mvrFolderPath.FolderExists() && !Directory.GetFiles(m_mvrFolderPath.Path).Any())
            {
                Directory.Delete(m_mvrFolderPath.Path);
            }
        }
    }
}
