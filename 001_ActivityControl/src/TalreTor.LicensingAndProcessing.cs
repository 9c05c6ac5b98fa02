/*
 * Part of TalreTor: progress reporting, licensing through activation ids, camera and scan-data
 * helpers, the rescan-mode position restore, and a chain of queue-driven processing stages.
 * Licensing runs in this order: startAccessDeterminationProcessing calls performFlexeraLicensing,
 * which calls flexeraCheckAndSaveSingleActivationId once per id type and stores the results in the
 * static ourAvailableFeatures, or stores a failure in ourAccessDeterminationException for
 * handleFailedFlexeraLicensing to retry through a dialog. Each processing stage is a
 * CreateProcessingQueueStage consumer that reads one BlockingCollection and writes the next, in
 * the order sharpen, analyze, merge sensors, process raw data. WaitForProcessingQueueStage closes
 * each queue and waits for its stage. onRescanStarted and restorePositionAfterLeavingRescanMode
 * share m_positionBeforeRescanMovement and both lock on Scanner.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using AxesModul;
using DentInfoModul;
using Processing3d = AlneVik.Processing3d;
using System.Collections.Concurrent;
using System.Threading.Tasks;

using ActivityCommon;
using MotorControl;
using MultiViewRegistration;
using PCMInterface;
using ScanDataProcessing;
using ScanModeling.Objects;
using SO_CameraWrapper;
using IxbeLix;
using Tools;
using RenmeTix;
using System.Windows.Forms;
using MelbeRix;
using DalroTec;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        #region Progess notification

        /// <summary>
        /// Resets the accumulator and the progress type that OnIncrementalProgress uses. Call it
        /// before a series of incremental updates; otherwise those updates add to whatever value
        /// and type the previous series left behind.
        /// </summary>
        protected void ProgressInit(DalroTec.eProgress type)
        {
            this.m_pType = type;
            this.m_Progress = 0;
            this.OnProgress(new DalroTec.ProgressEventArgs(m_pType, 0));
        }

        protected void OnProgress(DalroTec.ProgressEventArgs e)
        {
            // With no subscribers the null-conditional call skips the invocation, so progress can
            // be reported before any UI has attached.
            this.ehProgress?.Invoke(this, e);
            
            // Pumps the Windows message queue so the UI can repaint while a long operation runs on
            // the UI thread; other queued UI handlers can also run here, before this method
            // returns.
            System.Windows.Forms.Application.DoEvents();
        }

        protected void OnProgress(DalroTec.eProgress type, bool suggestRefresh, int progress)
        {
            // Builds the event args with the suggestRefresh flag, which the other overload does
            // not set.
            OnProgress(new DalroTec.ProgressEventArgs(type, progress, suggestRefresh));
        }

        protected void OnIncrementalProgress(double inc)
        {
            // The accumulator is a double, so small fractional steps add up; the int cast
            // truncates and Math.Min caps the result. For example, thirty steps of 0.4 give 12.0
            // and report 12, 99.9 reports 99, and 130 is reported as 100.
            m_Progress += inc;
            this.OnProgress(new DalroTec.ProgressEventArgs(m_pType, Math.Min((int)m_Progress, 100)));
        }
        #endregion

        #region Exports

        /// <summary>
        /// calculates the transformation of the mounting plate into the interior projector coordinate system
        /// </summary>
        /// <param name="deviceInfo">contains the geometry information of the device</param>
        /// <param name="position">the axes position, indexed by axis</param>
        public Tools.SimpleTrafo mountingPlateRelativeToInteriorProjectorCoordinateSystem(
            Tools.DeviceInfo deviceInfo, IDictionary<int, float> position)
        {
            // Keys 2 and 3 must be present, because the dictionary indexer throws when a key is
            // missing. Key 4 is optional: when it is absent, Optional None is passed instead of a
            // value.
            return mountingPlateRelativeToInteriorProjectorCoordinateSystem(
            deviceInfo, position[2], position[3],
            position.ContainsKey(4) ? position[4] : Optional<float>.None);
        }
        #endregion

        #region Camera helper functions

        public static void SetBinning(int horizontalBinning, int verticalBinning)
        {
            // Stays as this placeholder text when no known binning type matches the requested
            // pair; in that case it is only logged.
            var actualResolutionNumber = "unknown resolution";

            // The first binning type whose horizontal and vertical factors both match supplies the
            // name, and the loop stops there.
            foreach (CameraBinning binning in CameraBinning.getTypes())
            {
                if (binning.GetHBinning() == horizontalBinning && binning.GetVBinning() == verticalBinning)
                {
                    actualResolutionNumber = binning.Type;
                    break;
                }
            }

            // Applies the same binning to every camera in the static m_Cameras array, which must
            // be non-null. DeleteCams sets it to null, so calling this afterwards fails on Length.
            for (int i = 0; i < m_Cameras.Length; ++i)
            {
                m_Cameras[i].SetBinning((uint)horizontalBinning, (uint)verticalBinning);

                // Reads the resolution back after the binning change, so the log shows the
                // resolution the camera now reports rather than a value computed here.
                var resolution = m_Cameras[i].RequestedImageResolution;
                log.Info("Binning of camera {0} set to {1} horizontal / {2} vertical. Resolution type: {3}. Resolution: {4}x{5}",
                    i, horizontalBinning,
                    verticalBinning, actualResolutionNumber, resolution.Item1, resolution.Item2);
            }
        }

        #endregion

        /// <summary>
        /// Checks one activation id and keeps its per-type file in step with the result. Valid or
        /// Expired rewrites the file with the id and its feature names. HardExpired adds the
        /// feature names saved by an earlier run to the returned list, so the caller can still tell
        /// which features have expired. Other statuses leave the file alone.
        /// </summary>
        public static Tuple<FeatureStatus, List<ActivityFeature>> flexeraCheckAndSaveSingleActivationId(
            string sensorId,
            string serverUrl,
            FlexeraHelpers.FlexeraActivationIdType type,
            FlexeraFacade.LicenseTestMode[] checkPriority,
            string activationId)
        {
            // Per-sensor folder under the device characteristics path. performFlexeraLicensing
            // builds the same path and creates the folder, so when this method is called on its
            // own the folder must already exist or the file write below fails.
            var directoryPath = Path.Combine(Settings.PathToDeviceCharacteristics.ToDirectoryInfo().FullName, "Licenses", sensorId);
            // The host id depends on the id type, the sensor and the activation id, so a different
            // activation id yields a different host id.
            var hostId = FlexeraHelpers.HostId(type, sensorId, activationId);

            // First perform the licensing check to determine what our new status is
            var result = FlexeraFacade.Facade.performLicensingCheck(serverUrl, hostId, activationId, directoryPath, checkPriority);

            // The file name depends only on the id type, so each type keeps exactly one file and a
            // newer id of the same type overwrites it.
            var fileInfo = new FileInfo(Path.Combine(directoryPath, FlexeraHelpers.FlexeraActivationIdFilename(type)));
            switch (result.Item1)
            {
                // Valid and Expired both rewrite the file, because File.CreateText truncates an
                // existing file. Line one holds the activation id and each following line holds
                // one feature's English name.
                case FeatureStatus.Valid:
                case FeatureStatus.Expired:
                    {
                        // Remember the current activation id
                        using (var writer = File.CreateText(fileInfo.FullName))
                        {
                            writer.WriteLine(activationId);

                            foreach (var feature in result.Item2)
                            {
                                writer.WriteLine(feature.EnglishName);
                            }
                        }
                        break;
                    }
                // A hard-expired check returns no usable feature list of its own here, so the
                // names saved by the last Valid or Expired run are appended to result.Item2 in
                // place.
                case FeatureStatus.HardExpired:
                    {
                        // Get the expired features from the file, if we've stored them before
                        if (File.Exists(fileInfo.FullName))
                        {
                            using (var reader = File.OpenText(fileInfo.FullName))
                            {
                                // The first line is the ActivationId. We have it in this method, so we can skip it
                                reader.ReadLine();

                                // A file that holds only the id line leaves the list unchanged.
                                while (!reader.EndOfStream)
                                {
                                    try
                                    {
                                        // Unknown names make FromName return null and are skipped.
                                        // An exception stops reading, but the features already
                                        // added are kept.
                                        var feature = ActivityFeature.FromName(reader.ReadLine());
                                        if (feature != null)
                                        {
                                            result.Item2.Add(feature);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        log.Warn(ex, "While reading feature list from activationID file");
                                        break;
                                    }
                                }
                            }
                        }

                        break;
                    }
            }

            // Item2 may have been extended from the file in the HardExpired case; every other
            // status returns it exactly as the check produced it.
            return result;
        }

        public void setConnectionStatus(int status)
        {
            m_ConnectionStatus = status;
        }

        public void disableMoveToPreviousPositionAfterLeavingRescanMode()
        {
            try
            {
                // Clearing the saved position and unsubscribing together stops any pending
                // restore. Removing a handler that is not subscribed leaves the event unchanged.
                m_positionBeforeRescanMovement = null;
                this.m_Viewer3DControl.rescanModeLeft -=
                    this.restorePositionAfterLeavingRescanMode;
            }
            catch (Exception ex)
            {
                // Failures are only logged, for example when the viewer control is null, so
                // callers can disable the restore without guarding against exceptions.
                log.Error(ex, "couldn't disable rescan position reset mechanism");
            }
        }

        /// <summary>
        /// Starts the thread that handles the merging of the 3d data of two sensors
        /// </summary>
        public void StartSensorMergeThread()
        {
            // More than one camera info entry marks a dual-sensor device. With the registry switch
            // off or a single sensor, the method returns without creating a merger, and the
            // existing fields are left as they are.
            bool isFusion = Tools.SensorInfo.Current.getCameraInfo().Length > 1;
            if (!ActivityRegKey.UseDualSensorMerging || !isFusion)
                return;
            try
            {
                m_sensorMerger = new DualSensorMerger();
                // The merger runs on its own named thread. The thread is started before
                // ThrowOnInitFailure is called, so the catch below also covers a thread that is
                // already running.
                m_sensorMergeThread = Threading.CreateNamedThread("DualMergeThread", m_sensorMerger.Run);
                m_sensorMergeThread.Start();

                m_sensorMerger.ThrowOnInitFailure();
            }
            catch (Exception ex) 
            {
                // On failure the thread gets 500 ms to finish and is aborted if it is still alive.
                // Both fields are then reset so a later call can start from scratch, and the
                // exception is rethrown to the caller.
                if (m_sensorMergeThread != null)
                {
                    m_sensorMergeThread.Join(500);
                    if (m_sensorMergeThread.IsAlive)
                        m_sensorMergeThread.Abort();
                }

                m_sensorMerger = null;
                m_sensorMergeThread = null;
                log.Error("StartSensorMergeThread(): {0}", ex.Message);
                throw;
            }
        }
        
        /// <summary>
        /// abort operation and wait
        /// </summary>
        private static void Abort(int abortWaitMS)
        {
            // The shared status is read once into a local so that the null check and the Category
            // check see the same object.
            var message = s_messageStatus;
            // Nothing happens unless an operation is pending; in that case the abort flag is set
            // and the status is polled.
            if (message != null && message.Category == MessageStatus.CAT_PENDING)
            {
                try
                {
                    log.Info("Abort...");
                    Scanner.SetAbort();
                    var stopWatch = Stopwatch.StartNew();
                    var abortCompleted = false;
                    // Polls every 50 ms while pumping UI messages until the status leaves pending
                    // or abortWaitMS elapses. Because this is a do-while, at least one poll always
                    // runs, even with 0 ms. For example, 2000 ms allows roughly forty polls.
                    do
                    {
                        Application.DoEvents();
                        Thread.Sleep(50);
                        message = s_messageStatus;

                        if (message != null && message.Category != MessageStatus.CAT_PENDING)
                        {
                            log.Info("Abort done ({0}s).", stopWatch.Elapsed.TotalSeconds);
                            abortCompleted = true;
                            break;
                        }
                    } while (stopWatch.ElapsedMilliseconds < abortWaitMS);

                    if (!abortCompleted)
                    {
                        log.Info("Abort failed.");
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Abort failed");
                    Scanner.ClearAbort();
                }
                
                // The abort flag is cleared whether the abort completed, timed out or threw, so
                // the next operation does not start already aborted.
                Scanner.ClearAbort();
                Application.DoEvents();
            }
        }

        /// <summary>
        /// This is a callback function that determines the available features
        /// </summary>
        /// <param name="accessDeterminationParamsObj"></param>
        private static void startAccessDeterminationProcessing(
            object accessDeterminationParamsObj)
        {
            // A null argument leaves both statics untouched, so neither features nor an error are
            // recorded.
            if (accessDeterminationParamsObj == null)
            {
                return;
            }

            try
            {
                // Activation-id parameters go through performFlexeraLicensing. Any other type is
                // cast to the other parameters type, and a failing cast throws
                // InvalidCastException, which the catch below also records.
                if (accessDeterminationParamsObj is FlexeraAccessDeterminationParameters parameters)
                {
                    performFlexeraLicensing(parameters);
                }
                else
                {
                    ourAvailableFeatures = AccessSentinel.DetermineAccess(
                        (AccessSentinelAccessDeterminationParameters)accessDeterminationParamsObj, VirtualScannerEnabled);
                }
            }
            catch (Exception ex)
            {
                // Errors are stored rather than thrown, because the object parameter suits a
                // callback that has no caller to rethrow to. handleFailedFlexeraLicensing later
                // reads this field and retries.
                ourAccessDeterminationException = ex;
            }
        }

        private static void performFlexeraLicensing(FlexeraAccessDeterminationParameters parameters)
        {
            // Creates the per-sensor license folder that flexeraCheckAndSaveSingleActivationId
            // writes into.
            var directoryPath = Path.Combine(Settings.PathToDeviceCharacteristics.ToDirectoryInfo().FullName, "Licenses", parameters.SensorId);
            var directoryInfo = new DirectoryInfo(directoryPath);
            if (!directoryInfo.Exists)
            {
                directoryInfo.Create();
            }

            // The map is rebuilt on every run, and only ids that do not end up hard-expired are
            // put back. Ids from an earlier failed attempt therefore do not remain.
            DeviceInfo.Current.FlexeraActivationIds = new Dictionary<string, string>();

            var successfulLicensingCheck = false;
            // The keys are copied because the loop below writes values back through the dictionary
            // indexer. On .NET Framework that write changes the dictionary's version and would
            // break a live enumeration of Keys.
            var activationIdTypes = new List<FlexeraHelpers.FlexeraActivationIdType>(parameters.FlexeraActivationIds.Keys);
            // First read all available activation ids
            for (var i = 0; i < activationIdTypes.Count; ++i)
            {
                var activationIdType = activationIdTypes[i];

                var activationId = parameters.FlexeraActivationIds[activationIdType];
                var fileInfo = new FileInfo(Path.Combine(directoryPath, FlexeraHelpers.FlexeraActivationIdFilename(activationIdType)));
                // Only read the file, if we don't already have a new value (entered by the user)
                if (String.IsNullOrEmpty(activationId) && fileInfo.Exists)
                {
                    using (var reader = File.OpenText(fileInfo.FullName))
                    {
                        activationId = reader.ReadLine();
                        parameters.FlexeraActivationIds[activationIdType] = activationId;
                    }
                }
            }

            // Only the most recent failure is kept; earlier exceptions are discarded when a later
            // check also throws.
            Exception lastException = null;
            parameters.SoonToExpireFeatures = new FeatureList();
            parameters.RecentlyExpiredFeatures = new FeatureList();
            // Then go through all of them and check licensing
            var validFeatures = new FeatureList();
            var softExpiredFeatures = new FeatureList();
            var expiredFeatures = new FeatureList();
            // Each type is checked online first and then offline. A single check that does not
            // throw counts as success, even when its status is HardExpired.
            for (var i = 0; i < activationIdTypes.Count; ++i)
            {
                var activationIdType = activationIdTypes[i];
                var activationId = parameters.FlexeraActivationIds[activationIdType];
                try
                {
                    var result = flexeraCheckAndSaveSingleActivationId(
                        parameters.SensorId,
                        parameters.FlexeraServerUrl,
                        activationIdType,
                        new[]
                        {
                            FlexeraFacade.LicenseTestMode.Online,
                            FlexeraFacade.LicenseTestMode.Offline
                        },
                        activationId);
                    successfulLicensingCheck = true;
                    // A status outside these three cases adds no features but still counts as a
                    // successful check.
                    switch (result.Item1)
                    {
                        case FeatureStatus.Valid:
                        {
                            validFeatures.AddList(result.Item2);
                            break;
                        }
                        case FeatureStatus.Expired:
                        {
                            softExpiredFeatures.AddList(result.Item2);
                            break;
                        }
                        case FeatureStatus.HardExpired:
                        {
                            expiredFeatures.AddList(result.Item2);
                            // Delete the file, if we can't download it anymore
                            File.Delete(Path.Combine(directoryPath, FlexeraHelpers.FlexeraActivationIdFilename(activationIdType)));
                            break;
                        }
                    }

                    // Hard-expired ids are not recorded, so the map holds only ids that still
                    // grant something. The folder is recorded only when at least one id qualifies.
                    if (result.Item1 != FeatureStatus.HardExpired)
                    {
                        // Remember the current activation id and which folder we're using
                        DeviceInfo.Current.FlexeraActivationIds[FlexeraHelpers.TranslationKey(activationIdType)] = activationId;
                        DeviceInfo.Current.FlexeraDirectory = directoryInfo;
                    }
                }
                catch (Exception ex)
                {
                    lastException = ex;
                }
            }
            // We couldn't do Flexera licensing at all
            if (!successfulLicensingCheck)
            {
                if (lastException != null)
                {
                    throw lastException;
                }

                throw new Exception("Unexpected error during licensing check.");
            }

            // At this point we have three lists: valid features, feature that will expire in the near future, and features that have already expired
            // Clear features that are valid later from the about-to-expire list
            foreach (var feature in validFeatures.Features)
            {
                softExpiredFeatures.Remove(feature);
            }

            // Add all about-to-expire features to the valid list
            // We want to scan even with features that will expire soon
            foreach (var feature in softExpiredFeatures.Features)
            {
                validFeatures.Add(feature);
            }

            // Clear features that are valid later from the expired list
            foreach (var feature in validFeatures.Features)
            {
                expiredFeatures.Remove(feature);
            }

            // Now store the two expiry lists in the device info
            foreach (var feature in softExpiredFeatures.Features)
            {
                // Only customer-facing features are reported in either expiry list; all
                // soon-to-expire features still reach the valid list above.
                if (FlexeraFacade.Facade.isGCCustomerFacingFeature(feature))
                {
                    parameters.SoonToExpireFeatures.Add(feature);
                }
            }

            foreach (var feature in expiredFeatures.Features)
            {
                if (FlexeraFacade.Facade.isGCCustomerFacingFeature(feature))
                {
                    parameters.RecentlyExpiredFeatures.Add(feature);
                }
            }

            // Without the main software access feature licensing fails, whatever other features
            // are valid. A non-empty Demo id produces a more specific message naming that id.
            if (!validFeatures.Includes(new MainActivitySoftwareAccessFeature()))
            {
                // Distinguish between hard expire (expired activation id type "Demo") and other cases
                if (parameters.FlexeraActivationIds.ContainsKey(FlexeraHelpers.FlexeraActivationIdType.Demo) &&
                    !String.IsNullOrEmpty(parameters.FlexeraActivationIds[FlexeraHelpers.FlexeraActivationIdType.Demo]))
                {
                    throw new Exception(
                        $"Demo Activation Id {parameters.FlexeraActivationIds[FlexeraHelpers.FlexeraActivationIdType.Demo]} has expired.");
                }

                throw new Exception("No main software access");
            }

            // Everything's fine, transfer flexera's feature list to what we usually use
            foreach (var feature in validFeatures.Features)
            {
                // Valid features are added to the shared static set; nothing already in it is
                // removed. The set must already exist.
                ourAvailableFeatures.Add(feature);
            }
        }
        
        private static void handleFailedFlexeraLicensing(
            FlexeraAccessDeterminationParameters parameters)
        {
            // Repeats until licensing succeeds or the user cancels. At entry
            // ourAccessDeterminationException must be non-null, because its Message is read
            // immediately.
            do
            {
                var message = ourAccessDeterminationException.Message;
                if (ourAccessDeterminationException is FlexeraFacade.MultipleFlexeraExceptions multipleExceptions)
                {
                    message = "";
                    var exceptions = multipleExceptions.GetExceptions();
                    for (var i = 0; i < exceptions.Count; ++i)
                    {
                        // Keeps the text after the last closing square bracket and trims it; for
                        // example, "[Online] Server unreachable" becomes "Server unreachable".
                        // With no bracket LastIndexOf returns -1, so the whole message is kept.
                        var exMessage = exceptions[i].Message.Substring(exceptions[i].Message.LastIndexOf("]") + 1).Trim();
                        message += exMessage;
                        // Puts a newline between entries only, so the combined message never ends
                        // with a newline.
                        if (exceptions.Count > 1 && i != exceptions.Count - 1)
                        {
                            message += Environment.NewLine;
                        }
                    }
                }

                // The dialog is pre-filled with the current Online id. The Online key must exist
                // in the dictionary, because the indexer throws otherwise.
                var input = new TextInputDialog(s_resources.Flexera_Error_Title, message, "Activation Id:",
                    parameters.FlexeraActivationIds[FlexeraHelpers.FlexeraActivationIdType.Online]);
                input.ShowDialog();
                if (input.DialogResult == DialogResult.OK)
                {
                    ourAccessDeterminationException = null;
                    // Only the Online id is replaced. If the input is empty,
                    // performFlexeraLicensing reads the saved Online file again.
                    parameters.FlexeraActivationIds[FlexeraHelpers.FlexeraActivationIdType.Online] = input.GetInput();
                    try
                    {
                        performFlexeraLicensing(parameters);
                    }
                    catch (Exception ex)
                    {
                        // A new failure keeps the loop running and shows the dialog again with
                        // this exception's message.
                        ourAccessDeterminationException = ex;
                    }
                }
                else
                {
                    // Cancelling the dialog ends the whole process with exit code 0 instead of
                    // returning to the caller.
                    Environment.Exit(0);
                }
            } while (ourAccessDeterminationException != null);
        }

        private static void writeMessagesToLog(List<string> messagesToBeLogged)
        {
            // A null list is ignored. Every message is logged at error level, whatever its
            // content.
            if (messagesToBeLogged == null)
            {
                return;
            }

            foreach (String message in messagesToBeLogged)
            {
                log.Error(message);
            }
        }
        
        /// <summary>
        /// The returned map wraps the native confidence buffer and belongs to the caller, which
        /// must dispose it.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
        private ActivityCommon.GenericFloatMap CalculateConfidence(int cameraIndex, ActivityCommon.FlatImage images, ActivityCommon.GenericFloatMap dataXYZ)
        {
            using (BlockTraceHelper et = EtwTraceHelper.TraceBlock("Calculating confidence", cameraIndex.ToString()))
            {
                // Lateral resolution is scaled by the smaller of the two binning factors. For
                // example, 0.01 with binning 2 × 4 gives 0.02, which is passed multiplied by 1000,
                // that is 20.
                var lateralResolutionMM = SensorInfo.Current.getLateralResolution() * Math.Min(images.m_horizontalBinning, images.m_verticalBinning);
                // A negative resolution returns null instead of a map, so callers must handle a
                // missing confidence map.
                if (lateralResolutionMM < 0)
                    return null;
                const float standardDistance = 1f;
                const float centerToCenterDistance = 600f;
                var confPtr = m_pmts[cameraIndex].CalcConfidenceMap(images.m_imageDataPtr, dataXYZ.m_mapPtr, (int)dataXYZ.m_width, (int)dataXYZ.m_height, standardDistance, centerToCenterDistance, lateralResolutionMM * 1000f, 250);
                // The map takes the image's real width and height and uses NaN as its fill value.
                return new ActivityCommon.GenericFloatMap(images.m_realWidth, images.m_realHeight, 1, float.NaN, confPtr, true);
            }
        }

        /// <summary>
        /// Scales the valid data by the given factor
        /// </summary>
        /// <param name="dataXYZ">the data to be scaled</param>
        /// <param name="metfac">the scaling factor</param>
        private static void ScaleValidData(ActivityCommon.GenericFloatMap dataXYZ, float metfac)
        {
            using (BlockTraceHelper et = EtwTraceHelper.TraceBlock("Data scaling"))
            {
                // The data is stored as interleaved x, y, z floats in row-major order.
                uint w = dataXYZ.m_width;
                uint h = dataXYZ.m_height;
                for (int j = 0; j < h; ++j)
                {
                    for (int i = 0; i < w; ++i)
                    {
                        // For example, with w = 640, j = 2 and i = 5, pos is (1280 + 5) × 3 =
                        // 3855.
                        var pos = (j * w + i) * 3;
                        // A triple of three -1 values marks an invalid point and is left
                        // unchanged. If any component differs from -1, all three components are
                        // scaled.
                        if (dataXYZ.m_mapPtr[pos] != -1f || dataXYZ.m_mapPtr[pos + 1] != -1f || dataXYZ.m_mapPtr[pos + 2] != -1f)
                        {
                            // Each multiplication is done in double and cast back to float.
                            dataXYZ.m_mapPtr[pos] = (float)((double)(dataXYZ.m_mapPtr[pos]) * metfac);
                            dataXYZ.m_mapPtr[pos + 1] = (float)((double)(dataXYZ.m_mapPtr[pos + 1]) * metfac);
                            dataXYZ.m_mapPtr[pos + 2] = (float)((double)(dataXYZ.m_mapPtr[pos + 2]) * metfac);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scales the data from microns to milimetres
        /// </summary>
        /// <param name="dataXYZ">the data to be scaled</param>
        private static void ScaleValidDataMicroMeterToMilliMeter(ActivityCommon.GenericFloatMap dataXYZ)
        {
            // For example, 1500 becomes 1.5. Invalid -1 triples stay -1, so the marker survives
            // the unit change.
            ScaleValidData(dataXYZ, 0.001f);
        }
        
        /// <summary>
        /// calculates the transformation of the mounting plate into an arbitrary coordinate system determined by a calibration position
        /// </summary>
        /// <param name="axisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem">a trafo that can be calculated through DeviceProperties.getAxisMovementCorrected...Transformation(...)</param>
        /// <param name="calibrationPosition">sets which position in axes coordinates shall be the origin of the output coordinate system</param>
        private Tools.SimpleTrafo mountingPlateRelativeToDifferentCoordinateSystem(
           Tools.DeviceInfo deviceInfo, double spin, double wedge, Optional<float> elevator,
           Tools.SimpleTrafo axisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem,
           IDictionary<int, float> calibrationPosition)
        {
            // Builds the chain from mounting plate to the new system in this order: mounting plate
            // to axes-movement-corrected, then to the current axes position, then from the
            // calibration position to axes-movement-corrected, then to the new coordinate system.
            // Reordering the calls changes the result.
            var mountingPlateToAxesMovementCorrected =
                axesMovementCorrectedToMountingPlateRelativeCoordinates(deviceInfo).getInversed();
            // A missing elevator value becomes 0 for the current position. The calibration
            // position instead passes None when key 4 is missing.
            var axesMovementCorrectedToAxesPosition =
                axesPositionToAxesMovementCorrectedCoordinates(deviceInfo, spin, wedge, elevator.ValueOr(0f)).getInversed();
            var calibrationPositionToAxesMovementCorrected =
                axesPositionToAxesMovementCorrectedCoordinates(deviceInfo, calibrationPosition[2], calibrationPosition[3],
                    calibrationPosition.ContainsKey(4) ? calibrationPosition[4] : Optional<float>.None);
            return Tools.SimpleTrafo.getIdentityTransformationMatrix().
              getTransformed(mountingPlateToAxesMovementCorrected).
              getTransformed(axesMovementCorrectedToAxesPosition).
              getTransformed(calibrationPositionToAxesMovementCorrected).
              getTransformed(axisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem);
        }

        private void DeleteCams()
        {
            // The field is cleared after the cameras are deleted, so no code can keep using the
            // released cameras through m_Cameras.
            GlobalMembers.deleteCameras(m_Cameras);
            m_Cameras = null;
        }

        private PagodaObject AddScanData(ActivityCommon.GenericFloatMap dataXYZ, ActivityCommon.GenericFloatMap confMap, float[] trafo, int skipValue, float confidenceFilter, int borderFilter)
        {
            using (BlockTraceHelper et = EtwTraceHelper.TraceBlock("adding scandata"))
            {
                int scanID;
                // confMap must be non-null, because its buffer pointer is read directly here. The
                // many fixed arguments are passed to the library exactly as written, and the
                // library writes the new scan id to scanID.
                var pagodaRetVal = PagodaLibWrapper.PAGDLL_AddScan((int)dataXYZ.m_width, (int)dataXYZ.m_height, dataXYZ.m_mapPtr, confMap.m_mapPtr, trafo, null, skipValue, -1.0f, 0.0f, 0, 0.0f, 0, null, null, 0, confidenceFilter, borderFilter, out scanID);

                if (pagodaRetVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                {
                    // Any return code other than PAG_OK becomes an exception that includes the
                    // code, and no scan object is returned.
                    throw new Exception(String.Format("AddScanData failed: {0}", pagodaRetVal));
                }
                return new PagodaObject(scanID);
            }
        }

        private void restorePositionAfterLeavingRescanMode()
        {
            log.Trace("restorePositionAfterLeavingRescanMode");
            // Unsubscribing first makes the handler run at most once for each saved position;
            // onRescanStarted subscribes it again.
            this.m_Viewer3DControl.rescanModeLeft -=
                this.restorePositionAfterLeavingRescanMode;
            if (m_positionBeforeRescanMovement == null)
            {
                log.Warn($"Unexpectedly entered '{nameof(restorePositionAfterLeavingRescanMode)}' " +
                    "without a position to move back to.");
                return;
            }

            try
            {
                // The Scanner lock keeps other code that locks Scanner out while the position is
                // compared and the axes move.
                Monitor.Enter(Scanner);

                // Moves only if the axes are not already at the saved position.
                if (!m_positionBeforeRescanMovement.Equals(ourCard.GetAxesPosition()))
                {
                    log.Info("Moving back to position {0}, {1}, {2}, {3} after leaving rescan mode",
                        m_positionBeforeRescanMovement.Axis[0], m_positionBeforeRescanMovement.Axis[1],
                        m_positionBeforeRescanMovement.Axis[2], m_positionBeforeRescanMovement.Axis[3]);
                    MoveRelativeToLightBarriers(
                        m_positionBeforeRescanMovement.Axis[0], m_positionBeforeRescanMovement.Axis[1], m_positionBeforeRescanMovement.Axis[2], m_positionBeforeRescanMovement.Axis[3]);
                }
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                Monitor.Exit(Scanner);
                // The saved position is cleared even when the move throws, so the next rescan can
                // record a new starting point.
                m_positionBeforeRescanMovement = null;
            }
        }

        private void onRescanStarted(
            object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            // Only the first rescan records a position; later rescans before the restore keep the
            // original start point.
            if (m_positionBeforeRescanMovement != null)
                return;
            log.Trace(@"Executing rescan. Registering 'restorePositionAfterLeavingRescanMode' to 'rescanModeLeft'.");
            // The position is read under the same Scanner lock the restore uses.
            Monitor.Enter(Scanner);            
            try
            {
                m_positionBeforeRescanMovement = ourCard.GetAxesPosition();
            }
            finally
            {
                Monitor.Exit(Scanner);
            }
            // Subscribed only after a position is stored, which keeps subscription and saved
            // position paired; disableMoveToPreviousPositionAfterLeavingRescanMode undoes both.
            this.m_Viewer3DControl.rescanModeLeft +=
                this.restorePositionAfterLeavingRescanMode;
        }

        /// <summary>
        /// Continue the 3D-Scan in RescanMode
        /// </summary>
        public void ContinueFromWaitInRescanMode()
        {
            // Releases the thread blocked in WaitInRescanMode.
            myResetEventForContinue3DScan.Set();
        }
        
        private void WaitInRescanMode(bool preactivateRescanMode = true)
        {
            // IsScanInterupted is true for exactly as long as the wait lasts.
            IsScanInterupted = true;
            ehSwitchToRescanMode?.Invoke(preactivateRescanMode);
            myResetEventForContinue3DScan.WaitOne();
            // The event is reset right after the wake-up, so the next wait blocks again until
            // another continue call.
            myResetEventForContinue3DScan.Reset();
            IsScanInterupted = false;
            // An abort raised while waiting surfaces here as soException with the 3DABBORT text,
            // which ends the scan instead of continuing.
            if (isAborted())
            {
                throw new soException(InfoText.EInfoTextType.ERROR, "3DABBORT");
            }
        }
        
        private static Task CreateProcessingQueueStage<InputType>(BlockingCollection<InputType> input, Action<InputType, CancellationToken> action, string name, CancellationToken cancellationToken)
        {
            // Runs one consumer loop on the thread pool. A stage ends only when its input is
            // marked complete and empty, or when cancellation is requested. Stages must therefore
            // be shut down in pipeline order, because a downstream stage keeps waiting until its
            // own input is completed.
            return Task.Run(() =>
            {
                while (!input.IsCompleted)
                {
                    try
                    {
                        log.Info(name + " waiting for data");
                        // Take blocks until an item arrives, the collection is completed, or the
                        // token is cancelled.
                        var data = input.Take(cancellationToken);
                        using (BlockTraceHelper et = EtwTraceHelper.TraceBlock(name))
                        {
                            log.Info(name + " processing one set of data");
                            action(data, cancellationToken);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        // InvalidOperationException indicates that the queue has been closed
                        break;
                    }
                    catch (OperationCanceledException)
                    {
                        // cancellation has been requested
                        log.Info(name + " Aborted");
                        break;
                    }
                    catch (Exception ex)
                    {
                        // Any other exception affects only the current item; the loop goes on with
                        // the next one.
                        log.Error(ex, "in " + name);
                    }
                }

                log.Info(name + " done");
            }, cancellationToken);
        }

        // evokes program event(s) if capture failed and/or temperature is too high
        private void SetAcquireState(uint newState)
        {
            // Each flag is tested on its own, so a state with several flags set raises one
            // progress event per flag, in the order shown.
            CantEvent state = (CantEvent)newState;
            if ((state & CantEvent.CAPTURE_FAILED) != 0)
                OnProgress(eProgress.eAcquireImages, true, 100);
            if ((state & CantEvent.TEMP_EXEEDED) != 0)
                OnProgress(eProgress.eAcquireImages, true, 200);
            if ((state & CantEvent.TEMP_NORMAL) != 0)
                OnProgress(eProgress.eAcquireImages, true, 201);
        }
        
        private Task CreateSharpenFringeImagesInplaceTask(int iterations, BlockingCollection<Q3D[]> input, BlockingCollection<Q3D[]> output, CancellationToken cancellationToken)
        {
            return CreateProcessingQueueStage(input, (q3dArray, cancellation) =>
            {
                // Do Sharpen FringeImages InPlace
                foreach (var q3d in q3dArray)
                {
                    // Sharpens each frame buffer in place for the given number of iterations. The
                    // same array is then passed on, so no copy is made.
                    SharpenFilter.sharpenFringeImagesInplace(q3d.frameBuffer, iterations);
                    // Cancellation is checked after each element; a cancelled array is not
                    // forwarded.
                    cancellation.ThrowIfCancellationRequested();
                }

                output.Add(q3dArray);
            }, "SharpenFringeImagesTask", cancellationToken);

        }

        private Task CreateAnalyzeFringeImagesTask(bool usePencilSharpening, BlockingCollection<Q3D[]> input, BlockingCollection<(Q3D[] decompressedMeasurements, List<AnalyzeFringeImagesResult> analyzedMeasurements, List<ActivityCommon.GenericFloatMap> confidence)> output, CancellationToken cancellationToken)
        {
            return CreateProcessingQueueStage(input, (q3dArray, cancellation) =>
            {
                // Do Analysis of all decompressed fringe images
                var analyzedMeasurementsForQ3       = new List<AnalyzeFringeImagesResult>();
                var confidenceMapsForAnalyzedQ3     = new List<ActivityCommon.GenericFloatMap>();
                foreach (var q3d in q3dArray)
                {
                    // Each element is analyzed with the settings flags true, true, false and the
                    // pencil-sharpening choice; the meaning of each flag belongs to the settings
                    // type.
                    AnalyzeFringeImagesResult analyzedFringeImages =
                        ourScanner.analyzeFringeImages(q3d.cameraIndex, q3d.frameBuffer, new AnalyzeFringeImagePostProcessingSettings(true, true, false, usePencilSharpening));
                    if (analyzedFringeImages != null)
                    {
                        analyzedMeasurementsForQ3.Add(analyzedFringeImages);
                        // The confidence map is computed from the analysis result's XYZ data and
                        // can be null, as CalculateConfidence shows.
                        confidenceMapsForAnalyzedQ3.Add(CalculateConfidence(q3d.cameraIndex, q3d.frameBuffer, 
                            analyzedFringeImages.XyzData));
                    }
                    else
                    {
                        log.Error("analyzeFringeImages failed for measurement with name: {0}",
                            Path.GetFileName(q3d.name));
                    }

                    cancellation.ThrowIfCancellationRequested();
                }

                // abort if needed
                if (analyzedMeasurementsForQ3.Count != q3dArray.Length)
                    return;
                output.Add((q3dArray, analyzedMeasurementsForQ3, confidenceMapsForAnalyzedQ3));
            }, "AnalyzeFringeImagesTask", cancellationToken);
        }

        private Task CreateMergeDualSensorTask(BlockingCollection<(Q3D[] decompressedMeasurements, List<AnalyzeFringeImagesResult> analyzedMeasurements, List<ActivityCommon.GenericFloatMap> confidence)> input, BlockingCollection<(Q3D first, AnalyzeFringeImagesResult analyzedImages, ActivityCommon.GenericFloatMap confidence)> output, CancellationToken cancellationToken)
        {
            // Debug dumping is enabled when the scanner mode contains SENSOR_MERGE_DEBUG in any
            // letter case.
            var outputDebug = ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SENSOR_MERGE_DEBUG");
            var mergeLogger = Logger.GetLogger("SO_Merge");
            string mergeOutputFolder = String.Empty;
            if (outputDebug)
            {
                mergeOutputFolder = Path.Combine(ActivityRegKey.ServiceDir.ToString(), "SO_Merge");
                try
                {
                    Directory.CreateDirectory(mergeOutputFolder);
                }
                catch (Exception createDirException)
                {
                    mergeLogger.Debug("Failed to create debug output directory {0}. Debug dumping deactivated. \nFull message: {1}", mergeOutputFolder, createDirException.Message);
                    // If the debug folder cannot be created, dumping is turned off and the stage
                    // still runs.
                    outputDebug = false;
                }
            }
            return CreateProcessingQueueStage(input, (data, cancellation) =>
            {
                var (decompressedMeasurements, analyzedMeasurements, confidenceMaps) = data;
                // Merge Sensors
                var multiViewRegistration = new MultiViewRegistration.MultiViewRegistration();
                // Transform estimation and the deviation report run only for exactly two
                // measurements; any other count goes straight to forwarding.
                if (decompressedMeasurements.Length == 2)
                { // Two Sensors to merge with MVR first 
                    mergeLogger.Debug("Processing3D-Data (In) Step Merge Sensor: Start TrafoEstimation for pair with name: {0}",
                        PathHelper.GetFileName(decompressedMeasurements[0].name));
                    MultiViewRegistration.Transform3D firstSensorTransform;
                    float overlap;

                    var fileName = Path.GetFileNameWithoutExtension(decompressedMeasurements[0].name);
                    // Each point cloud is passed with a fixed twelve-value seed matrix. A failed
                    // estimation is only logged and does not stop forwarding.
                    if (!multiViewRegistration.estimateTransform(new[]
                    {
                                new MultiViewRegistration.Trafo3dAndPointCloud(
                                new float[]{1.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f}, //minimal transformation for debugging switch
                                new MultiViewRegistration.PointCloud(
                                    decompressedMeasurements[0].width,
                                    decompressedMeasurements[0].height,
                                    analyzedMeasurements[0].XyzData.m_mapPtr)),
                                new MultiViewRegistration.Trafo3dAndPointCloud(
                                new float[]{1.0f, 0.0f, 0.0f, 0.0f, 1.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f, 0.0f},
                                new MultiViewRegistration.PointCloud(
                                    decompressedMeasurements[1].width,
                                    decompressedMeasurements[1].height,
                                    analyzedMeasurements[1].XyzData.m_mapPtr))
                            },
                            new MultiViewRegistration.EstimateTransformArgs
                            {
                                cacheDir = outputDebug ? mergeOutputFolder :
                                     String.Empty,
                                overlap = MultiViewRegistration.MultiViewRegistration.DefaultOverlap,
                                estOverlap = true
                            },
                            out firstSensorTransform, out overlap))
                        mergeLogger.Debug("estimateTransform Error");

                    // Do some kind of trick if the MeasurementMode is "LastPrep" or "LastModel" to drop the wrong mixtures and take only the desired clip
                    var mode = ourScanner.m_dentalArch.DentalArchInternal.scanMode_;
                    // In these two modes the second measurement is marked invalid, so the
                    // forwarding loop below passes on only the first.
                    if (mode == ScanModeling.ScanMode.SM_LastPrep ||
                        mode == ScanModeling.ScanMode.SM_LastModel)
                    {
                        // We only need one good Q3D of the two because we are only interested in the clips
                        decompressedMeasurements[1].isValid = false;
                    }
                    mergeLogger.Debug("Processing3D-Data (In) Step Merge Sensor: End TrafoEstimation with name: {0}",
                        PathHelper.GetFileName(decompressedMeasurements[0].name));
                    // % calc: every non NaN widthxlength response is a hit marked as 1 others will be NaN --> (100% / 0) = NaN; (100% /1 ) = 100%
                    float ppDev = (100 / MeanOfArray(MergeDeviationData((int[])analyzedMeasurements[0].PmtErrorCodes.m_mapPtr, sizeof(int), (int)analyzedMeasurements[0].PmtErrorCodes.m_width, (int)analyzedMeasurements[0].PmtErrorCodes.m_height, 0,
                                ActivityCommon.GlobalConstants.SCAN_FLT_INVALID, ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY,
                                ActivityCommon.GlobalConstants.SCAN_FLT_INVALID | ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY | ActivityCommon.GlobalConstants.SCAN_FLT_TOO_CLOSE | ActivityCommon.GlobalConstants.SCAN_FLT_TOOO_FAR_AWAY, 1.0f))) * 100;
                    float ppAmbiguousDev = (100 / MeanOfArray(MergeDeviationData((int[])analyzedMeasurements[0].PmtErrorCodes.m_mapPtr, sizeof(int), (int)analyzedMeasurements[0].PmtErrorCodes.m_width, (int)analyzedMeasurements[0].PmtErrorCodes.m_height, 0,
                                ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY, ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY,
                                ActivityCommon.GlobalConstants.SCAN_FLT_INVALID | ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY | ActivityCommon.GlobalConstants.SCAN_FLT_TOO_CLOSE | ActivityCommon.GlobalConstants.SCAN_FLT_TOOO_FAR_AWAY, 1.0f))) * 100;

                    float cpDev = (100 / MeanOfArray(MergeDeviationData((int[])analyzedMeasurements[1].PmtErrorCodes.m_mapPtr, sizeof(int), (int)analyzedMeasurements[1].PmtErrorCodes.m_width, (int)analyzedMeasurements[1].PmtErrorCodes.m_height, 0,
                                    ActivityCommon.GlobalConstants.SCAN_FLT_INVALID, ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY,
                                    ActivityCommon.GlobalConstants.SCAN_FLT_INVALID | ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY | ActivityCommon.GlobalConstants.SCAN_FLT_TOO_CLOSE | ActivityCommon.GlobalConstants.SCAN_FLT_TOOO_FAR_AWAY, 1.0f))) * 100;

                    float cpAmbiguousDev = (100 / MeanOfArray(MergeDeviationData((int[])analyzedMeasurements[1].PmtErrorCodes.m_mapPtr, sizeof(int), (int)analyzedMeasurements[1].PmtErrorCodes.m_width, (int)analyzedMeasurements[1].PmtErrorCodes.m_height, 0,
                                    ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY, ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY,
                                    ActivityCommon.GlobalConstants.SCAN_FLT_INVALID | ActivityCommon.GlobalConstants.SCAN_FLT_AMBIGIOUS_ONLY | ActivityCommon.GlobalConstants.SCAN_FLT_TOO_CLOSE | ActivityCommon.GlobalConstants.SCAN_FLT_TOOO_FAR_AWAY, 1.0f))) * 100;
                    mergeLogger.Info("pp Deviation Overall Info: {0} %, pp Deviation Ambiguous: {1} %, cp Deviation Overall Info: {2} %, cp Deviation Ambiguous: {3} %",
                                     ppDev, ppAmbiguousDev, cpDev, cpAmbiguousDev);
                    try
                    {
                        double[] infoValues = { ppDev, ppAmbiguousDev, cpDev, cpAmbiguousDev };
                        // Values and names are paired by position, so the first two entries
                        // describe the first measurement and the last two the second.
                        string[] infoNames = { "DeveLossWhole", "DeviAmbRate", "DeveLossWhole", "DeviAmbRate" };

                        foreach (var measurement in decompressedMeasurements)
                        {
                            // A report is written next to each measurement, at the path derived
                            // from its name with the .pcm extension.
                            var nameExtractor = new PCMFileNameExtractor(measurement.name);
                            var jsonHelper = new JsonHelper(Path.Combine(nameExtractor.pureAbsolute() + ".pcm"), infoNames);
                            jsonHelper.LogJsonDeviationReportToFile(infoValues);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Report errors are logged and do not stop the merge.
                        mergeLogger.Error("{0}", ex.ToString());
                    }
                }

                // The index keeps each measurement aligned with its analysis and confidence map,
                // including after an invalid measurement is skipped.
                var measurementIndex = -1;
                foreach (var decompressedMeasurement in decompressedMeasurements)
                {
                    ++measurementIndex;
                    if (!decompressedMeasurement.isValid)
                    {
                        mergeLogger.Warn("Decompressed measurement is invalid. Skipping.");
                        continue;
                    }
                    mergeLogger.Debug("Processing3D-Data (In) Step Merge Sensor: Using CamID {0} for Measurement without corresponding sensor / Giving CamID {1} to it!", decompressedMeasurement.cameraIndex, analyzedMeasurements[measurementIndex].CameraIndex);
                    // Every valid measurement is paired with its own analysis and its own
                    // confidence map.
                    output.Add((decompressedMeasurement, analyzedMeasurements[measurementIndex], confidenceMaps[measurementIndex]));
                }
            }, "MergeDualSensorTask", cancellationToken);
        }

        private Task CreateProcessRawMeasurementDataTask(ScanInfo scanInfo, BlockingCollection<(Q3D first, AnalyzeFringeImagesResult analyzedImages, ActivityCommon.GenericFloatMap confidence)> input, List<Task> output, CancellationToken cancellationToken)
        {
            return CreateProcessingQueueStage(input, (data, cancellation) =>
            {
                // One item is one measurement, already paired with its own analysis and confidence
                // map.
                var (first, analyzedImages, confidence) = data;
                // Do Processing of Data
                var preparedColorOverrideMode = ColorOverrideModeExt.FromScannerMode(ActivityRegKey.sScannerMode);

                // XyzData is passed by ref, so the call can replace the map in analyzedImages.
                var scanAction = ourScanner.processRawMeasurementData(first.cameraIndex,
              new AlneVik.PcmFilePath(first.name),
              first.teethToBeScanned,
              ref analyzedImages.XyzData,
              confidence,
              first.trafo,
              first.frameBuffer,
              first.textureBuffer,
              analyzedImages.PmtErrorCodes,
              ourScanner.m_dentalArch,
              ourScanObject,
              ScanModeling.MeasurementContext.CurrentMode,
              scanInfo.TextureMode,
              scanInfo.PresentationMode, -1, true, preparedColorOverrideMode);
                // A null action means there is nothing left to run for this measurement. Otherwise
                // the action is started on the thread pool and its task is collected, so the
                // caller can wait for every final processing step.
                if (scanAction != null)
                {
                    output.Add(Task.Run(scanAction));
                }
                log.Debug("Processing3D-Data (Out): Created final async processing for object with name: {0}", Path.GetFileName(first.name));

            }, "AnalyzeFringeImagesTask", cancellationToken);
        }

        private static void WaitForProcessingQueueStage<T>(BlockingCollection<T> queue, Task task, string taskName, Logger logger)
        {
            // Block until producer is done
            queue?.CompleteAdding();

            // Wait for consumer to be done
            try
            {
                // Stage failures, including cancellation, are logged and not rethrown, so a caller
                // can shut down every stage one after another.
                task?.Wait();
            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Exception in {taskName}.");
            }

            // The queue is disposed here, so it must not be used after this call. A null queue or
            // task is skipped at each step.
            queue?.Dispose();
        }
    }
}
