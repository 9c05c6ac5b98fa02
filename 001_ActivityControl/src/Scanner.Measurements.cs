/*
 * Builds and runs the scanner's 3D measurements. It composes sensor correction matrices, loads
 * point data from XDT, PCM or STL files into Points3D, and drops height-map pixels whose surface
 * normal lies too close to a given axis. It also runs fringe-image calibration measurements, which
 * are saved as PCM files. Scan strategies are chosen per arch or per tooth group and expanded into
 * MeasurementInformationList entries by moving the motor through each wedge/spin pair.
 * ProcessMeasurements then drives the axes through such a list. After each move it sets
 * m_axesMovementIsFinished and blocks on m_imageGrabbingIsFinished, so the grabbing side must set
 * that event once per position.
 */
using ActivityCommon;
using DentInfoModul;
using ActivityControl.Exceptions;
using ScanModeling.Objects;
using MotorControl;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Tools;
using System.Diagnostics;
using Thread = System.Threading.Thread;
using SO.ScannerInfo;
using SO.Logging;
using SO.ApplicationSettings.Enumerations;
using SO_ScanPlanning;
using AlneVik;
using BelvoVex;
using RaltaTor;
using SO_CardControl;
using Logger = SO.Logging.Logger;
using Vec3 = MathNet.Spatial.Euclidean.Vector3D;
namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        // ---------------------------------------------------------------------------------------------------
        // INTERNAL METHODS
        // ---------------------------------------------------------------------------------------------------

        #region internal methods  

        private static void DetermineSensorCorrectionMatrices(double[] outTrafoRowMajor, bool scale, bool align, bool offset, Vec3 pmtCenter, double scaleX, double scaleY, double scaleZ, double translationZ, SimpleTrafo alignTrafoRowMajor = null)
        {
            // All three stages start as identity, so any stage whose flag is off leaves the final
            // product unchanged.
            SimpleTrafo scaleTrafo = SimpleTrafo.getIdentityTransformationMatrix();
            SimpleTrafo alignTrafo = SimpleTrafo.getIdentityTransformationMatrix();
            SimpleTrafo offsetTrafo = SimpleTrafo.getIdentityTransformationMatrix();

            if (scale)
            {
                // The matrix product translates the centre to the origin, scales, and translates
                // back. With the rightmost factor acting first, pmtCenter stays fixed: with centre
                // z=10 and scaleZ=2, z=10 stays 10 and z=11 becomes 12.
                SimpleTrafo translationToOrigin = SimpleTrafo.FromTranslation(-pmtCenter.X, -pmtCenter.Y, -pmtCenter.Z);
                SimpleTrafo translationToPmt = SimpleTrafo.FromTranslation(pmtCenter.X, pmtCenter.Y, pmtCenter.Z);
                SimpleTrafo scalingTrafo = SimpleTrafo.FromScaling(scaleX, scaleY, scaleZ);

                scaleTrafo = translationToPmt * scalingTrafo * translationToOrigin;
            }
            // The alignment is used only when the flag is set and a matrix was supplied; otherwise
            // it stays identity.
            if (align && alignTrafoRowMajor != null)
            {
                alignTrafo = alignTrafoRowMajor;
            }
            if (offset)
            {
                // The offset stage shifts along z only.
                offsetTrafo = SimpleTrafo.FromTranslation(0.0, 0.0, translationZ);
            }
            // The order matters because matrix products do not commute: scaling around the centre,
            // then alignment, then the z offset, with the rightmost factor acting first.
            SimpleTrafo finalTransform = offsetTrafo * alignTrafo * scaleTrafo;
            // The caller owns outTrafoRowMajor, which must hold at least 16 elements; the entries
            // are copied in SimpleTrafo's own index order.
            for (int i = 0; i < 16; ++i)
            {
                outTrafoRowMajor[i] = finalTransform[i];
            }
        }

        private static Tuple<List<BoundingVolume>, List<string>> CreateSecondDieCuttingBoundingVolumesAndFilenames(ToothPresentationGroup teethToBeScanned, DentalArch dentalArch, Dictionary<int, AxisAlignedBoundingCylinder> boundingCylinders)
        {
            // With this scanner-mode flag, the group is widened by the teeth two index steps
            // beyond its first and last tooth, when those teeth are presented. The group object
            // passed in is changed by this.
            if (Tools.SystemSettings.Instance.ScannerMode.Contains("CUT_PCM_TO_BOUNDING_BOX_OF_CURRENT_TOOTH_AND_DIRECT_NEIGHBORS"))
            {
                int firstToothIndex = teethToBeScanned.getTooth(0).Index;
                // Both bounds are read before any addTooth, so the added teeth do not move them.
                // Example: first 5 and last 13 add 3 and 15. First 2 adds nothing, because 0 fails
                // "> 0". Last 14 adds nothing, because 16 is not below 16.
                int lastToothIndex = teethToBeScanned.getTooth(teethToBeScanned.getNumberOfTeeth() - 1).Index;
                if (firstToothIndex - 2 > 0 && dentalArch.GetSingleTooth(firstToothIndex - 2).DoPresentation)
                {
                    teethToBeScanned.addTooth(firstToothIndex - 2, false);
                }
                if (lastToothIndex + 2 < 16 && dentalArch.GetSingleTooth(lastToothIndex + 2).DoPresentation)
                {
                    teethToBeScanned.addTooth(lastToothIndex + 2, false);
                }
            }
            List<BoundingVolume> boundingVolumes = new List<BoundingVolume>();
            List<string> pcmFilenames = new List<string>();
            // The count is re-read here, so any added neighbours are included. Teeth without a
            // cylinder are skipped in both lists, which keeps volumes and labels aligned index by
            // index.
            for (int i = 0; i < teethToBeScanned.getNumberOfTeeth(); ++i)
            {
                int toothIndex = teethToBeScanned.getTooth(i).Index;
                if (boundingCylinders.ContainsKey(toothIndex))
                {
                    boundingVolumes.Add(boundingCylinders[toothIndex]);
                    pcmFilenames.Add(DentInfoModul.ToothNames.GetToothLabel(dentalArch.JawType, toothIndex));
                }
            }
            return new Tuple<List<BoundingVolume>, List<string>>(boundingVolumes, pcmFilenames);
        }

        private static void LoadXDT(string filename, GenericFloatMap xyzData, GenericFloatMap conf)
        {
            // The file holds two 16-bit values that are passed to update as the map's first two
            // sizes, followed by one float per coordinate, interleaved x, y, z per pixel.
            BinaryReader file = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read));
            xyzData.update((uint)file.ReadInt16(), (uint)file.ReadInt16(), 3, 0.0f);
            //read the xyz values
            for (uint i = 0U; i < xyzData.Width * xyzData.Height * xyzData.Dimensions; i++)
            {
                xyzData.Map[i] = file.ReadSingle();

            }
            file.Close();
            xyzData.Dimensions = 3;

            // The confidence map has one channel per pixel. Only pixels whose three coordinates
            // are all -1 are written here (set to 0); every other entry keeps what update leaves
            // in it.
            conf.update(xyzData.Width, xyzData.Height, 1);
            //check for mask == invalid pixel
            for (int i = 0; i < xyzData.Width * xyzData.Height; ++i)
            {
                float x = xyzData.Map[3 * i + 0];
                float y = xyzData.Map[3 * i + 1];
                float z = xyzData.Map[3 * i + 2];
                if (x == -1 && y == -1 && z == -1)
                {
                    conf.Map[i] = 0;
                }
            }
        }

        private static Points3D LoadPoints3D(string filename)
        {
            GenericFloatMap xyzData = new GenericFloatMap(0, 0, 3);
            GenericFloatMap conf = new GenericFloatMap();

            // The loader is chosen by the filename test. Any other name is logged and gives null,
            // so callers must handle a null result.
            if (BelvoVex.Files.IsXDTFilename(filename))
                LoadXDT(filename, xyzData, conf);
            else if (BelvoVex.Files.IsPCMFilename(filename))
                LoadDDDScan(filename, xyzData, conf);
            else
            {
                s_scanningLogger.Error("LoadPoints3D: {0} failed!", filename);
                return null;
            }

            // The point count covers the whole grid, invalid pixels included; those keep their -1
            // coordinates, and XDT ones carry confidence 0.
            int numberOfPoints = (int)(xyzData.Width * xyzData.Height);

            Points3D points3D = new Points3D(numberOfPoints, true, true, true);

            for (int i = 0; i < numberOfPoints; ++i)
            {
                points3D.xyz[3 * i] = xyzData.Map[3 * i];
                points3D.xyz[3 * i + 1] = xyzData.Map[3 * i + 1];
                points3D.xyz[3 * i + 2] = xyzData.Map[3 * i + 2];
                points3D.conf[i] = conf.Map[i];
            }
            // Normals are derived from the copied grid, so the Points3D must be filled before this
            // call.
            points3D.CalcHeightMapNormals();
            return points3D;
        }

        private static unsafe Points3D LoadPoints3DFromSTL(string filename)
        {
            // Points, normals and confidence are copied straight from the native buffers of the
            // point cloud. Each copy length comes from the Points3D arrays sized by
            // myNumberOfPoints, so the native buffers must hold at least that many floats.
            var mesh = new AlneVik.StlMeshFile(new FilePath(filename));
            var data = mesh.getVerticesAsPointCloud();
            var points3D = new Points3D(data.myNumberOfPoints, true, true, true);

            // Coordinates are multiplied by 1000 in the native data before the copy, so the
            // Points3D receives the scaled values.
            data.Scale(1000.0f);
            new ReadOnlySpan<float>((void*)data.myPoints, points3D.xyz.Length).CopyTo(points3D.xyz.AsSpan());
            new ReadOnlySpan<float>((void*)data.myNormals, points3D.nrm.Length).CopyTo(points3D.nrm.AsSpan());
            new ReadOnlySpan<float>((void*)data.myConfidence, points3D.conf.Length).CopyTo(points3D.conf.AsSpan());

            return points3D;
        }
        /// <summary>
        /// Register 3D object to be edited or compared live to pagoda
        /// </summary>
        /// <param name="mesh"></param>
        /// <returns></returns>
        private static PagodaObject AddMeshToPagoda(AlneVik.MeshFile mesh)
        {
            // The raw arrays are flat, three floats per vertex and three indices per triangle: 300
            // vertex floats and 60 indices give 100 vertices and 20 triangles. Any return other
            // than PAG_OK becomes a PagodaException carrying the numeric code; on success the
            // handle is wrapped.
            var (vertexData, triangleIndexData, triangleFlagData) = mesh.getRawData();
            int numberOfVertices = vertexData.Length / 3;
            int indexCount = triangleIndexData.Length / 3;
            var retVal = PagodaLibWrapper.PAGDLL_SetTriMeshData(numberOfVertices, indexCount, vertexData, triangleIndexData, triangleFlagData, out int meshHandle);
            if (retVal == PagodaLibWrapper.PAGRetVal.PAG_OK)
            {
                return new PagodaObject(meshHandle);
            }
            else
            {
                throw new PagodaException(string.Format("Pagoda import failed: {0}", (int)retVal));
            }

        }

        #region ProcessingChain Events

        private void OnProcessingChainFinished(object sender, EventArgs e)
        {
            // The viewer progress is reset to 0 first, whatever the state. Every exception is
            // swallowed, including a failed cast when e is not a ProcessingProgressEvent, so the
            // handler never throws back into the chain.
            try
            {
                var finishEvent = (ProcessingProgressEvent)e;
                OnViewerProgress(0);

                if (finishEvent.ChainState == ProcessingState.Finished)
                {
                    s_scanningLogger.Debug("ProcessingChain: {0} returned (State::Finished) (Progress: {1})", finishEvent.ChainName, finishEvent.ChainProgress);
                }
                else if (finishEvent.ChainState == ProcessingState.Canceled)
                {
                    s_scanningLogger.Debug("ProcessingChain: {0} returned (State::Canceled) (Progress: {1})", finishEvent.ChainName, finishEvent.ChainProgress);
                }
                else if (finishEvent.ChainState == ProcessingState.Importing)
                {
                    s_scanningLogger.Debug("ProcessingChain: {0} returned (State::Importing) (Progress: {1})", finishEvent.ChainName, finishEvent.ChainProgress);
                }
                else if (finishEvent.ChainState == ProcessingState.Working)
                {
                    s_scanningLogger.Debug("ProcessingChain: {0} returned (State::Working) (Progress: {1})", finishEvent.ChainName, finishEvent.ChainProgress);
                }
                else if (finishEvent.ChainState == ProcessingState.Error)
                {
                    // Only the Error state is logged at error level, with the chain's exception
                    // message; states not listed here are logged as warnings.
                    s_scanningLogger.Error("ProcessingChain: {0} returned (State::Error) (Progress: {1}) - Error: [{2}]", finishEvent.ChainName, finishEvent.ChainProgress, finishEvent.ExceptionMessage);
                }
                else
                {
                    s_scanningLogger.Warn("ProcessingChain: {0} returned (State::Undefined) (Progress: {1})", finishEvent.ChainName, finishEvent.ChainProgress);
                }
            }
            catch (Exception)
            {
                // ignore
            }
        }

        private void OnProcessingChainProgress(object sender, EventArgs e)
        {
            // Unlike the finished handler, this cast is not guarded, so a different EventArgs type
            // throws out of the handler.
            ProcessingProgressEvent progressEvent = (ProcessingProgressEvent)e;

            // Calibration progress is forwarded unless the event is a view-cache import message.
            // Meshing chains and MultiDieHolder scans are also left out. The chain's 0 to 100 is
            // mapped onto 75 to 95: progress 50 reports 85.
            if (progressEvent.ChainImportMethod != ImportMethod.ViewCache || !progressEvent.Message.StartsWith("Importing", StringComparison.OrdinalIgnoreCase))
            {
                if (!progressEvent.ChainName.StartsWith("UpperMeshingChain", StringComparison.OrdinalIgnoreCase) &&
                !progressEvent.ChainName.StartsWith("LowerMeshingChain", StringComparison.OrdinalIgnoreCase) &&
                !(ScanObject is MultiDieHolder))
                {
                    ScannerCalibrationProgress?.Invoke(this, new IntEventArgs((int)(75 + 0.2 * progressEvent.ChainProgress)));
                }
            }

            // Logging is throttled through m_lastReportedProcessingChainProgress. It logs when
            // nothing was logged yet (0), when progress went backwards (a new run), or when it
            // moved more than 10 past the last logged value. With last 20, 30 is not logged and 31
            // is.
            if (m_lastReportedProcessingChainProgress == 0 ||
                m_lastReportedProcessingChainProgress > progressEvent.ChainProgress ||
                m_lastReportedProcessingChainProgress + 10 < progressEvent.ChainProgress)
            {
                s_scanningLogger.Debug("Chain: {0} - Message: {1} - Progress: {2} ", progressEvent.ChainName, progressEvent.Message, progressEvent.ChainProgress);
                m_lastReportedProcessingChainProgress = progressEvent.ChainProgress;
            }
        }

        #endregion

        /// <summary>
        /// The check runs in place on a width-by-height map with interleaved coordinates. It takes
        /// each pixel with its right and lower neighbours, and the last row and column are never
        /// tested. ftrafo needs at least 11 entries.
        /// </summary>
        private static void FilterNormals(GenericFloatMap xyz, float[] ftrafo)
        {
            float MAX_ANGLE = 0.85355f;

            var width = xyz.Width;
            var height = xyz.Height;
            var dimensions = xyz.Dimensions;
            var m = xyz.Map;

            for (var h = 0; h < height - 1; ++h)
                for (var w = 0; w < width - 1; ++w)
                {
                    // The three offsets are the pixel, its right neighbour and the one below; only
                    // the first coordinate of each is compared with -1 to decide validity.
                    var o0 = dimensions * (h * width + w);
                    var o1 = dimensions * (h * width + w + 1);
                    var o2 = dimensions * ((h + 1) * width + w);
                    if (m[o0] != -1 && m[o1] != -1 && m[o2] != -1)
                    {
                        // These are the components of the cross product (p0-p1) x (p0-p2), and l
                        // is its squared length.
                        var nx = (m[o0 + 1] - m[o1 + 1]) * (m[o0 + 2] - m[o2 + 2]) - (m[o0 + 2] - m[o1 + 2]) * (m[o0 + 1] - m[o2 + 1]);
                        var ny = (m[o0 + 2] - m[o1 + 2]) * (m[o0 + 0] - m[o2 + 0]) - (m[o0 + 0] - m[o1 + 0]) * (m[o0 + 2] - m[o2 + 2]);
                        var nz = (m[o0 + 0] - m[o1 + 0]) * (m[o0 + 1] - m[o2 + 1]) - (m[o0 + 1] - m[o1 + 1]) * (m[o0 + 0] - m[o2 + 0]);
                        var l = nx * nx + ny * ny + nz * nz;
                        // nz becomes the dot product of the unnormalised normal with entries 8 to
                        // 10 of ftrafo, the third row in row-major order.
                        nz = ftrafo[8] * nx + ftrafo[9] * ny + ftrafo[10] * nz;

                        // an is the squared cosine between the normal and that row, when the row
                        // has unit length. A degenerate triangle gives 0/0 = NaN, which fails the
                        // comparison, so such a pixel is kept.
                        var an = nz * nz / l;
                        if (an > MAX_ANGLE)
                        {
                            // Only the current pixel is invalidated. Its right and lower
                            // neighbours are tested later against their own unprocessed
                            // neighbours, so one removal does not cascade through the scan order.
                            m[o0] = -1;
                            m[o0 + 1] = -1;
                            m[o0 + 2] = -1;
                        }
                    }
                }
        }

        #region 3D measurements

        private Tuple<GenericFloatMap, GenericFloatMap> CalibrationMeasurement(string path, AnalyzeFringeImagePostProcessingSettings postProcessing, float[] trafo)
        {
            // The single-path form measures camera 0 only, and gives null when the batch gives
            // null.
            Tuple<GenericFloatMap, GenericFloatMap>[] measurements =
                CalibrationMeasurement(new int[] { 0 },
                                       postProcessing,
                                       new string[] { path },
                                       trafo);

            if (measurements == null)
            {
                return null;
            }

            return measurements[0];
        }

        private Tuple<GenericFloatMap, GenericFloatMap>[] CalibrationMeasurement(int[] cameraIndices, AnalyzeFringeImagePostProcessingSettings postProcessing, string[] paths, float[] trafo)
        {
            // The idle-state guard covers the whole acquisition and analysis, and is disposed on
            // the early returns too.
            using (new Tools.IdleStateGuard())
            {
                FlatImage[] images = AcquireFringeImages(GetCamerasByIndices(cameraIndices), CameraBinning.GetTypes()[(int)CameraBinningTypes.HighResolution]);
                // The light is switched off right after acquisition, before the null check, so it
                // is off even when no images came back.
                m_motorControllerCard.Licht(SO_Card.ESOC_LICHT.SOCL_OFF);
                if (images == null)
                {
                    return null;
                }

                Tuple<GenericFloatMap, GenericFloatMap>[] measurements =
                        new Tuple<GenericFloatMap, GenericFloatMap>[cameraIndices.Length];
                for (int i = 0; i < cameraIndices.Length; ++i)
                {
                    int cameraNdx = cameraIndices[i];

                    // Images are looked up by camera number, not by loop position, while results
                    // are stored by loop position in the order of cameraIndices.
                    FlatImage flatImage = images[cameraNdx];
                    AnalyzeFringeImagesResult analyzeFringeImagesResult = AnalyzeFringeImages(cameraNdx, flatImage, postProcessing);
                    // One failed analysis makes the whole batch return null, dropping results
                    // already computed for other cameras.
                    if (analyzeFringeImagesResult == null)
                    {
                        return null;
                    }
                    GenericFloatMap dst_xyzData = analyzeFringeImagesResult.XyzData;
                    GenericUCharMap dst_pmtErrorCodes = analyzeFringeImagesResult.PmtErrorCodes;
                    // Each error-code entry whose xyz triple is -1, -1, -1 is marked 255, so the
                    // saved classification flags every invalid pixel.
                    for (uint k = 0; k < dst_pmtErrorCodes.Dimensions * dst_pmtErrorCodes.Width * dst_pmtErrorCodes.Height; ++k)
                    {
                        if ((dst_xyzData.Map[3 * k + 0] == -1) &&
                            (dst_xyzData.Map[3 * k + 1] == -1) &&
                            (dst_xyzData.Map[3 * k + 2] == -1))
                        {
                            dst_pmtErrorCodes.Map[k] = 255;
                        }
                    }

                    GenericFloatMap dst_conf = CalculateConfidence(cameraNdx, flatImage, dst_xyzData);
                    if (dst_conf == null)
                    {
                        throw new InvalidDataException(string.Format("Confidence calculation failed for camera {0}", cameraNdx));
                    }

                    //In case the scanner is faked, load and overwrite data from PCM file
                    if (VirtualScannerEnabled)
                    {
                        string pcmFileName = VirtualScannerUtils.FindPreExistingPcmFile(new PcmFilePath(paths[i]));

                        PCMInterface.MeasurementInterface scan = new PCMInterface.MeasurementInterface();
                        scan.Load(pcmFileName);
                        scan.CopyXYZTo(dst_xyzData);
                        scan.CopyConfidenceTo(dst_conf);
                        scan.CopyPixelClassificationTo(dst_pmtErrorCodes);
                    }

                    // The PCM file is written before the scaling below, so it keeps the values as
                    // analysed, while the returned maps hold the values after
                    // ScaleValidDataFromMicroMeterToMilliMeter.
                    PCMInterface.MeasurementInterface.SavePcm(paths[i], dst_xyzData, trafo, dst_conf, dst_pmtErrorCodes, null, 1.0f);

                    ScaleValidDataFromMicroMeterToMilliMeter(dst_xyzData);

                    measurements[i] = new Tuple<GenericFloatMap, GenericFloatMap>(dst_xyzData, dst_conf);
                }

                return measurements;
            }
        }

        private MeasurementInformationList GetCalibrationMeasurementInfoList()
        {
            MeasurementInformationList milist = new MeasurementInformationList(false);
            // A missing or empty "Calibration3D" strategy gives an empty list, and the axes are
            // not moved.
            Tuple<float, float>[] wedgeSpinCombination = GetWedgeSpinPositionsForStrategy("Calibration3D");

            if (wedgeSpinCombination.Length > 0)
            {
                // The reference position is set and reached first, because the positions added
                // next are taken relative to the current spin.
                m_motorController.SetPositionDH();
                m_motorController.MoveToPosition(false);
                Add3DMessung4CurrPos(milist, wedgeSpinCombination, new StrategyInformation(null));
            }
            return milist;
        }

        private void Add3DMessung4CurrPos(MeasurementInformationList milist, Tuple<float, float>[] angles, StrategyInformation si)
        {
            s_scanningLogger.Debug("Add3DMessung4CurrPos()");

            // The position is read once, so every entry keeps its carrier and excenter and adds
            // its spin to this starting spin. Starting spin 30 with pair (10, 45) moves to wedge
            // 10, spin 75.
            AxesPosition pos = m_motorController.GetCurrentPosition();
            double additionalSpinAngle = pos.Spin;
            for (int i = 0; i < angles.Length; ++i)
            {
                double wedge = angles[i].Item1;
                double spin = angles[i].Item2;

                spin += additionalSpinAngle;

                // Building the list moves the axes for each pair. The motor ends at the last pair,
                // not at the start position. SetPositionCESW takes spin before wedge, whereas
                // AxesInformation takes wedge before spin.
                m_motorController.SetPositionCESW(pos.Carrier, pos.ExCenter, spin, wedge);

                m_motorController.MoveToPosition(false);
                milist.Add(new MeasurementInformation(new AxesInformation(pos.Carrier, pos.ExCenter, wedge, spin, m_motorController.LastMoveToAxesPosition), si));
            }
        }

        private void Add3DMessung4CurrPos(MeasurementInformationList milist, StrategyInformation si)
        {
            // The positions come from the strategy named by si.Name; an unknown name yields no
            // positions and nothing is added.
            Tuple<float, float>[] wedgeSpinCombination = GetWedgeSpinPositionsForStrategy(si.Name);
            Add3DMessung4CurrPos(milist, wedgeSpinCombination, si);
        }

        internal void ProcessMeasurements(MeasurementInformationList milist)
        {
            s_scanningLogger.Debug("processMeasurements()");
            // Progress is initialised and the axes position read even when milist is null and the
            // method returns right after.
            ProgressInit(m_progressType);
            var axesPos = m_motorControllerCard.GetAxesPosition();
            if (milist == null)
            {
                return;
            }
            var sw = Stopwatch.StartNew();
            s_scanningLogger.Debug("processMeasurements(): {0}", milist.ToString());
            // Any earlier abort flag is cleared before the list is processed.
            SetAbort(false);

            if (!SystemSettings.Instance.ScannerMode.ToUpperInvariant()
                .Contains("DONT_COMBINE_SIMILAR_MEASUREMENTS"))
            {
                // The loop body is empty: CombineSimilarMeasurements is called with 1, 2, 3 and so
                // on until it returns false.
                for (int i = 1; milist.CombineSimilarMeasurements(i); i++) ;
            }
            if (!SystemSettings.Instance.ScannerMode.ToUpperInvariant()
                .Contains("NO_OPTIMIZE_LIST_SCAN"))
            {
                // The order is optimised only when the list allows it, starting from the axes
                // position read at entry.
                if (milist.IsToOptimizeOrder)
                {
                    milist.Optimize(axesPos);
                }
            }

            Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_START, milist.Count + " measurements");

            // create a ScopeGuard, that will on exit set the motor controller to a normal speed,
            // if program execution anyhow leaves the following scope prematurely
            m_imageGrabbingIsFinished.Reset(); // reset event here at method start
            using (var rampSpeedGuard = new ScopeGuard((this.m_motorControllerCard.TrySendRampParameterStandard)))
            {
                // Only the first entry's strategy decides whether the faster ramp is sent for the
                // whole list.
                if (milist.Count > 0 && milist[0].StrategyInfo.isTripleTrayOrBalticDentureStrategy())
                {
                    this.m_motorControllerCard.TrySendRampParameterTripleTray();
                }
                else
                {
                    // no fast ramp speed was set, so there is nothing to restore on exit
                    rampSpeedGuard.Dismiss();
                }

                for (int i = 0; i < milist.Count; i++)
                {
                    // Check if pause scanning request is issued/not processed:
                    // setting _pauseScanningRequest to 0 also due to Interlocked.Exchange() return value
                    if (Interlocked.Exchange(ref m_pauseScanningRequest, 0) != 0)
                    {
                        // raise event to class owners before taking any further action
                        ScanPaused?.Invoke();

                        m_unpauseScanSignal.WaitOne();// wait for resume scanning request or cancel-abort event
                    }

                    // A DummyScanObject scan signals the 3D-processing thread to abort and throws
                    // "3DABBORT"; other scan objects defer to ThrowIfUserWantsToAbort.
                    if (Is3dScanningToBeAborted)// check if cancel-abort had happened
                    {
                        Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_ABORT);

                        if (ScanObject is DummyScanObject)//we only want to do the complete 3dScan if it is the normal workflow (real 3D-Scan) 
                        {
                            SetAbortProcess3DDataThreadSignal();
                            throw new soException(LogLevel.Warning, "3DABBORT");
                        }
                        ThrowIfUserWantsToAbort();
                    }
                    // The light is switched on and the strategy applied before each move, so the
                    // grabbing side sees both for this position.
                    m_motorControllerCard.Licht(SO_Card.ESOC_LICHT.SOCL_LED3D);
                    MeasurementInformation measInfo = milist[i];
                    SetStrategyInformation(measInfo.StrategyInfo, measInfo.TeethOfInterest);

                    // In case the flag SimulateAxisMovement is set, don't move to position.
                    // Rather, internally set axis positions to given values
                    if (measInfo.SimulateAxisMovement)
                    {
                        // Carrier and excenter are set to 0, and axis values 2 and 3 of the target
                        // are passed as spin and wedge.
                        m_motorController.SetPositionCESW(0, 0, measInfo.Target.Axis[2], measInfo.Target.Axis[3]);
                        m_motorController.MoveToPosition(false);
                    }
                    else
                    {
                        Move2Position(measInfo);
                    }

                    if (Is3dScanningToBeAborted)// check if cancel-abort had happened post moving the axes
                    {
                        Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_ABORT);

                        if (ScanObject is DummyScanObject)//we only want to do the complete 3dScan if it is the normal workflow (real 3D-Scan) 
                        {
                            // This abort path, after the move, also turns the light off, which the
                            // check before the move does not.
                            TurnLightOff();
                            SetAbortProcess3DDataThreadSignal();
                            throw new soException(LogLevel.Warning, "3DABBORT");
                        }
                        ThrowIfUserWantsToAbort();
                    }

                    // The position is stored before signalling, so the thread woken by
                    // m_axesMovementIsFinished reads the current axes position.
                    m_axesPosition = m_motorController.GetCurrentPosition();
                    // Send signal that axes movement is finished
                    s_scanningLogger.Debug("Function processMeasurements(): Axes movement finished. Sending signal that axes movement finished now");
                    m_axesMovementIsFinished.Set();
                    s_scanningLogger.Debug("Function processMeasurements(): Axes movement finished");
                    // Progress counts finished positions, rounded: the third of eight entries
                    // gives 37.5, which Math.Round makes 38.
                    OnProgress(new ProgressUpdate(m_progressType, (int)Math.Round((((i + 1) / (double)milist.Count) * 100)), false));
                    // wait for the image projection and grabbing to be finished
                    s_scanningLogger.Debug("Function processMeasurements(): Waiting for image projection + grabbing to be finished...");
                    // This blocks until the grabbing side sets m_imageGrabbingIsFinished. The
                    // event is reset once before the loop, so the other side must set it for each
                    // position or the loop stalls.
                    m_imageGrabbingIsFinished.WaitOne();
                    // Cameras cleared while grabbing are treated as an abort.
                    if (m_cameras == null)
                    {
                        throw new soException(LogLevel.Warning, "3DABBORT");
                    }

                }
                // The stop event is logged only on normal completion; the +0.5 rounds the
                // duration, so 12.6 s is logged as 13.
                Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_STOP, ((uint)(sw.Elapsed.TotalSeconds + 0.5)).ToString() + " seconds");
            }

        }

        private List<string> DetermineMeshCorrectionFactorScan(Tools.ScanInfo scanInfo, string filename, MeasurementInformationList milist)
        {
            if (milist == null)
            {
                // A null list gives an empty result, with no progress or status changes.
                return new List<string>();
            }

            Stopwatch sw = Stopwatch.StartNew();
            s_scanningLogger.Debug("do3DRescans4CurrPos: {0}", milist.ToString());
            SetAbort(false);

            //--- make the rescans ---
            var filenames = new List<string>();
            // korr is read once and used to shift every target spin.
            int korr = (int)m_motorController.GetPos0_WH();
            for (int i = 0; i < milist.Count; ++i)
            {
                OnIncrementalProgress((i + 1) * 100 / milist.Count);
                // Integer division drives the calibration progress from 25 towards 75, the value
                // OnProcessingChainProgress starts from. The first of three rescans gives 33
                // percent, reported as 25 + 16 = 41.
                int percentage = (i + 1) * 100 / milist.Count;
                ScannerCalibrationProgress?.Invoke(this, new IntEventArgs(25 + (int)(0.5 * percentage)));

                if (Is3dScanningToBeAborted)
                {
                    // An abort returns the files gathered so far, without resetting progress or
                    // the ready status.
                    return filenames;
                }

                MeasurementInformation mi = milist[i];
                s_scanningLogger.Debug($"List-Measurement: wedge:{mi.Target.wedge}, spin:{mi.Target.spin}");

                // The spin is corrected by (90 - korr): with korr 85, a target spin of 120 is
                // moved to as 115.
                float spin = (float)(mi.Target.spin - (90 - korr));
                s_scanningLogger.Debug("MoveToPosition");
                m_motorController.MoveToPositionCESW(mi.Target.p0, mi.Target.p1, spin, mi.Target.wedge);
                // The corrected positions for the same axes are passed to the rescan, which is
                // saved as a PCM file named after the loop index.
                AxesPosition axesPosition = m_motorController.CorrectedAxesPositions(mi.Target.p0, mi.Target.p1, spin, mi.Target.wedge);
                var resultfns = DoRescan(scanInfo, new int[] { 0 }, new AnalyzeFringeImagePostProcessingSettings(true, true, true,
                    SO.ApplicationSettings.Properties.Settings.Default.EnablePencilScanMode && scanInfo.TextureMode != TextureScanMode.Monochrome),
                    null,
                    new string[] { BelvoVex.Files.ExtendFilename(filename, Convert.ToString(i), ".pcm") }, axesPosition, -1, null,
                    false, true);
                // Failed rescans are skipped, so result positions do not always match loop
                // indices.
                if (resultfns != null)
                {
                    filenames.Add(resultfns[0]);
                }
                Thread.Sleep(10);
            }

            OnViewerProgress(0);
            ProgressInit(ProgressType.None);

            SetStatus("DSP_STATUS_READY", true);
            s_scanningLogger.Debug("do3DRescans4CurrPos running time: {0}", sw.Elapsed.TotalSeconds);
            return filenames;
        }

        private static ArrayList GetGlobalStrategyNames(DentInfoModul.DentalArch dentalArch)
        {
            ArrayList list = new ArrayList();
            // All 16 positions of the arch are scanned; non-empty teeth contribute their global
            // strategy name once, in first-seen order.
            for (int i = 0; i < 16; i++)
            {
                if (dentalArch.GetSingleTooth(i).Type != eMType.emt_EMPTY)
                {
                    string name = dentalArch.GetSingleTooth(i).GetGlobalScanStrategyName();
                    if (!list.Contains(name))
                    {
                        list.Add(name);
                    }
                }
            }
            return list;
        }

        private void SetPicturePosition2D(double toothAngle)
        {
            s_scanningLogger.Debug("setPicPos2D input angle: {0}", toothAngle);
            // The tooth angle is added to 90 for the spin, with carrier 0, wedge 0 and the
            // device's fixed excenter angle: 45 gives spin 135.
            double realSpin = 90 + toothAngle;
            m_motorController.SetPositionCESW(0, DeviceInfo.Current.getFixedExcenterAngle(), realSpin, 0);
            m_motorController.MoveToPosition(false);
        }

        private Tuple<float, float>[] GetWedgeSpinPositionsForStrategy(string name)
        {
            Strategy strategy = m_strategyList.GetStrategy(name);
            List<Tuple<float, float>> defaultScanPositions = new List<Tuple<float, float>>();
            // A missing strategy gives an empty array through the null test in the loop condition.
            // Each Haupt value of each Wippe entry becomes one pair, with Wippe as Item1, which
            // callers use as the wedge, and Haupt as Item2, the spin.
            for (int i = 0; strategy != null && i < strategy.WippeList.Count; i++)
            {
                for (int j = 0; j < ((Position4Wippe)strategy.WippeList[i]).Count; j++)
                {
                    float wippe = ((Position4Wippe)strategy.WippeList[i]).Wippe;
                    float haupt = ((Position4Wippe)strategy.WippeList[i]).Haupt[j];
                    defaultScanPositions.Add(new Tuple<float, float>(wippe, haupt));
                }
            }
            return defaultScanPositions.ToArray();
        }

        #region Measurement scan objects

        internal MeasurementInformationList CreateMeasurementInformationList(ScanInfo scanInfo, DentalArch dentalArch, bool overrideStrategyWithComplexStrategy)
        {
            //-- 3D measurement
            if (!overrideStrategyWithComplexStrategy)
            {
                //--- do the 3dmessung with the predefined scan strategy ---
                if (scanInfo.ScanStrategy == null)
                {
                    if (dentalArch.ScanType == DentalArchScanType.TrayScanModel || scanInfo.PresentationMode == PresentationType.TrayScanModel)
                    {
                        return GetMeasurementListForScanStrategy("CompleteJawFast");
                    }
                    else if (dentalArch.ScanType == DentalArchScanType.BalticDenture ||
                             scanInfo.PresentationMode == PresentationType.BalticDenture)
                    {
                        return GetMeasurementListForScanStrategy("CompleteJaw");
                    }
                    else if (dentalArch.ContainsReconstruction(ReconstructionType.PartialFramework))
                    {
                        return GetMeasurementListForScanStrategy("PartialFramework");
                    }
                    else if (dentalArch.ContainsReconstruction(ReconstructionType.MultiDieBridge))
                    {
                        return GetMeasurementListForScanStrategy("CompleteJaw");
                    }
                    else if (dentalArch.ContainsReconstruction(ReconstructionType.ProvisionalCrown) ||
                             dentalArch.ContainsReconstruction(ReconstructionType.ComplexGlobal))
                    {
                        return GetMeasurementListForScanStrategy("ProvisionalCrown");
                    }
                    else if (dentalArch.IsWithSubStructure())
                    {
                        return GetMeasurementListForScanStrategy("OffsetSubstructure");
                    }
                    else
                    {
                        return GetMeasurementListForForGlobalStratey(scanInfo, dentalArch);
                    }
                }
                else
                {
                    return GetMeasurementListForScanStrategy(scanInfo.ScanStrategy);
                }
            }
            else
            {
                //override Scanstrategy by using ComplexStrategy
                return GetMeasurementListForScanStrategy("GlobalEnhanced");
            }
        }

        private string GetFinalStrategy(ArrayList possibleStrategies)
        {
            // The strategy with the most measurements wins, and ties go to the higher priority.
            // Starting from "Global" with 0 means an empty list returns "Global". A zero-count
            // strategy replaces it only with a higher priority. A and B with 12 each pick
            // whichever has the higher priority.
            string finalStrategy = "Global";
            int currentMaximumOfMeasurements = 0;
            for (int j = 0; j < possibleStrategies.Count; j++)
            {
                string strategyAttribute = (string)possibleStrategies[j];
                int numberOfMeasurements = CountMeasurements(strategyAttribute);
                s_scanningLogger.Debug("Strategy [{0}] has [{1}] measurements and priority [{2}]", strategyAttribute, numberOfMeasurements, DentalScanObject.GetPriority(strategyAttribute));
                if (numberOfMeasurements > currentMaximumOfMeasurements)
                {
                    currentMaximumOfMeasurements = numberOfMeasurements;
                    finalStrategy = strategyAttribute;
                }
                else if (numberOfMeasurements == currentMaximumOfMeasurements)
                {
                    if (DentalScanObject.GetPriority(strategyAttribute) > DentalScanObject.GetPriority(finalStrategy))
                    {
                        finalStrategy = strategyAttribute;
                    }
                }
            }
            return finalStrategy;
        }

        internal MeasurementInformationList GetScanStrategyForPresentationGroup(PresentationType presentationMode, ToothPresentationGroup group, DentalArch dentalArch)
        {
            var milist = new MeasurementInformationList(true);

            s_scanningLogger.Debug("Iterating over [{0}] teeth", group.getNumberOfTeeth());
            for (int i = 0; i < group.getNumberOfTeeth(); ++i)
            {
                ToothToBeScanned ToothToBeScanned = group.getTooth(i);
                string scanstrategyname = dentalArch.GetSingleTooth(ToothToBeScanned.Index).GetPresentationScanStrategyName(presentationMode);
                s_scanningLogger.Info("Default scan strategy for tooth presentation: [{0}]", scanstrategyname);
                // Connected pier teeth are scanned as segments. The first tooth gets
                // "SegmentationLeft" and the last "SegmentationRight". In spans longer than two,
                // only every second tooth from the first gets "SegmentationMiddle". Span 3 to 7
                // scans 3 left, 5 middle and 7 right, skipping 4 and 6.
                if (dentalArch.GetSingleTooth(ToothToBeScanned.Index).Type == eMType.PIER)
                {
                    bool is_first = false, is_last = false;
                    int firstToothIndex = dentalArch.GetSingleTooth(ToothToBeScanned.Index).GetIndexOfFirstToothOfConnectedTeeth(false);
                    int lastToothIndex = dentalArch.GetSingleTooth(ToothToBeScanned.Index).GetIndexOfLastToothOfConnectedTeeth(false);
                    int numberOfMeasurments_Pontic = lastToothIndex - firstToothIndex + 1;
                    int stepSize = 2;
                    if (ToothToBeScanned.Index == firstToothIndex)
                        is_first = true;
                    if (ToothToBeScanned.Index == lastToothIndex)
                        is_last = true;
                    if (numberOfMeasurments_Pontic > 2 && (ToothToBeScanned.Index - firstToothIndex) % stepSize != 0 && !is_last && !is_first)
                        continue;
                    // A single-tooth span keeps its default presentation strategy; a two-tooth
                    // span gets only left and right.
                    if (is_last && is_first)
                        scanstrategyname = dentalArch.GetSingleTooth(ToothToBeScanned.Index).GetPresentationScanStrategyName(presentationMode);
                    else if (is_first)
                        scanstrategyname = "SegmentationLeft";
                    else if (is_last)
                        scanstrategyname = "SegmentationRight";
                    else if (numberOfMeasurments_Pontic > 2)
                        scanstrategyname = "SegmentationMiddle";
                }
                s_scanningLogger.Info("Final scan strategy for tooth presentation: [{0}]", scanstrategyname);
                s_scanningLogger.Debug("selecting scan strategy name: [{0}]", scanstrategyname);

                // 3D measurement
                int[] Angles = { 10, 10, 10, 20, 20, 45, 45, 90, 90, 135, 135, 160, 160, 170, 170, 170 };
                SetPicturePosition2D(Angles[ToothToBeScanned.Index]);
                // The list size before adding marks where this tooth's entries begin, so only they
                // are tagged with it. A group is created on first use with the jaw type of the
                // input group.
                int numberOfNewMeasurements = milist.Count;
                Add3DMessung4CurrPos(milist, new StrategyInformation(scanstrategyname));
                for (int j = numberOfNewMeasurements; j < milist.Count; ++j)
                {
                    if (milist[j].TeethOfInterest == null)
                    {
                        milist[j].TeethOfInterest = new ToothPresentationGroup(group.JawType, 0);
                    }
                    milist[j].TeethOfInterest.addTooth(ToothToBeScanned.Index);
                }
            }

            return milist;
        }

        #endregion
        #endregion
        #endregion

    }
}
