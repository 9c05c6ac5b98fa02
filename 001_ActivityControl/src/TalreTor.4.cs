using ActivityCommon;
using SO_3DVViewer;
using MotorControl;
using SO_CardControl;
using SO_CameraWrapper;
using System;
using System.Windows.Forms;
using MCUnitsNet;
using SO.UnitsNetExtensions;
using UnitsNet;
using UnitsNet.Units;
using Tools;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using DentInfoModul;
using MelbeRix;
using TorneLin;
using RenmeTix;
using AlneVik;
using BelvoVex;
using TallaRel;
using IxbeLix;
using static MotorControl.MotorControllerCard;
using System.Timers;
using SO_DeviceControl;
using SO_Text;
using SO_Text.TextHandling;
using static SO_CameraWrapper.Camera;
using System.Runtime.InteropServices;
using SO_AppIntegration;
using SO_StereoSensorFacade;
using MultiViewRegistration;
using SO_ProjectorApiFacade;
using System.Threading;
using SO_ProjectorApiFacade.Pinch;
using SO.Resources;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        /// <summary>
        /// Runs the mesh calibration scan, matches and meshes the partial scans into calobj.stl,
        /// and measures it. Returns 0 on success and 1 on any failure, a user abort included. In
        /// validation mode the stored scale factor is applied to the mesh, and the stored
        /// correction is left unchanged.
        /// </summary>
        public int DetermineMeshCorrectionFactors(ScanInfo scanInfo, bool bValidationMode)
        {
            int status = 0;
            setStatus("DSP_STATUS_3DSCANN");
            ProgressInit(DalroTec.eProgress.eProgress3DStep);

            DeviceInfo info = Tools.DeviceInfo.Current;

            try
            {
                string objectFileName = Path.Combine(Tools.ActivityRegKey.sServiceDir, "calobj.stl");
                if (File.Exists(objectFileName)) File.Delete(objectFileName);

                // Removes calobj0.pcm to calobj99.pcm left by an earlier run, so the chain below
                // only picks up files written by this scan.
                for (int i = 0; i < 100; i++)
                {
                    string pcmFileName = Path.Combine(Tools.ActivityRegKey.sServiceDir, String.Format("calobj{0}.pcm", i));
                    if (File.Exists(pcmFileName))
                        File.Delete(pcmFileName);
                }

                if (ourIs3DScanningToBeAborted) throw new Exception("UserAbort");

                MeasurementInformationList measurementInformations = GetCalibrationMeasurementInfoList();

                determineMeshCorrectionFactorScan(scanInfo, objectFileName, measurementInformations);

                if (ourIs3DScanningToBeAborted) throw new Exception("UserAbort");

                OnViewerProgress(0);
                ProgressInit(DalroTec.eProgress.eProgress3D2ndStep_Matching);
                setStatus("DSP_STATUS_MATCHING");

                ProcessingChain p = new ProcessingChain("calobj", ImportMethod.E_USE_PCM_BBOX);
                p.addProcessingJob(new ProcessingJob_PagodaPureMatching(10, false));
                p.addProcessingJob(new ProcessingJob_PagodaPureMeshing(0.07f, 2, false, 1000, 1, false));
                p.addProcessingJob(new ProcessingJob_PagodaHoleFilling(4, -1));
                if (bValidationMode)
                {
                    p.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)Tools.DeviceInfo.Current.Correction.MeshScaleFactor));
                }
                p.addProcessingJob(new ProcessingJob_Exporting(new BelvoVex.FilePath(objectFileName)));
                for (int i = 0; i < measurementInformations.Count; i++)
                {
                    // The chain loads every calobj{i}.pcm that exists for the measurement count; a
                    // missing index is skipped rather than treated as an error.
                    var pcmFileName = new BelvoVex.FilePath(Path.Combine(ActivityRegKey.sServiceDir, String.Format("calobj{0}.pcm", i)));
                    if (pcmFileName.FileExists())
                        p.add3DData(pcmFileName, false);
                }

                ourProcessingManager.startProcessingChain(p);

                // Polls the chain every 100 ms. DoEvents keeps the UI responsive, and the abort
                // flag is checked on each pass so a running chain can be stopped.
                while (ourProcessingManager.isChainAlive(p))
                {
                    if (ourIs3DScanningToBeAborted)
                    {
                        ourProcessingManager.abortProcessingChain(p);
                        throw new Exception("UserAbort");
                    }

                    System.Windows.Forms.Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }

                // Distances are measured only along DirectionX of the exported calobj.stl.
                var result = ComputeDistancesFor3DCalibration(0, new[] { new Tuple<string, SensorFactorCalibrationDirection>(objectFileName, SensorFactorCalibrationDirection.DirectionX) });

                if (!bValidationMode)
                {
                    // Only a normal calibration writes the measured result into the correction.
                    // Validation only measures.
                    UpdateCorrectionFrom3DCalibrationResult(info.Correction, info.Correction.Reference, (MeshBased3CalibrationResult)result);
                }
            }
            catch (Exception e)
            {
                status = 1;
                log.Debug(e, "Exception occurred");
                // Clears the abort flag so the next scan does not abort right away because of this
                // one.
                ourIs3DScanningToBeAborted = false;
            }

            OnViewerProgress(0);
            ProgressInit(DalroTec.eProgress.eProgressIdle);
            setStatus("DSP_STATUS_READY");

            return status;
        }

        private void resetCalibrationWorkdir()
        {
            if (Directory.Exists(ActivityRegKey.sCalibrationWorkDir))
                Directory.Delete(ActivityRegKey.sCalibrationWorkDir, true);

            Directory.CreateDirectory(ActivityRegKey.sCalibrationWorkDir);
        }

        /// <summary>
        /// Realiza la calibracion del scanner.
        /// </summary>
        public bool PerformScannerCalibration(bool bValidationMode)
        {
            // The mesh and sensor steps compare against these reference values, so calibration
            // cannot start without them.
            if (DeviceInfo.Current.Correction.Reference == null)
            {
                throw new Exception($"{nameof(PerformScannerCalibration)} failed. Reference values for the cylinder height and half sphere distance are missing. " +
                    "Provide valid values in the scanner.xml via ReferenceValueSensorZ " +
                    "and ReferenceValueMesh xml nodes");
            }

            // The user's current scan is swapped for a temporary high-res scan at Z 0. Every early
            // return below has to restore it.
            ScanInfo currScanInfo = ProjectInfo.CurrentScan;

            // create a temporary scan info for callibration
            ProjectInfo.CurrentScan = new ScanInfo();
            ProjectInfo.CurrentScan.BinningMode = new HighResCameraMode();
            ProjectInfo.CurrentScan.CameraMode = CameraScanMode.E_HIGH_RES;
            ProjectInfo.CurrentScan.ScanZPosition = MelbeRix.Optional<float>.Some(0);

            // move to calibration position
            if (DeviceInfo.Current.hasMotorizedElevator())
                MoveElevatorToPosition(ActivityRegKey.dCalibrationZ);

            ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs(5));

            // ###############################
            // sensor correction factor
            if (DetermineSensorCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0)
            {
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // camera alignment
            if (m_Cameras.Length > 1)
            {
                if (!DetermineCameraAlignmentMatrices())
                {
                    ProjectInfo.CurrentScan = currScanInfo;
                    return false;
                }
            }

            // ###############################
            // axis correction factor
            if (!AxisCalibration())
            {
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // mesh correction factor
            if (DetermineMeshCorrectionFactors(ProjectInfo.CurrentScan, bValidationMode) != 0)     // calibra computa el error
            {
                ProjectInfo.CurrentScan = currScanInfo;
                return false;
            }

            // ###############################
            // save calibration
            ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs(100));

            // Only reached once every step has succeeded, so a failed step never persists partial
            // corrections.
            DeviceInfo.Current.saveToFile();

            // reset scanInfo..
            ProjectInfo.CurrentScan = currScanInfo;

            return true;
        }

        /// <summary>
        /// Rellena los huecos de la malla del fichero y la sobrescribe
        /// </summary>
        public bool DoFileHoleFilling(string filename, float fillValue, Action<int> reportProgress)
        {
            // Returns false without touching anything when the file is missing or not a mesh name.
            if (!File.Exists(filename) || !Tools.Files.IsMeshFilename(filename))
                return false;

            PagodaObject pago = null;
            try // finally to ensure deletion of unmanaged resources after processing
            {
                MeshFile meshFile = MeshFileFactory.createFromFile(new FilePath(filename));

                pago = this.AddMeshToPagoda(meshFile);

                reportProgress(10);

                // With offset 10 and factor 0.8, the native fill progress is reported between the
                // explicit 10 and 90 calls.
                PagodaProgress prog = new PagodaProgress(reportProgress, this)
                {
                    offset = 10,
                    factor = 0.8f,
                };

                // Keeps the progress object pinned while native code holds its pointer. It is
                // released once the block ends.
                using (var handle = new GCHandleProvider(prog))
                {
                    var retVal = PagodaLibWrapper.PAGDLL_FillHoles(pago.Id, fillValue, 100000, GlobalMembers.firePagodaProgress, handle.Pointer);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_FillHoles failed: {0}", retVal));

                    reportProgress(90);

                    int numVertices, numFacets;
                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshInfo(pago.Id, out numVertices, out numFacets);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshInfo failed: {0}", retVal));

                    // Vertices and normals hold three floats per vertex and facets three indices
                    // per triangle. Colours hold one value per vertex and are fetched only when
                    // the source mesh had them.
                    float[] vertices = new float[3 * numVertices];
                    float[] normal = new float[3 * numVertices];
                    int[] facets = new int[3 * numFacets];
                    uint[] colors = meshFile.HasColor ? new uint[numVertices] : null;

                    retVal = PagodaLibWrapper.PAGDLL_GetTriMeshData(pago.Id, vertices, normal, null, facets, colors);

                    if (retVal != PagodaLibWrapper.PAGRetVal.PAG_OK)
                        throw new Exception(string.Format("PAGDLL_GetTriMeshData failed: {0}", retVal));

                    AlneVik.MeshCli newMesh = new AlneVik.MeshCli(new System.Collections.Generic.List<float>(vertices),
                        AlneVik.VertexCli.FromFloats(normal),
                        new System.Collections.Generic.List<int>(facets),
                        colors != null ? new System.Collections.Generic.List<uint>(colors) : null,
                        colors != null,
                        meshFile.IsMonochrome);

                    // overwrite the mesh file at its own path
                    if (filename.EndsWith(".ply", StringComparison.InvariantCultureIgnoreCase)) new PlyMeshFile(newMesh).save(new BelvoVex.FilePath(filename));
                    else if (filename.EndsWith(".stl", StringComparison.InvariantCultureIgnoreCase)) new StlMeshFile(newMesh).save(new BelvoVex.FilePath(filename));

                    reportProgress(100);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "During hole filling.");
                return false;
            }
            finally
            {
                if (pago != null)
                {
                    // Frees the native mesh whether the fill succeeded or threw.
                    pago.Dispose();
                }
            }

            // The result reports whether the file still exists, not whether it was rewritten.
            return System.IO.File.Exists(filename);
        }

        /// <summary>
        /// Funcion que se encarga de actualizar el progreso del viewer 
        /// </summary>
        public void OnViewerProgress(int inx)
        {
            if (m_Viewer3DControl != null)
            {
                m_Viewer3DControl.OnProgress(inx);
            }
        }

        /// <summary>
        /// Turns one camera's fringe images into a height map, then into xyz points. It also fills
        /// one error code per pixel: 1 means valid, and other values are the codes mapped below.
        /// Returns false if either native step fails.
        /// </summary>
        public bool PMT_Execute(int cameraIndex, GenericFloatMap xyzBuffer, GenericUCharMap errorcodes,
            FlatImage imageBuffer, bool usePencilSharpening)
        {
            // Outside calibration mode, a missing main activity feature ends the process after the
            // message.
            if (!s_ActivityKalibrationMode && Array.IndexOf(this.SoftwareFeatures, new MainActivitySoftwareAccessFeature()) <= -1)
            {
                MessageBox.Show(s_resources.SecurityNoActivationCodesProvidedSimple, s_resources.SecurityAccessDeniedTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                System.Environment.Exit(0);
            }

            Contract.Requires(cameraIndex >= 0 && cameraIndex < m_pmts.Length);
            PmtBaseControl pmt = m_pmts[cameraIndex];
            Contract.Requires(imageBuffer != null && imageBuffer.m_imageDataPtr != null, "imageBuffer");
            Contract.Requires(xyzBuffer != null && xyzBuffer.m_mapPtr != null, "xyzBuffer");
            Contract.Requires(errorcodes != null && errorcodes.m_mapPtr != null, "errorcodes");

            var mirror_y = ActivityRegKey.bMirrorSensor;
            log.Debug("Calling 'PMT->CalcHeight' with mirror_y = {0}", mirror_y ? "TRUE" : "FALSE");
            var useSharpen = usePencilSharpening && Tools.Settings.PencilScanModeEnabled;
            var filterKernelWidth = useSharpen ? ActivityRegKey.iHeightMapGaussBlurKernelSize : 0;
            var filterStandardDeviation = useSharpen ? ActivityRegKey.iHeightMapGaussBlurKernelSize : 0;
            var winnerTakesItAll = pmt.CalcHeight(imageBuffer.m_imageDataPtr, (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, (int)imageBuffer.m_horizontalBinning, (int)imageBuffer.m_verticalBinning, 0, mirror_y, filterKernelWidth, filterStandardDeviation);
            if (winnerTakesItAll.pmtError.IsFailed)
            {
                log.Debug("Call of 'pmt->CalcHeight' failed with error: " + winnerTakesItAll.pmtError.Description);
                return false;
            }
            ushort[] depth_map_buffer = winnerTakesItAll.heightMap;

            // Debug dump of the height map. Values of 0xE000 and above are per-pixel error codes,
            // so they are written as 0. The two-digit counter keeps successive dumps apart, for
            // example 00_dmap.pgm, 01_dmap.pgm.
            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("SAVE_ALL_DEPTH_MAPS"))
            {
                ushort[] depth_map_buffer_copy = new ushort[imageBuffer.m_realWidth * imageBuffer.m_realHeight];
                var depthmapWidth = pmt.SizeX;
                var depthmapHeight = pmt.SizeY;
                for (int row = 0; row < depthmapHeight; row++)
                {
                    for (int column = 0; column < depthmapWidth; column++)
                    {
                        long depth_map_index = (column * imageBuffer.m_horizontalBinning) + depthmapWidth * row * imageBuffer.m_verticalBinning;
                        ushort depth = depth_map_buffer[depth_map_index] < 0xe000 ? depth_map_buffer[depth_map_index] : (ushort)0;
                        depth_map_buffer_copy[(row * depthmapWidth) + column] = (ushort)(depth);
                    }
                }
                string pmtPrefix = PMT_Execute_counter.ToString("00");
                GlobalMembers.writeDebugDepthMap(Path.Combine(ActivityRegKey.sServiceDir, pmtPrefix) + "_dmap" + ".pgm", (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, depth_map_buffer_copy);
                PMT_Execute_counter++;
            }
            
            log.Debug("Calling 'pmt->MakeXdt()'");
            // convert xdt_map to xyz (-1 in case of pmtError::PmtError::XdtEmpty or PmtError::XdtW)
            var winnerTakesItAllXdt = pmt.MakeXdt(depth_map_buffer, (int)imageBuffer.m_realWidth, (int)imageBuffer.m_realHeight, (int)imageBuffer.m_horizontalBinning, (int)imageBuffer.m_verticalBinning, mirror_y);
            if (winnerTakesItAllXdt.pmtError.IsFailed)
            {
                log.Debug("Call of 'pmt->MakeXdt' failed with error: " + winnerTakesItAllXdt.pmtError.Description);
                return false;
            }
            float[] xdt_xyz_points = winnerTakesItAllXdt.xdt;
            // Points are stored as three floats per pixel. MakeXdt marks undefined points with x =
            // -1, and that is what the loop below tests.
            xyzBuffer.update(xyzBuffer.m_width, xyzBuffer.m_height, xyzBuffer.m_dimensions, float.NaN, xdt_xyz_points, true);
            log.Debug("MakeXdt done.");
            
            var depthmapWidth_copy = pmt.SizeX;
            for (uint height = 0; height < errorcodes.m_height; height++)
            {
                for (uint width = 0; width < errorcodes.m_width; width++)
                {
                    // The error map is indexed with its own width, while the height map and the
                    // xyz buffer use the PMT width SizeX. The xyz x value sits at three times the
                    // pixel index.
                    var errorcode_index = width + (uint)(height * errorcodes.m_width);
                    var depthmap_index = width + (uint)(height * depthmapWidth_copy);

                    ushort depth_value = depth_map_buffer[depthmap_index];

                    float x = xyzBuffer.m_mapPtr[depthmap_index * 3];
                    var xyzIsDefined = (x != -1);
                    var errorcodeLowerBound = (ushort)0xE000;
                    // A pixel is valid only if its height is below the error range and its point
                    // is defined.
                    var noError = ((depth_value < errorcodeLowerBound) && xyzIsDefined);
                    if (noError)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 1;
                        continue;
                    }
                    // Heights from 0xE000 upward encode an error number, for example 0xE002 gives
                    // 2. Only 0 to 7 are known, and anything else becomes 255. A pixel with a
                    // valid height but an undefined point gives a negative number and lands here
                    // too.
                    var error_code_index = (int)(depth_value - errorcodeLowerBound);
                    if (error_code_index < 0 || error_code_index > 7)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 255;
                        continue;
                    }

                    PmtBaseControl.ErrorValues error_code = (PmtBaseControl.ErrorValues)error_code_index;
                    if (error_code == PmtBaseControl.ErrorValues.XYZW_W_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 252;
                    else if (error_code == PmtBaseControl.ErrorValues.XDT_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 248;
                    else if (error_code == PmtBaseControl.ErrorValues.XDT_W)
                        errorcodes.m_mapPtr[errorcode_index] = 249;

                    else if (error_code == PmtBaseControl.ErrorValues.XYZT_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 243;
                    else if (error_code == PmtBaseControl.ErrorValues.XYZP_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 245;
                    else if (error_code == PmtBaseControl.ErrorValues.XYZ_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 242;
                    else if (error_code == PmtBaseControl.ErrorValues.W_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 240;
                    else if (error_code == PmtBaseControl.ErrorValues.TPOS_EMPTY)
                        errorcodes.m_mapPtr[errorcode_index] = 246;

                    // If the error number matched none of the codes above and the entry still
                    // holds 0, the undefined point is marked with 251.
                    if (!xyzIsDefined && errorcodes.m_mapPtr[errorcode_index] == 0)
                    {
                        errorcodes.m_mapPtr[errorcode_index] = 251;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// Failed shutter, resolution, mode or trigger settings are only logged, and the caller is
        /// not told. Gain gets one retry after 200 ms.
        /// </summary>
        public void SetCameraSettings(Camera camera, int width, int height, float shutterTimeMs, float gain, Camera.Mode mode, TriggerMode triggerMode)
        {
            if (!camera.SetShutter(shutterTimeMs))
                logcam.Error("Couldn't set camera shutter.");
            if (!camera.SetUsedCameraResolution(width, height))
                logcam.Error("Couldn't set camera resolution.");
            if (!camera.SetMode(mode))
                logcam.Error("Couldn't switch camera into triggered mode.");
            if (!camera.SetTriggerMode(triggerMode))
                logcam.Error("Couldn't set interleaved trigger mode.");
            if (!camera.SetGain(gain))
            {
                log.Debug("Calling setGain({0}). Trying again...", gain);
                System.Threading.Thread.Sleep(200);
                if (!camera.SetGain(gain))
                    log.Debug("Calling setGain({0}). Trying again...", gain);
            }
        }

        /// <summary>
        /// Execute acquisition for a certain amount of images with the cameras in the given array.
        /// </summary>
        /// <param name="cameras">Array with cameras used for capturing.</param>
        /// <param name="numImages">Array with corresponding number of images for each camera.</param>
        /// <param name="triggerCommand">Action that performs the actual acquisition. If it fails it should return false, otherwise true.</param>
        /// <param name="logContext">Addition message for debug logging</param>
        /// <returns>List of sequences of camera images of corresponding camera. If the acquisition fails, the function returns null.</returns>
        public ActivityCommon.FlatImage[] acquireTriggeredImages(Camera[] cameras, int[] numImages, Func<bool> triggerCommand, string logContext)
        {
            // Cameras and image counts are paired by index, so both arrays must have the same
            // length.
            Trace.Assert(cameras != null && numImages != null && cameras.Length == numImages.Length && triggerCommand != null);

            bool allStartStopOkay = true;
            // Only cameras whose Start succeeded are stopped in the finally block. Stop is called
            // on each of them, even after a failure.
            var startedCameras = new List<Camera>(); // for later `Stop`, whenever `Start` fails
            try
            {
                // invoke start, which enables camera to capture images when command fire-method is invoked
                logcam.Info("Starting all cameras for {0}", logContext);
                for (int i = 0; i < cameras.Length; ++i)
                {
                    Camera cam = cameras[i];
                    var camIndex = Array.IndexOf(m_Cameras, cam);
                    if (!cam.Start(numImages[i]))
                    {
                        logcam.Error("Couldn't start image capture of {0} images for camera {1} during {2}", numImages[i], camIndex, logContext);
                        allStartStopOkay = false;
                    }
                    else { startedCameras.Add(cam); }
                }

                // issue some command for resulting image acquisition
                if (allStartStopOkay)
                {
                    logcam.Info("Calling trigger command for {0}", logContext);
                    allStartStopOkay = triggerCommand();
                    if (!allStartStopOkay)
                        logcam.Error("Trigger command failed during {0}", logContext);
                }
            }
            finally // we call stop() in any case, although start() (or the trigger command) might have failed
            {
                logcam.Info("Stopping all cameras for {0}", logContext);
                foreach (Camera cam in startedCameras)
                    if (!cam.Stop())
                    {
                        var camIndex = Array.IndexOf(m_Cameras, cam);
                        logcam.Error("Error stopping image capture for camera {0} during {1}", camIndex, logContext);
                        allStartStopOkay = false;
                        // no 'break', because we really want to call cam.Stop() for each capturing camera in 'startedCameras'
                    }
            }

            // Any start, trigger or stop failure discards the whole acquisition. Images are read
            // only after all cameras have stopped.
            if (!allStartStopOkay)
                return null;

            // retrieve images from cameras
            var bufferImages = new FlatImage[cameras.Length];
            for (int i = 0; i < cameras.Length; ++i)
            {
                var camIndex = Array.IndexOf(m_Cameras, cameras[i]);
                var imageParameterOrNull = cameras[i].ImageParameter;
                if (!imageParameterOrNull.HasValue)
                {
                    logcam.Error("Couldn't get image parameters from camera {0} during {1}", camIndex, logContext);
                    return null;
                }
                var imageParameter = imageParameterOrNull.Value;
                var imageData = cameras[i].GetImages((uint)numImages[i]);
                if (imageData == null)
                {
                    logcam.Error("Couldn't get images from camera {0} during {1}", camIndex, logContext);
                    return null;
                }
                // the call GetImages() above internally switches camera back to "non-triggered mode" to get the images.
                bufferImages[i] = new FlatImage(imageParameter, (uint)numImages[i], imageData);
            }

            logcam.Info("Successfully captured images for {0}", logContext);
            return bufferImages;
        }

        /// <summary>
        /// Acquire all images from a array of cameras
        /// </summary>
        /// <param name="cameras">Cameras</param>
        public FlatImage[] acquireFringeImages(Camera[] cameras)
        {
            // we try multiple times to get a set of fringe images, since e.g. camera driver has
            // sometimes show-and-tell (randomly fails with 1 frame black image) and we have to trigger the card
            // again for getting new images
            int retryCount = 5;
            bool isValid = false;

            // setup cameras, switch to triggered mode for following external image captures
            var shutterTimeMs = (float)Tools.DeviceInfo.Current.getTriggerShutter();
            var gain = (float)Tools.DeviceInfo.Current.getFastScanGain();
            var gainOffset = (float)Tools.SensorInfo.Current.getAdditionalGain();
            var targetWidth = Tools.SensorInfo.Current.getWidth();
            var targetHeight = Tools.SensorInfo.Current.getHeight();
            foreach (var camera in cameras)
                SetCameraSettings(camera, targetWidth, targetHeight, shutterTimeMs, gain + gainOffset, Camera.Mode.Triggered, TriggerMode.Interleaved);

            // allocate memory for captured images
            var bufferImages = new FlatImage[cameras.Length];
            do
            {
                isValid = true;

                if (!VirtualScannerEnabled)
                {
                    // Each camera captures as many frames as its PMT needs. The PMT is found by
                    // the camera's position in m_Cameras.
                    int[] imageCounts = cameras.Select(cam =>
                    {
                        var index = Array.IndexOf(m_Cameras, cam);
                        return m_pmts[index].RequiredImagesCount;
                    }).ToArray();
                    bufferImages = acquireTriggeredImages(cameras, imageCounts, () => ourCard.Measurement((SO_CardControl.SO_Card.ESOC_MESTYPE)1), "fringe image acquisition");
                    isValid = (bufferImages != null);
                }
                else
                {
                    for (var i = 0; i < cameras.Length; i++)
                    {
                        var imageParameterOrNull = cameras[i].ImageParameter;
                        if (!imageParameterOrNull.HasValue)
                        {
                            logcam.Error("Couldn't get image parameters");
                            isValid = false;
                            break;
                        }
                        var camIndex = Array.IndexOf(m_Cameras, cameras[i]);
                        bufferImages[i] = VirtualScannerUtils.FindVirtualScannerPreExistingFringeImages(camIndex,
                            (uint)m_pmts[camIndex].RequiredImagesCount,
                            VirtualScannerUtils.s_acquireFringeImages_VirtualCameraLoadedFringeImageSetCounter,
                            imageParameterOrNull.Value
                            );
                    }
                    // The virtual counter advances on every attempt, so a retry loads the next
                    // stored fringe set.
                    VirtualScannerUtils.s_acquireFringeImages_VirtualCameraLoadedFringeImageSetCounter++;
                }

                // check all the images for validity. If any is invalid, do the capture loop again
                if (isValid)
                {
                    for (int i = 0; i < bufferImages.Length; ++i)
                    {
                        // Virtual images are validated only when that is enabled. One invalid
                        // camera fails the whole set, so the remaining cameras are not checked.
                        if ((!VirtualScannerEnabled || VirtualScannerUtils.VirtualScannerValidateFringeImagesEnabled()) && !validateFringeImages(bufferImages[i]))
                        {
                            var camIndex = Array.IndexOf(m_Cameras, cameras[i]);
                            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_FRINGE_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_FRINGE_IMAGES"/>"
                            {
                                GlobalMembers.DumpFringeImageSet(bufferImages[i], Tools.ActivityRegKey.sServiceDir, camIndex, acquireFringeImages_dumpInvalidFringeImagesCounter, "_invalid");
                                logcam.Info("Saved invalid fringe images of camera {0} with counter {1}", camIndex, acquireFringeImages_dumpInvalidFringeImagesCounter);
                                acquireFringeImages_dumpInvalidFringeImagesCounter++;
                            }

                            logcam.Error("Fringe images of camera {0} failed validation.", camIndex);
                            isValid = false;
                            bufferImages[i] = null;
                            break; // sequence is not repeated, so we can break here
                        }
                    }
                }

                if (!isValid)
                {
                    retryCount--;

                    // At least on 6th gen sensors we sometimes get corrupt images.
                    // we assume this has something to do with camera configuration 
                    foreach (var camera in cameras)
                    {
                        // reset camera
                        // Example error output:  brcm isp: invalid embedded data line
                        camera.SetMode(Camera.Mode.Freerun);
                        Thread.Sleep(500);
                        camera.SetMode(Camera.Mode.Triggered);
                        SetCameraSettings(camera, targetWidth, targetHeight, shutterTimeMs, gain + gainOffset, Camera.Mode.Triggered, TriggerMode.Interleaved);
                    }

                    // the light must be switched off in cases of extended contrast to prevent deep yellow light bleeding
                    ourCard.Licht((SO_CardControl.SO_Card.ESOC_LICHT)1);

                    // let it cool off in order to prevent rapid on/off switches (effectively extending contrast as well)
                    Thread.Sleep(500);
                }
            } // ==image transmission error/black frame belirtisi check==
            while (!isValid && retryCount >= 0);
            if (retryCount < 0)
                return null;

            if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_FRINGE_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_FRINGE_IMAGES"/>"
            {
                for (int i = 0; i < bufferImages.Length; ++i)
                {
                    var camIndex = Array.IndexOf(m_Cameras, cameras[i]);
                    GlobalMembers.DumpFringeImageSet(bufferImages[i], Tools.ActivityRegKey.sServiceDir, camIndex, acquireFringeImages_dumpFringeImagesCounter, "");
                    logcam.Info("Saved fringe images of camera {0} with counter {1}", camIndex, acquireFringeImages_dumpFringeImagesCounter);
                }
                // One counter value is shared by all cameras of a set, so dumps of the same
                // capture carry the same number.
                acquireFringeImages_dumpFringeImagesCounter++;
            }

            return bufferImages;
        }

        /// <summary>
        /// This function takes pics with the actual camera gain without triggering light for filtering out constant noise patterns, such as from Rasberry 6th gen sensor.
        /// </summary>
        private FlatImage AcquireDarkFrame(Camera camera)
        {
            // Takes one frame with the current gain and shutter while the projector is not
            // triggered, for subtraction from colour images.
            var imageParameterOrNull = camera.ImageParameter;
            if (!imageParameterOrNull.HasValue)
            {
                logcam.Error("Couldn't get image parameters for dark frame acquisition");
                return null;
            }

            if (VirtualScannerEnabled)
            {
                var imageParameter = imageParameterOrNull.Value;
                // With the virtual scanner, the frame is built from the camera parameters alone,
                // with a count of 1, and no capture is made.
                return new FlatImage(imageParameter.Item1, imageParameter.Item2, imageParameter.Item3, imageParameter.Item4, imageParameter.Item5, imageParameter.Item6, 1);
            }
            if (camera.SupportsSoftwareTrigger)
            {
                var fimages = acquireTriggeredImages(new[] { camera }, new[] { 1 }, () => camera.FireSoftwareTrigger(), "AcquireDarkFrame()");
                if (fimages == null)
                    return null;
                return fimages[0];
            }
            // we want a default camera state after returning
            try
            {
                var camIndex = Array.IndexOf(m_Cameras, camera);
                camera.SetMode(Camera.Mode.Freerun);
                // Start(1) followed by Stop completes one capture before GetImages reads it.
                if (!camera.Start(1) || !camera.Stop())
                {
                    logcam.Error("Getting in AcquireDarkFrame() failed for camera {0}.", camIndex);
                    return null;
                }
                var data = camera.GetImages(1);
                if (data == null)
                {
                    logcam.Error("Call of getImages() in AcquireDarkFrame() failed for camera {0}.", camIndex);
                    return null;
                }
                return new FlatImage(imageParameterOrNull.Value, 1, data);
            }
            finally
            {
                camera.SetMode(Camera.Mode.Triggered);
            }
        }

        /// <summary>
        /// Acquire RGB images for captured 3d object (high resolution, for texture usage)
        /// </summary>
        /// <param name="cameras">Full resolution cameras</param>
        public FlatImage[] acquireRGBTextureImages(Camera[] cameras)
        {
            var captureSettings = Tools.SensorInfo.Current.GetRgbImageCaptureSettings();

            // prepare the camera settings for making this breathtaking colored selfie pics
            foreach (var camera in cameras)
            {
                if (!camera.SetGain((float)captureSettings.CameraGain))
                    log.Error($"Setting gain to {captureSettings.CameraGain} failed");
                if (!camera.SetShutter((float)captureSettings.CameraExposure))
                    log.Error($"Setting exposure time to {captureSettings.CameraExposure} failed");
            }
            // Waits for the trigger shutter time after changing gain and exposure, before the RGB
            // capture starts.
            Thread.Sleep((int)Tools.DeviceInfo.Current.getTriggerShutter());

            // Three frames per camera. Below they are read as consecutive red, green and blue
            // planes of pixelCount values each.
            var numImages = Enumerable.Repeat(3, cameras.Length).ToArray();

            FlatImage[] capturedImages = null;
            if (!VirtualScannerEnabled)
            {
                capturedImages = acquireTriggeredImages(cameras, numImages, () => ourCard.triggeredRGBLED(captureSettings.TimePerLed), "acquireRGBTextureImages()");
            }
            else
            {
                var imageList = new List<FlatImage>();
                foreach (var camera in cameras)
                {
                    var imageParameter = camera.ImageParameter;
                    if (!imageParameter.HasValue)
                    {
                        logcam.Error("Error getting image parameters of camera {0}", Array.IndexOf(m_Cameras, camera));
                        return null;
                    }
                    imageList.Add(VirtualScannerUtils.FindVirtualScannerPreExistingColorImages
                        (Array.IndexOf(m_Cameras, camera), imageParameter.Value));
                }
                capturedImages = imageList.ToArray();
            }
            if (capturedImages == null)
                return null;

            for (int i = 0; i < cameras.Length; ++i)
            {
                var camera = cameras[i];
                // A new dark frame is taken per camera after the colour capture. Any failure
                // returns null for the whole set.
                var darkFrame = AcquireDarkFrame(camera);
                if (darkFrame == null)
                    return null;
                var image = capturedImages[i];
                int pixelCount = (int)(image.m_realWidth * image.m_realHeight);

                // subtracting the dark frame from the captured images
                for (int j = 0; j < pixelCount; ++j)
                {
                    short darkFrameValue = darkFrame.m_imageDataPtr[j];
                    short redValue = image.m_imageDataPtr[j];
                    short greenValue = image.m_imageDataPtr[j + pixelCount];
                    short blueValue = image.m_imageDataPtr[j + pixelCount * 2];
                    redValue -= darkFrameValue;
                    greenValue -= darkFrameValue;
                    blueValue -= darkFrameValue;

                    // clip negative values and values > 255 to 0 and 255 toregain the least amount of 8bit data back out of the 12 bit values
                    redValue = (redValue >= 0) ? ((redValue > 255) ? (short)255 : redValue) : (short)0;
                    greenValue = (greenValue >= 0) ? ((greenValue > 255) ? (short)255 : greenValue) : (short)0;
                    blueValue = (blueValue >= 0) ? ((blueValue > 255) ? (short)255 : blueValue) : (short)0;


                    image.m_imageDataPtr[j] = (byte)redValue;
                    image.m_imageDataPtr[j + pixelCount] = (byte)greenValue;
                    image.m_imageDataPtr[j + pixelCount * 2] = (byte)blueValue;
                }
                darkFrame = null;
                capturedImages[i] = image;
                if (ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DUMP_RGB_IMAGES") || Tools.Settings.SaveDebugDataForCurrentSession) // in order to enable dumping go to %PROGRAMMDATA%/SelnoTia/custom.cfg and insert "<add key="ScannerMode" value="DUMP_RGB_IMAGES"/>"
                {
                    var camIndex = Array.IndexOf(m_Cameras, camera);
                    GlobalMembers.DumpColorImageSet(capturedImages[i], ActivityRegKey.sServiceDir, camIndex, acquireRGBTextureImages_counter, "");
                    // The counter advances per dumped camera, not per set, so each camera's dump
                    // has its own number.
                    acquireRGBTextureImages_counter++;
                }
            }
            return capturedImages;
        }
    }
}
