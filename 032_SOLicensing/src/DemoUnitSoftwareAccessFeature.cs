using System;
using System.Collections.Generic;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX is a "Demo Unit" which is updated to
    ///  provide "End Consumer access" to SO_MAPFX functionality which is usually only
    ///  available on "Reseller Demo Unit" SO_MAPFXs.
    /// </summary>
    [Serializable]
    public sealed class DemoUnitSoftwareAccessFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public DemoUnitSoftwareAccessFeature()
            : base(s_resources.DemoUnitSoftwareAccessFeature)
        {

            // A demo unit license grants the main activity access feature through this child, so
            // it needs no separate license for it.
            Subfeatures = new List<Feature>(1)
            {
                new MainActivitySoftwareAccessFeature()
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX is a "Demo Unit" which is updated to provide
        ///  "End Consumer access"
        /// </summary>
        protected internal override ushort Code
        {
            // Transaction numbers already issued carry this code, so it must stay stable and
            // unique among features.
            get
            {
                return 7;
            }
        }

        #endregion

    }
}
