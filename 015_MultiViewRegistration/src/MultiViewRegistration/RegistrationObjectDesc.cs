/*
 * Holds the registration settings for one object: its name, the three display colours, a centre
 * point, upside-down flags, ICP search-radius factors for automatic and manual registration, and
 * whether vertex colours are ignored. Subclasses provide the data side: file names, deleting data,
 * adding the object to a 3D view control, building point clouds, computing the centre, and
 * reporting emptiness and the number of scan IDs. Colours are stored as packed ints built the way
 * MakeColor packs them. Clone gives a shallow copy that shares reference fields.
 */
namespace MultiViewRegistration
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;

    public abstract partial class RegistrationObjectDesc : ICloneable
    {
        private float m_autoRegICPSearchRadFac;
        private bool m_bCouldBeUpsideDown;
        private bool m_bIgnoreVertexColors;
        private bool m_bIsUpsideDown;
        private float m_centerX;
        private float m_centerY;
        private float m_centerZ;
        /// <summary>
        /// Public static and writable, so one value is shared by every instance and any code can
        /// change it.
        /// </summary>
        public static float DefaultFilterRadius = 0.2f;
        public static float DefaultMergeRadius = 0.5f;
        private float m_manualRegICPSearchRadFac;
        private int m_nNormalColor;
        private int m_nRegFailedColor;
        private int m_nSelectedColor;
        private string m_objectName;

        /// <summary>
        /// Sets the defaults. Both ICP search-radius factors start at 10, and the centre stays at
        /// the origin until something sets it or a subclass computes it.
        /// </summary>
        public RegistrationObjectDesc(string objName)
        {
            this.m_objectName = objName;
            this.m_bIsUpsideDown = false;
            this.m_bCouldBeUpsideDown = false;
            this.m_nNormalColor = -3618616;
            this.m_nSelectedColor = -65281;
            this.m_nRegFailedColor = -16776961;
            this.m_centerX = 0f;
            this.m_centerY = 0f;
            this.m_centerZ = 0f;
            this.AutoRegICPSearchRadFac = 10f;
            this.ManualRegICPSearchRadFac = 10f;
            this.m_bIgnoreVertexColors = false;
        }

        public abstract void AddFileNamesToList(List<string> l);
        public abstract ViewerObject AddObjectToViewCtrl(AxSO_3DVCONTROLLib.AxSO_3DVControl view);
        public abstract float PickPointSphereRadius();
        public abstract void CalcCenter(ref float out_cx, ref float out_cy, ref float out_cz);
        /// <summary>
        /// Forwards to the overload that takes ScanProcessingModule.ModuleHandle.
        /// </summary>
        public virtual unsafe int CreateLowResPointCloud() => 
            this.CreateLowResPointCloud(ScanProcessingModule.ModuleHandle);

        protected abstract unsafe EmPointer* CreatePointCloud(EmPointer* p0, float minConf);
        /// <summary>
        /// MemberwiseClone keeps the runtime type, so the `as` cast does not yield null. Reference
        /// fields, including those of subclasses, end up shared by the original and the clone.
        /// </summary>
        public virtual object Clone() => 
            (base.MemberwiseClone() as RegistrationObjectDesc);

        public abstract void DeleteDataFromDisk();
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsPlasticineUnderground() => 
            this.IsPlasticineUnderground(0.8f, 5f);

        public static int MakeColor(Color color) => 
            ((((color.B | -256) << 8) | color.G) << 8) | color.R;

        public static int MakeColor(int r, int g, int b) => 
            (((b | -256) << 8) | g) << 8 | r;

        public float AutoRegICPSearchRadFac
        {
            get => 
                this.m_autoRegICPSearchRadFac;
            set => 
                this.m_autoRegICPSearchRadFac = value;
        }

        public float ManualRegICPSearchRadFac
        {
            get => 
                this.m_manualRegICPSearchRadFac;
            set => 
                this.m_manualRegICPSearchRadFac = value;
        }

        public float CenterX
        {
            get => 
                this.m_centerX;
            set => 
                this.m_centerX = value;
        }

        public float CenterY
        {
            get => 
                this.m_centerY;
            set => 
                this.m_centerY = value;
        }

        public float CenterZ
        {
            get => 
                this.m_centerZ;
            set => 
                this.m_centerZ = value;
        }

        public bool IgnoreVertexColors
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bIgnoreVertexColors;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bIgnoreVertexColors = value;
        }

        public abstract bool IsEmpty
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get;
        }

        public bool IsUpsideDown
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bIsUpsideDown;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bIsUpsideDown = value;
        }

        public bool CouldBeUpsideDown
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get => 
                this.m_bCouldBeUpsideDown;
            [param: MarshalAs(UnmanagedType.U1)]
            set => 
                this.m_bCouldBeUpsideDown = value;
        }

        public string ObjectName
        {
            get => 
                this.m_objectName;
            set => 
                this.m_objectName = value;
        }

        public int RegFailedColor
        {
            get => 
                this.m_nRegFailedColor;
            set => 
                this.m_nRegFailedColor = value;
        }

        public int SelectedColor
        {
            get => 
                this.m_nSelectedColor;
            set => 
                this.m_nSelectedColor = value;
        }

        public int NormalColor
        {
            get => 
                this.m_nNormalColor;
            set => 
                this.m_nNormalColor = value;
        }

        public abstract int NumberOfScanIDs { get; }
    }
}
