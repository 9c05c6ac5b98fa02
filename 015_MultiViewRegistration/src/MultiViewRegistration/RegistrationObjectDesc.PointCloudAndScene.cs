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
        /// The scans of this object as the scan-processing engine takes them: the points of each
        /// (millimetres, where its trafo puts them), its trafo into trafos (millimetres). One scan of
        /// all points by default.
        /// </summary>
        internal virtual unsafe List<float[]> ScanPoints(List<Matrix4f> trafos)
        {
            EmPointer* cloud = CreatePointCloud(ScanProcessingModule.ModuleHandle, 0.0f);
            float[] p = (float[])NativeBlock.Get(cloud);
            NativeBlock.Delete(cloud);
            Matrix4f identity = new Matrix4f();
            identity.SetIdentity();
            trafos.Add(identity);
            return new List<float[]> { p };
        }

        /// <summary>
        /// Uploads the scans of this object (ScanPoints) to the scan-processing engine, moved so that
        /// the object's centre lies at the origin as the views show it (its centre trafo), and keeps,
        /// per scan, its engine id, its PCM file name and its trafo as stored trafo in the object's
        /// entry of the PagodaResourceTable.
        /// </summary>
        internal void UploadToPagoda()
        {
            List<Matrix4f> trafos = new List<Matrix4f>();
            List<float[]> scans = ScanPoints(trafos);
            foreach (float[] scan in scans)
                for (int i = 0; i + 2 < scan.Length; i += 3)
                {
                    scan[i] -= CenterX;
                    scan[i + 1] -= CenterY;
                    scan[i + 2] -= CenterZ;
                }
            List<string> fileNames = new List<string>();
            if (this is PCMRegistrationObjectDesc)
                AddFileNamesToList(fileNames);
            int[] ids = new int[scans.Count];
            for (int i = 0; i < scans.Count; i++)
                AlneVik.Module1.PAGDLL_AddCloudData(scans[i].Length / 3, scans[i], null, null, null, 0.0f, out ids[i]);
            lock (PagodaResourceTable.LockObject())
            {
                PagodaResourceTable.ObjectInfo info = PagodaResourceTable.Instance().NeedObjectInfo(ObjectName);
                // An object uploaded again keeps its registration, and the trafos its PCMs had
                // before (a registration saved into them since is the registration's).
                bool uploadedBefore = info.Count == scans.Count;
                if (!uploadedBefore)
                {
                    info.Alloc(scans.Count);
                    info.CenterTrafo.SetTranslation(-CenterX, -CenterY, -CenterZ);
                }
                for (int i = 0; i < scans.Count; i++)
                {
                    info.set_ScanID(i, ids[i]);
                    if (i < fileNames.Count)
                        info.set_PcmFileName(i, fileNames[i]);
                    if (!uploadedBefore)
                        info.get_StoredTrafo(i).Assign(trafos[i]);
                }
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
