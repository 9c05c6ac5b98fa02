using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, 2 separately scanned jaws are articulated
    /// </summary>
    [Serializable]
    public sealed class AutoArticulationFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public AutoArticulationFeature()
            : base(s_resources.AutoArticulationFeature)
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
            // This feature is granted only as a subfeature of comfort mode and the impression
            // upgrade, never sold alone.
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
            // It still needs a unique code, because the parents' subfeature lists and any decoded
            // license refer to it.
            get
            {
                return 16;
            }
        }

        #endregion

    }
}
