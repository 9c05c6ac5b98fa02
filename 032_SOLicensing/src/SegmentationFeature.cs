using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, a 3D model can be "segmented" and separate geofrenced
    ///  regions applied to these new parts.
    /// </summary>
    [Serializable]
    public sealed class SegmentationFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public SegmentationFeature()
            : base(s_resources.FeatureSegmentation)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        ///
        /// Code may not be purchased directly for this, so say it's not available for purchase
        /// </summary>
        protected internal override bool IsAvailableForPurchase
        {
            // This feature is reached only through a bundle or parent feature, so it is kept out
            // of what can be offered for purchase on its own.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this feature is uniquely defined
        /// 
        /// NOTE: It is highly recommended that the codes be unique across all Features
        /// </summary>
        protected internal override ushort Code
        {
            // The code is still needed even though the feature is not sold alone, because a
            // license can still decode to it.
            get
            {
                return 8;
            }
        }

        #endregion

    }
}
