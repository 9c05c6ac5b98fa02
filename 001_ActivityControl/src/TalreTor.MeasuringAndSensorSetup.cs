/*
 * Runs a 3D scan as two cooperating threads and provides the calibration, sensor-setup and
 * fringe-analysis helpers they rely on. MessenThread waits for the axes to finish a move, grabs
 * fringe images and, if requested, color texture images for each active camera, then enqueues one
 * Q3D array per position into the shared Queue3DData. Process3DDataThread drains that queue into a
 * chain of blocking-collection stages (optional sharpening, fringe analysis, dual sensor merge,
 * raw data processing). It keeps running until the queue is empty and m_MessenThreadFinished is
 * set. Aborts flow through ourIs3DScanningToBeAborted, the wait handles shared with the axes
 * thread, and a static cancellation token that every stage receives.
 */
using ActivityCommon;
using ActivityControl.Actions;
using AxesModul;
using SO.StereoSensorFacade;
using SO_CameraWrapper;
using SO_CardControl;
using IxbeLix;
using DalroTec;
using SO_ProjectorApiFacade;
using RenmeTix;
using BelvoVex;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Tools;

namespace ActivityControl
{
    /// <summary>
    /// main class for 3D-acquisition, controls whole 3D-scanning incl. stereocameras, lights, axes etc.
    /// </summary>
    public partial class TalreTor : IDisposable
    {
        #region Member Functions

        /// <summary>
        /// Passes the acquired measurements through the processing stages (sharpening, fringe analysis,
        /// dual sensor merge, raw data processing) until the measurement thread has finished.
        /// </summary>
        /// <param name="scanObj">The scan information.</param>
        private void Process3DDataThread(object scanObj)
        {
            // Queue.Synchronized returns a thread-safe wrapper over the same Queue3DData instance
            // that MessenThread enqueues into, so both threads see one queue.
            Queue syncQueue = Queue.Synchronized(Queue3DData);
            ScanInfo scanInfo = scanObj as ScanInfo;
            List<Task> pendingOperations = new List<Task>();
            BlockingCollection<Q3D[]> sharpeningQueue = null;
            // The stage queues are disposed when this using block ends, which is only after the
            // finally block below has waited for every stage task.
            using (var analyzeQueue = new BlockingCollection<Q3D[]>())
            using (var mergeQueue = new BlockingCollection<(Q3D[], List<AnalyzeFringeImagesResult>, List<GenericFloatMap>)>())
            using (var rawDataQueue = new BlockingCollection<(Q3D, AnalyzeFringeImagesResult, GenericFloatMap)>())
            {
                // Sharpening needs pencil scan mode and a texture mode other than None. It is also
                // skipped when the configured iteration count is zero or negative, and then
                // sharpeningQueue stays null.
                bool usePencilSharpening = Settings.PencilScanModeEnabled && scanInfo.TextureMode != TextureScanMode.None;
                Task sharpeningTask = null;
                if (usePencilSharpening && ActivityRegKey.iFringeImageSharpenIterations > 0)
                {
                    sharpeningQueue = new BlockingCollection<Q3D[]>();
                    // When it exists, the sharpening stage reads from sharpeningQueue and writes
                    // into analyzeQueue, so it sits in front of the analysis stage.
                    sharpeningTask = CreateSharpenFringeImagesInplaceTask(ActivityRegKey.iFringeImageSharpenIterations,
                        sharpeningQueue, analyzeQueue, s_process3DDataAbortSignal.Token);
                }
                // Each stage consumes the output collection of the previous one: analyze feeds
                // mergeQueue, merge feeds rawDataQueue. All stages share the same abort token, so
                // a single Cancel stops the whole chain.
                Task analyzeFringeImagesTask = CreateAnalyzeFringeImagesTask(usePencilSharpening, analyzeQueue, mergeQueue, s_process3DDataAbortSignal.Token);
                Task mergeDualSensorTask = CreateMergeDualSensorTask(mergeQueue, rawDataQueue, s_process3DDataAbortSignal.Token);
                // pendingOperations is handed to the raw data stage, and the finally block waits
                // on whatever tasks the list holds when processing ends.
                Task processRawMeasurementDataTask = CreateProcessRawMeasurementDataTask(scanInfo, rawDataQueue, pendingOperations, s_process3DDataAbortSignal.Token);
                // New measurements enter the pipeline at its first existing stage: the sharpening
                // queue if it was created, otherwise the analysis queue directly.
                BlockingCollection<Q3D[]> inputQueue = sharpeningQueue ?? analyzeQueue;

                try
                {
                    log.Debug("Started Process3DDataThread(");
                    EtwTraceHelper.SO_Tracer.LogString("Started Process3DDataThread()");
                    // The loop only ends when the queue is empty and MessenThread has set
                    // m_MessenThreadFinished. Items enqueued just before that flag is set are
                    // still drained before leaving.
                    while (syncQueue.Count > 0 || !m_MessenThreadFinished)
                    {
                        if (syncQueue.Count > 0)
                        {
                            EtwTraceHelper.SO_Tracer.LogString("Processing one object");
                            log.Debug("Processing3D-Data (Out): Number of objects in queue before Dequeue {0}", syncQueue.Count);
                            // Each dequeued item is the Q3D array built by MessenThread for one
                            // axes position, one element per active camera.
                            Q3D[] measurements = (Q3D[])syncQueue.Dequeue();
                            inputQueue.Add(measurements);
                        }
                        else
                        {
                            // Polls every 50 ms instead of blocking, because Queue3DData is a
                            // plain queue without a wait handle.
                            Thread.Sleep(50);
                        }
                    }
                }
                catch (ThreadAbortException)
                {
                    // MessenThread's final exception handler aborts this thread. Cancelling the
                    // shared token here makes the stage tasks stop as well, instead of only this
                    // producer loop.
                    s_process3DDataAbortSignal.Cancel();
                }
                catch (Exception ex)
                {
                    log.Error(ex, "Aborting Process3DDataThread: Exception in Process3DDataThread thread");
                }
                finally
                {
                    // Stages are passed in upstream-to-downstream order, and a null sharpening
                    // queue and task are passed through unchanged when sharpening was not set up.
                    WaitForProcessingQueueStage(sharpeningQueue, sharpeningTask, "sharpeningTask", log);
                    WaitForProcessingQueueStage(analyzeQueue, analyzeFringeImagesTask, "analyzeFringeImagesTask", log);
                    WaitForProcessingQueueStage(mergeQueue, mergeDualSensorTask, "mergeDualSensorTask", log);
                    WaitForProcessingQueueStage(rawDataQueue, processRawMeasurementDataTask, "processRawMeasurementDataTask", log);
                    // Each pending operation is waited on separately and its exception only
                    // logged, so one failing operation does not keep the rest from being awaited.
                    foreach (Task operation in pendingOperations)
                    {
                        try
                        {
                            operation.Wait();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "Exception in async operation.");
                        }
                    }
                }

                log.Debug("Process3DDataThread finished");
                EtwTraceHelper.SO_Tracer.LogString("Stopping Process3DDataThread()");
            }
        }

