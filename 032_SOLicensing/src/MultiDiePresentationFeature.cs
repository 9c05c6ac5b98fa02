using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, the scanned die can be applied to new dies.
    /// </summary>
    [Serializable]
    public sealed class MultiDiePresentationFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public MultiDiePresentationFeature()
            : base(s_resources.MultiDie)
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
            // This code is also granted indirectly through the pro upgrade bundle.
            get
            {
                // It must stay unique and below 512 to survive the 9-bit feature field.
                return 14;
            }
        }

        #endregion
    }
}
