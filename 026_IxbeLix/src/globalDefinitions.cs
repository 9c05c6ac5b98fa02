/*
 * Holds shared bit widths for serial numbers and transaction numbers, along with the version and
 * default month count. The transaction-number constructor and encoder read these constants.
 */
using System;

public static class GlobalMembers {
    // Serial Number
    internal const int ourBitsPerChar = 5;
    internal const int ourModelNumBitCount = 6;
    internal const int ourSubModelNumBitCount = 2;
    internal const int ourYearBitCount = 6;
    internal const int ourProductionNumBitCount = 10;
    /// <summary>
    /// Uses integer arithmetic: 5 × (6 + 6 + 2 + 10/5) / 8 = 5 × 16 / 8 = 10.
    /// </summary>
    internal const int ourDigitCount = (ourBitsPerChar * (ourYearBitCount + ourModelNumBitCount + ourSubModelNumBitCount + ourProductionNumBitCount / ourBitsPerChar)) / 8;
    // TAN
    internal const int ourByteCount = 5;
    internal const int ourVersionBitCount = 3;
    internal const int ourTimestampBitCount = 12;
    /// <summary>
    /// Six bits allow 0–63, and 63 means open-ended expiry.
    /// </summary>
    internal const int ourNumMonthsAvailableBitCount = 6;
    internal const int ourResellerBitCount = 10;
    internal const UInt16 ourCurrentVersion = 0;
    internal const int ourDefaultMainSoftwareNumMonthsAvailable = 12;
}

namespace IxbeLix {
    public enum FeatureStatus {
        Valid,
        ExpiresSoon,
        Expired
    }
}