        /// <summary>
        /// Acquires the fringe (and texture) images for every axes position and hands them to the 3D-Data queue.
        /// </summary>
        /// <param name="threadParams">The thread arguments.</param>
        private void MessenThread(object threadParams)
        {
            log.Debug("Starting MessenThread...");
            // Same synchronized wrapper over Queue3DData as in Process3DDataThread; this thread is
            // the producer side.
            Queue syncQueue = Queue.Synchronized(Queue3DData);
            try
            {
                using (new IdleStateGuard())
                {
                    ThreadArgs args = threadParams as ThreadArgs;
                    // One pass per axes position. The axes thread and this thread hand control
                    // back and forth through ourAxesMovementIsFinished and
                    // ourImageGrabbingIsFinished.
                    while (m_MessungActive)
                    {
                        log.Debug("Function MessenThread: Waiting for signal that axes movement is finished...");
                        // Blocks until the axes thread reports that the move is done. The flag is
                        // checked again right after, because a stop may signal this handle only to
                        // wake the thread.
                        ourAxesMovementIsFinished.WaitOne();
                        log.Debug("Function MessenThread: Received signal that axes movement is finished");
                        if (!m_MessungActive)
                        {
                            log.Debug("Measurement was stopped -> leaving MessenThread()");
                            break;
                        }

                        // Works on a copy of m_Cameras so that single camera mode can drop the
                        // second camera without changing the shared array.
                        List<Camera> cameras = new List<Camera>(m_Cameras);
                        if (cameras.Count >= 2 && args.scanInfo.CameraMode == CameraScanMode.SingleCamera)
                        {
                            cameras.Remove(m_Cameras[1]);
                        }

                        FlatImage[] fringeImages = null;
                        // Texture slots start as empty FlatImage objects, so positions scanned
                        // without color texture still hand a non-null texture buffer to every
                        // measurement.
                        FlatImage[] textureImages = new FlatImage[cameras.Count];
                        for (int i = 0; i < textureImages.Length; i++)
                        {
                            textureImages[i] = new FlatImage();
                        }
                        bool imagesAcquired = false;

                        // The current axis angles are copied once per position, so the
                        // transformation and file names of this position use one consistent set of
                        // angles.
                        sMotorAngle motorAngle = new sMotorAngle();
                        motorAngle.carrier = m_Angle.carrier;
                        motorAngle.excenter = m_Angle.excenter;
                        motorAngle.spin = m_Angle.spin;
                        motorAngle.wedge = m_Angle.wedge;

                        log.Trace("Function MessenThread: Setting up Q3D");
                        Q3D[] measurements = new Q3D[cameras.Count];
                        for (int i = 0; i < measurements.Length; i++)
                        {
                            measurements[i] = new Q3D();
                            // cameraIndex is the position in the full m_Cameras array, not in the
                            // filtered list. In single camera mode the remaining camera therefore
                            // keeps index 0, and a second camera would keep index 1.
                            measurements[i].cameraIndex = Array.IndexOf(m_Cameras, cameras[i]);
                        }

                        // Binning is taken from the scan info and applied before every
                        // acquisition.
                        int hBinning = args.scanInfo.BinningMode.GetHBinning();
                        int vBinning = args.scanInfo.BinningMode.GetVBinning();
                        SetBinning(hBinning, vBinning);

                        try
                        {
                            log.Debug("Function MessenThread: Getting angles from axes system");
                            // trafo is the 4x4 pose for this axes position, optionally including
                            // the scan Z translation. The loop below copies its 16 values into
                            // every measurement of the position.
                            float[] trafo = Scanner.m_fun.Rotation(motorAngle, args.scanInfo.ScanZPosition);
                            if (args.scanInfo.ScanZPosition.HasValue)
                            {
                                log.Debug(string.Format("Normalized new scanned Measurement with z-translation of {0} mm.", args.scanInfo.ScanZPosition.Value));
                            }
                            log.Debug("Function MessenThread: Finished getting angles from axes system");

                            foreach (Q3D measurement in measurements)
                            {
                                log.Trace("Function MessenThread: Setting up Q3D->teethToBeScanned");
                                measurement.teethToBeScanned.mergeWith(ourTeethToBeScanned);
                                for (int i = 0; i < 16; i++)
                                {
                                    measurement.trafo[i] = trafo[i];
                                }
                                log.Debug("Function MessenThread: Getting name for measurement");
                                // The name embeds the axes angles and the camera index, so the
                                // measurements of one position get distinct file names (see
                                // buildUpFileNameForNextMeasurement).
                                measurement.name = buildUpFileNameForNextMeasurement(args.baseFileName, motorAngle, ourScanStrategyName, false, measurement.cameraIndex);
                                log.Debug("Function MessenThread: Finished getting name for measurement");
                            }

                            log.Debug("Function MessenThread: Acquiring measurements...");
                            bool acquisitionDone = false;
                            // A continue inside this do-while jumps to the condition while
                            // acquisitionDone is still false. Detecting an opened cover therefore
                            // restarts the whole acquisition, fringe images included, after the
                            // dialog has been shown.
                            do
                            {
                                // The cover check runs before fringe acquisition, after it and
                                // after texture acquisition, so an interruption at any phase
                                // discards this attempt. Devices that allow reaching in skip all
                                // three checks.
                                if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                                {
                                    log.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
                                    GlobalMembers.showReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                                    continue;
                                }

                                // A null result marks failed fringe acquisition. The texture step
                                // is then skipped, and the position ends without queued data.
                                fringeImages = ourScanner.acquireFringeImages(cameras.ToArray());
                                bool fringeImagesOk = fringeImages != null;
                                if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                                {
                                    log.Debug("Reached into scanner or opened door during measurement. Restarting measurement.");
                                    GlobalMembers.showReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                                    continue;
                                }

                                bool textureImagesOk = true;
                                // Color texture is only grabbed when the fringes succeeded, color
                                // mode is requested and the device supports it. The card light is
                                // switched off just before that.
                                if (fringeImagesOk && args.scanInfo.TextureMode == TextureScanMode.Color && DeviceInfo.Current.isColorTextureSupported())
                                {
                                    ((SO_Card)ourCard).Licht(SO_Card.ESOC_LICHT.AUS);
                                    textureImages = ourScanner.acquireRGBTextureImages(cameras.ToArray());
                                    textureImagesOk = textureImages != null;
                                }
                                if (!DeviceInfo.Current.allowReachingIntoScannerDuringMeasurement() && CheckIfCoverIsOpenByCommand())
                                {
                                    log.Debug("Reached into scanner or opened door color measurement. Restarting measurement.");
                                    GlobalMembers.showReachedIntoScannerOrDoorOpenedDuringMeasurementDialog();
                                    continue;
                                }

                                // Only a complete set of images triggers the handshake. The own
                                // wait handle is reset before the axes thread is released, so the
                                // next WaitOne blocks until the next move really finishes.
                                if (fringeImagesOk && textureImagesOk)
                                {
                                    imagesAcquired = true;
                                    log.Debug("Function MessenThread: Reset axes movement finished signal now");
                                    ourAxesMovementIsFinished.Reset();
                                    log.Debug("Function MessenThread: Reset axes movement finished. Signaling axis movement thread to continue.");
                                    ourImageGrabbingIsFinished.Set();
                                }
                                // Set after every attempt that got past the three cover checks,
                                // whether or not the images were complete. Failed acquisition is
                                // not retried here.
                                acquisitionDone = true;
                            } while (!acquisitionDone);
                            log.Debug("Function MessenThread: Acquiring measurements finished");
                        }
                        catch (SerialComException ex)
                        {
                            log.Error(string.Format("A serial communication exception occurred in MessenThread: {0}", ex.Message));
                            imagesAcquired = false;
                            // abortMessen throws, and that exception skips the sibling catch below
                            // and reaches the outer handler of this method, which ends the
                            // measurement.
                            abortMessen();
                        }
                        catch (Exception ex)
                        {
                            imagesAcquired = false;
                            log.Error(string.Format("Exception occurred in MessenThread: {0}", ex.Message));
                            // On any other error the handshake is still carried out, so the axes
                            // thread moves on to the next position, while this position
                            // contributes no measurement.
                            ourAxesMovementIsFinished.Reset();
                            ourImageGrabbingIsFinished.Set();
                        }

                        // fringeImages and textureImages are indexed like measurements, one
                        // element per active camera.
                        if (imagesAcquired)
                        {
                            for (int i = 0; i < fringeImages.Length; i++)
                            {
                                measurements[i].frameBuffer = fringeImages[i];
                                measurements[i].textureBuffer = textureImages[i];
                            }
                            // A scanner mode containing the text checked here (case-insensitive)
                            // still grabs images but never enqueues them, so Process3DDataThread
                            // receives nothing.
                            if (!ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("ONLY_SCAN_DONT_ADD_TO_PROCESSING_QUEUE"))
                            {
                                syncQueue.Enqueue(measurements);
                                for (int i = 0; i < fringeImages.Length; i++)
                                {
                                    log.Debug("MessenThread: Measurement {0} added to '3D-Data queue (count = {1})'...",
                                        Path.GetFileName(measurements[i].name), syncQueue.Count.ToString());
                                }
                            }
                        }
                    }
                    // Set only after the loop has ended, which lets Process3DDataThread leave once
                    // the queue is drained.
                    m_MessenThreadFinished = true;
                    log.Debug("MessenThread finished");
                }
            }
            catch (Exception ex)
            {
                // Exceptions whose message equals the Abort3D resource text are not logged as
                // errors. Every exception still runs the shutdown steps below.
                if (!ex.Message.Equals(s_resources.Abort3D))
                {
                    log.Error(string.Format("Exception occurred in MessenThread (final catch handler): {0}", ex.Message));
                }
                ((SO_Card)ourCard).Licht(SO_Card.ESOC_LICHT.AUS);
                // Marks the measurement as finished and aborted and releases the axes thread,
                // which may be waiting on ourImageGrabbingIsFinished. The processing thread is
                // aborted too, and its ThreadAbortException handler then cancels the stage tasks.
                m_MessenThreadFinished = true;
                m_MessungActive = false;
                ourIs3DScanningToBeAborted = true;
                ourImageGrabbingIsFinished.Set();
                if (our3DDataProcessingThread != null && our3DDataProcessingThread.IsAlive)
                {
                    our3DDataProcessingThread.Abort();
                }
            }
        }

