namespace SO.Licensing
{
    /// <summary>
    /// Use this class to represent the manufacturer's own license
    /// </summary>
    public sealed class SelnoTia
        : Reseller
    {
        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public SelnoTia()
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
                return "Brightlens";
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
                return "Brightlens Sensors GmbH";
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
                return "http://www.brightlens.example/";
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
                return "BL";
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
                // Code 0 is this reseller. The code is written into the 10-bit reseller field, and
                // issued licenses map back to a reseller through it.
                return 0;
            }
        }

        #endregion

    }
}
