/*
 * Decides which features the software may use, based on a list of activation codes checked against
 * the scanner's stored characteristics and the configured OEM mode. DetermineAccess interprets up
 * to 24 codes and filters them by start and expiry month, counted from a fixed
 * implementation-begin month. It handles short trial codes separately, producing soon-to-expire
 * and recently-expired warnings, and grants a code's feature and subfeatures only when the locally
 * encoded dongle characteristics match the EEPROM hash or the scanner property. Granting a main or
 * demo access code records SensorID, Reseller and ExpirationDate in static properties, which the
 * later reseller checks read, so these values persist between calls. DetermineAccess skips trial
 * codes when its parameters report a manipulated system date, the condition
 * DetermineIfSystemDateHasBeenManipulated detects with a last-usage month on the card that only
 * moves forward.
 */
using System;
using System.Collections.Generic;
using ActivityControl.Exceptions;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO.Licensing;
using SO.ScannerInfo;
using BelvoVex;
using SO.Resources;
using SO.SensorInfo;
using SO_CardControl;
using DalroTec;

namespace ActivityControl
{
    public static class AccessSentinel
    {
        /// <summary>
        /// ValidateActivationCode and DetermineAccess both pass this same value to
        /// ActivationCode.Interpret, so a code interprets identically in both places.
        /// </summary>
        private const string ActivationCodePassphrase = "<activation-code-passphrase>";