        /// <summary>
        /// Releases the axes thread and marks this thread finished before throwing, so neither the
        /// axes thread nor Process3DDataThread keeps waiting on this thread.
        /// </summary>
        private static void abortMessen()
        {
            ourImageGrabbingIsFinished.Set();
            m_MessenThreadFinished = true;
            throw new soException(InfoText.EInfoTextType.Error, "3DABBORT");
        }

        /// <summary>
        /// Builds the file name of the next measurement from the base file name, the axes angles and the scan strategy.
        /// </summary>
        private static string buildUpFileNameForNextMeasurement(string baseFileName, sMotorAngle motorAngles,
            string nameOfScanStrategy, bool isRescan, int cameraIndex)
        {
            // Pattern: <base name>_#<A or R><date-time id>_<strategy or
            // Rescan>_[w<wedge>][h<spin>]_<camera index><extension>. For base "scans\job",
            // strategy "Std", wedge 30.7 and spin 90 with both axes motorized, and camera 1, this
            // gives "scans\job_#A<id>_Std_w30h90_1" plus ScanFileExtension.
            string fileName = Path.GetFileName(baseFileName);
            fileName = fileName + "_#" + (isRescan ? "R" : "A");
            fileName = fileName + GetDateTimeID() + "_";
            fileName = fileName + (isRescan ? "Rescan" : nameOfScanStrategy) + "_";
            if (DeviceInfo.Current.isMotorizedAxis(3))
            {
                // Casting to int truncates the angle, so 30.7 and 30.2 both yield "w30". Axes that
                // are not motorized add nothing to the name.
                fileName += string.Format("w{0}", (int)motorAngles.wedge);
            }
            if (DeviceInfo.Current.isMotorizedAxis(2))
            {
                fileName += string.Format("h{0}", (int)motorAngles.spin);
            }
            fileName += string.Format("_{0}", cameraIndex);
            fileName += Data3D.ScanFileExtension;
            // Only the file name part of baseFileName is changed; the result stays in the
            // directory of baseFileName.
            fileName = Path.Combine(Path.GetDirectoryName(baseFileName), fileName);
            return fileName;
        }

