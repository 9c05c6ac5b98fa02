namespace SO.Licensing
{
    /// <summary>
    /// Use this class to represent a reseller license
    /// </summary>
    public sealed class TelviRen
        : Reseller
    {
        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        public TelviRen()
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
                return "Northvale";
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
                return "Northvale AG";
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
                return "http://www.northvale.example/";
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
                return "NV";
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
                // This reseller's identity in encoded licenses is this code. Renumbering it
                // reassigns every license already issued.
                return 1;
            }
        }

        #endregion

    }
}
