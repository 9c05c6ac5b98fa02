using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX includes access to the Virtual Articulator
    ///  feature.
    /// </summary>
    [Serializable]
    public sealed class VirtualArticulatorFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public VirtualArticulatorFeature()
            : base(s_resources.FeatureVirtualArticulator)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX includes access to the Virtual Articulator feature
        /// </summary>
        protected internal override ushort Code
        {
            // This code is written into the feature field of a transaction number, so changing it
            // changes what licenses already issued will unlock.
            get
            {
                // On decoding, this feature comes back only through this number, so it must stay
                // distinct from every other feature code.
                return 4;
            }
        }

        #endregion

    }
}