        /// <summary>
        /// Checks whether the timestamp contained in the file name is later than the given timestamp.
        /// </summary>
        private static bool fileWasCreatedAfter(string filename, string timestamp)
        {
            // Extracts the 12 digits that follow "_#" and one capital letter, which is how
            // buildUpFileNameForNextMeasurement starts its date-time id. Both patterns have a 150
            // ms match timeout.
            Regex fileNameTimestampRegex = new Regex("_#[A-Z](?<timestamp>\\d{12})_", RegexOptions.None, TimeSpan.FromMilliseconds(150));
            Regex timestampRegex = new Regex("^\\d{12}", RegexOptions.None, TimeSpan.FromMilliseconds(150));
            Match match = fileNameTimestampRegex.Match(filename);
            if (!match.Success)
            {
                throw new ArgumentException("Argument filename did not contain timestamp.", "filename");
            }
            string fileTimestamp = match.Groups["timestamp"].Value;
            // Only the first 12 characters of timestamp are required to be digits.
            if (!timestampRegex.Match(timestamp).Success)
            {
                throw new ArgumentException("Argument timestamp was not a valid timestamp.", "timestamp");
            }
            // Ordinal order of equal-length digit strings equals numeric order, so "202301011200"
            // vs file "202301011205" compares less and returns true. An equal timestamp returns
            // false.
            return string.Compare(timestamp, fileTimestamp) < 0;
        }

        private void pmtPrint(int cameraIndex, string msg)
        {
            // Each camera index gets its own logger whose name contains that index.
            Logger.GetLogger(string.Format("Pmt cam: {0}", cameraIndex)).Debug(msg);
        }

