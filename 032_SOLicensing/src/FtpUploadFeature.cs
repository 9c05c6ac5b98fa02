using System;

using SO.Resources;

namespace SO.Licensing
{
    /// <summary>
    /// Use this to indicate that this SO_MAPFX is FTP upload enabled
    /// </summary>
    [Serializable]
    public sealed class FtpUploadFeature
        : Feature
    {
        #region Constructor

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public FtpUploadFeature()
            : base(s_resources.FtpUploadFeature)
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
            // Issued licenses store this number, so renumbering would silently change the feature
            // they unlock.
            get
            {
                return 10;
            }
        }


        #endregion

    }
}
