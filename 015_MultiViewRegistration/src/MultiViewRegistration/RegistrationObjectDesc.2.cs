namespace MultiViewRegistration
{
    using System;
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
    }
}
