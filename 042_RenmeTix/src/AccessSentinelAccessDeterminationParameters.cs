/*
 * Carries the inputs and outputs of one access determination. The base class holds the warning
 * lists and the log that DetermineAccess fills, and the subclass adds the card, calibration, date
 * and code inputs it reads. All fields are public and mutable, so DetermineAccess can write back
 * into them, as it does with the EEPROM hash for a virtual scanner.
 */
using DalroTec;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SO.Licensing
{
    public class AccessDeterminationParameters
    {
        public FeatureList SoonToExpireFeatures;
        public FeatureList RecentlyExpiredFeatures;
        public List<string> LogMessageList;
        public string SensorId;

        /// <summary>
        /// Fresh, empty warning lists are created. logMessages is copied into a new list, so
        /// messages added later go to the copy, not to the caller's list. A null logMessages makes
        /// the List constructor throw ArgumentNullException.
        /// </summary>
        public AccessDeterminationParameters(string sensorId, List<string> logMessages)
        {
            SoonToExpireFeatures = new FeatureList();
            RecentlyExpiredFeatures = new FeatureList();
            LogMessageList = new List<string>(logMessages);
            SensorId = sensorId;
        }
    }

    public class AccessSentinelAccessDeterminationParameters : AccessDeterminationParameters
    {
        /// <summary>
        /// When true, every trial code is skipped.
        /// </summary>
        public bool HasSystemDateBeenManipulated;
        public SO_ByteArray EncodedDongleCharacteristicsHashInEEPROM;
        public FolderPath CalibrationDirectory;
        /// <summary>
        /// When set, DetermineAccess waits on its Result for dongle encoding instead of reading
        /// CalibrationDirectory.
        /// </summary>
        public Task<IList<byte[]>> PreStartedCalibrationFileBytes;
        /// <summary>
        /// The full date drives the day-level expiry windows, and its year and month drive the
        /// month comparisons.
        /// </summary>
        public DateTime StartOfAccessDetermination;
        public List<string> ActivationCodes;
        /// <summary>
        /// Wrapped in an SO_ByteArray, this is the second value that encodings and legacy hashes
        /// are compared with.
        /// </summary>
        public string DongleCharacteristicsScannerProperty;

        public AccessSentinelAccessDeterminationParameters(
            string sensorId,
            List<string> logMessages,
            bool hasSystemDateBeenManipulated,
            SO_ByteArray encodedDongleCharacteristicsHashInEEPROM,
            FolderPath calibrationDirectory,
            Task<IList<byte[]>> preStartedCalibrationFileBytes,
            DateTime startOfAccessDetermination,
            List<string> activationCodes,
            string dongleCharacteristicsScannerProperty) : base(sensorId, logMessages)
        {
            HasSystemDateBeenManipulated = hasSystemDateBeenManipulated;
            EncodedDongleCharacteristicsHashInEEPROM = encodedDongleCharacteristicsHashInEEPROM;
            CalibrationDirectory = calibrationDirectory;
            StartOfAccessDetermination = startOfAccessDetermination;
            ActivationCodes = activationCodes;
            DongleCharacteristicsScannerProperty = dongleCharacteristicsScannerProperty;
        }
    }
}