        /// <summary>
        /// Any exception during interpretation, including reading Feature from a null result, makes
        /// this return null instead of throwing.
        /// </summary>
        public static Feature ValidateActivationCode(string activationCode)
        {
            try
            {
                return ActivationCode.Interpret(activationCode, ActivationCodePassphrase).Feature;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Both the current month and the last-usage month stored on the card are counted in months
        /// since SO_Time.ImplementationBeginDate, and a current month earlier than the stored one
        /// means the clock was set back. Example: stored 30 and current 28 gives true and no write,
        /// while stored 28 and current 30 gives false and writes 30.
        /// </summary>
        public static bool DetermineIfSystemDateHasBeenManipulated(SO_Card eepromCardInterface, DateTime currentDate, List<string> logMessageListToAddTo)
        {
            if (eepromCardInterface == null)
            {
                throw new ArgumentNullException("eepromCardInterface");
            }
            MonthTimestamp currentDateAsMonthTimestamp = new MonthTimestamp(currentDate.Year, currentDate.Month);
            int numberOfMonthsSinceImplementationBegin = currentDateAsMonthTimestamp.GetMonthsSince(SO_Time.ImplementationBeginDate);
            // Int32.MinValue stands for no recorded usage: the manipulation test is then false and
            // the current month is greater, so a first run writes the current month.
            int numberOfMonthsSinceLastSoftwareUsage = Int32.MinValue;
            SoftwareUsageTimestampOperation softwareUsageTimestampOperation = new SoftwareUsageTimestampOperation(eepromCardInterface);
            // Reinterprets the signed 16-bit verification constant as unsigned through its bytes,
            // so it compares with the unsigned value read back from the card in the same byte
            // order.
            UInt16 softwareUsageTimestampVerificationFlag = BitConverter.ToUInt16(BitConverter.GetBytes((Int16)SoftwareUsageTimestampOperation.VERIFICATIONFLAG), 0);
            // The stored last-usage date is read only when the verification slot already holds the
            // flag; otherwise the flag is written now and the date is treated as absent.
            if (softwareUsageTimestampVerificationFlag == BitConverter.ToUInt16(new SoftwareUsageTimestampVerificationOperation(eepromCardInterface).ReadBytesInRange().ToBytes(), 0))
            {
                numberOfMonthsSinceLastSoftwareUsage = softwareUsageTimestampOperation.GetLastUsageDate().GetMonthsSince(SO_Time.ImplementationBeginDate);
            }
            else
            {
                new SoftwareUsageTimestampVerificationOperation(eepromCardInterface).WriteBytesInRange(new SO_ByteArray(BitConverter.GetBytes((Int16)SoftwareUsageTimestampOperation.VERIFICATIONFLAG)), KeyId.EEPROMForAuthenticatedDevice);
            }
            bool systemDateHasBeenManipulated = numberOfMonthsSinceImplementationBegin < numberOfMonthsSinceLastSoftwareUsage;
            // Equal months write nothing, and a set-back date is smaller and fails this test, so
            // the stored month is never moved backwards.
            if (numberOfMonthsSinceImplementationBegin > numberOfMonthsSinceLastSoftwareUsage)
            {
                softwareUsageTimestampOperation.WriteLastUsageDate(SO_Time.ImplementationBeginDate.GetTimestampInFuture(numberOfMonthsSinceImplementationBegin), KeyId.EEPROMForAuthenticatedDevice);
            }
            if (systemDateHasBeenManipulated && null != logMessageListToAddTo)
            {
                logMessageListToAddTo.Add(s_resources.SecuritySystemDateManipulated);
            }
            return systemDateHasBeenManipulated;
        }

        /// <summary>
        /// Reads the encoded dongle characteristics from the card and logs them as hex at debug
        /// level; a null read is returned without logging.
        /// </summary>
        public static SO_ByteArray ReadEncodedDongleCharacteristicsHashFromEEPROM(SO_Card eepromCardInterface)
        {
            SO_ByteArray encodedDongleCharacteristicsInHashTableFormat = new EncodedDongleOperation(eepromCardInterface).ReadBytesInRange();
            if (null != encodedDongleCharacteristicsInHashTableFormat)
            {
                Logger.GetLogger("Device").Debug("Dongle characteristics read: {0}", encodedDongleCharacteristicsInHashTableFormat.ToHexString());
            }
            return encodedDongleCharacteristicsInHashTableFormat;
        }

        /// <summary>
        /// SensorID and the two properties below are set by setSoftwareAccessParameters when a main
        /// or demo code is granted, and DetermineAccess never resets them, so they keep values from
        /// earlier calls until another granting code overwrites them.
        /// </summary>
        public static SensorID SensorID { get; private set; } = null;
        /// <summary>
        /// Has a public setter; the reseller checks in DetermineAccess read this property directly
        /// after the code loop.
        /// </summary>
        public static Reseller Reseller { get; set; } = null;
        public static DateTime ExpirationDate { get; private set; }

        /// <summary>
        /// Returns null when the parameters, the calibration folder or the code list are missing,
        /// and throws ArgumentException only for a null calibration directory. It throws when codes
        /// cannot be read, when no main access feature results, or when the licensed reseller
        /// conflicts with the OEM mode. On success it returns the granted features plus extras
        /// chosen by reseller, device and OEM, and leaves both warning lists in determinationParams
        /// filled.
        /// </summary>
        public static FeatureList DetermineAccess(AccessSentinelAccessDeterminationParameters determinationParams, bool virtualScannerEnabled)
        {
            if (null == determinationParams)
            {
                return null;
            }
            if (null == determinationParams.CalibrationDirectory)
            {
                throw new ArgumentException("calibrationDirectory");
            }
            if (!determinationParams.CalibrationDirectory.FolderExists() || null == determinationParams.ActivationCodes)
            {
                return null;
            }
            MonthTimestamp startOfAccessDeterminationMonth = new MonthTimestamp(determinationParams.StartOfAccessDetermination.Year, determinationParams.StartOfAccessDetermination.Month);
            // Clearing the warning lists makes each call report only the codes seen in that call.
            determinationParams.SoonToExpireFeatures?.Clear();
            determinationParams.RecentlyExpiredFeatures?.Clear();
            FeatureList features = new FeatureList();

            try
            {
                // The counter rises before the null check, so null entries also use up one of the
                // 24 slots, and entries past the 24th are ignored.
                int activationCodeNumber = 0;
                // Caches the local encoding per sensor ID string so several codes for one sensor
                // encode the calibration data once; a null encoding is cached as well.
                Dictionary<string, SO_ByteArray> encodedDongleCharacteristicsHashDictionary = new Dictionary<string, SO_ByteArray>();
                foreach (string currentActivationCode in determinationParams.ActivationCodes)
                {
                    activationCodeNumber++;
                    if (null == currentActivationCode || activationCodeNumber > 24)
                    {
                        continue;
                    }
                    string activationCode = currentActivationCode.Trim();
                    if (1 > activationCode.Length)
                    {
                        continue;
                    }
                    License license = null;
                    try
                    {
                        license = ActivationCode.Interpret(activationCode, ActivationCodePassphrase);
                    }
                    catch
                    {
                        license = null;
                    }
                    // Skips codes whose start or expiry month lies before the implementation-begin
                    // month, or whose start month is more than one month after the determination
                    // month. Example: determination month 3 accepts start month 4 (difference 1)
                    // but skips 5 (difference 2).
                    if (null == license || license.StartDate.GetMonthsSince(SO_Time.ImplementationBeginDate) < 0 || license.StartDate.GetMonthsSince(SO_Time.ImplementationBeginDate) < 0 || license.ExpirationDate.GetMonthsSince(SO_Time.ImplementationBeginDate) < 0 || license.StartDate.GetMonthsSince(startOfAccessDeterminationMonth) > 1)
                    {
                        continue;
                    }
                    // A code running less than 12 months from start month to expiry month counts
                    // as a trial. Only trials are compared with the current month here, while
                    // longer codes go straight to the compatibility check.
                    bool isTrialActivationCode = 12 > license.ExpirationDate.GetMonthsSince(license.StartDate);
                    if (isTrialActivationCode)
                    {
                        if (determinationParams.HasSystemDateBeenManipulated || startOfAccessDeterminationMonth.GetMonthsSince(SO_Time.ImplementationBeginDate) < 0)
                        {
                            continue;
                        }
                        // Adding one makes the expiry month itself count as 1. An expiry month
                        // equal to the determination month gives 1, the previous month gives 0 and
                        // earlier months give negative values, while 2 or more grants the trial
                        // with no warning.
                        int monthsUntilLicenseExpires = license.ExpirationDate.GetMonthsSince(startOfAccessDeterminationMonth) + 1;
                        if (monthsUntilLicenseExpires == 1)
                        {
                            DateTime firstDateOfFollowingMonth = new DateTime(license.ExpirationDate.Year, license.ExpirationDate.Month, 1).AddMonths(1);
                            // Warns when the first day after the expiry month is at most 7 whole
                            // days away, for example a determination date 5 days before it; the
                            // trial is still granted below. A feature already warned about or
                            // already granted is not added again.
                            if (firstDateOfFollowingMonth.Subtract(determinationParams.StartOfAccessDetermination).Days <= 7 && null != determinationParams.SoonToExpireFeatures && !determinationParams.SoonToExpireFeatures.Includes(license.Feature) && !features.Includes(license.Feature))
                            {
                                determinationParams.SoonToExpireFeatures.Add(license.Feature);
                            }
                        }
                        else if (monthsUntilLicenseExpires < 1)
                        {
                            // Each expired trial is logged and never granted, because every path
                            // below ends in continue.
                            determinationParams.LogMessageList?.Add(string.Format(s_resources.SecurityTrialActivationCodeExpired, activationCode));
                            // Only a trial that expired in the previous month (value 0) can become
                            // a recently-expired warning.
                            if (monthsUntilLicenseExpires != 0)
                            {
                                continue;
                            }
                            DateTime firstDateOfFollowingMonth = new DateTime(license.ExpirationDate.Year, license.ExpirationDate.Month, 1).AddMonths(1);
                            // The warning covers only the first days of the new month: 0 to 2
                            // whole days after the first of the month following expiry qualifies,
                            // 3 or more does not.
                            if (determinationParams.StartOfAccessDetermination.Subtract(firstDateOfFollowingMonth).Days > 2 || determinationParams.RecentlyExpiredFeatures.Includes(license.Feature))
                            {
                                continue;
                            }
                            determinationParams.RecentlyExpiredFeatures.Add(license.Feature);
                            continue;
                        }
                    }
                    SO_ByteArray encodedDongleCharacteristics;
                    if (!encodedDongleCharacteristicsHashDictionary.TryGetValue(license.SensorID.ToString(), out encodedDongleCharacteristics))
                    {
                        // When PreStartedCalibrationFileBytes is supplied, its Result provides the
                        // calibration bytes; otherwise the calibration directory is encoded.
                        encodedDongleCharacteristics = determinationParams.PreStartedCalibrationFileBytes != null ? DongleCharacteristics.Encode(license.SensorID, determinationParams.PreStartedCalibrationFileBytes.Result): DongleCharacteristics.Encode(license.SensorID, determinationParams.CalibrationDirectory);
                        encodedDongleCharacteristicsHashDictionary.Add(license.SensorID.ToString(), encodedDongleCharacteristics);
                        if (null != encodedDongleCharacteristics)
                        {
                            Logger.GetLogger("Device").Debug("The local encoded dongle characteristics hash for Sensor ID \"{0}\" is \"{1}\"", license.SensorID.ToString(), encodedDongleCharacteristics.ToHexString());
                        }
                    }
                    if (virtualScannerEnabled)
                    {
                        // With a virtual scanner the stored hash is replaced by the local
                        // encoding, so the test below compares the encoding with itself.
                        determinationParams.EncodedDongleCharacteristicsHashInEEPROM = encodedDongleCharacteristics;
                    }
                    // A code is granted when the local encoding equals either the hash read from
                    // the EEPROM or the scanner's dongle-characteristics property; otherwise it is
                    // only logged as incompatible.
                    if (!determinationParams.EncodedDongleCharacteristicsHashInEEPROM.Equals(encodedDongleCharacteristics) && !new SO_ByteArray(determinationParams.DongleCharacteristicsScannerProperty).Equals(encodedDongleCharacteristics))
                    {
                        determinationParams.LogMessageList?.Add(string.Format(s_resources.SecurityActivationCodeIncompatibleWithScanner, activationCode));
                    }
                    else
                    {
                        makeFeatureAvailable(features, license, determinationParams, isTrialActivationCode);
                        makeSubFeaturesAvailable(features, license, determinationParams, isTrialActivationCode);
                    }
                }
            }
            catch (Exception x)
            {
                // Any failure while interpreting, encoding or comparing is logged and rethrown as
                // FeatureAccessDeniedException with the original as inner exception, so read
                // errors reach callers as one exception type.
                string failureReason = string.Format(s_resources.SecurityErrorWhenReading, x.Message);
                determinationParams.LogMessageList?.Add(failureReason);
                throw new FeatureAccessDeniedException(failureReason + s_resources.SecurityAccessDeniedTitle, x);
            }
            // Access requires the main feature; a demo feature alone leads to denial here.
            if (!features.MainActivitySoftwareAccessFeature)
            {
                throw new FeatureAccessDeniedException(s_resources.SecurityAccessDeniedTitle);
            }

            // Reads the static Reseller left by the last granted main or demo code (or set from
            // outside); the JalroTra reseller is refused outright.
            if(Reseller.Equals(new JalroTra()))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // An OEM value with no mapping yields null, which denies access.
            Reseller reseller = GetResellerFromCompanyMode();
            
            if (null == reseller)
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // Each of these four resellers passes only when it equals the reseller of the current
            // OEM mode; any other reseller value passes all four checks.
            if (Reseller.Equals(new TelviRen()) && !Reseller.Equals(reseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (Reseller.Equals(new SelnoTia()) && !Reseller.Equals(reseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (Reseller.Equals(new NorbeLor()) && !Reseller.Equals(reseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (Reseller.Equals(new Zenvirio()) && !Reseller.Equals(reseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // TelviRen in its matching OEM mode gets a larger bundle, part of it withheld on one
            // device type. Every other case gets second die and virtual articulator, plus auto
            // articulation unless the device flag excludes it.
            if (Reseller.Equals(new TelviRen()) && Reseller.Equals(GetResellerFromCompanyMode()))
            {
                features.Add(new VirtualArticulatorFeature());
                features.Add(new SegmentationFeature());
                if (!DeviceInfo.Current.IsCeramillMapFX)
                {
                    features.Add(new MultiCaseFeature());
                    features.Add(new SecondDieFeature());
                    features.Add(new ArticulationFeature());
                    features.Add(new ImpressionScanFeature());
                    features.Add(new MultiDiePresentationFeature());
                    features.Add(new AutoArticulationFeature());
                    features.Add(new AllInScanProcedureFeature());
                }
            }
            else
            {
                features.Add(new SecondDieFeature());
                features.Add(new VirtualArticulatorFeature());
                if (!DeviceInfo.Current.IsSoMini)
                {
                    features.Add(new AutoArticulationFeature());
                }
            }
            if (OemSettings.IsGC)
            {
                features.Add(new HybridScanFeature());
            }
            // The Zenvirio OEM removes auto articulation after it may have been added above, so
            // this step has to follow the bundle logic.
            if (Settings.Default.OEM == OemTypes.Zenvirio)
            {
                features.Remove(new AutoArticulationFeature());
            }
            // A recently-expired warning is dropped when the same feature is also soon to expire
            // or has been granted by another code.
            if (null != determinationParams.SoonToExpireFeatures && null != determinationParams.RecentlyExpiredFeatures)
            {
                foreach (Feature feature in determinationParams.RecentlyExpiredFeatures.Features)
                {
                    if (determinationParams.SoonToExpireFeatures.Includes(feature) || features.Includes(feature))
                    {
                        determinationParams.RecentlyExpiredFeatures.Remove(feature);
                    }
                }
            }
            return features;
        }

        /// <summary>
        /// Compares a sensor ID with one parsed from a string after folding each field into the
        /// narrower range of the parsed form: model offset by 20200 modulo 64, revision modulo 4,
        /// year modulo 64, production number modulo 1024. Example: model 20265 folds to 1 and
        /// matches a parsed model 20201, and production number 1030 folds to 6.
        /// </summary>
        public static bool IsCryptoSensorIDSynonymous(SensorID sensorIDToCompare, string sensorIDInString)
        {
            // The cast compares references, so two nulls count as matching before the null checks
            // below.
            if (sensorIDToCompare == (object)sensorIDInString)
            {
                return true;
            }
            if (null == sensorIDToCompare || null == sensorIDInString)
            {
                return false;
            }
            SensorID validSensorID = new SensorID(sensorIDInString);
            return (((sensorIDToCompare.ModelNumber - 20200) % 64 == (validSensorID.ModelNumber - 20200)) && (sensorIDToCompare.Revision % 4 == validSensorID.Revision) && (sensorIDToCompare.Year % 64 == validSensorID.Year) && (sensorIDToCompare.ProductionNumber % 1024 == validSensorID.ProductionNumber));
        }

        /// <summary>
        /// Removes a feature from whichever warning lists contain it; a null feature or a null list
        /// is skipped.
        /// </summary>
        private static void removeFeatureWarnings(Feature featureToRemove, FeatureList soonToExpireFeatures, FeatureList recentlyExpiredFeatures)
        {
            if (featureToRemove == null)
            {
                return;
            }
            if (null != soonToExpireFeatures && soonToExpireFeatures.Includes(featureToRemove))
            {
                soonToExpireFeatures.Remove(featureToRemove);
            }
            if (null != recentlyExpiredFeatures && recentlyExpiredFeatures.Includes(featureToRemove))
            {
                recentlyExpiredFeatures.Remove(featureToRemove);
            }
        }

        /// <summary>
        /// Main access replaces a demo feature already in the list, and a demo code is added only
        /// when main access is absent, so these branches never leave both in the list. Both kinds
        /// still record the code's sensor, reseller and expiry, so the last one processed wins.
        /// Non-trial codes also clear expiry warnings for the feature.
        /// </summary>
        private static void makeFeatureAvailable(FeatureList featuresList, License license, AccessSentinelAccessDeterminationParameters determinationParams, bool isTrialActivationCode)
        {
            if (license.Feature == new MainActivitySoftwareAccessFeature())
            {
                if (featuresList.DemoUnitSoftwareAccessFeature)
                {
                    featuresList.Remove(new DemoUnitSoftwareAccessFeature());
                }
                featuresList.Add(license.Feature);
                setSoftwareAccessParameters(license);
            }
            else if (license.Feature == new DemoUnitSoftwareAccessFeature())
            {
                if (!featuresList.MainActivitySoftwareAccessFeature)
                {
                    featuresList.Add(license.Feature);
                }
                setSoftwareAccessParameters(license);
            }
            else
            {
                featuresList.Add(license.Feature);
            }
            if (!isTrialActivationCode)
            {
                removeFeatureWarnings(license.Feature, determinationParams.SoonToExpireFeatures, determinationParams.RecentlyExpiredFeatures);
            }
        }

        /// <summary>
        /// Adds every subfeature of the code's feature; for non-trial codes each subfeature's
        /// expiry warnings are cleared too.
        /// </summary>
        private static void makeSubFeaturesAvailable(FeatureList featuresList, License license, AccessSentinelAccessDeterminationParameters determinationParams, bool isTrialActivationCode)
        {
            foreach (Feature subfeature in license.Feature.Subfeatures)
            {
                featuresList.Add(subfeature);
                if (!isTrialActivationCode)
                {
                    removeFeatureWarnings(subfeature, determinationParams.SoonToExpireFeatures, determinationParams.RecentlyExpiredFeatures);
                }
            }
        }

        /// <summary>
        /// Overwrites only the values the license provides.
        /// </summary>
        private static void setSoftwareAccessParameters(License license)
        {
            if (license.SensorID != null)
            {
                SensorID = license.SensorID;
            }
            if (license.Reseller != null)
            {
                Reseller = license.Reseller;
            }
            if (license.ExpirationDate != null)
            {
                // Expiry is stored as the last day of the expiry month; for example, a 30-day
                // expiry month yields day 30.
                ExpirationDate = new DateTime(license.ExpirationDate.Year, license.ExpirationDate.Month, DateTime.DaysInMonth(license.ExpirationDate.Year, license.ExpirationDate.Month));
            }
        }

        /// <summary>
        /// Maps the OEM setting to the reseller that DetermineAccess expects. The Default OEM maps
        /// to SelnoTia and LandeNex maps to NorbeLor, while other values give null.
        /// </summary>
        private static Reseller GetResellerFromCompanyMode()
        {
            Reseller reseller;

            switch (Settings.Default.OEM)
            {
                case OemTypes.TelviRen:
                    reseller = new TelviRen();
                    break;
                case OemTypes.Default:
                    reseller = new SelnoTia();
                    break;
                case OemTypes.Zenvirio:
                    reseller = new Zenvirio();
                    break;
                case OemTypes.LandeNex:
                    reseller = new NorbeLor();
                    break;
                default:
                    reseller = null;
                    break;
            }

            return reseller;
        }

        /// <summary>
        /// Supplies the localized messages used in log entries and exception texts.
        /// </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
    }
}
