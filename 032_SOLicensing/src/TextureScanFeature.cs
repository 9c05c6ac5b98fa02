using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, a texture scan can be initiated
    /// </summary>
    [Serializable]
    public sealed class TextureScanFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public TextureScanFeature()
            : base(s_resources.SelectedTextureScan)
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
            // This value also appears as a subfeature of the impression upgrade, which changes
            // along with it.
            get
            {
                // It must stay unique and below 512 to survive the 9-bit feature field.
                return 11;
            }
        }

        #endregion

    }
}
