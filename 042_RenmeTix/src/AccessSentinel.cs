/*
 * Decides which features a user may use, based on activation codes, dongle characteristics and the
 * reseller setting, and keeps a month timestamp on the card to notice a system clock set
 * backwards. All state is static. A lazily created unlocker gates DetermineAccess. While codes are
 * granted, makeFeatureAvailable stores the sensor ID, reseller and expiration in fields. After the
 * loop, DetermineAccess checks that stored reseller against the company-mode reseller from the
 * settings. The result of the date check reaches DetermineAccess only through
 * HasSystemDateBeenManipulated, where it blocks trial codes.
 */
using SO_CardControl;
using IxbeLix;
using DalroTec;
using SO.Resources;
using System;
using System.Collections.Generic;

namespace RenmeTix
{
    /// <summary>
    ///   Enthält die Methoden, um festzustellen, welche Module für den Benutzer verfügbar sind.
    /// </summary>
    public sealed class AccessSentinel
    {
        #region private

        /// <summary>
        /// Created on first use by getUnlocker and then reused by Unlock, IsLocked and
        /// DetermineAccess.
        /// </summary>
        private static ModuleUnlocker m_Unlocker = null;

        /// <summary>
        /// Set by setSoftwareAccessParameters whenever a main or demo code is granted, so the last
        /// such code processed wins.
        /// </summary>
        private static SO_SensorID m_SensorID = null;

        /// <summary>
        /// Filled the same way as m_SensorID, or through the Reseller setter. DetermineAccess reads
        /// it after its loop to accept or deny access.
        /// </summary>
        private static Reseller m_Reseller = null;

        /// <summary>
        /// Holds the last day of the expiration month of the last granted main or demo code.
        /// </summary>
        private static DateTime m_expirationDate;

        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        #endregion private

        #region public

        /// <summary>
        /// Creates the shared unlocker if needed and passes the code to it. DetermineAccess returns
        /// null as long as the unlocker reports IsLocked.
        /// </summary>
        public static void Unlock(int accessCode)
        {
            getUnlocker().Unlock(accessCode);
        }

        /// <summary>
        ///   Determines if the system date has been manipulated since the last start of the software.
        ///   Also writes log messages in the optional list.
        /// </summary>
        ///
        /// <param name="eepromCardInterface">Ein Kartenschnittstellenobjekt.</param>
        /// <param name="currentDate">Das aktuelle Datum.</param>
        /// <param name="logMessageListToAddTo">
        ///   Eine optionale Liste. Log-Meldungen können hinzugefügt werden.
        /// </param>
        ///
        /// <returns>
        ///   Wahr, wenn das Datum manipuliert wurde, sonst falsch.
        /// </returns>
        public static bool DetermineIfSystemDateHasBeenManipulated(
            SO_Card eepromCardInterface,
            DateTime currentDate,
            List<string> logMessageListToAddTo)
        {
            // Thrown before any read from or write to the card.
            if (eepromCardInterface == null)
            {
                throw new ArgumentNullException("eepromCardInterface");
            }

            // Only year and month of the current date are used, so two dates in the same month
            // give the same offset from the deployment date.
            int systemDateInMonths =
                new MonthTimestamp(currentDate.Year, currentDate.Month).GetMonthsSince(IxbeLixgrapher.DeploymentDate);
            // int.MinValue stands for "no trusted usage recorded": no manipulation can be detected
            // then, and the write below stores the current month.
            int lastSoftwareUsageSystemDateInMonths = int.MinValue;

            var eepromSoftwareUsageTimestampOperation = new SoftwareUsageTimestampOperation(eepromCardInterface);

            SO_ByteArray lastUsageDateSign =
                new SoftwareUsageTimestampVerificationOperation(eepromCardInterface).ReadBytesInRange();

            // The stored timestamp is trusted only when the first two bytes of this card range,
            // read with BitConverter, equal the marker. The marker is written with the same byte
            // order below.
            if (0x5a3c == BitConverter.ToInt16(lastUsageDateSign.ToBytes(), 0))
            {
                lastSoftwareUsageSystemDateInMonths =
                    eepromSoftwareUsageTimestampOperation.GetLastUsageDate()
                        .GetMonthsSince(IxbeLixgrapher.DeploymentDate);
            }
            else
            {
                // The marker is missing, so it is written now. The month timestamp itself is
                // written by the step below, because the current offset exceeds int.MinValue.
                byte[] transportKeyStartOfTransport = BitConverter.GetBytes((Int16)0x5a3c);
                new SoftwareUsageTimestampVerificationOperation(eepromCardInterface).WriteBytesInRange(
                    new SO_ByteArray(transportKeyStartOfTransport), "0307");
            }

            // Example: a stored offset of 30 and a current offset of 28 give true. The stored 30
            // is kept, because the write below needs a strictly greater current value.
            bool systemDateHasBeenManipulated = systemDateInMonths < lastSoftwareUsageSystemDateInMonths;

            // The stored timestamp only ever moves forward. An equal month writes nothing.
            if (systemDateInMonths > lastSoftwareUsageSystemDateInMonths)
            {
                eepromSoftwareUsageTimestampOperation.WriteLastUsageDate(
                    IxbeLixgrapher.DeploymentDate.GetTimestampInFuture(systemDateInMonths), "0307");
            }

            // A message is added only when manipulation was found and a list was given.
            if (systemDateHasBeenManipulated && logMessageListToAddTo != null)
            {
                logMessageListToAddTo.Add(s_resources.SecuritySystemDateManipulated);
            }

            return systemDateHasBeenManipulated;
        }

