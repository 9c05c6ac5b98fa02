using System;
using System.Collections.Generic;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// When this feature is available, an additional UI button is available which performs
    ///  several activities in sequence
    /// </summary>
    [Serializable]
    public sealed class ComfortModeFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public ComfortModeFeature()
            : base(s_resources.ComfortModeFeature)
        {

            // Comfort mode runs several activities in sequence, and auto articulation is granted
            // along with it here.
            Subfeatures = new List<Feature>(1)
            {
                new AutoArticulationFeature()
            };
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
            // The parent code is distinct from its child's, so a license for the child alone
            // grants nothing more.
            get
            {
                return 17;
            }
        }

        #endregion

    }
}
