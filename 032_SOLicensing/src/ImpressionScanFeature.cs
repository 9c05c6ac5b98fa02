using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, an impression scan can be initiated
    /// </summary>
    [Serializable]
    public sealed class ImpressionScanFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public ImpressionScanFeature()
            : base(s_resources.ActivityImpressionScanFeature)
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
            // This code is also granted through the impression upgrade bundle, so it must match
            // there as well.
            get
            {
                // It must stay unique and below 512 to survive the 9-bit feature field.
                return 12;
            }
        }

        #endregion

    }
}
