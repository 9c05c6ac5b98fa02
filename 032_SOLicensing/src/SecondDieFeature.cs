using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX includes access to the Second Die feature.
    /// </summary>
    [Serializable]
    public sealed class SecondDieFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public SecondDieFeature()
            : base(s_resources.SecondDie)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this SO_MAPFX includes access to the Second Die feature
        /// </summary>
        protected internal override ushort Code
        {
            // This value also appears as a subfeature of two bundles. Changing it changes what
            // those bundles grant as well as standalone licenses.
            get
            {
                // The decoding side keeps only the low 9 bits of the feature field, so codes must
                // stay below 512.
                return 6;
            }
        }

        #endregion

    }
}
