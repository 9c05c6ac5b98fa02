using System;
using System.Collections.Generic;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX includes access to the Auto Articulation,
    ///  Second Die, Impression Scan and Texture Scan features.
    /// </summary>
    [Serializable]
    public sealed class MapFxImpressionUpgrade
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public MapFxImpressionUpgrade()
            : base(s_resources.ImpressionUpgradeFeature)
        {

            // One upgrade code grants all four listed features. Auto articulation comes only
            // through bundles like this one.
            Subfeatures = new List<Feature>(4)
            {
                new AutoArticulationFeature(),
                new SecondDieFeature(),
                new ImpressionScanFeature(),
                new TextureScanFeature()
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX includes access to the impression upgrade features
        /// </summary>
        protected internal override ushort Code
        {
            // There is no feature with code 18 in this set, so the next free code is not simply
            // this value minus one.
            get
            {
                return 19;
            }
        }

        #endregion

    }
}
