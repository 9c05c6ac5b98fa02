namespace SO.Licensing
{
    /// <summary>
    /// Use this class to represent a reseller license
    /// </summary>
    public sealed class NorbeLor
        : Reseller
    {
        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public NorbeLor()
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
                return "Westbrook Solutions";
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
                return "Westbrook Solutions GmbH";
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
                return "https://westbrook-solutions.example/";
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
                return "WS";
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
                // Issued licenses carry this value, so it must stay unique among resellers.
                return 7;
            }
        }

        #endregion
    }
}
