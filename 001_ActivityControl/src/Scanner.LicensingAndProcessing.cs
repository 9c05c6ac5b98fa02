/*
 * Runs device licensing at startup and a background pipeline that turns captured fringe image sets
 * into scan data, along with helpers for confidence maps, coordinate transforms, camera setup and
 * rescan positioning. PerformFlexeraLicensing loads stored activation ids, checks each one, merges
 * the resulting feature lists and throws if main access is missing. HandleFailedFlexeraLicensing
 * re-prompts and retries that method until it succeeds or the user cancels. Process3DDataThread
 * drains m_queue3DData into a chain of BlockingCollection stages: optional sharpening, fringe
 * analysis, dual-sensor merge, then raw processing. Each stage is a task built by
 * CreateProcessingQueueStage, and the stages are shut down in pipeline order. OnRescanStarted and
 * RestorePositionAfterLeavingRescanMode share m_positionBeforeRescanMovement under a lock on this.
 */
using ActivityCommon;
using DentInfoModul;
using FlexeraFacade;
using static FlexeraHelpers;
using MotorControl;
using ScanModeling;
using SO.ApplicationSettings.Runtime;
using SO.Licensing;
using SO.Logging;
using SO.Resources;
using SO.SensorInfo;
using SO.ScannerInfo;
using SO.Utils;
using AlneVik;
using TallaRel;
using Tools;
using UnitsNet;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Numerics;
using SO_CameraWrapper;
using Rectangle = System.Drawing.Rectangle;
using ActivityControl.Exceptions;
using ActivityControlNative;
using ScanDataProcessing;
using SO.StereoSensorFacade;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        /// <summary>
        /// Works in two passes over the activation id types. The first pass fills each empty id
        /// from its file in a per-sensor license directory. The second pass checks each id and
        /// sorts the granted features by status. A check that returns counts as a success whatever
        /// its status. If no check returns, the last exception is rethrown. Results go to
        /// DeviceInfo.Current, to the two lists on parameters, and to AvailableSoftwareFeatures
        /// once main access is confirmed.
        /// </summary>
        private void PerformFlexeraLicensing(FlexeraFacade.FlexeraAccessDeterminationParameters parameters)
        {
            // The layout is DeviceCharacteristicsPath/Licenses/SensorId, and the directory is
            // created up front so it exists before any id file is read or deleted.
            string licenseDir = Path.Combine(RuntimeSettings.Instance.DeviceCharacteristicsPath.ToDirectoryInfo().FullName, "Licenses", parameters.SensorId);
            DirectoryInfo licenseDirInfo = new DirectoryInfo(licenseDir);
            if (!licenseDirInfo.Exists)
            {
                licenseDirInfo.Create();
            }

            // This is reset on every call, so a retry from HandleFailedFlexeraLicensing starts
            // from an empty map and only ids whose check is not Disabled end up in it.
            DeviceInfo.Current.FlexeraActivationIds = new Dictionary<string, string>();
            bool atLeastOneSuccessfulCheck = false;
            Exception exception = null;
            // The caller's lists are replaced rather than appended to, so after a retry they hold
            // only the latest run's results.
            parameters.SoonToExpireFeatures = new FeatureList();
            parameters.RecentlyExpiredFeatures = new FeatureList();
            FeatureList availableFeatures = new FeatureList();
            FeatureList soonToExpireFeatures = new FeatureList();
            FeatureList recentlyExpiredFeatures = new FeatureList();

            // A fixed copy of the keys gives both passes the same order and lets the first pass
            // write ids back by key without enumerating the dictionary.
            List<FlexeraActivationIdType> activationIds = new List<FlexeraActivationIdType>(parameters.FlexeraActivationIds.Keys);
            for (int i = 0; i < activationIds.Count; ++i)
            {
                FlexeraActivationIdType activationIdType = activationIds[i];
                string activationId = parameters.FlexeraActivationIds[activationIdType];

                FileInfo fileInfo = new FileInfo(Path.Combine(licenseDir, FlexeraActivationIdFilename(activationIdType)));
                // Only an empty id is taken from the file, so an id passed in, such as one typed
                // into the dialog, wins over the stored one. Only the file's first line is read.
                if (String.IsNullOrEmpty(activationId) && fileInfo.Exists)
                {
                    StreamReader reader = System.IO.File.OpenText(fileInfo.FullName);
                    activationId = reader.ReadLine();
                    parameters.FlexeraActivationIds[activationIdType] = activationId;
                    reader.Close();
                }
            }
            foreach (FlexeraActivationIdType activationIdType in activationIds)
            {
                string activationId = parameters.FlexeraActivationIds[activationIdType];
                try
                {
                    Tuple<FeatureStatus, List<Feature>> currentCheck = CheckAndSaveSingleFlexeraActivationId(parameters.SensorId, activationIdType, new LicensingMode[] { LicensingMode.Standalone, LicensingMode.NodeLocked }, activationId);
                    // This is set only when the call returns, so an id that comes back Disabled
                    // still counts as a successful check; only thrown exceptions count as
                    // failures.
                    atLeastOneSuccessfulCheck = true;
                    switch (currentCheck.Item1)
                    {
                        case FeatureStatus.Enabled:
                            availableFeatures.AddList(currentCheck.Item2);
                            break;
                        case FeatureStatus.EnabledButSoonToExpire:
                            soonToExpireFeatures.AddList(currentCheck.Item2);
                            break;
                        case FeatureStatus.Disabled:
                            recentlyExpiredFeatures.AddList(currentCheck.Item2);
                            // Deleting the stored id file means the next run no longer reloads an
                            // id that has expired. File.Delete does nothing if the file is already
                            // gone.
                            File.Delete(Path.Combine(licenseDir, FlexeraActivationIdFilename(activationIdType)));
                            break;
                    }
                    if (currentCheck.Item1 != FeatureStatus.Disabled)
                    {
                        // Only ids that still grant something are published, and every such id
                        // sets the same directory.
                        DeviceInfo.Current.FlexeraActivationIds[TranslationKey(activationIdType)] = activationId;
                        DeviceInfo.Current.FlexeraDirectory = licenseDirInfo;
                    }
                }
                catch (Exception e)
                {
                    // Only the last exception is kept; earlier ones are dropped once a later id
                    // also fails.
                    exception = e;
                }
            }
            // Example: if one id throws and another returns Disabled, nothing is thrown here, and
            // the main-access check below decides the outcome.
            if (!atLeastOneSuccessfulCheck)
            {
                if (exception != null)
                    throw exception;
                else
                    throw new InvalidOperationException("Unexpected error during licensing check.");
            }
            // A feature that one id grants in full is not reported as soon to expire. The
            // remaining soon-to-expire features are still usable, so they join the available set.
            // Example: id A gives F1 as Enabled and id B gives F1 and F2 as
            // EnabledButSoonToExpire; then soon = {F2} and available = {F1, F2}.
            foreach (Feature feature in availableFeatures.Features)
                soonToExpireFeatures.Remove(feature);
            foreach (Feature feature in soonToExpireFeatures.Features)
                availableFeatures.Add(feature);

            // Because soon-to-expire features were already merged in, this also removes them.
            // Continuing the example, a Disabled id granting F2 and F3 leaves recentlyExpired =
            // {F3}.
            foreach (Feature feature in availableFeatures.Features)
                recentlyExpiredFeatures.Remove(feature);
            // Only customer-facing features reach the caller's warning lists, while
            // availableFeatures keeps every feature.
            foreach (Feature feature in soonToExpireFeatures.Features)
            {
                if (Facade.isGCCustomerFacingFeature(feature))
                    parameters.SoonToExpireFeatures.Add(feature);
            }
            foreach (Feature feature in recentlyExpiredFeatures.Features)
            {
                if (Facade.isGCCustomerFacingFeature(feature))
                    parameters.RecentlyExpiredFeatures.Add(feature);
            }
            
            // If the merged set lacks main access, the method throws. The message names the demo
            // id when one is set, so an expired demo is reported differently from a plain missing
            // license.
            if (!availableFeatures.MainActivitySoftwareAccessFeature)
            {
                if (parameters.FlexeraActivationIds.ContainsKey(FlexeraActivationIdType.Demo) && !String.IsNullOrEmpty(parameters.FlexeraActivationIds[FlexeraActivationIdType.Demo]))
                {
                    throw new FeatureAccessDeniedException(String.Format("Demo Activation Id {0} has expired.", parameters.FlexeraActivationIds[FlexeraActivationIdType.Demo]));
                }
                else
                {
                    throw new FeatureAccessDeniedException("No main software access");
                }
            }
            // These are added only after main access is confirmed, so a failed run adds nothing.
            // Features are added to the existing collection, not used to replace it.
            foreach (Feature feature in availableFeatures.Features)
                AvailableSoftwareFeatures.Add(feature);
        }

        /// <summary>
        /// Requires m_accessDeterminationException to be non-null on entry, because its message is
        /// read at once. Each pass shows the error, asks for a new main activation id and reruns
        /// PerformFlexeraLicensing. The loop ends only when a rerun throws nothing; cancelling the
        /// dialog ends the process with exit code 0.
        /// </summary>
        private void HandleFailedFlexeraLicensing(FlexeraFacade.FlexeraAccessDeterminationParameters parameters)
        {
            do
            {
                string errormessage = m_accessDeterminationException.Message;
                // For a MultipleFlexeraExceptions, the text is rebuilt from each inner message
                // after its last ']'. Example: "[12] License expired" becomes "License expired". A
                // message with no ']' gets LastIndexOf = -1, so it is kept whole after trimming.
                MultipleFlexeraExceptions flexeraExceptionList = m_accessDeterminationException as MultipleFlexeraExceptions;
                if (flexeraExceptionList != null)
                {
                    errormessage = "";
                    List<Exception> exceptions = flexeraExceptionList.GetExceptions();
                    for (int d = 0; d < exceptions.Count; ++d)
                    {
                        string message = exceptions[d].Message.Substring(exceptions[d].Message.LastIndexOf("]") + 1).Trim();
                        errormessage += message;
                        // Puts a line break between messages but none after the last one.
                        if (exceptions.Count > 1 && d != exceptions.Count - 1)
                        {
                            errormessage += Environment.NewLine;
                        }
                    }
                }
                // The prompt is prefilled with the current Main id. The indexer throws
                // KeyNotFoundException if parameters has no Main entry.
                TextInputDialog textInputDialog = new TextInputDialog(s_resources.Flexera_Error_Title, errormessage, "Activation Id:", parameters.FlexeraActivationIds[FlexeraActivationIdType.Main]);
                textInputDialog.ShowDialog();

                if (textInputDialog.DialogResult == DialogResult.OK)
                {
                    // Clearing the exception before the retry is what lets a successful
                    // PerformFlexeraLicensing end the loop. A failure stores the new exception,
                    // which the next pass shows.
                    m_accessDeterminationException = null;
                    // Only the Main id is replaced and the other ids are kept. If the input is
                    // empty, the stored Main file is read again in the first pass.
                    parameters.FlexeraActivationIds[FlexeraActivationIdType.Main] = textInputDialog.GetInput();
                    try
                    {
                        this.PerformFlexeraLicensing(parameters);
                    }
                    catch (Exception e)
                    {
                        m_accessDeterminationException = e;
                    }
                }
                else
                {
                    //No activation id provided, exit process
                    Environment.Exit(0);
                }
            } while (m_accessDeterminationException != null);
        }

        /// <summary>
        /// A null list is ignored, and every message is logged at Error level.
        /// </summary>
        private static void WriteMessagesToLog(List<string> messagesToBeLogged)
        {
            if (messagesToBeLogged == null)
            {
                return;
            }

            foreach (string message in messagesToBeLogged)
            {
                s_scanningLogger.Error(message);
            }
        }

        /// <summary>
        /// Builds a per-pixel confidence map for one camera from its raw images and the XYZ map it
        /// produced, using that camera's m_pmts entry. Returns null when the computed resolution is
        /// negative. CreateAnalyzeFringeImagesTask adds that null to its confidence list as-is.
        /// </summary>
        private ActivityCommon.GenericFloatMap CalculateConfidence(int cameraIndex, ActivityCommon.FlatImage images, ActivityCommon.GenericFloatMap dataXYZ)
        {
            using (EtwTraceHelper.TraceBlock("Calculating confidence", cameraIndex.ToString()))
            {
                // The lateral resolution is scaled by the smaller binning factor. Example: with a
                // resolution of 0.02 and 2×1 binning, the result is 0.02 × 1 = 0.02.
                float resolution = SensorProperties.Current.getLateralResolution() * Math.Min(images.m_horizontalBinning, images.m_verticalBinning);
                if (resolution < 0)
                {
                    return null;
                }
                const float smoothSigma = 1.0F;
                float[] confidenceData = m_pmts[cameraIndex].CalcConfidenceMap(
                    images.m_imageDataPtr,
                    dataXYZ.Map,
                    (int)dataXYZ.Width,
                    (int)dataXYZ.Height,
                    smoothSigma,
                    600f,
                    resolution * 1000f,
                    250f
                );

                // The map takes the image width and height, not the XYZ map's dimensions, and
                // wraps the array returned by the native call.
                return new GenericFloatMap(images.m_width, images.m_height, 1u, float.NaN, confidenceData, true);
            }
        }

        /// <summary>
        /// Converts an interleaved XYZ map, three floats per pixel in row-major order, from
        /// micrometres to millimetres in place. A pixel whose three components are all -1 is the
        /// invalid marker and is left untouched so it stays recognisable. Example: (1500, -200,
        /// 12000) becomes (1.5, -0.2, 12). In a pixel where only some components are -1, all three
        /// are scaled, so -1 becomes -0.001.
        /// </summary>
        private static void ScaleValidDataFromMicroMeterToMilliMeter(ActivityCommon.GenericFloatMap dataXYZ)
        {
            using (EtwTraceHelper.TraceBlock("Data scaling"))
            {
                uint width = dataXYZ.Width;
                uint height = dataXYZ.Height;
                for (int y = 0; y < height; ++y)
                {
                    for (int x = 0; x < width; ++x)
                    {
                        // The index is computed as a long so that large maps do not overflow int
                        // arithmetic.
                        long dataIndex = (y * width + x) * 3L;
                        if (dataXYZ.Map[dataIndex] != -1f || dataXYZ.Map[dataIndex + 1] != -1f || dataXYZ.Map[dataIndex + 2] != -1f)
                        {
                            dataXYZ.Map[dataIndex] = (float)(dataXYZ.Map[dataIndex] * 0.001);
                            dataXYZ.Map[dataIndex + 1] = (float)(dataXYZ.Map[dataIndex + 1] * 0.001);
                            dataXYZ.Map[dataIndex + 2] = (float)(dataXYZ.Map[dataIndex + 2] * 0.001);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chains four transforms onto the identity, in order: the inverse mounting-plate
        /// transform, the inverse axes-position transform at the current spin, wedge and elevator,
        /// the forward axes-position transform at the calibration pose, and the given
        /// calibration-to-new-system transform. calibrationPosition must contain keys 2 and 3, or
        /// the indexer throws.
        /// </summary>
        private RaltaTor.SimpleTrafo GetMountingPlateRelativeToDifferentCoordinateSystem(DeviceInfo deviceInfo, double spin, double wedge, float? elevator, RaltaTor.SimpleTrafo axisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem, IDictionary<int, float> calibrationPosition)
        {
            RaltaTor.SimpleTrafo mountingPlateRelativeToAxisMovementCorrected = GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(deviceInfo).getInversed();
            RaltaTor.SimpleTrafo axisMovementCorrectedToAxisPosition = GetAxesPositionToAxesMovementCorrectedCoordinates(deviceInfo, spin, wedge, elevator ?? 0).getInversed();
            // A missing key 4 passes a null elevator for the calibration pose, while a null
            // current elevator is replaced by 0 in the line above.
            RaltaTor.SimpleTrafo axisMovementCorrectedToAxisPositionAtCalibration = GetAxesPositionToAxesMovementCorrectedCoordinates(deviceInfo, calibrationPosition[2], calibrationPosition[3], calibrationPosition.ContainsKey(4) ? calibrationPosition[4] : default(float?));
            return RaltaTor.SimpleTrafo.getIdentityTransformationMatrix().getTransformed(mountingPlateRelativeToAxisMovementCorrected).getTransformed(axisMovementCorrectedToAxisPosition).getTransformed(axisMovementCorrectedToAxisPositionAtCalibration).getTransformed(axisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem);
        }

        /// <summary>
        /// Prepares a new 2D image scan. Called from the thread that created the projector.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="exposureTime">The exposure time.</param>
        private void CameraPrepare2DScan(int width, int height, float exposureTime)
        {
            Camera camera = m_cameras[0];
            if (!camera.SetGain(0)) // Needed for camera calculations.
            {
                // Only one retry is made, after 200 ms. A second failure is just logged, and
                // shutter and resolution are still set.
                s_scanningLogger.Debug("Calling setGain({0}) from TalreTor::CameraPrepare2DScan(). Trying again...", 0);
                Thread.Sleep(200);
                if (!camera.SetGain(0))
                {
                    s_scanningLogger.Debug("Calling setGain({0}) from TalreTor::CameraPrepare2DScan() failed again.", 0);
                }
            }
            camera.SetShutter(exposureTime);
            camera.SetResolutionSetting(width, height, 1, 1);
        }

        /// <summary>
        /// Appends data to /reconstructs a scan object.
        /// </summary>
        /// <param name="dataXYZ">The data X Y Z.</param>
        /// <param name="confMap">The conf map.</param>
        /// <param name="trafo">The trafo.</param>
        /// <param name="skipValue">The skip value.</param>
        /// <param name="confidenceFilter">The confidence filter.</param>
        /// <param name="borderFilter">The border filter.</param>
        /// <returns>
        /// reference to scan file
        /// </returns>
        /// <exception cref="PagodaException">AddScanData failed.</exception>
        private static PagodaObject AddScanData(GenericFloatMap dataXYZ, GenericFloatMap confMap, float[] trafo, int skipValue, float confidenceFilter, int borderFilter)
        {
            using (EtwTraceHelper.TraceBlock("adding scandata"))
            {
                int scanFileHandle;
                // confMap is passed without its own dimensions, so the native call reads it with
                // dataXYZ's width and height.
                PagodaLibWrapper.PAGRetVal pagRetVal = PagodaLibWrapper.PAGDLL_AddScan(
                    (int)dataXYZ.Width, (int)dataXYZ.Height,
                    dataXYZ.Map, confMap.Map, // data, then confidence map
                    trafo,
                    null,
                    skipValue,
                    -1, // Calculate offset by distance map from measurement
                    0,
                    0,
                    0,
                    0,
                    null, null,
                    0, confidenceFilter, borderFilter,
                    out scanFileHandle);
                // Any return code other than PAG_OK throws with the code in the message, and the
                // handle is wrapped only on success.
                if (pagRetVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                {
                    throw new PagodaException(string.Format("AddScanData failed: {0}", pagRetVal));

                }
                return new PagodaObject(scanFileHandle);
            }
        }

        /// <summary>
        /// The handler removes itself first so it runs once per rescan; OnRescanStarted adds it
        /// again next time. The axes move only if the current position differs from the saved one.
        /// </summary>
        private void RestorePositionAfterLeavingRescanMode()
        {
            s_scanningLogger.Trace("restorePositionAfterLeavingRescanMode");
            Viewer3DControl.rescanModeLeft -= RestorePositionAfterLeavingRescanMode;

            if (m_positionBeforeRescanMovement == null)
            {
                s_scanningLogger.Warn("Unexpectedly entered 'restorePositionAfterLeavingRescanMode' without a position to move back to.");
                return;
            }
            try
            {
                Monitor.Enter(this);
                if (!m_positionBeforeRescanMovement.Equals(m_motorControllerCard.GetAxesPosition()))
                {
                    s_scanningLogger.Info("Moving back to position {0}, {1}, {2}, {3} after leaving rescan mode", m_positionBeforeRescanMovement.Axis[0], m_positionBeforeRescanMovement.Axis[1], m_positionBeforeRescanMovement.Axis[2], m_positionBeforeRescanMovement.Axis[3]);
                    this.MoveRelativeToLightBarriers(m_positionBeforeRescanMovement.Axis[0], m_positionBeforeRescanMovement.Axis[1], m_positionBeforeRescanMovement.Axis[2], m_positionBeforeRescanMovement.Axis[3]);
                }
            }
            finally
            {
                Monitor.Exit(this);
                // The saved position is cleared in finally, even if the move throws, so the next
                // rescan records a fresh position.
                m_positionBeforeRescanMovement = null;
            }
        }

        /// <summary>
        /// If a position is already saved, the method returns early. Repeated rescans before
        /// leaving rescan mode therefore keep the first saved position and do not subscribe the
        /// handler twice.
        /// </summary>
        private void OnRescanStarted(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            if (m_positionBeforeRescanMovement != null)
            {
                return;
            }
            s_scanningLogger.Trace("Executing rescan. Registering 'restorePositionAfterLeavingRescanMode' to 'rescanModeLeft'.");
            Monitor.Enter(this);
            try
            {
                m_positionBeforeRescanMovement = m_motorControllerCard.GetAxesPosition();
            }
            finally
            {
                Monitor.Exit(this);
            }
            Viewer3DControl.rescanModeLeft += RestorePositionAfterLeavingRescanMode;
        }

        /// <summary>
        /// Runs a consumer loop on the thread pool that takes items until the collection is
        /// completed and empty. Take throws InvalidOperationException in that state, which ends the
        /// loop. An InvalidOperationException thrown by the action also ends the stage.
        /// Cancellation ends the stage, while any other exception is logged, its item is dropped
        /// and the loop continues.
        /// </summary>
        private static Task CreateProcessingQueueStage<InputType>(BlockingCollection<InputType> input, Action<InputType, CancellationToken> action, string name, CancellationToken cancellationToken)
        {
            return Task.Run(() =>
            {
                while (!input.IsCompleted)
                {
                    try
                    {
                        s_scanningLogger.Info(name + " waiting for data");
                        InputType data = input.Take(cancellationToken);
                        using (EtwTraceHelper.TraceBlock(name))
                        {
                            s_scanningLogger.Info(name + " processing one set of data");
                            action(data, cancellationToken);
                        }
                    }
                    catch (InvalidOperationException)
                    {
                        break;
                    }
                    catch (OperationCanceledException)
                    {
                        s_scanningLogger.Info(name + " Aborted");
                        break;
                    }
                    catch (Exception e)
                    {
                        s_scanningLogger.Error(e, "in " + name);
                    }
                }
                s_scanningLogger.Info(name + " done");
            }, cancellationToken);
        }

        /// <summary>
        /// Sharpens every frame buffer in the set in place and forwards the same array to the next
        /// queue. Cancellation is checked after each buffer, so a cancelled set is never forwarded.
        /// </summary>
        private static Task CreateSharpenFringeImagesInplaceTask(int iterations, BlockingCollection<Q3D[]> input, BlockingCollection<Q3D[]> output, CancellationToken cancellationToken)
        {
            return CreateProcessingQueueStage(input, (q3dArray, cancellation) =>
            {
                foreach (Q3D q3d in q3dArray)
                {
                    SharpenFilter.sharpenFringeImagesInplace(q3d.FrameBuffer, iterations);
                    cancellation.ThrowIfCancellationRequested();
                }
                output.Add(q3dArray, cancellation);
            }, "SharpenFringeImagesTask", cancellationToken);
        }

        /// <summary>
        /// Analyzes each camera's fringe images and computes a confidence map for each result. A
        /// set is forwarded only when every element succeeded, which keeps the result and
        /// confidence lists index-aligned with q3dArray. A set with any failed camera is dropped
        /// entirely.
        /// </summary>
        private Task CreateAnalyzeFringeImagesTask(bool usePencilSharpening, BlockingCollection<Q3D[]> input, BlockingCollection<(Q3D[], List<AnalyzeFringeImagesResult>, List<GenericFloatMap>)> output, CancellationToken cancellationToken)
        {
            return CreateProcessingQueueStage(input, (q3dArray, cancellation) =>
            {
                List<AnalyzeFringeImagesResult> analyzeResults = new List<AnalyzeFringeImagesResult>();
                List<GenericFloatMap> confidences = new List<GenericFloatMap>();
                foreach (Q3D q3d in q3dArray)
                {
                    AnalyzeFringeImagesResult analyzeFringeImagesResult = AnalyzeFringeImages(q3d.CameraIndex, q3d.FrameBuffer, new AnalyzeFringeImagePostProcessingSettings(applySensorFactors: true, applyCameraAlignment: true, applyZOffset: true, usePencilSharpening: usePencilSharpening));
                    if (analyzeFringeImagesResult != null)
                    {
                        analyzeResults.Add(analyzeFringeImagesResult);
                        confidences.Add(CalculateConfidence(q3d.CameraIndex, q3d.FrameBuffer, analyzeFringeImagesResult.XyzData));
                    }
                    else
                    {
                        s_scanningLogger.Error("analyzeFringeImages failed for measurement with name: {0}", Path.GetFileName(q3d.Name));
                    }
                    cancellation.ThrowIfCancellationRequested();
                }
                if (analyzeResults.Count == q3dArray.Length)
                {
                    output.Add((q3dArray, analyzeResults, confidences), cancellation);
                }
            }, "AnalyzeFringeImagesTask", cancellationToken);
        }


        /// <summary>
        /// Debug mode is read once, when the stage is created, from a case-insensitive
        /// SENSOR_MERGE_DEBUG in ScannerMode. It is switched off if its output directory cannot be
        /// created.
        /// </summary>
        private Task CreateMergeDualSensorTask(BlockingCollection<(Q3D[], List<AnalyzeFringeImagesResult>, List<GenericFloatMap>)> input, BlockingCollection<(Q3D, AnalyzeFringeImagesResult, GenericFloatMap)> output, CancellationToken cancellationToken)
        {
            bool debug = SystemSettings.Instance.ScannerMode.ToUpperInvariant().Contains("SENSOR_MERGE_DEBUG");
            string debugdir = string.Empty;
            if (debug)
            {
                Logger logger = Logger.GetLogger("SO_Merge");
                debugdir = Path.Combine(RuntimeSettings.Instance.ServiceDirectory, "SO_Merge");
                try
                {
                    Directory.CreateDirectory(debugdir);
                }
                catch (Exception e)
                {
                    logger.Debug("Failed to create debug output directory {0}. Debug dumping deactivated. \nFull message: {1}", debugdir, e.Message);
                    debug = false;
                }
            }

            return CreateProcessingQueueStage(input, (data, cancellation) =>
            {
                (Q3D[] q3dArray, List<AnalyzeFringeImagesResult> analyzeResults, List<GenericFloatMap> confidences) = data;
                // Sets that are not exactly two sensors, or that run with no merger or with
                // merging disabled, are passed through one element per output item.
                if (q3dArray.Length != 2 || m_sensorMerger == null || !SystemSettings.Instance.UseDualSensorMerging)
                {
                    for (int i = 0; i < q3dArray.Length; i++)
                    {
                        output.Add((q3dArray[i], analyzeResults[i], confidences[i]), cancellation);
                    }
                    return;
                }
                EtwTraceHelper.TraceBlock("SO_Merge");
                Logger.GetLogger("SO_Merge").Debug("Using SO_Merge");

                GenericFloatMap primaryxyz = analyzeResults[0].XyzData;
                GenericFloatMap primaryconf = confidences[0];
                GenericFloatMap secondaryxyz = analyzeResults[1].XyzData;
                GenericFloatMap secondaryconf = confidences[1];
                
                // The merge uses the first m_pmts entry and returns an acceptance value for each
                // secondary pixel.
                GenericUCharMap acceptancebuffers = m_sensorMerger.ReduceSecondary(debug, m_pmts[0], primaryxyz, primaryconf, secondaryxyz, secondaryconf);
                cancellation.ThrowIfCancellationRequested();

                output.Add((q3dArray[0], analyzeResults[0], confidences[0]), cancellation);
                // The primary is forwarded unchanged. The secondary's XYZ and confidence maps are
                // changed in place, keeping only pixels marked 1, before the secondary is
                // forwarded.
                InvalidateConfidence(secondaryxyz, secondaryconf, acceptancebuffers.Map, 1);
                output.Add((q3dArray[1], analyzeResults[1], confidences[1]), cancellation);
            }, "MergeDualSensorTask", cancellationToken);
        }

        /// <summary>
        /// Marks a pixel invalid when its acceptance byte differs from acceptValue or its
        /// confidence is 0 or below. Its confidence and all three XYZ values are set to -1, the
        /// marker ScaleValidDataFromMicroMeterToMilliMeter skips. Example: if idx 5 is rejected,
        /// conf[5] and xyz[15..17] become -1. A NaN confidence compares false, so it survives when
        /// accepted.
        /// </summary>
        private static void InvalidateConfidence(GenericFloatMap xyz, GenericFloatMap confidenceMap, byte[] acceptanceBuffer, byte acceptValue)
        {
            uint width = confidenceMap.Width;
            uint height = confidenceMap.Height;
            for (int y = 0; y < height; ++y)
            {
                for (int x = 0; x < width; ++x)
                {
                    long idx = y * width + x;
                    if (acceptanceBuffer[idx] != acceptValue || confidenceMap.Map[idx] <= 0)
                    {
                        confidenceMap.Map[idx] = -1f;
                        xyz.Map[idx * 3] = -1f;
                        xyz.Map[idx * 3 + 1] = -1f;
                        xyz.Map[idx * 3 + 2] = -1f;
                    }
                }
            }
        }

        /// <summary>
        /// Runs ProcessRawMeasurementData for each single-camera item. Any follow-up Action it
        /// returns is started on the thread pool and collected in output. Only this stage's task
        /// adds to the list, and Process3DDataThread waits on the list only after this stage has
        /// ended.
        /// </summary>
        private Task CreateProcessRawMeasurementDataTask(ScanInfo scanInfo, BlockingCollection<(Q3D, AnalyzeFringeImagesResult, GenericFloatMap)> input, List<Task> output, CancellationToken cancellationToken)
        {
            var task = CreateProcessingQueueStage(input, (data, cancellation) =>
            {
                Q3D q3d = data.Item1;
                AnalyzeFringeImagesResult analyzeFringesResult = data.Item2;
                GenericFloatMap dualscanconfidencemap = data.Item3;
                Action rest = ProcessRawMeasurementData(
                    q3d.CameraIndex,
                    new PcmFilePath(q3d.Name),
                    q3d.TeethToBeScanned,
                    ref analyzeFringesResult.XyzData,
                    dualscanconfidencemap,
                    q3d.Trafo,
                    q3d.FrameBuffer,
                    q3d.TextureBuffer,
                    analyzeFringesResult.PmtErrorCodes,
                    m_dentalArch,
                    ScanObject,
                    MeasurementContext.Automated3DScan,
                    scanInfo.TextureMode,
                    scanInfo.PresentationMode,
                    -1,
                    true);

                if (rest != null)
                {
                    output.Add(Task.Run(rest, cancellation));
                }

                s_scanningLogger.Debug("Processing3D-Data (Out): Created final async processing for object with name: {0}", Path.GetFileName(q3d.Name));
            }, "ProcessRawMeasurementDataTask", cancellationToken);

            return task;
        }
        /// <summary>
        /// CompleteAdding lets the stage drain its remaining items and then leave its loop. Waiting
        /// before disposing keeps the consumer from using a disposed collection. A null queue or
        /// task, such as the optional sharpening stage, is skipped.
        /// </summary>
        private static void WaitForProcessingQueueStage<T>(BlockingCollection<T> queue, Task task, string taskName, Logger logger)
        {
            queue?.CompleteAdding();
            try
            {
                task?.Wait();
            }
            catch (Exception e)
            {
                logger.Error(e, "Exception in " + taskName + ".");
            }
            queue?.Dispose();
        }
        /// <summary>
        /// Polls the shared queue, through a synchronized wrapper, until it is empty and
        /// m_messenThreadFinished is set, sleeping 50 ms whenever the queue is empty. Each dequeued
        /// set goes to the first stage: sharpening when pencil mode is on and the iteration count
        /// is above 0, otherwise analysis. Pencil mode needs the setting enabled and a
        /// non-monochrome texture mode.
        /// </summary>
        private void Process3DDataThread(object scanObj)
        {
            Queue threadCommonQueue = Queue.Synchronized(m_queue3DData);
            ScanInfo scanInfo = scanObj as ScanInfo;
            var rawScanTasks = new List<Task>();
            BlockingCollection<Q3D[]> sharpenIn = null;
            using (var primaryIn = new BlockingCollection<Q3D[]>())
            {
                using (var merge12In = new BlockingCollection<(Q3D[], List<AnalyzeFringeImagesResult>, List<GenericFloatMap>)>())
                {
                    using (var rawScanIn = new BlockingCollection<(Q3D, AnalyzeFringeImagesResult, GenericFloatMap)>())
                    {
                        bool usePencilMode = SO.ApplicationSettings.Properties.Settings.Default.EnablePencilScanMode && (scanInfo.TextureMode != TextureScanMode.Monochrome);
                        Task sharpenTask = null;
                        if (usePencilMode && SystemSettings.Instance.FringeImageSharpenIterations > 0)
                        {
                            sharpenIn = new BlockingCollection<Q3D[]>();
                            sharpenTask = CreateSharpenFringeImagesInplaceTask(SystemSettings.Instance.FringeImageSharpenIterations, sharpenIn, primaryIn, m_process3DDataAbortSignal.Token);
                        }
                        Task analyzeFringeImagesTask = CreateAnalyzeFringeImagesTask(usePencilMode, primaryIn, merge12In, m_process3DDataAbortSignal.Token);
                        Task mergeDualSensorTask = CreateMergeDualSensorTask(merge12In, rawScanIn, m_process3DDataAbortSignal.Token);
                        Task processRawMeasurementDataTask = CreateProcessRawMeasurementDataTask(scanInfo, rawScanIn, rawScanTasks, m_process3DDataAbortSignal.Token);

                        BlockingCollection<Q3D[]> firstQueueStage = sharpenIn ?? primaryIn;
                        try
                        {
                            s_scanningLogger.Debug("Started Process3DDataThread(");
                            EtwTraceHelper.SO_Tracer.LogString("Started Process3DDataThread()");

                            while (threadCommonQueue.Count > 0 || !m_messenThreadFinished)
                            {
                                if (threadCommonQueue.Count > 0)
                                {
                                    EtwTraceHelper.SO_Tracer.LogString("Processing one object");

                                    s_scanningLogger.Debug("Processing3D-Data (Out): Number of objects in queue before Dequeue {0}", threadCommonQueue.Count);

                                    Q3D[] q3dArray = ((Q3D[])threadCommonQueue.Dequeue());
                                    firstQueueStage.Add(q3dArray);
                                }
                                else
                                {
                                    Thread.Sleep(50);
                                }
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // Cancelling the shared token stops every stage. The runtime re-raises
                            // ThreadAbortException once the catch and finally have run.
                            m_process3DDataAbortSignal.Cancel();
                        }
                        catch (Exception e)
                        {
                            s_scanningLogger.Error(e, "Aborting Process3DDataThread: Exception in Process3DDataThread thread");
                        }
                        finally
                        {
                            // The stages are completed in pipeline order, so each one finishes
                            // feeding its successor before the successor's queue stops accepting
                            // items.
                            WaitForProcessingQueueStage(sharpenIn, sharpenTask, "sharpeningTask", s_scanningLogger);
                            WaitForProcessingQueueStage(primaryIn, analyzeFringeImagesTask, "analyzeFringeImagesTask", s_scanningLogger);
                            WaitForProcessingQueueStage(merge12In, mergeDualSensorTask, "mergeDualSensorTask", s_scanningLogger);
                            WaitForProcessingQueueStage(rawScanIn, processRawMeasurementDataTask, "processRawMeasurementDataTask", s_scanningLogger);

                            // The follow-up tasks are awaited only after every stage has ended, so
                            // rawScanTasks can no longer grow. Each failure is logged without
                            // stopping the waits on the rest.
                            foreach (var task in rawScanTasks)
                            {
                                try
                                {
                                    task.Wait();
                                }
                                catch (Exception e)
                                {
                                    s_scanningLogger.Error(e, "Exception in async operation.");
                                }
                            }
                        }

                        s_scanningLogger.Debug("Process3DDataThread finished");
                        EtwTraceHelper.SO_Tracer.LogString("Stopping Process3DDataThread()");
                    }
                }
            }
        }
    }
}
