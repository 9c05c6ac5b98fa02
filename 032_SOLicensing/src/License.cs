using System;

using DalroTec;
using SO.SensorInfo;

namespace SO.Licensing
{
    /// <summary>
    /// Use one of these to model a License entity - contains resellers, SO_MAPFX features, and dates
    /// </summary>
    public sealed class License
    {
        /// <summary>
        /// The transaction number holding the reseller, feature and maintenance data
        /// </summary>
        private readonly TransactionNumber m_TransactionNumber;

        /// <summary>
        /// Number of bytes that contains the sensor identifier
        /// </summary>
        internal const int SensorIdByteCount = 3;

        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="sensorID">
        /// The identifier for the sensor to which this license grants access to a feature
        /// </param>
        /// <param name="associatedReseller">
        /// The reseller to which this license grants access to a feature
        /// </param>
        /// <param name="associatedFeature">
        /// The feature to which this license grants access
        /// </param>
        /// <param name="availabilityDate">
        /// The start date of maintenance
        /// </param>
        /// <param name="numMonthsAvailable">
        /// The number of months of maintenance
        /// </param>
        /// <exception cref="System.ArgumentNullException">
        /// Throws this when "associatedReseller" is null
        /// </exception>
        /// <exception cref="System.ArgumentNullException">
        /// Throws this when "availabilityDate" is null
        /// </exception>
        public License(
            SensorID sensorID,
            Reseller associatedReseller,
            Feature associatedFeature,
            MonthTimestamp availabilityDate,
            int numMonthsAvailable)
        {
            // Each argument is checked here before the transaction number is built, so the caller
            // sees the argument name of a public parameter.
            if (null == associatedReseller)
            {
                throw new ArgumentNullException("associatedReseller");
            }
            if (null == associatedFeature)
            {
                throw new ArgumentNullException("associatedFeature");
            }
            if (null == availabilityDate)
            {
                throw new ArgumentNullException("availabilityDate");
            }

            // The sensor is checked last but before encoding, so no transaction number is built
            // without a sensor.
            SensorID = sensorID ?? throw new ArgumentNullException("sensorID");

            // The transaction number also validates the date and month count. numMonthsAvailable
            // must be in the range 0 to 63, or it throws.
            m_TransactionNumber = new TransactionNumber(
                associatedReseller,
                associatedFeature,
                availabilityDate,
                numMonthsAvailable
            );
        }

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="decodedBytes">
        /// Byte array of sensor identifier AND TAN
        /// </param>
        internal License(SO_ByteArray decodedBytes)
        {
            // The layout is 3 sensor bytes followed by 5 TAN bytes, 8 bytes in total, matching the
            // layout that Bytes produces.
            if (null == decodedBytes)
            {
                throw new ArgumentNullException("decodedBytes");
            }

            // The first SensorIdByteCount bytes hold the sensor.
            SensorID = new SensorID(decodedBytes.Sub(0, 3).ToBytes());
            // Everything after the sensor must be exactly 5 bytes, or the TransactionNumber
            // constructor throws ArgumentOutOfRangeException.
            m_TransactionNumber =
                new TransactionNumber(decodedBytes.Sub(3).ToBytes());
        }

        #endregion

        #region Public interface

        /// <summary>
        /// Indicates the sensor identifier which is licensed with these licensees
        /// </summary>
        public SensorID SensorID { get; private set; }

        /// <summary>
        /// The particular feature associated with this license
        /// </summary>
        public Feature Feature
        {
            get
            {
                // The feature is looked up again from its code on every read. A code no feature
                // carries depends on what FromCode does with it.
                return Feature.FromCode(m_TransactionNumber.FeatureCode);
            }
        }

        /// <summary>
        /// The reseller associated with this license
        /// </summary>
        public Reseller Reseller
        {
            get
            {
                return Reseller.FromCode(m_TransactionNumber.ResellerCode);
            }
        }

        /// <summary>
        /// The first date on which the licensee allows access to the feature
        /// </summary>
        public MonthTimestamp StartDate
        {
            get
            {
                // The stored start is a month offset from ImplementationBeginDate. For example, an
                // offset of 5 means five months after that date.
                return SO_Time.ImplementationBeginDate.GetTimestampInFuture(
                    m_TransactionNumber.MaintenanceStartDate);
            }
        }

        /// <summary>
        /// The date on which the licensee ceases to allow access to the feature
        /// </summary>
        public MonthTimestamp ExpirationDate
        {
            get
            {
                // The expiration is the start plus the stored duration. For example, with a start
                // offset of 5 and a duration of 12, it is 17 months after the begin date.
                return StartDate.GetTimestampInFuture(m_TransactionNumber.MaintenanceDuration);
            }
        }

        /// <summary>
        /// Byte representation
        /// </summary>
        internal SO_ByteArray Bytes
        {
            get
            {
                // The sensor bytes come first, then the TAN bytes. The internal constructor
                // expects exactly this order.
                return SensorID.Encode() + m_TransactionNumber.Encode();
            }
        }

        #endregion

    }
}
