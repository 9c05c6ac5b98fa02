using System;
using System.Collections.Generic;

using DalroTec;

namespace SO.Licensing
{
    /// <summary>
    /// The TAN contains all of the relevant data about a license
    /// 
    /// Includes name of the resellers, feature codes, maintenance periods
    /// </summary>
    internal sealed class TransactionNumber
    {
        #region Constants

        /// <summary>
        /// The number of bytes needed for a TAN
        /// </summary>
        private const int ByteCount = 5;

        /// <summary>
        /// The number of bits used to indicate TAN version
        /// </summary>
        private const int VersionBitCount = 3;

        /// <summary>
        /// The number of bits used to indicate maintenance start date (in number of months since April 2013)
        /// </summary>
        private const int TimestampBitCount = 12;

        /// <summary>
        /// The number of bits used to indicate maintenance duration
        /// </summary>
        private const int NumMonthsAvailableBitCount = 6;

        /// <summary>
        /// The number of bits used to indicate the reseller to which this license is associated
        /// </summary>
        private const int ResellerBitCount = 10;

        /// <summary>
        /// Indicates the only recognized value of this TAN's "Version" field
        /// </summary>
        private const ushort CurrentVersion = 0;

        /// <summary>
        /// The number of bits in a byte
        /// </summary>
        private const int BitsPerByte = 8;

        #endregion

        #region Members

        /// <summary>
        /// Version format of the license. Versioning number
        /// </summary>
        private readonly ushort m_Version;

        /// <summary>
        /// The code by which the associated reseller is uniquely identified
        /// </summary>
        internal readonly byte ResellerCode;

        /// <summary>
        /// The code of the module which is made accessible
        /// </summary>
        internal readonly ushort FeatureCode;

        /// <summary>
        /// The timestamp for the beginning of the maintenance gracetime
        /// 
        /// NOTE: This timestamp is represented as the number of months (SINCE April 2013)
        /// </summary>
        internal readonly int MaintenanceStartDate;

        /// <summary>
        /// The total count of months of maintenance which shall be given at this maintenance upgrade
        /// 
        /// NOTE: Limited to the range of the 6 bits available for it
        /// </summary>
        internal readonly int MaintenanceDuration;

        #endregion

        #region Constructors

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="associatedReseller">
        /// Reseller to sell the New scanner
        /// </param>
        /// <param name="associatedFeature">
        /// The new feature of the license
        /// </param>
        /// <param name="availabilityDate">
        /// The first date on which the license is valid
        /// </param>
        /// <param name="numMonthsAvailable">
        /// The total count of months of maintenance which shall be given at this maintenance upgrade
        /// </param>
        /// <exception cref="ArgumentException">
        /// Throws this when "associatedReseller" is null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Throws this when "associatedFeature" is null
        /// </exception>
        /// <exception cref="ArgumentException">
        /// Throws this when "numMonthsAvailable" is outside of the count range of months
        /// </exception>
        internal TransactionNumber(
            Reseller associatedReseller,
            Feature associatedFeature,
            MonthTimestamp availabilityDate,
            int numMonthsAvailable)
        {
            //Validate parameters
            if (null == associatedReseller)
            {
                // Reseller and feature are checked before the date, so a missing one is reported
                // first.
                throw new ArgumentException("A TransactionNumber must be associated with a Reseller!",
                                            "associatedReseller");
            }
            if (null == associatedFeature)
            {
                throw new ArgumentException("A TransactionNumber must be associated with a feature!",
                                            "associatedFeature");
            }
            //This line just means to check that our Implementation began before the given date
            if (SO_Time.ImplementationBeginDate.GetMonthsSince(availabilityDate) > 0)
            {
                // This rejects a date for which GetMonthsSince, measured from the implementation
                // begin date, is positive. Only such dates give a non-negative month offset to
                // store.
                throw new ArgumentException(string.Format(
                    "The date (year: {0} month {1}) is invalid for a TransactionNumber!",
                    availabilityDate.Year, availabilityDate.Month), "availabilityDate");
            }
            if (numMonthsAvailable < 0)
            {
                throw new ArgumentException(
                    "Invalid months of availability for a Transaction Number",
                    "numMonthsAvailable");
            }
            // 2 << 5 is 64, the first value that does not fit the 6-bit duration field. Allowed
            // values are 0 to 63.
            if (numMonthsAvailable >= ((uint)2 << 5))
            {
                throw new ArgumentException(
                    "A Transaction Number may not grant access for so many months",
                    "numMonthsAvailable");
            }

            //Store code corresponding to given reseller
            m_Version = CurrentVersion;
            // A freshly built number always carries CurrentVersion. Only the decoding constructor
            // can produce another version.
            ResellerCode = associatedReseller.Code;

            //Store code corresponding to given feature
            FeatureCode = associatedFeature.Code;

            //Store available maintenance period (expiration date information)
            MaintenanceStartDate =
                availabilityDate.GetMonthsSince(SO_Time.ImplementationBeginDate);
            // The start offset is not range-checked against its 12-bit field. 4095 months is the
            // largest offset that field can hold.
            MaintenanceDuration = numMonthsAvailable;
        }

#pragma warning disable 0675

