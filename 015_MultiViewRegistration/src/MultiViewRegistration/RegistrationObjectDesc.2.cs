namespace MultiViewRegistration
{
    using System;
    using System.Collections.Generic;
    using SO_Registration;

    public abstract partial class RegistrationObjectDesc
    {
        /// <summary>
        /// Objects with fewer points than this are fragments too small to register.
        /// </summary>
        public static int TinyFragmentMaxPoints = 500;

        /// <summary>
        /// The low-resolution cloud made by CreateLowResPointCloud; null before.
        /// </summary>
        protected unsafe EmPointer* m_lowResCloud;

        /// <summary>
        /// Makes the low-resolution point cloud of this object (points of confidence 0.5 and up);
        /// returns its number of points.
        /// </summary>
        public virtual unsafe int CreateLowResPointCloud(EmPointer* module)
        {
            EmPointer* cloud = CreatePointCloud(module, 0.5f);
            if (m_lowResCloud != null)
                NativeBlock.Delete(m_lowResCloud);
            m_lowResCloud = cloud;
            return ((float[])NativeBlock.Get(cloud)).Length / 3;
        }

        /// <summary>
        /// True when the object has too few points to be registered on its own.
        /// </summary>
        public unsafe bool IsTinyFragment()
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            int n = ((float[])NativeBlock.Get(cloud)).Length / 3;
            NativeBlock.Delete(cloud);
            return n < TinyFragmentMaxPoints;
        }

        /// <summary>
        /// True when at least the given share of the points lies in a flat layer of the given
        /// thickness (mm) at the bottom of the object: the plasticine the object stands on.
        /// </summary>
        public unsafe bool IsPlasticineUnderground(float minShare, float thickness)
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            float[] p = (float[])NativeBlock.Get(cloud);
            NativeBlock.Delete(cloud);
            int n = p.Length / 3;
            if (n == 0)
                return false;
            float minZ = float.MaxValue;
            for (int i = 0; i < n; i++)
                minZ = Math.Min(minZ, p[3 * i + 2]);
            int inLayer = 0;
            for (int i = 0; i < n; i++)
                if (p[3 * i + 2] <= minZ + thickness)
                    inLayer++;
            return inLayer >= minShare * n;
        }

        /// <summary>
        /// Uploads the points of this object to the scan-processing engine as one scan and keeps
        /// its engine id in the object's entry of the PagodaResourceTable.
        /// </summary>
        internal unsafe void UploadToPagoda()
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            float[] p = (float[])NativeBlock.Get(cloud);
            NativeBlock.Delete(cloud);
            int id;
            AlneVik.Module1.PAGDLL_AddCloudData(p.Length / 3, p, null, null, null, 0.0f, out id);
            lock (PagodaResourceTable.LockObject())
            {
                PagodaResourceTable.ObjectInfo info = PagodaResourceTable.Instance().NeedObjectInfo(ObjectName);
                // An object uploaded again keeps its registration.
                if (info.Count != 1)
                    info.Alloc(1);
                info.set_ScanID(0, id);
                // The one scan stands for the object's PCM file where it has only one.
                List<string> fileNames = new List<string>();
                AddFileNamesToList(fileNames);
                if (this is PCMRegistrationObjectDesc && fileNames.Count == 1)
                    info.set_PcmFileName(0, fileNames[0]);
            }
        }

        /// <summary>
        /// Adds the points of this object to the registration scene; returns its index there.
        /// </summary>
        internal unsafe int AddToScene(IScene* scene)
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            IPointCloud* pc = Engine.SO_Reg_CreatePointCloud((float[])NativeBlock.Get(cloud));
            NativeBlock.Delete(cloud);
            return Engine.SO_Reg_AddToScene(scene, pc);
        }
    }
}