        private IStereoSensor InitializeInterior3DSensor(DeviceInfo deviceInfo, bool activityKalibrationModeEnabled)
        {
            log.Info("Trying to connect to interior 3d sensor.");
            try
            {
                // Missing calibration data is only tolerated in calibration mode. There, missing
                // entries are created with an identity transformation so the sensor can be
                // connected for calibrating. Outside that mode the throw lands in the catch below.
                if (DeviceInfo.Current.Interior3DSensorInfo == null || DeviceInfo.Current.Interior3DSensorInfo.CalibrationTrafo == null)
                {
                    if (!activityKalibrationModeEnabled)
                    {
                        throw new Exception("Missing interior 3D sensor calibration data");
                    }
                    if (deviceInfo.Interior3DSensorInfo == null)
                    {
                        deviceInfo.Interior3DSensorInfo = new Interior3DSensorInfo_t();
                    }
                    if (deviceInfo.Interior3DSensorInfo.CalibrationTrafo == null)
                    {
                        deviceInfo.Interior3DSensorInfo.CalibrationTrafo = SimpleTrafo.getIdentityTransformationMatrix();
                    }
                }
                // Waits up to 10 seconds for the connection. A failure there ends in the catch and
                // a null result.
                IStereoSensor sensor = ConnectToInterior3DSensor(TimeSpan.FromSeconds(10));
                log.Info("Connected to interior 3d sensor with serial number: {0}", sensor.GetSerialNumber());
                // Missing detection regions only produce warnings; the sensor is still returned.
                if (deviceInfo.InteractionAreaDetectionRegion == null)
                {
                    log.Warn("Scanner has an interior sensor but DeviceInfo is missing 'InteractionAreaDetectionRegion'");
                }
                if (deviceInfo.AnyObjectInsertedDetectionRegion == null)
                {
                    log.Warn("Scanner has an interior sensor but DeviceInfo is missing 'AnyObjectInsertedDetectionRegion'");
                }
                return sensor;
            }
            catch (Exception ex)
            {
                // Every failure is logged and turned into null, so callers have to handle a
                // missing interior sensor.
                log.Error(ex, "Couldn't initialize interior 3D sensor");
                return null;
            }
        }

        private IInteriorProjector InitializeInteriorProjector(DeviceInfo deviceInfo, bool activityKalibrationModeEnabled)
        {
            log.Info("Trying to connect to interior projector.");
            try
            {
                // Same rule as for the interior 3D sensor. Without calibration mode, missing
                // projector data fails; in calibration mode, missing data is filled with an
                // identity transformation.
                if (deviceInfo.InteriorProjectorInfo == null || deviceInfo.InteriorProjectorInfo.CalibrationTrafo == null)
                {
                    if (!activityKalibrationModeEnabled)
                    {
                        throw new Exception("Missing interior projector data");
                    }
                    if (deviceInfo.InteriorProjectorInfo == null)
                    {
                        deviceInfo.InteriorProjectorInfo = new InteriorProjectorData();
                    }
                    if (deviceInfo.InteriorProjectorInfo.CalibrationTrafo == null)
                    {
                        deviceInfo.InteriorProjectorInfo.CalibrationTrafo = SimpleTrafo.getIdentityTransformationMatrix();
                    }
                }
                IInteriorProjector projector;
                // With the virtual scanner enabled, a VirtualProjector replaces the hardware
                // facade.
                if (VirtualScannerEnabled)
                {
                    projector = new VirtualProjector();
                }
                else
                {
                    projector = new ProjectorApiFacade();
                }
                log.Info("Connected to interior projector with unique id: {0}", projector.ReadUniqueId());
                // The projector size reported by the device is written back into the device info
                // as its resolution.
                deviceInfo.InteriorProjectorInfo.Resolution = projector.Size;
                return projector;
            }
            catch (Exception ex)
            {
                log.Error(ex, "Couldn't initialize interior projector");
                // Any failure, including missing data outside calibration mode, yields null after
                // logging.
                return null;
            }
        }

        private void StopSensorMergeThread()
        {
            if (m_sensorMerger != null)
            {
                // Termination is requested first, then Join blocks until the merge thread has
                // exited.
                m_sensorMerger.RequestTerminate();
            }
            if (m_sensorMergeThread != null)
            {
                m_sensorMergeThread.Join();
            }
            // Clearing both fields makes a repeated call a no-op.
            m_sensorMerger = null;
            m_sensorMergeThread = null;
        }

        /// <summary>
        /// Moves the axes to the calibration position with the given index and returns the reached angles.
        /// </summary>
        private sMotorAngle MoveToAxesCalibrationPosition(int i)
        {
            // Index i chooses one of five poses in matching positions of the three arrays: 0 and 2
            // are all zero, 1 sets only the carrier angle, 3 only the spin angle, 4 only the wedge
            // angle. For i = 3 the first MoveToPositionHW argument is the standard spin angle and
            // the second is 0. An index outside 0 to 4 throws IndexOutOfRangeException.
            double[] carrierAngles = new double[] { 0, AxesFuncs.StdCalMotorAngle.carrier, 0, 0, 0 };
            double[] spinAngles = new double[] { 0, 0, 0, AxesFuncs.StdCalMotorAngle.spin, 0 };
            double[] wedgeAngles = new double[] { 0, 0, 0, 0, AxesFuncs.StdCalMotorAngle.wedge };
            // A pending abort is honored before any movement starts.
            if (ourIs3DScanningToBeAborted)
            {
                throw new soException(InfoText.EInfoTextType.Error, "3DABBORT");
            }
            if (!m_Motor.MoveToPositionHW(carrierAngles[i] + spinAngles[i], wedgeAngles[i]))
            {
                throw new Exception("MotorPositioningError");
            }
            double carrier, excenter, spin, wedge;
            // The returned angles are the ones read back from the motor after the move, not the
            // requested ones.
            m_Motor.GetCurrentPosition(out carrier, out excenter, out spin, out wedge);
            return new sMotorAngle(carrier, excenter, spin, wedge);
        }