        /// <summary>
        /// Convenience constructor
        /// </summary>
        /// <param name="encodedTan">
        /// Encoded license information
        /// NOTE: An encoded license looks like <Cust ID/Sensor ID> + <Encoded TAN>
        /// NOTE: Represented as a base-16 string where every two characters represent 1 byte
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// Thrown when given bytes are null
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown when given bytes aren't the expected/supported length
        /// </exception>
        internal TransactionNumber(byte[] encodedTan)
        {
            // The input is the TAN part only, without the sensor bytes.
            if (null == encodedTan)
            {
                throw new ArgumentNullException("encodedTan");
            }
            if (ByteCount != encodedTan.Length)
            {
                // Exactly 5 bytes, or 40 bits, are accepted, so a longer or shorter input is
                // rejected rather than padded.
                throw new ArgumentOutOfRangeException("encodedTan",
                                                      "The bytes provided to indicate a Transaction Number are invalid");
            }

            //Copy the bytes into a mutable list, least significant first
            List<byte> bytesToDecode = new List<byte>();
            //Add non-zero bytes
            for (int i = (encodedTan.Length - 1); i >= 0; i--)
            {
                // The bytes are stored most significant first. Reversing them gives the least
                // significant first order that BitConverter reads on a little-endian host.
                bytesToDecode.Add((byte)encodedTan.GetValue(i));
            }
            //Fill-in zeros so we have an 8-byte UInt64 when we're done
            for (int i = encodedTan.Length; i < 8; i++)
            {
                // The top 3 bytes are zero, so the 40-bit value sits in the low bits of the 64-bit
                // value.
                bytesToDecode.Add(0);
            }

            //Build up the license information...
            ulong decodedValue = BitConverter.ToUInt64(bytesToDecode.ToArray(), 0);
            // Fields are read from the top down. Version is bits 37 to 39, the start date bits 25
            // to 36, the duration bits 19 to 24, the reseller bits 9 to 18, and the feature bits 0
            // to 8.
            int ccBidx = ByteCount * BitsPerByte;
            //First is the API version
            ccBidx -= VersionBitCount;
            // The version is read but not compared with CurrentVersion here.
            m_Version = (ushort)ExtractValue(decodedValue, ccBidx, VersionBitCount);
            //Second is the maintenance start date
            ccBidx -= TimestampBitCount;
            MaintenanceStartDate = (int)ExtractValue(decodedValue, ccBidx, TimestampBitCount);
            //Third is the license duration
            ccBidx -= NumMonthsAvailableBitCount;
            MaintenanceDuration = (int)ExtractValue(decodedValue, ccBidx, NumMonthsAvailableBitCount);
            //Fourth is the reseller's unique identifier
            ccBidx -= ResellerBitCount;
            // The reseller field is 10 bits wide, but the result is cast to a byte, so only its
            // low 8 bits are kept.
            ResellerCode = (byte)ExtractValue(decodedValue, ccBidx, ResellerBitCount);
            //Fifth is the unique identifier for the module in question which the user is "permitted" to use
            FeatureCode = (ushort)ExtractLeastSignificantBitsValue(decodedValue, ccBidx);
        }

#pragma warning restore 0675

        #endregion

        #region Internal interface