        /// <summary>
        ///   Reads the encoded Dongle Characteristics saved in the EEPROM.
        /// </summary>
        public static SO_ByteArray ReadEncodedDongleCharacteristicsHashFromEEPROM(
            SO_Card eepromCardInterface)
        {
            // The read result is returned as it is, null included. The hex dump is logged only for
            // a non-null value.
            SO_ByteArray eepromDongleCharacteristicsHash = new EncodedDongleOperation(eepromCardInterface).ReadBytesInRange();

            if (eepromDongleCharacteristicsHash != null)
            {
                Tools.Logger.GetLogger("Device").Debug("Dongle characteristics read: {0}", eepromDongleCharacteristicsHash.ToHexString());
            }

            return eepromDongleCharacteristicsHash;
        }

        /// <summary>
        ///   Determines which features (demo, import, export, ...) are available for use.
        ///   The method uses global information and the given FeatureList object to output
        ///   which features are available.
        ///   If at least one feature is available the method will return a FeatureList object,
        ///   that includes all features available to the user or unit.
        /// </summary>
        ///
        /// <returns>A FeatureList object, that includes all features available to the user or device.
        ///          Returns NULL if no feature is available</returns>
        ///
        /// <param name="determinationParams">Additonal parameters used for feature determination</param>
        /// <param name="virtualScannerEnabled">If virtual scanner is used (true) or a real scanner (false)</param>

