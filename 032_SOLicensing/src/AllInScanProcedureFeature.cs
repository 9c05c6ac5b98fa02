using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, an impression and texture scan can be initiated combined
    /// with automatic case creation
    /// </summary>
    [Serializable]
    public sealed class AllInScanProcedureFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public AllInScanProcedureFeature()
            : base(s_resources.ActivityAllInScanProcedureFeature)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this feature is uniquely defined
        /// 
        /// NOTE: It is highly recommended that the codes be unique across all Features
        /// </summary>
        protected internal override ushort Code
        {
            // Licenses already issued decode to this feature by this exact number, so it must stay
            // unique and fixed.
            get
            {
                return 13;
            }
        }

        #endregion

    }
}
