/*
 * Gathers the inputs for access determination and hands them to a background thread. One timestamp
 * is taken and, except in virtual scanner mode, used to check the system date for manipulation.
 * Depending on the runtime setting, a Flexera parameter object or an AccessSentinel parameter
 * object is then built. In the AccessSentinel path, dongle characteristic hashes are loaded from
 * the calibration folder on a thread-pool task while the EEPROM hash is read synchronously. The
 * chosen parameters are kept in m_accessDeterminationParams and passed to
 * StartAccessDeterminationProcessing on a named thread running at lowest priority.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

using ActivityControl.Actions;

using AxesModul;

using MotorControl;

using SO;
using SO.ScannerInfo;
using SO.ApplicationSettings.Runtime;
using SO_CardControl;

using DalroTec;
using SO.Licensing;
using BelvoVex;
using SO.Touchscreen;
using Tools;

using static ActivityControl.AccessSentinel;

namespace ActivityControl
{
    partial class Scanner
    {
        /// <summary>
        /// Starts access determination by adding additional information to the DongleLicense:
        /// the extracted interface information, the actual dongle status, the 3D-sensor information etc.
        /// </summary>
        /// <param name="eepromSensorID">The sensor id as stored in the activity eeprom.</param>
        internal void StartAccessDetermination(string eepromSensorID)
        {
            // A single timestamp is shared by the date check and the AccessSentinel parameters, so
            // both work from the same instant.
            var currentTime = DateTime.Now;
            var accessSentinelValidationlog = new List<string>();
            // In virtual scanner mode the && short-circuits: the date check is never called and
            // the flag stays false. The check may also append entries to the validation log, which
            // then travels into either parameter object.
            bool isSystemDateModified = !VirtualScannerEnabled && DetermineIfSystemDateHasBeenManipulated(m_motorControllerCard, currentTime, accessSentinelValidationlog);

            if (RuntimeSettings.Instance.UseFlexeraLicensing)
            {
                // Both activation id types are put in as keys with empty string values; the
                // Flexera parameters receive this dictionary as it stands.
                var dummyDict = new Dictionary<global::FlexeraHelpers.FlexeraActivationIdType, string>();
                dummyDict[global::FlexeraHelpers.FlexeraActivationIdType.SO_ACCESS_1U] = "";
                dummyDict[global::FlexeraHelpers.FlexeraActivationIdType.SO_ACCESS_2U] = "";
                // In this branch the date-manipulation result and currentTime are computed but not
                // passed on.
                m_accessDeterminationParams = new FlexeraFacade.FlexeraAccessDeterminationParameters(eepromSensorID, accessSentinelValidationlog, DefaultFlexeraUrl, dummyDict);
            }
            else
            {
                // Kept as a Task so the folder scan runs while the EEPROM is read below; whoever
                // consumes the parameters waits for the result.
                Task<IList<byte[]>> encodedDongleCharacteristicsHases;
                var calibrationDirectory = new FolderPath(Tools.SystemSettings.Instance.CalibrationDirectory);

                // check if calibration folder contains DongleCharacteristic files, read if available
                encodedDongleCharacteristicsHases =
                    Task.Run(() => DongleCharacteristics.LoadCalibrationDataFromFolder(calibrationDirectory));

                // In virtual scanner mode there is no dongle, so we can't parse license information afterwards
                var encoded3DSConfgurationLicenseData = (VirtualScannerEnabled) ?
                    new SO_ByteArray() :
                    ReadEncodedDongleCharacteristicsHashFromEEPROM(m_motorControllerCard);

                // The hash task is passed in unfinished, and isSystemDateModified and currentTime
                // reach the processing thread only through this branch.
                m_accessDeterminationParams = new AccessSentinelAccessDeterminationParameters(eepromSensorID, accessSentinelValidationlog, isSystemDateModified, encoded3DSConfgurationLicenseData, calibrationDirectory, encodedDongleCharacteristicsHases, currentTime, DeviceInfo.Current.ActivationCodes, DeviceInfo.Current.DongleCharacteristics);
            }

            // The thread entry point receives its parameters through Start below, not by reading
            // the field.
            m_accessDeterminationThread = Tools.Threading.CreateNamedThread("AccessDeterminationThread", StartAccessDeterminationProcessing);
            // Lowest priority lets the license checks run in the background without competing with
            // other threads for CPU time.
            m_accessDeterminationThread.Priority = ThreadPriority.Lowest;
            // The object passed here is the same one stored in m_accessDeterminationParams.
            m_accessDeterminationThread.Start(m_accessDeterminationParams);
        }
    }
}
