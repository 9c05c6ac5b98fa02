using System;
using System.Collections.Generic;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX includes access to BOTH the Multi Case
    ///  and Second Die features.
    /// </summary>
    [Serializable]
    public sealed class MultiCaseAndSecondDieFeatures
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public MultiCaseAndSecondDieFeatures()
            : base(s_resources.FeatureMultiCaseAndSecondDie)
        {
            // Buying this one code grants both child features. Each child keeps its own code so it
            // can still be checked separately.
            Subfeatures = new List<Feature>(2)
            {
                new MultiCaseFeature(),
                new SecondDieFeature()
            };
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX includes access to the Multi Case and 2nd Die features
        /// </summary>
        protected internal override ushort Code
        {
            // This bundle code is separate from the codes of its two subfeatures, so a license can
            // carry either the bundle or a single feature.
            get
            {
                return 5;
            }
        }

        #endregion

    }
}
