using System;
using System.Collections.Generic;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX includes access to the Multi Case,
    ///  Multi Die Presentation and impression upgrade features.
    /// </summary>
    [Serializable]
    public sealed class MapFxProUpgrade
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public MapFxProUpgrade()
            : base(s_resources.ProUpgradeFeature)
        {

            // The bundles nest: this one includes the impression upgrade, so it grants that
            // upgrade's four subfeatures as well.
            Subfeatures = new List<Feature>(3)
            {
                new MultiCaseFeature(),
                new MultiDiePresentationFeature(),
                new MapFxImpressionUpgrade()
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX includes access to various pro upgrades features
        /// </summary>
        protected internal override ushort Code
        {
            // This is the highest feature code here. New features need an unused value below 512.
            get
            {
                return 20;
            }
        }

        #endregion

    }
}
