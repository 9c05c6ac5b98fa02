/*
 * Packs a transaction number into five bytes (40 bits) and reads it back, with fields laid out
 * from most to least significant: a 3-bit version, a 12-bit month offset from
 * SO_Time.ImplementationBeginDate, 6 bits of months available, a 10-bit reseller code and a 9-bit
 * feature code. The byte constructor decodes this layout and ToBytes encodes the same layout, so
 * the two match. The other constructor checks its arguments before storing them, and the getters
 * expose the decoded or stored fields.
 */
using System;
using System.Collections.Generic;
using DalroTec;
using static GlobalMembers;

namespace IxbeLix {
    public sealed class SO_TransactionNumber {

        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        /// <summary>
        /// Before any checks, all fields are set to empty defaults, so an object built from a null
        /// reseller, feature or date keeps those defaults instead of throwing.
        /// </summary>
        internal SO_TransactionNumber(Reseller associatedReseller, Feature associatedFeature, MonthTimestamp availabilityDate, int numMonthsAvailable) {
            myVersion = ourCurrentVersion;
            myReseller = null;
            myFeatureCode = UInt16.MaxValue;
            myAvailabilityDate = null;
            myNumMonthsAvailable = 0;

            if(null == associatedReseller || null == associatedFeature || null == availabilityDate) {
                return;
            }

            if (associatedReseller == null) {
                throw new ArgumentException("A Transaction Number must be associated with a reseller", nameof(associatedReseller));
            }
            if (associatedFeature == null) {
                throw new ArgumentException("A Transaction Number must be associated with a feature", nameof(associatedFeature));
            }
            // Rejects an availability date for which the implementation begin date reports a
            // positive month count, since the encoded timestamp is an offset from that begin date.
            if(SO_Time.ImplementationBeginDate.GetMonthsSince(availabilityDate) > 0) {
                throw new ArgumentException(string.Format("The date (year: {0} month {1}) is invalid for a Transaction Number",
                                                          availabilityDate.Year, availabilityDate.Month),
                                            nameof(availabilityDate));
            }
            if(numMonthsAvailable < 0) {
                throw new ArgumentException("Invalid months of availability for a Transaction Number", nameof(numMonthsAvailable));
            }
            // The count must fit in 6 bits, so it can be at most 63; a value of 64 throws.
            if(numMonthsAvailable >= (1 << ourNumMonthsAvailableBitCount)) {
                throw new ArgumentException("A Transaction Number may not grant access for so many months", nameof(numMonthsAvailable));
            }

            myVersion = ourCurrentVersion;
            myReseller = associatedReseller;
            myFeatureCode = associatedFeature.getInternalCode();
            myAvailabilityDate = availabilityDate;
            myNumMonthsAvailable = numMonthsAvailable;
        }

        /// <summary>
        /// Empty defaults are set first, so a null array gives an object with no reseller or date.
        /// </summary>
        internal SO_TransactionNumber(byte[] bytesTAN) {
            myVersion = ourCurrentVersion;
            myReseller = null;
            myFeatureCode = UInt16.MaxValue;
            myAvailabilityDate = null;
            myNumMonthsAvailable = 0;

            if(null == bytesTAN) {
                return;
            }

            // Only exactly ourByteCount (5) bytes are accepted, because the bit layout fills
            // precisely 40 bits.
            if (bytesTAN.Length != ourByteCount) {
                throw new ArgumentOutOfRangeException(nameof (bytesTAN), "The bytes provided to indicate a Transaction Number are invalid");
            }

            if(representsJunkTAN(bytesTAN)) {
                myVersion = ourCurrentVersion;
                myReseller = new SelnoTia();
                myFeatureCode = (new MainActivitySoftwareAccessFeature()).getInternalCode();
                myAvailabilityDate = IxbeLixgrapher.DeploymentDate;
                myNumMonthsAvailable = ourDefaultMainSoftwareNumMonthsAvailable;
                return;
            }

            // On a little-endian host, reversing the array and padding it to 8 bytes for
            // BitConverter.ToUInt64 makes bytesTAN[0] the most significant of the 40 bits.
            List<byte> bytesTanInBigEndian = new List<byte>();
            // If the TAN is supplied on LE format, then we have to first convert it to BE.
            for(int idx = bytesTAN.Length - 1; idx >= 0; idx--) {
                bytesTanInBigEndian.Add((byte) ((byte[]) bytesTAN).GetValue(idx));
            }
            // The we need to pad the byte array, since we use 8 bytes to represent a ulong
            for (int idx = bytesTAN.Length; idx < 8; idx++) {
                bytesTanInBigEndian.Add(0);
            }

            ulong valueTAN = BitConverter.ToUInt64(bytesTanInBigEndian.ToArray(), 0);

            // Now let us start breaking down the number appropriately
            int currentStartBitNo = ourByteCount * 8;
            // Fields are taken from the top down: version from bits 37–39, timestamp from 25–36,
            // months from 19–24 and reseller from 9–18, leaving bits 0–8 for the feature.
            currentStartBitNo -= ourVersionBitCount;
            myVersion = (ushort) (maskOutValue(valueTAN, currentStartBitNo, ourVersionBitCount));
            currentStartBitNo -= ourTimestampBitCount;
            myAvailabilityDate = SO_Time.ImplementationBeginDate.GetTimestampInFuture((int)(maskOutValue(valueTAN, currentStartBitNo, ourTimestampBitCount)));
            currentStartBitNo -= ourNumMonthsAvailableBitCount;
            myNumMonthsAvailable = (int)(maskOutValue(valueTAN, currentStartBitNo, ourNumMonthsAvailableBitCount));
            currentStartBitNo -= ourResellerBitCount;
            myReseller = Reseller.fromCode(maskOutValue(valueTAN, currentStartBitNo, ourResellerBitCount));
            myFeatureCode = (UInt16) getLeastSignificantBitsValue(valueTAN, 9);
        }

