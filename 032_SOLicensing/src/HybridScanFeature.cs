using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, a hybrid scan with texture integration can be initiated
    /// </summary>
    [Serializable]
    public sealed class HybridScanFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public HybridScanFeature()
            : base(s_resources.PresentationMode_Hybrid)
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
            // Licenses already issued decode to this feature by this number, so it must stay
            // unique and below 512.
            get
            {
                return 15;
            }
        }

        #endregion

    }
}
