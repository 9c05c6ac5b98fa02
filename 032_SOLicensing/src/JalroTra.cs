namespace SO.Licensing
{
    /// <summary>
    /// Use this class to represent a reseller license
    /// </summary>
    public sealed class JalroTra
        : Reseller
    {
        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public JalroTra()
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the name of the reseller (NOTE: Should be short enough to be displayed as a customer name in a table
        /// </summary>
        public override string Name
        {
            get
            {
                // This is the display name, kept short enough to fit a table column.
                return "Ridgefield Labs";
            }
        }

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the formal name of the reseller
        /// </summary>
        public override string FormalName
        {
            get
            {
                return "Ridgefield Labs GmbH";
            }
        }

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the URL of the reseller
        /// </summary>
        public override string URL
        {
            get
            {
                return "http://www.ridgefield.example/";
            }
        }

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the short name of the reseller
        /// </summary>
        public override string ShortName
        {
            get
            {
                // This short name is not an abbreviation, unlike most of the others.
                return "Ridgefield";
            }
        }

        /// <summary>
        /// Overridden base member
        /// 
        /// Indicates the code by which this reseller is uniquely defined
        /// 
        /// NOTE: It is highly recommended that the codes be unique across all Resellers
        /// </summary>
        protected internal override byte Code
        {
            get
            {
                // Codes 2, 4 and 5 are not used by the resellers here, so the codes are not
                // contiguous.
                return 3;
            }
        }

        #endregion

    }
}