        internal Reseller getReseller() {
            return myReseller;
        }

        internal UInt16 getFeatureCode() {
            return myFeatureCode;
        }

        internal MonthTimestamp getStartDate() {
            return myAvailabilityDate;
        }

        /// <summary>
        /// A count of 63, the largest 6-bit value, is treated as open-ended and returns a fixed
        /// far-off month. Any other count adds that many months to the start date.
        /// </summary>
        internal MonthTimestamp getExpirationDate() {
            if(63 != myNumMonthsAvailable) {
                return myAvailabilityDate.GetTimestampInFuture(myNumMonthsAvailable);
            }
            return new MonthTimestamp(2050, 6);
        }

        /// <summary>
        /// Builds the same 40-bit layout the byte constructor decodes, shifting each field into
        /// place with the same bit offsets.
        /// </summary>
        internal byte[] ToBytes() {
            long bigEndianByteValue = 0;

            // Now let us start breaking down the number appropriately
            int NumBitsToOffsetWithLeftShift = ourByteCount * 8;
            NumBitsToOffsetWithLeftShift -= ourVersionBitCount;
            bigEndianByteValue += (long)myVersion << NumBitsToOffsetWithLeftShift;
            NumBitsToOffsetWithLeftShift -= ourTimestampBitCount;
            bigEndianByteValue += (long)(myAvailabilityDate.GetMonthsSince(SO_Time.ImplementationBeginDate)) << NumBitsToOffsetWithLeftShift;
            NumBitsToOffsetWithLeftShift -= ourNumMonthsAvailableBitCount;
            bigEndianByteValue += (long)myNumMonthsAvailable << NumBitsToOffsetWithLeftShift;
            NumBitsToOffsetWithLeftShift -= ourResellerBitCount;
            bigEndianByteValue += (Convert.ToInt64(myReseller.getCode()) << NumBitsToOffsetWithLeftShift);
            bigEndianByteValue += myFeatureCode;
            // Now we need to start shoveling it out as bytes
            byte[] totalTransactionAsBytes = BitConverter.GetBytes(bigEndianByteValue);

            // Now convert to LE
            List<byte> LEByteList = new List<byte>();
            for (int idx = 4; idx >= 0; idx--) {
                LEByteList.Add((byte)totalTransactionAsBytes.GetValue(idx));
            }

            return LEByteList.ToArray();
        }

        /// <summary>
        /// Builds a mask with bits startBitNo through startBitNo+numBitsToMask−1 set, then shifts
        /// the selected bits down. For example, start 37 with 3 bits masks 0b111&lt;&lt;37 and
        /// returns the version as 0–7.
        /// </summary>
        private ulong maskOutValue(ulong valueToMask, int startBitNo, int numBitsToMask) {
            ulong maskByte = 0;
            for(int currentBitNo = startBitNo; currentBitNo < startBitNo + numBitsToMask; currentBitNo++) {
                maskByte += (ulong)1 << currentBitNo;
            }
            return (valueToMask & maskByte) >> startBitNo;
        }

        /// <summary>
        /// Keeps only the lowest numBitsToKeep bits. With 9 bits the mask is 0x1FF, giving a
        /// feature code from 0 to 511.
        /// </summary>
        private ulong getLeastSignificantBitsValue(ulong orgValue, int numBitsToKeep) {
            ulong maskByte = 0;
            for (int currentBitNo = 0; currentBitNo < numBitsToKeep; currentBitNo++) {
                maskByte += (ulong) 1 << currentBitNo;
            }
            return (orgValue & maskByte);
        }

        /// <summary>
        /// Returns false for every input, so the byte constructor always goes on to decode the
        /// bits.
        /// </summary>
        internal static bool representsJunkTAN(byte[] tanBytes) {
            return false;
        }

        private UInt16 myVersion;

        private Reseller myReseller;

        private UInt16 myFeatureCode;

        private MonthTimestamp myAvailabilityDate;

        private int myNumMonthsAvailable;
    }
}