        /// <summary>
        /// Measures sphere distances and cylinder heights in the given calibration scans.
        /// </summary>
        private Calibrate3DResult ComputeDistancesFor3DCalibration(int camIndex, Tuple<string, SensorFactorCalibrationDirection>[] files)
        {
            // All files are validated before any is measured, so one bad entry fails the whole
            // call before any state changes.
            if (files == null || files.Length == 0)
            {
                throw new Exception("Empty file list");
            }
            foreach (Tuple<string, SensorFactorCalibrationDirection> file in files)
            {
                if (string.IsNullOrEmpty(file.Item1) || !File.Exists(file.Item1))
                {
                    throw new Exception(string.Format("File '{0}' doesn't exist", file.Item1 != null ? file.Item1 : "null"));
                }
            }
            // The first file decides between mesh and point cloud mode. In point cloud mode every
            // file must be a point cloud; in mesh mode the other files are not type-checked here.
            bool isMesh = Files.IsMeshFilename(files[0].Item1);
            bool isPointCloud = Files.IsPCMFilename(files[0].Item1);
            if (!isMesh && !isPointCloud)
            {
                throw new Exception(string.Format("File '{0}' must be a point cloud or a mesh file", files[0].Item1));
            }
            foreach (Tuple<string, SensorFactorCalibrationDirection> file in files)
            {
                if (isPointCloud && !Files.IsPCMFilename(file.Item1))
                {
                    throw new Exception(string.Format("File '{0}' must be a point cloud file", file.Item1));
                }
            }

            CalibrationData calibrationData = new CalibrationData();
            int fileIndex = 0;
            Mean sphereXDistance = new Mean(0, 0);
            Mean sphereYDistance = new Mean(0, 0);
            Mean cylinderHeight = new Mean(0, 0);
            foreach (Tuple<string, SensorFactorCalibrationDirection> file in files)
            {
                string fileName = file.Item1;
                double sphereDistance = 0;
                double height = 0;
                // fileIndex runs 0, 1, 2 in list order and is passed along with the shared
                // calibrationData.
                CalcCalibrationDistances(fileName, calibrationData, fileIndex++, ref sphereDistance, ref height, isPointCloud);
                // Only positive results are averaged. A file where no spheres or cylinder were
                // found returns 0 and is left out of the mean.
                if (sphereDistance > 0)
                {
                    // Sphere distances are averaged separately per direction. Directions other
                    // than X and Y are not averaged.
                    switch (file.Item2)
                    {
                        case SensorFactorCalibrationDirection.DirectionX:
                            sphereXDistance.Add(sphereDistance);
                            break;
                        case SensorFactorCalibrationDirection.DirectionY:
                            sphereYDistance.Add(sphereDistance);
                            break;
                    }
                    log.Debug("Got sphere distance for {0}: {1}", fileName, sphereDistance);
                }
                if (height > 0)
                {
                    cylinderHeight.Add(height);
                    log.Debug("Got cylinder height for {0}: {1}", fileName, height);
                }
            }

            Calibrate3DResult result;
            if (isMesh)
            {
                // In mesh mode only the X sphere mean and the height are stored, in fields shared
                // by all cameras. Point cloud mode below stores X, Y and height per camera index.
                dLastMeasuredBallDistance = sphereXDistance.Value();
                dLastMeasuredZMeshDistance = cylinderHeight.Value();
                result = new MeshBased3CalibrationResult(camIndex, sphereXDistance, cylinderHeight);
            }
            else
            {
                dLastMeasuredXDistance[camIndex] = sphereXDistance.Value();
                dLastMeasuredYDistance[camIndex] = sphereYDistance.Value();
                dLastMeasuredZDistance[camIndex] = cylinderHeight.Value();
                result = new PointCloudBased3DCalibrationResult(camIndex, sphereXDistance, sphereYDistance, cylinderHeight);
            }
            return result;
        }