        public static FeatureList DetermineAccess(AccessSentinelAccessDeterminationParameters determinationParams, bool virtualScannerEnabled)
        {
            // While the unlocker is locked, null is returned before the parameters are even looked
            // at.
            if (getUnlocker().IsLocked)
            {
                return null;
            }

            if (determinationParams == null)
            {
                return null;
            }

            // A missing directory object throws, while a directory that does not exist on disk
            // returns null.
            if (determinationParams.CalibrationDirectory == null)
            {
                throw new ArgumentNullException("calibrationDirectory");
            }

            if (!determinationParams.CalibrationDirectory.FolderExists())
            {
                return null;
            }

            if (determinationParams.ActivationCodes == null)
            {
                return null;
            }

            // The day is dropped for month comparisons. The full StartOfAccessDetermination is
            // still used for the day-level expiry windows below.
            var startOfAccessDetermination = new MonthTimestamp(determinationParams.StartOfAccessDetermination.Year, determinationParams.StartOfAccessDetermination.Month);

            // Both warning lists are emptied so that they reflect only this call.
            if (determinationParams.SoonToExpireFeatures != null)
            {
                determinationParams.SoonToExpireFeatures.Clear();
            }
            if (determinationParams.RecentlyExpiredFeatures != null)
            {
                determinationParams.RecentlyExpiredFeatures.Clear();
            }

            var featuresAvailableToUser = new FeatureList();

            try
            {
                // runningNumber counts every entry, null ones included, so the limit applies by
                // position. With a limit of 3, the fourth entry is ignored even if an earlier one
                // was null.
                int runningNumber = 0;
                // Both dictionaries are keyed by the sensor ID string, so each sensor is encoded
                // or legacy-hashed at most once per call. A null result is cached too.
                var encodedDongleCharacteristicsList = new Dictionary<string, SO_ByteArray>();
                var legacyHashedDongleCharacteristicsList = new Dictionary<string, SO_ByteArray>();
                foreach (var currentActivationCode in determinationParams.ActivationCodes)
                {
                    runningNumber++;
                    if (currentActivationCode == null)
                    {
                        continue;
                    }
                    if (runningNumber > Tools.DeviceInfo.MaxActivationCodes)
                    {
                        continue;
                    }
                    string trimmedCode = currentActivationCode.Trim();
                    if (trimmedCode.Length < 1)
                    {
                        continue;
                    }

                    ActivityActivationCodeParameters acParams;
                    // Any exception from interpretation makes the code count as unusable, and it
                    // is skipped without a log entry.
                    try
                    {
                        acParams = IxbeLixgrapher.InterpretActivationCode(trimmedCode, "5931");
                    }
                    catch
                    {
                        acParams = null;
                    }

                    if (acParams == null)
                    {
                        continue;
                    }

                    if (acParams.StartDate.GetMonthsSince(IxbeLixgrapher.DeploymentDate) < 0)
                    {
                        continue; // Ist es die Freischaltung zu einem Release des Produkts, dass es bei Auslieferung noch
                        // gar nicht gab?
                    }

                    if (acParams.StartDate.GetMonthsSince(SO_Time.ImplementationBeginDate) < 0)
                    {
                        continue; // Start der Laufzeit liegt vor der Einführung des EEPROMS?
                    }

                    if (acParams.ExpirationDate.GetMonthsSince(IxbeLixgrapher.DeploymentDate) < 0)
                    {
                        continue; // Ist der Freischaltzeitraum falsch angegeben?
                    }

                    if (acParams.StartDate.GetMonthsSince(startOfAccessDetermination) > 1)
                    {
                        continue; // Fängt die Freischaltung später an als heute(wenn nur minimal die Systemzeit auf der Zukunft
                        // umgestellt wird)?
                    }

                    // Codes that expire fewer than 12 months after their start are handled as
                    // trial codes. They are skipped completely when the system date was
                    // manipulated or the determination month lies before deployment, and they
                    // never clear warnings when granted.
                    bool codeIsOnlyActiveForOneMonth = 12 > acParams.ExpirationDate.GetMonthsSince(acParams.StartDate);

                    if (codeIsOnlyActiveForOneMonth)
                    {
                        if (determinationParams.HasSystemDateBeenManipulated)
                        {
                            continue;
                        }
                        if (startOfAccessDetermination.GetMonthsSince(IxbeLixgrapher.DeploymentDate) < 0)
                        {
                            continue;
                        }

                        // The offset is shifted by one. A value of 1 selects the soon-to-expire
                        // check, 0 the recently-expired check, and any lower value is only logged.
                        // Larger values fall through and the code is granted.
                        var presentationDelayInMonths = acParams.ExpirationDate.GetMonthsSince(startOfAccessDetermination) + 1;

                        if (1 == presentationDelayInMonths)
                        {
                            var monthAfterExpiration = new DateTime(acParams.ExpirationDate.Year, acParams.ExpirationDate.Month, 1).AddMonths(1);
                            // This check works in days. Example: in a 31-day expiration month, a
                            // determination on day 26 is 6 days before the first of the next
                            // month, so 6 ≤ 7 and a warning is recorded. The code is still granted
                            // further down.
                            if (monthAfterExpiration.Subtract(determinationParams.StartOfAccessDetermination).Days <= 7)
                            {
                                // create message for user to present after 1 month
                                if (determinationParams.SoonToExpireFeatures != null && !determinationParams.SoonToExpireFeatures.Includes(acParams.Feature) && !featuresAvailableToUser.Includes(acParams.Feature))
                                {
                                    // The feature is added once only, and only if no earlier code
                                    // in this loop has already granted it.
                                    determinationParams.SoonToExpireFeatures.Add(acParams.Feature);
                                }
                            }
                        }
                        else if (1 > presentationDelayInMonths)
                        {
                            // Every code with a value below 1 is logged as expired, but only the
                            // value 0 goes on to the recently-expired check.
                            if (determinationParams.LogMessageList != null)
                            {
                                determinationParams.LogMessageList.Add(string.Format(s_resources.SecurityTrialActivationCodeExpired, trimmedCode));
                            }
                            if (presentationDelayInMonths != 0)
                            {
                                continue;
                            }
                            var monthAfterExpiration = new DateTime(acParams.ExpirationDate.Year, acParams.ExpirationDate.Month, 1).AddMonths(1);
                            // Example: a determination two days after the first of the month
                            // following expiration gives 2, which is not above 2, so the feature
                            // is recorded. Three days skips it.
                            if (determinationParams.StartOfAccessDetermination.Subtract(monthAfterExpiration).Days > 2)
                            {
                                continue;
                            }
                            else if (determinationParams.RecentlyExpiredFeatures.Includes(acParams.Feature))
                            {
                                continue;
                            }
                            // A recently expired trial code is never granted, so the loop moves on
                            // in every case.
                            determinationParams.RecentlyExpiredFeatures.Add(acParams.Feature);
                            continue;
                        }
                    }

                    SO_ByteArray encodedDongleCharacteristics = null;

                    // If pre-started calibration bytes are supplied, their Result is used, which
                    // blocks until that task finishes. Otherwise the calibration directory is
                    // read.
                    if (!encodedDongleCharacteristicsList.TryGetValue(acParams.SensorID.ToString(),out encodedDongleCharacteristics))
                    {
                        if (determinationParams.PreStartedCalibrationFileBytes != null)
                        {
                            encodedDongleCharacteristics = IxbeLixgrapher.EncodeDongleCharacteristics(acParams.SensorID, determinationParams.PreStartedCalibrationFileBytes.Result);
                        }
                        else
                        {
                            encodedDongleCharacteristics = IxbeLixgrapher.EncodeDongleCharacteristics(acParams.SensorID, determinationParams.CalibrationDirectory);
                        }
                        encodedDongleCharacteristicsList.Add(acParams.SensorID.ToString(), encodedDongleCharacteristics);

                        if (encodedDongleCharacteristics != null)
                        {
                            Tools.Logger.GetLogger("Device").Debug("The local encoded dongle characteristics hash for Sensor ID \"{0}\" is \"{1}\"",
                                                                    acParams.SensorID.ToString(),
                                                                    encodedDongleCharacteristics.ToHexString());
                        }
                    }

                    // With a virtual scanner, the caller's EEPROM hash field is replaced by the
                    // local encoding. The comparison below then sees the local value on both
                    // sides, and the replaced value stays in the parameter object after the call.
                    if (virtualScannerEnabled)
                    {
                        determinationParams.EncodedDongleCharacteristicsHashInEEPROM = encodedDongleCharacteristics;
                    }

                    // The code is accepted if the local encoding matches either the EEPROM hash or
                    // the scanner property. Only when both differ is the legacy hash tried.
                    if (!determinationParams.EncodedDongleCharacteristicsHashInEEPROM.Equals(encodedDongleCharacteristics)
                        && !new SO_ByteArray(determinationParams.DongleCharacteristicsScannerProperty).Equals(encodedDongleCharacteristics))
                    {
                        SO_ByteArray legacyHashedDongleCharacteristics = null;
                        if (!legacyHashedDongleCharacteristicsList.TryGetValue(acParams.SensorID.ToString(), out legacyHashedDongleCharacteristics))
                        {
                            // The legacy hash is always computed from the calibration directory,
                            // even when pre-started bytes were supplied.
                            legacyHashedDongleCharacteristics = IxbeLixgrapher.LegacyHashDongleCharacteristics(acParams.SensorID, determinationParams.CalibrationDirectory);
                            legacyHashedDongleCharacteristicsList.Add(acParams.SensorID.ToString(), legacyHashedDongleCharacteristics);
                        }

                        // The code is rejected only when the legacy check fails for both the
                        // EEPROM hash and the scanner property.
                        if (
                            !IxbeLixgrapher.CheckLegacyDongleCharacteristicsValid(determinationParams.EncodedDongleCharacteristicsHashInEEPROM, legacyHashedDongleCharacteristics)
                             && !IxbeLixgrapher.CheckLegacyDongleCharacteristicsValid(new SO_ByteArray(determinationParams.DongleCharacteristicsScannerProperty), legacyHashedDongleCharacteristics))
                        {
                            if (determinationParams.LogMessageList == null)
                            {
                                // Without a log list, the incompatible code is skipped with no
                                // message.
                                continue;
                            }

                            determinationParams.LogMessageList.Add(string.Format(s_resources.SecurityActivationCodeIncompatibleWithScanner, trimmedCode));
                            continue;
                        }
                    }

                    // Only codes that pass every date, trial and dongle check reach this point.
                    makeFeatureAvailable(featuresAvailableToUser, acParams, determinationParams, codeIsOnlyActiveForOneMonth);
                    makeSubFeaturesAvailable(featuresAvailableToUser, acParams, determinationParams, codeIsOnlyActiveForOneMonth);
                }
            }
            catch (Exception exc)
            {
                // Any exception from the loop is logged when a log list exists. It is then
                // rethrown as a general exception whose message joins the error text and the
                // access-denied title, with the original kept as the inner exception.
                string message = string.Format(s_resources.SecurityErrorWhenReading, exc.Message);

                if (determinationParams.LogMessageList != null)
                {
                    determinationParams.LogMessageList.Add(message);
                }
                throw new Exception(message + s_resources.SecurityAccessDeniedTitle, exc);
            }

            // Without a granted main access code the call throws rather than returning null, so a
            // demo-only result is denied here as well.
            if (!featuresAvailableToUser.Includes(new MainActivitySoftwareAccessFeature()))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // m_Reseller comes from the last granted main or demo code, or from the Reseller
            // setter. This reseller is denied whatever the company mode is.
            if (m_Reseller.Equals(new JalroTra()))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // A reseller setting that GetResellerFromCompanyMode does not map also denies access.
            Reseller companyModeReseller = GetResellerFromCompanyMode();

            if (companyModeReseller == null)
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // For each of the four mapped resellers, the code's reseller must equal the
            // company-mode one. A reseller outside these four passes these checks.
            if (m_Reseller.Equals(new TelviRen()) && !m_Reseller.Equals(companyModeReseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (m_Reseller.Equals(new SelnoTia()) && !m_Reseller.Equals(companyModeReseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (m_Reseller.Equals(new NorbeLor()) && !m_Reseller.Equals(companyModeReseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            if (m_Reseller.Equals(new Zenvirio()) && !m_Reseller.Equals(companyModeReseller))
            {
                throw new Exception(s_resources.SecurityAccessDeniedTitle);
            }

            // A TelviRen reseller that matches the company mode gets nine added features. All
            // others get the four added in the else branch.
            if (m_Reseller.Equals(new TelviRen()) && m_Reseller.Equals(GetResellerFromCompanyMode()))
            {
                featuresAvailableToUser.Add(new MultiCaseFeature());
                featuresAvailableToUser.Add(new VirtualArticulatorFeature());
                featuresAvailableToUser.Add(new SecondDieFeature());
                featuresAvailableToUser.Add(new SegmentationFeature());
                featuresAvailableToUser.Add(new ArticulationFeature());
                featuresAvailableToUser.Add(new ImpressionScanFeature());
                featuresAvailableToUser.Add(new AllInScanProcedureFeature());
                featuresAvailableToUser.Add(new MultiDiePresentationFeature());
                featuresAvailableToUser.Add(new AutoArticulationFeature());
            }
            else
            {
                featuresAvailableToUser.Add(new SecondDieFeature());
                featuresAvailableToUser.Add(new VirtualArticulatorFeature());
                featuresAvailableToUser.Add(new ArticulationFeature());
                featuresAvailableToUser.Add(new AutoArticulationFeature());
            }

            // Settings flags adjust the result last. The Zenvirio removal takes effect after
            // either branch has added AutoArticulationFeature.
            if (Tools.Settings.isResellerGC)
            {
                featuresAvailableToUser.Add(new HybridScanFeature());
            }

            if (Tools.Settings.isResellerZenvirio)
            {
                featuresAvailableToUser.Remove(new AutoArticulationFeature());
            }

            // A recently-expired entry is dropped when the same feature is also soon to expire or
            // is granted by another code. This happens only when both lists exist.
            if (determinationParams.SoonToExpireFeatures != null && determinationParams.RecentlyExpiredFeatures != null)
            {
                foreach (var feature in determinationParams.RecentlyExpiredFeatures.Features)
                {
                    if (determinationParams.SoonToExpireFeatures.Includes(feature) || featuresAvailableToUser.Includes(feature))
                    {
                        determinationParams.RecentlyExpiredFeatures.Remove(feature);
                    }
                }
            }

            return featuresAvailableToUser;
        }

        /// <summary>
        /// Reading this property also creates the unlocker if it does not exist yet.
        /// </summary>
        public static bool IsLocked => getUnlocker().IsLocked;

        /// <summary>
        /// This value and the two below stay at their defaults until a main or demo code is
        /// granted; for ExpirationDate the default is DateTime.MinValue.
        /// </summary>
        public static SO_SensorID SensorID => m_SensorID;

        public static Reseller Reseller
        {
            get => m_Reseller;
            set => m_Reseller = value;
        }

        public static DateTime ExpirationDate => m_expirationDate;

        #endregion public

        #region utils

        /// <summary>
        /// l and r differ in type and string is sealed, so ReferenceEquals is true only when both
        /// are null. r is parsed into an SO_SensorID. Each field of l is then reduced to a narrow
        /// range and compared with r's raw field. Example: an l production number of 1030 matches
        /// an r production number of 6, and an l model number of 20265 (65 % 64 = 1) matches an r
        /// model number of 20201.
        /// </summary>
        public static bool IsCryptoSensorIDSynonymous(SO_SensorID l, string r)
        {
            if (ReferenceEquals(l, r))
            {
                return true;
            }

            if (l == null || r == null)
            {
                return false;
            }

            var sensId = new SO_SensorID(r);

            return (l.ModelNumber - 20200u) % 64u == sensId.ModelNumber - 20200u
                   && l.Revision % 4u == sensId.Revision
                   && l.Year % 64u == sensId.Year
                   && l.ProductionNumber % 1024u == sensId.ProductionNumber;
        }

        #endregion utils

        #region private

        /// <summary>
        /// Builds the constructor argument for ModuleUnlocker from fixed arithmetic. Only
        /// getUnlocker calls it.
        /// </summary>
        private static int getSS()
        {
            int ss = 123400;
            ss += 199 * ss;
            ss += ss / 10000;
            return ss + 10359;
        }

        /// <summary>
        /// The unlocker is created on the first call and the same instance is returned afterwards.
        /// </summary>
        private static ModuleUnlocker getUnlocker()
        {
            if (m_Unlocker == null)
            {
                m_Unlocker = new ModuleUnlocker(getSS());
            }
            return m_Unlocker;
        }

        /// <summary>
        /// A null feature is ignored. Otherwise the feature is removed from each non-null warning
        /// list that contains it.
        /// </summary>
        private static void removeFeatureWarnings(ActivityFeature featureToRemove, FeatureList soonToExpireFeatures, FeatureList recentlyExpiredFeatures)
        {
            if (featureToRemove == null)
            {
                return;
            }

            if (soonToExpireFeatures != null && soonToExpireFeatures.Includes(featureToRemove))
            {
                soonToExpireFeatures.Remove(featureToRemove);
            }
            if (recentlyExpiredFeatures != null && recentlyExpiredFeatures.Includes(featureToRemove))
            {
                recentlyExpiredFeatures.Remove(featureToRemove);
            }
        }

        /// <summary>
        /// A main access code replaces any demo access. A demo code is added only while no main
        /// access is present. Both kinds record the sensor, reseller and expiration, so a demo code
        /// processed after a main code still overwrites those fields. Non-trial codes also clear
        /// the warnings for their feature.
        /// </summary>
        private static void makeFeatureAvailable(FeatureList featuresList, ActivityActivationCodeParameters acParams, AccessSentinelAccessDeterminationParameters determinationParams, bool isTrialActivationCode)
        {
            if (acParams.Feature == new MainActivitySoftwareAccessFeature())
            {
                if (featuresList.Includes(new DemoUnitSoftwareAccessFeature()))
                {
                    featuresList.Remove(new DemoUnitSoftwareAccessFeature());
                }
                featuresList.Add(acParams.Feature);
                setSoftwareAccessParameters(acParams);
            }
            else if (acParams.Feature == new DemoUnitSoftwareAccessFeature())
            {
                if (!featuresList.Includes(new MainActivitySoftwareAccessFeature()))
                {
                    featuresList.Add(acParams.Feature);
                }
                setSoftwareAccessParameters(acParams);
            }
            else
            {
                featuresList.Add(acParams.Feature);
            }

            if (!isTrialActivationCode)
            {
                removeFeatureWarnings(acParams.Feature, determinationParams.SoonToExpireFeatures, determinationParams.RecentlyExpiredFeatures);
            }
        }

        /// <summary>
        /// Each subfeature is added and follows the same trial rule for clearing warnings as the
        /// parent feature.
        /// </summary>
        private static void makeSubFeaturesAvailable(FeatureList featuresList, ActivityActivationCodeParameters acParams, AccessSentinelAccessDeterminationParameters determinationParams, bool isTrialActivationCode)
        {
            if (acParams.Feature.Subfeatures != null)
            {
                foreach (ActivityFeature subfeature in acParams.Feature.Subfeatures)
                {
                    featuresList.Add(subfeature);
                    if (!isTrialActivationCode)
                    {
                        removeFeatureWarnings(subfeature, determinationParams.SoonToExpireFeatures, determinationParams.RecentlyExpiredFeatures);
                    }
                }
            }
        }

        /// <summary>
        /// A null member leaves the earlier value in place. The expiration is moved to the last day
        /// of its month: February of a leap year gives the 29th through DaysInMonth.
        /// </summary>
        private static void setSoftwareAccessParameters(ActivityActivationCodeParameters acParams)
        {
            if (acParams.SensorID != null)
            {
                m_SensorID = acParams.SensorID;
            }

            if (acParams.Reseller != null)
            {
                m_Reseller = acParams.Reseller;
            }

            if (acParams.ExpirationDate != null)
            {
                m_expirationDate = new DateTime(acParams.ExpirationDate.Year, acParams.ExpirationDate.Month, DateTime.DaysInMonth(acParams.ExpirationDate.Year, acParams.ExpirationDate.Month));
            }
        }

        private static bool isResellerPrivileged(Reseller resellerToCheck)
        {
            return resellerToCheck == new TelviRen();
        }

        /// <summary>
        /// Four reseller names from the settings map to reseller objects. Any other name gives
        /// null, which DetermineAccess treats as access denied.
        /// </summary>
        private static Reseller GetResellerFromCompanyMode()
        {
            switch (Tools.Settings.Reseller)
            {
                case Tools.ActivityRegKey.ResellerName.AG:
                    return new TelviRen();

                case Tools.ActivityRegKey.ResellerName.SO:
                    return new SelnoTia();

                case Tools.ActivityRegKey.ResellerName.Zenvirio:
                    return new Zenvirio();

                case Tools.ActivityRegKey.ResellerName.DCS:
                    return new NorbeLor();

                default:
                    return null;
            }
        }

        #endregion private
    }
}