        /// <summary>
        /// Encodes the TAN into a set of bytes for easy insertion into a UI-editable container
        /// </summary>
        /// <returns>
        /// A set of bytes which represent this TAN
        /// </returns>
        internal SO_ByteArray Encode()
        {
            //First combine all of the different data values
#pragma warning disable 0675
            long fullValue = 0;

            // This must mirror the decoding order exactly. For example, version 0, start 5,
            // duration 12, reseller 1 and feature 4 give 0x0A600204, stored as 00 0A 60 02 04.
            int crBidx = BitsPerByte * ByteCount;
            //First is the version number
            crBidx -= VersionBitCount;
            fullValue += ((long)m_Version) << crBidx;
            //Next is the maintenance start date
            crBidx -= TimestampBitCount;
            // This round-trips the offset through MonthTimestamp and back, so the value shifted in
            // is an offset from the implementation begin date.
            MonthTimestamp maintStartDate = SO_Time.ImplementationBeginDate.GetTimestampInFuture(MaintenanceStartDate);
            long maintStartDateValue = maintStartDate.GetMonthsSince(SO_Time.ImplementationBeginDate);
            fullValue += maintStartDateValue << crBidx;
            //Next is the length of the maintenance
            crBidx -= NumMonthsAvailableBitCount;
            // The earlier range check keeps the duration below 64, so it cannot spill into the
            // start date bits.
            fullValue += (long)MaintenanceDuration << crBidx;
            //Next is the reseller code
            crBidx -= ResellerBitCount;
            fullValue += (((long)ResellerCode) << crBidx);
            //Lastly add in the feature code
            fullValue += FeatureCode;
#pragma warning restore 0675

            //Convert license to an immutable container
            byte[] bytesToEncode = BitConverter.GetBytes((ulong)fullValue);
            // Only the low 5 bytes are kept. They are emitted most significant first, mirroring
            // the reversal in the decoding constructor.
            List<byte> bytes = new List<byte>();
            //Add the significant bytes, most significant first
            for (int i = (ByteCount - 1); i >= 0; i--)
            {
                bytes.Add((byte)bytesToEncode.GetValue(i));
            }

            // This returns exactly 5 bytes, which is the length the decoding constructor requires.
            return new SO_ByteArray(bytes.ToArray());
        }

        #endregion

        #region Private utilities

        /// <summary>
        /// Extracts the value of the specified bits from a given value
        /// </summary>
        /// <param name="valueToExtract">
        /// The value from which to extract the desired value
        /// </param>
        /// <param name="startBitNo">
        /// The lowest bit from which to extract the value
        /// </param>
        /// <param name="numBitsToExtract">
        /// The number of bits to extract from the given value
        /// </param>
        /// <returns>
        /// A ulong value containing only the extracted bits' count (i.e. if the bits are 0, 0, 1, 0 the
        ///  returned value will be "2" where only the bits will be extracted excluding the surrounding
        ///  non-value bits.)
        /// </returns>
        private static ulong ExtractValue(ulong valueToExtract, int startBitNo, int numBitsToExtract)
        {
            //Generate a mask with the requested bits to extract 1's in their proper places
#pragma warning disable 0675
            ulong desiredValueFilter = 0;
            // The mask covers bits startBitNo through startBitNo plus numBitsToExtract minus 1.
            // For example, a start of 19 with a width of 6 masks bits 19 to 24.
            for (int i = startBitNo;
                 i < startBitNo + numBitsToExtract;
                 i++)
            {
                desiredValueFilter += ((ulong)1) << i;
            }

            //Then just mask-off the value to extract and shift it to the right
            return (valueToExtract & desiredValueFilter) >> startBitNo;
#pragma warning restore 0675
        }

        /// <summary>
        /// Extracts the value of the specified bits from a given value
        /// 
        /// NOTE: This uses the LEAST significant bits
        /// </summary>
        /// <param name="orgValue">
        /// The value from which to extract the desired value
        /// </param>
        /// <param name="numBitsToKeep">
        /// The number of least significant bits to keep
        /// </param>
        /// <returns>
        /// A ulong value containing only the extracted bits' count (i.e. if the bits are 0, 0, 1, 0 the
        ///  returned value will be "2" where only the bits will be extracted excluding the surrounding
        ///  non-value bits.)
        /// </returns>
        private static ulong ExtractLeastSignificantBitsValue(ulong orgValue, int numBitsToKeep)
        {
            //Generate a mask with the requested bits to extract 1's in their proper places
            ulong desiredValueFilter = 0;
            // With numBitsToKeep equal to 9, the mask is 0x1FF, so the feature value is limited to
            // 0 to 511.
            for (int i = 0;
                 i < numBitsToKeep;
                 i++)
            {
                desiredValueFilter += ((ulong)1) << i;
            }

            //Then just mask-off the value to extract
            return (orgValue & desiredValueFilter);
        }

        #endregion

    }
}