        /// <summary>
        /// Derives the sensor scale factors from a point cloud based 3D calibration.
        /// </summary>
        private void UpdateCorrectionFrom3DCalibrationResult(ScannerCorrectionData target, ReferenceObject reference,
            PointCloudBased3DCalibrationResult result)
        {
            if (!result.SphereXDistance.IsValid())
            {
                throw new Exception("Spheres not found");
            }
            if (!result.CylinderHeight.IsValid())
            {
                throw new Exception("Cylinder not found");
            }
            int cameraIndex = result.CameraIndex;
            // Each measured value must lie within 5% of the reference. For a 20000 µm reference
            // the tolerance is 1000 µm, and a measured 19800 µm gives ScaleFactorX = 20000 / 19800
            // ≈ 1.0101.
            double tolerancePercent = 5;
            double sphereTolerance = reference.HalfSpheresDistance.Micrometers * (tolerancePercent / 100);
            double heightTolerance = reference.CylinderHeight.Micrometers * (tolerancePercent / 100);

            double sphereXDistance = result.SphereXDistance.Value();
            if (!GlobalMembers.isValueSimilar(reference.HalfSpheresDistance.Micrometers, sphereXDistance, sphereTolerance))
            {
                throw new Exception("Sphere distance calculation for x axis failed");
            }
            // Factors are written as soon as their check passes. If a later check throws, the X
            // (and maybe Y) factor of target has already been changed.
            target.Sensors[cameraIndex].ScaleFactorX = reference.HalfSpheresDistance.Micrometers / sphereXDistance;

            // Without any valid Y measurement, the X distance is reused, which makes ScaleFactorY
            // equal to ScaleFactorX.
            double sphereYDistance = result.SphereYDistance.IsValid() ? result.SphereYDistance.Value() : sphereXDistance;
            if (!GlobalMembers.isValueSimilar(reference.HalfSpheresDistance.Micrometers, sphereYDistance, sphereTolerance))
            {
                throw new Exception("Sphere distance calculation for y axis failed");
            }
            target.Sensors[cameraIndex].ScaleFactorY = reference.HalfSpheresDistance.Micrometers / sphereYDistance;

            double cylinderHeight = result.CylinderHeight.Value();
            if (!GlobalMembers.isValueSimilar(reference.CylinderHeight.Micrometers, cylinderHeight, heightTolerance))
            {
                throw new Exception("Height calculation failed");
            }
            target.Sensors[cameraIndex].ScaleFactorZ = reference.CylinderHeight.Micrometers / cylinderHeight;
            // Point cloud calibration resets the mesh scale factor to 1, so the two kinds of
            // correction are not combined.
            target.MeshScaleFactor = 1;
        }

        /// <summary>
        /// Derives the mesh scale factor from a mesh based 3D calibration.
        /// </summary>
        private void UpdateCorrectionFrom3DCalibrationResult(ScannerCorrectionData target, ReferenceObject reference,
            MeshBased3CalibrationResult result)
        {
            if (!result.SphereDistance.IsValid())
            {
                throw new Exception("Spheres not found");
            }
            double tolerancePercent = 5;
            // Same 5% rule as the point cloud variant. Here only MeshScaleFactor changes, and the
            // per-sensor factors stay untouched.
            double sphereTolerance = reference.HalfSpheresDistance.Micrometers * (tolerancePercent / 100);
            double sphereDistance = result.SphereDistance.Value();
            if (!GlobalMembers.isValueSimilar(reference.HalfSpheresDistance.Micrometers, sphereDistance, sphereTolerance))
            {
                throw new Exception("Sphere distance calculation for x axis failed");
            }
            target.MeshScaleFactor = reference.HalfSpheresDistance.Micrometers / sphereDistance;
        }

        private void SetAbort(bool abort)
        {
            // The card light is switched off as soon as an abort is requested, even if the user
            // then declines.
            if (abort)
            {
                ((SO_Card)ourCard).Licht(SO_Card.ESOC_LICHT.AUS);
                // The lock keeps concurrent abort requests from showing the dialog twice or
                // cancelling twice.
                lock (s_process3DDataAbortSignalLock)
                {
                    // While the processing thread handles aborts and has not been cancelled yet,
                    // the user is asked first. Any answer other than the positive one returns
                    // early and leaves ourIs3DScanningToBeAborted unchanged.
                    if (s_handleAbortInProcessingThread && !s_process3DDataAbortSignal.IsCancellationRequested)
                    {
                        ActionEventArgs dialogArgs = CreateInterrupt3DScanDialogArgs();
                        ehScanInterrupted?.Invoke(this, dialogArgs);
                        if (dialogArgs.SelectedActionType != dialogArgs.PositiveAnswer)
                        {
                            return;
                        }
                        SetAbortProcess3DDataThreadSignal();
                    }
                }
            }
            // Reached when no abort is requested, when no dialog was needed, or after a confirmed
            // abort. Passing false clears the flag.
            ourIs3DScanningToBeAborted = abort;
        }

