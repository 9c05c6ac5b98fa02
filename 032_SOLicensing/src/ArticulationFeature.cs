using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, a manual articulation can be created for a pair of
    /// maxillary and mandibular jaw scans. This articulation can be applied to all
    /// activities from Model to Dentalcad
    /// </summary>
    [Serializable]
    public sealed class ArticulationFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public ArticulationFeature()
            : base(s_resources.FeatureArticulation)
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
            // The decoder resolves a license back to this type through this number, so two
            // features sharing it would be indistinguishable.
            get
            {
                // It must stay below 512 to survive the 9-bit feature field.
                return 9;
            }
        }

        #endregion

    }
}