        /// <summary>
        /// Collects the parameters for the access determination and starts it in a background thread.
        /// </summary>
        private static void StartAccessDetermination(string eepromSensorID)
        {
            IxbeLixgrapher.Unlock(PGDK.doCr(), new FilePath(ResourceDirectories.ResourcesDir, "CryptoExpressions.xml"));
            AccessSentinel.Unlock(PGDK.doSS());
            DateTime now = DateTime.Now;
            List<string> dateManipulationIndicators = new List<string>();
            // The date manipulation check is skipped with the virtual scanner and then reads as
            // not manipulated. Indicators found by the check go into dateManipulationIndicators.
            bool systemDateManipulated = !VirtualScannerEnabled &&
                AccessSentinel.DetermineIfSystemDateHasBeenManipulated((SO_Card)ourCard, now, dateManipulationIndicators);
            if (Settings.UseFlexeraLicensing)
            {
                // One branch builds parameters for the external licensing service with both
                // activation id slots present. The other builds local parameters from the card and
                // the calibration folder.
                Dictionary<FlexeraHelpers.FlexeraActivationIdType, string> activationIds = new Dictionary<FlexeraHelpers.FlexeraActivationIdType, string>
                {
                    { FlexeraHelpers.FlexeraActivationIdType.Primary, "" },
                    { FlexeraHelpers.FlexeraActivationIdType.Secondary, "" }
                };
                ourAccessDeterminationParams = new FlexeraAccessDeterminationParameters(eepromSensorID, dateManipulationIndicators,
                    Settings.FlexeraServerUrl, activationIds);
            }
            else
            {
                FolderPath calibrationDirectory = new FolderPath(ActivityRegKey.sCalDir);
                // The calibration folder data is loaded on the thread pool while the dongle hash
                // is read. The unfinished task is handed to the parameters for the consumer to
                // await.
                Task<SO_ByteArray> calibrationDataTask = Task.Run(() => SO_Hasher.LoadCalibrationFolderDataForHashing(calibrationDirectory));
                SO_ByteArray dongleCharacteristicsHash = VirtualScannerEnabled
                    ? new SO_ByteArray()
                    : AccessSentinel.ReadEncodedDongleCharacteristicsHashFromEEPROM((SO_Card)ourCard);
                ourAccessDeterminationParams = new AccessSentinelAccessDeterminationParameters(eepromSensorID, dateManipulationIndicators,
                    systemDateManipulated, dongleCharacteristicsHash, calibrationDirectory, calibrationDataTask, now,
                    DeviceInfo.Current.ActivationCodes, DeviceInfo.Current.DongleCharacteristics);
            }
            // The parameters are stored in a static field and passed as the thread argument. The
            // lowest priority keeps this background check from competing with scanning work.
            s_ourAccessDeterminationThread = Tools.Threading.CreateNamedThread("AccessDeterminationThread",
                new ParameterizedThreadStart(startAccessDeterminationProcessing));
            s_ourAccessDeterminationThread.Priority = ThreadPriority.Lowest;
            s_ourAccessDeterminationThread.Start(ourAccessDeterminationParams);
        }

        /// <summary>
        /// Reads and analyzes the fringe images for the given image in consideration of the sensor calibration.
        /// </summary>
        /// <param name="cameraIndex">The index of the sensor.</param>
        /// <param name="imageBuffer">The base data.</param>
        /// <param name="postProcessing">The information about desired post processing.</param>
        /// <returns>Retrieves the measurement data or null in case of an error.</returns>
        private AnalyzeFringeImagesResult analyzeFringeImages(int cameraIndex, FlatImage imageBuffer,
            AnalyzeFringeImagePostProcessingSettings postProcessing)
        {
            using (var analyzeFringeImagesBlock = EtwTraceHelper.TraceBlock("Analyze fringes", cameraIndex.ToString()))
            {
                // Both output maps take the real size of the image buffer: three float channels
                // for the evaluated data and one byte channel for the texture.
                GenericFloatMap evalBuffer = new GenericFloatMap(imageBuffer.m_realWidth, imageBuffer.m_realHeight, 3);
                GenericUCharMap texturebuffer = new GenericUCharMap(imageBuffer.m_realWidth, imageBuffer.m_realHeight, 1);
                // PMT_Execute fills both maps from the image buffer. A false result is logged and
                // returns null, which callers must handle.
                if (!PMT_Execute(cameraIndex, evalBuffer, texturebuffer, imageBuffer, postProcessing.UsePencilSharpening))
                {
                    log.Error("PMT_EXECUTE_ERROR");
                    return null;
                }

                // post processing of data
                SensorCorrectionData sensorParams = DeviceInfo.Current.Correction.Sensors[cameraIndex];
                // Correction runs only when at least one of sensor factors, camera alignment or Z
                // offset is requested. Otherwise the raw PMT_Execute output is returned.
                if (postProcessing.ApplySensorFactors || postProcessing.ApplyCameraAlignment || postProcessing.ApplyZOffset)
                {
                    using (var correctionBlock = EtwTraceHelper.TraceBlock("Data correction", null))
                    {
                        Vec3 pmtCenter = GlobalMembers.getPmtCenter(m_pmts[cameraIndex]);
                        double[] transformation = new double[16];
                        // The alignment matrix is passed on when present and replaced by null when
                        // the sensor has none. The other inputs are identical in both calls.
                        SimpleTrafo alignmentTransformation = sensorParams.GetCameraAlignmentMatrix(0);
                        if (alignmentTransformation != null)
                        {
                            GlobalMembers.DetermineSensorCorrectionMatrices(transformation, postProcessing.ApplySensorFactors,
                                postProcessing.ApplyCameraAlignment, postProcessing.ApplyZOffset, pmtCenter,
                                sensorParams.ScaleFactorX, sensorParams.ScaleFactorY, sensorParams.ScaleFactorZ,
                                sensorParams.TranslationOffsetZ, alignmentTransformation);
                        }
                        else
                        {
                            GlobalMembers.DetermineSensorCorrectionMatrices(transformation, postProcessing.ApplySensorFactors,
                                postProcessing.ApplyCameraAlignment, postProcessing.ApplyZOffset, pmtCenter,
                                sensorParams.ScaleFactorX, sensorParams.ScaleFactorY, sensorParams.ScaleFactorZ,
                                sensorParams.TranslationOffsetZ, null);
                        }
                        // The 16-element matrix built above is applied in place to the evaluated
                        // data, so the returned map already contains the corrected values.
                        GlobalMembers.transformData(evalBuffer.m_mapPtr, transformation);
                    }
                }
                return new AnalyzeFringeImagesResult(evalBuffer, texturebuffer);
            }
        }
        #endregion
    }
}
