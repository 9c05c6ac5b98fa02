/*
 * Part of the scanner controller that drives 3D measurement runs and turns their results into
 * point and colour data. Measurement lists are built from strategy wedge/spin angle pairs and then
 * merged, reordered and executed by processMeasurements, which moves the axes and hands each
 * position to an image-grabber thread through shared events and the m_Angle fields. Calibration
 * paths acquire fringe images, mask invalid points, save PCM files and rescale the returned maps.
 * Loaders read XDT, PCM or mesh files into Points3D clouds. Texture builders pack grey or colour
 * pixels with a per-pixel confidence alpha, and processing-chain callbacks log progress and map it
 * into the calibration progress range.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using ActivityCommon;
using ActivityControlNative;
using AxesModul;
using DentInfoModul;
using MotorControl;
using PCMInterface;
using ScanModeling.Objects;
using SO_CardControl;
using DalroTec;
using AlneVik;
using SO_ScanPlanning;
using RaltaTor;
using Tools;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        /// <summary>
        /// Returns the bounding cylinders of the teeth to scan, paired by position with their tooth
        /// labels. In the neighbour-cutting scanner mode it first appends to teethToBeScanned,
        /// which the caller passed in and which is changed in place, the tooth two slots before the
        /// first and two after the last when that slot is in range and flagged for presentation.
        /// Teeth with no entry in boundingCylinders are skipped, so both lists stay the same length
        /// but may be shorter than the tooth group.
        /// </summary>
        private Tuple<List<BoundingVolume>, List<string>> CreateSecondDieCuttingBoundingVolumesAndFilenames(
            ToothPresentationGroup teethToBeScanned, DentalArch dentalArch,
            Dictionary<int, AxisAlignedBoundingCylinder> boundingCylinders)
        {
            //if in scanner Mode (CUT_PCM_TO_BOUNDING_BOX_OF_CURRENT_TOOTH_AND_DIRECT_NEIGHBOURS) and the currently first or last tooth has as well other neighbour teeth, these neighbours must be added to the teethToBeScanned list.
            if (ActivityRegKey.sScannerMode.Contains("CUT_PCM_TO_BOUNDING_BOX_OF_CURRENT_TOOTH_AND_DIRECT_NEIGHBORS"))
            {
                // Both end indices are read before any tooth is added, so a tooth appended at the
                // front cannot move the "last" index used below.
                int oldFirstToothIndex = teethToBeScanned.getTooth(0).Index;
                int oldLastToothIndex =
                    teethToBeScanned.getTooth(teethToBeScanned.getNumberOfTeeth() - 1).Index;
                // The lower neighbour is added only when its index is above zero; the upper one
                // only when it is below 16, the arch size also used in GetGlobalStrategyNames.
                if ((oldFirstToothIndex - 2 > 0) && (dentalArch.GetSingleTooth(oldFirstToothIndex - 2).DoPresentation))
                {
                    teethToBeScanned.addTooth(oldFirstToothIndex - 2);
                }

                if ((oldLastToothIndex + 2 < 16) && (dentalArch.GetSingleTooth(oldLastToothIndex + 2).DoPresentation))
                {
                    teethToBeScanned.addTooth(oldLastToothIndex + 2);
                }
            }

            List<BoundingVolume> boundingVolumes = new List<BoundingVolume>();
            List<string> filenames = new List<string>();

            for (int toothPos = 0; toothPos < teethToBeScanned.getNumberOfTeeth(); toothPos++)
            {
                int toothNumber = teethToBeScanned.getTooth(toothPos).Index;
                // The key is the tooth index, not the loop position; a tooth without a cylinder
                // gets neither a volume nor a filename.
                if (boundingCylinders.ContainsKey(toothNumber))
                {
                    boundingVolumes.Add(boundingCylinders[toothNumber]);
                    filenames.Add(ToothNames.GetToothLabel(dentalArch.JawType, toothNumber));
                }
            }
            return
                new Tuple<System.Collections.Generic.List<RaltaTor.BoundingVolume>,
                    System.Collections.Generic.List<string>>(boundingVolumes, filenames);
        }

        /// <summary>
        /// Reads a binary XDT grid: two 16-bit values for width and height, then width*height*3
        /// floats as interleaved x,y,z. Fills xyzData with them and sizes conf to the same grid,
        /// setting confidence to 0 wherever a point is the invalid marker (-1,-1,-1). A short file
        /// ends in an EndOfStreamException, which LoadPoints3D catches.
        /// </summary>
        private void LoadXDT(string filename, GenericFloatMap xyzData, GenericFloatMap conf)
        {
            BinaryReader xdtfile = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            // The 16-bit values are cast to unsigned, so a negative stored size turns into a very
            // large dimension.
            xyzData.update((UInt32)xdtfile.ReadInt16(), (UInt32)xdtfile.ReadInt16(), 3, (float)0.0);

            for (UInt32 i = 0; i < xyzData.m_width * xyzData.m_height * xyzData.m_dimensions; i++)
            {
                xyzData.m_mapPtr[i] = xdtfile.ReadSingle();
            }

            xdtfile.Close();
            xyzData.m_dimensions = 3;
            // Only the -1 points get an explicit value below; the other confidence values are
            // whatever update leaves in the map.
            conf.update(xyzData.m_width, xyzData.m_height, 1);

            {
                int numel = (int)(xyzData.m_width * xyzData.m_height);

                for (int i = 0; i < numel; i++)
                {
                    float xx = xyzData.m_mapPtr[3 * i + 0];
                    float yy = xyzData.m_mapPtr[3 * i + 1];
                    float zz = xyzData.m_mapPtr[3 * i + 2];
                    if (xx == -1 && yy == -1 && zz == -1)
                    {
                        conf.m_mapPtr[i] = 0;
                    }                    
                }
            }
        }

        /// <summary>
        /// Loads a point cloud by file type: null gives null, mesh files go through
        /// LoadPoints3DFromSTL, XDT and PCM grids are read into float maps and copied point by
        /// point with their confidence. Unknown types are logged and give null. Any exception
        /// during grid loading also gives null instead of propagating.
        /// </summary>
        private Points3D LoadPoints3D(string filename)
        {
            if(filename == null)
            {
                return null;
            }

            // The mesh branch is outside the try block, so exceptions from mesh loading reach the
            // caller.
            if (Files.IsMeshFilename(filename))
            {
                return LoadPoints3DFromSTL(filename);
            }

            Points3D retval = null;

            try
            {

                GenericFloatMap xyzData = new GenericFloatMap(0, 0, 3);
                GenericFloatMap conf = new GenericFloatMap();

                //load xyz data
                if (Files.IsXDTFilename(filename))
                {
                    LoadXDT(filename, xyzData, conf);
                }
                else if (Files.IsPCMFilename(filename))
                {
                    LoadDDDScan(filename, xyzData, conf);
                }
                else
                {
                    log.Error("LoadPoints3D: {0} failed!", filename);
                    return null;
                }

                // Every grid cell becomes a point, invalid ones included; they keep the -1
                // coordinates and usually a confidence of 0.
                int numel = (int)(xyzData.m_width * xyzData.m_height);
                retval = new Points3D(numel, true, true, true);
                for (int n =0; n < numel; n++)
                {
                    retval.X(n, xyzData.m_mapPtr[3 * n + 0]);
                    retval.Y(n, xyzData.m_mapPtr[3 * n + 1]);
                    retval.Z(n, xyzData.m_mapPtr[3 * n + 2]);
                    retval.setConfidence(n, conf.m_mapPtr[n]);
                }
                // Normals are derived from the grid neighbourhood only after all coordinates are
                // filled.
                retval.CalcHeightMapNormals();
                return retval;
            }
            catch(Exception)
            {
                // retval is only non-null here if the failure happened after construction, for
                // example during normal calculation.
                if (retval != null)
                {
                    retval.Dispose();
                }
                return null;
            }

        }

        /// <summary>
        /// Converts a mesh file's point cloud into Points3D by scaling it and then copying its
        /// native coordinate, normal and confidence buffers straight into the managed arrays. Each
        /// copy length comes from the target array, so the native buffers must hold at least that
        /// many floats.
        /// </summary>
        private unsafe Points3D LoadPoints3DFromSTL(string filename)
        {
            SO_PointCloud pcl = new StlMeshFile(new BelvoVex.FilePath(filename)).getRealPointCloud();
            Points3D retval = new Points3D(pcl.myNumberOfPoints, true, true, false);

            // Scaling happens on the native cloud before the copies, so the copied values are
            // already scaled.
            pcl.Scale(1000f); //convert to millimeters

            new ReadOnlySpan<float>((void*)pcl.myPoints, retval.xyz.Length).CopyTo(retval.xyz.AsSpan());
            new Span<float>((void*)pcl.myNormals, retval.nrm.Length).CopyTo(retval.nrm.AsSpan());
            new Span<float>((void*)pcl.myConfidence, retval.conf.Length).CopyTo(retval.conf.AsSpan());

            return retval;
        }

        /// <summary>
        /// Uploads a mesh to the Pagoda library and wraps the returned mesh id. Vertex and polygon
        /// counts are the flat array lengths divided by 3: three coordinates per vertex and three
        /// indices per triangle, e.g. 30 floats give 10 vertices. Any non-success return code is
        /// thrown as an exception carrying the numeric code.
        /// </summary>
        private PagodaObject AddMeshToPagoda(MeshFile mesh)
        {
            var (verts, polys, normals) = mesh.getRawData();
            int numVerts = verts.Length / 3;
            int numPolys = polys.Length / 3;
            PagodaLibWrapper.PAGRetVal ret = PagodaLibWrapper.PAGDLL_SetTriMeshData(numVerts, numPolys, verts, polys, normals, out int pmeshId);
            if (ret != PagodaLibWrapper.PAGRetVal.SUCCESS)
            {
                throw new Exception($"Pagoda import failed: {(int)ret}");
            }
            return new PagodaObject(pmeshId);
        }

        /// <summary>
        /// Completion callback for a processing chain: resets the viewer progress to 0 and logs the
        /// final state, with Error at error level and unknown states as warnings. An event argument
        /// of another type makes the cast throw, and that exception, like any other here, is
        /// swallowed.
        /// </summary>
        private void onProcessingChainFinished(object sender, EventArgs e)
        {
            try
            {
                //call event handler to tell the user interface the scanning can start
                ProcessingProgressEvent ppEvent = (ProcessingProgressEvent)e;
                OnViewerProgress(0);
                if (ppEvent.ChainState == ProcessingState.Finished)
                {
                    log.Debug("ProcessingChain: {0} returned (State::Finished) (Progress: {1})", ppEvent.ChainName,
                        ppEvent.ChainProgress);
                }
                else if (ppEvent.ChainState == ProcessingState.Canceled)
                {
                    log.Debug("ProcessingChain: {0} returned (State::Canceled) (Progress: {1})", ppEvent.ChainName,
                        ppEvent.ChainProgress);
                }
                else if (ppEvent.ChainState == ProcessingState.Importing)
                {
                    log.Debug("ProcessingChain: {0} returned (State::Importing) (Progress: {1})", ppEvent.ChainName,
                        ppEvent.ChainProgress);
                }
                else if (ppEvent.ChainState == ProcessingState.Working)
                {
                    log.Debug("ProcessingChain: {0} returned (State::Working) (Progress: {1})", ppEvent.ChainName,
                        ppEvent.ChainProgress);
                }
                else if (ppEvent.ChainState == ProcessingState.Error)
                {
                    log.Error("ProcessingChain: {0} returned (State::Error) (Progress: {1}) - Error: [{2}]",
                        ppEvent.ChainName, ppEvent.ChainProgress, ppEvent.ExceptionMessage);
                }
                else
                {
                    log.Warn("ProcessingChain: {0} returned (State::Undefined) (Progress: {1})", ppEvent.ChainName,
                        ppEvent.ChainProgress);
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Progress callback for processing chains. Unless the event is a file-import "IMPORTING"
        /// message, it forwards chain progress as calibration progress scaled into 75..95, skipping
        /// meshing chains and multi-die holders. Debug logging is throttled through a field that
        /// keeps the last logged percentage across calls.
        /// </summary>
        private void onProcessingChainProgress(object sender, EventArgs e)
        {
            ProcessingProgressEvent ppEvent = (ProcessingProgressEvent)e;
            if (ppEvent.ChainImportMethod != ImportMethod.FileImport ||
                !ppEvent.Message.ToUpperInvariant().StartsWith("IMPORTING"))
            {
                if (!ppEvent.ChainName.ToUpperInvariant().StartsWith("UPPERMESHINGCHAIN") &&
                    !ppEvent.ChainName.ToUpperInvariant().StartsWith("LOWERMESHINGCHAIN") &&
                    !(ourScanObject is MultiDieHolder))
                {
                    // Chain progress p maps to 75 + 0.2*p: 0 gives 75, 50 gives 85, 100 gives 95.
                    // This continues the 25..75 range reported by
                    // determineMeshCorrectionFactorScan.
                    ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs((int)(75.0 + 0.2 * ppEvent.ChainProgress)));
                }
            }
            // Logs when nothing was logged yet (0), when progress went backwards (a new chain), or
            // when it moved more than 10 points. With last 20, a value of 31 is logged and 30 is
            // not.
            if (onProcessingChainProgress___LastProgressPctReported__ == 0 ||
                onProcessingChainProgress___LastProgressPctReported__ > ppEvent.ChainProgress ||
                onProcessingChainProgress___LastProgressPctReported__ + 10 < ppEvent.ChainProgress)
            {
                log.Debug("Chain: {0} - Message: {1} - Progress: {2} ", ppEvent.ChainName, ppEvent.Message,
                    ppEvent.ChainProgress);
                onProcessingChainProgress___LastProgressPctReported__ = ppEvent.ChainProgress;
            }
        }

        /// <summary>
        /// Masks points whose surface normal lies too close to one axis of the given transform. For
        /// each grid cell with valid right and lower neighbours, it takes the cross product of the
        /// two edge vectors. It projects that normal onto the axis weighted by ftrafo[8..10] and
        /// compares the squared cosine with the threshold. Matching points are overwritten with -1
        /// in place. The last row and last column are never tested.
        /// </summary>
        private void FilterNormals(GenericFloatMap xyz, float[] ftrafo)
        {
            float threshold = 0.85355f;

            uint m_width = xyz.m_width;
            uint m_height = xyz.m_height;
            uint m_dimension = xyz.m_dimensions;
            float[] data = xyz.m_mapPtr;

            for (int j = 0; j < (int)(m_height - 1); j++)
            {
                for (int i = 0; i < (int)(m_width - 1); i++)
                {
                    long ind1 = m_dimension * (j * m_width + i);
                    long ind2 = m_dimension * (j * m_width + i + 1);
                    long ind3 = m_dimension * ((j + 1) * m_width + i);

                    // Only the x component is checked against the -1 invalid marker.
                    if ((data[ind1] != -1) && (data[ind2] != -1) && (data[ind3] != -1))
                    {

                        //calc nrm from adjacent points
                        float[] p0 = { data[ind1], data[ind1 + 1], data[ind1 + 2] };
                        float[] p1 = { data[ind2], data[ind2 + 1], data[ind2 + 2] };
                        float[] p2 = { data[ind3], data[ind3 + 1], data[ind3 + 2] };

                        float nx = (p0[1] - p1[1]) * (p0[2] - p2[2]) - (p0[2] - p1[2]) * (p0[1] - p2[1]);
                        float ny = (p0[2] - p1[2]) * (p0[0] - p2[0]) - (p0[0] - p1[0]) * (p0[2] - p2[2]);
                        float nz = (p0[0] - p1[0]) * (p0[1] - p2[1]) - (p0[1] - p1[1]) * (p0[0] - p2[0]);

                        // norm is the squared length, which is why the projection is squared
                        // before dividing. A degenerate triangle gives 0/0 = NaN, which fails the
                        // comparison and leaves the point unmasked.
                        float norm = (nx * nx + ny * ny + nz * nz);
                        nz = ftrafo[8] * nx + ftrafo[9] * ny + ftrafo[10] * nz;

                        // Only the first point of the cell is masked; its neighbours are tested as
                        // first points of their own cells.
                        if ((nz * nz / norm) > threshold)
                        {//mask out the point
                            data[ind1] = -1;
                            data[ind1 + 1] = -1;
                            data[ind1 + 2] = -1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Single-camera form: measures with camera 0 into one path and returns its (xyz,
        /// confidence) pair, or null if the measurement failed.
        /// </summary>
        private Tuple<GenericFloatMap, GenericFloatMap> CalibrationMeasurement(string path, AnalyzeFringeImagePostProcessingSettings postProcessing, float[] trafo)
        {
            var results = CalibrationMeasurement(new int[] { 0 }, postProcessing, new string[] { path }, trafo);
            return results == null ? null : results[0];
        }

        /// <summary>
        /// Runs one calibration measurement for several cameras while the idle state is held by a
        /// guard. It grabs fringe images once for all listed cameras and turns the light off. For
        /// each camera it analyses the images, marks invalid points as stop points, computes
        /// confidence and saves a PCM file to the matching path. It returns millimetre-scaled xyz
        /// maps with their confidence maps, with results[k] belonging to cameraIndices[k] and
        /// paths[k]. An analysis failure for any camera returns null and discards earlier results.
        /// A missing confidence map throws.
        /// </summary>
        private Tuple<GenericFloatMap, GenericFloatMap>[] CalibrationMeasurement(int[] cameraIndices, AnalyzeFringeImagePostProcessingSettings postProcessing, string[] paths, float[] trafo)
        {
            using (new IdleStateGuard())
            {
                SetBinning(1, 1);
                var fringeImages = acquireFringeImages(GetCamerasByIndices(cameraIndices));
                // The light is switched off before the null check, so it also goes off when
                // acquisition failed.
                ourCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.ESOC_LICHT_OFF);
                if (fringeImages == null)
                {
                    return null;
                }
                var results = new Tuple<GenericFloatMap, GenericFloatMap>[cameraIndices.Length];
                for (int out_ind = 0; out_ind < cameraIndices.Length; ++out_ind)
                {
                    int cameraInd = cameraIndices[out_ind];

                    // fringeImages is indexed by camera index, not by output position.
                    FlatImage sourceImage = fringeImages[cameraInd];
                    AnalyzeFringeImagesResult analyzeResult = analyzeFringeImages(cameraInd, sourceImage, postProcessing);
                    if (analyzeResult == null)
                    {
                        return null;
                    }

                    GenericFloatMap xyzData = analyzeResult.XyzData;
                    GenericUCharMap pmtErrorCodes = analyzeResult.PmtErrorCodes;

                    // Mask invalid points
                    for (uint i = 0; i < pmtErrorCodes.m_dimensions * pmtErrorCodes.m_width * pmtErrorCodes.m_height; i++)
                    {
                        if (xyzData.m_mapPtr[3 * i] == -1 &&
                            xyzData.m_mapPtr[3 * i + 1] == -1 &&
                            xyzData.m_mapPtr[3 * i + 2] == -1)
                        {
                            pmtErrorCodes.m_mapPtr[i] = (Byte)PMT_ResultCodes.StopPoint;
                        }
                    }

                    var confMap = CalculateConfidence(cameraInd, sourceImage, xyzData);
                    if (confMap == null)
                    {
                        throw new Exception($"Confidence calculation failed for camera {cameraInd}");
                    }

                    // With the virtual scanner, the measured coordinates, confidence and
                    // classification are replaced by a pre-existing PCM file found for this path,
                    // and that data is what gets saved and returned.
                    if (VirtualScannerEnabled)
                    {
                        string filename = VirtualScannerUtils.FindPreExistingPcmFile(new PcmFilePath(paths[out_ind]));
                        var pcmInterface = new MeasurementInterface();
                        pcmInterface.Load(filename);
                        pcmInterface.CopyXYZTo(xyzData);
                        pcmInterface.CopyConfidenceTo(confMap);
                        pcmInterface.CopyPixelClassificationTo(pmtErrorCodes);
                    }
                    // Saving happens before ScaleValidDataMicroMeterToMilliMeter, so the file
                    // keeps the unscaled values and only the returned map is converted.
                    MeasurementInterface.SavePcm(paths[out_ind], xyzData, trafo, confMap, pmtErrorCodes);

                    ScaleValidDataMicroMeterToMilliMeter(xyzData);
                    results[out_ind] = new Tuple<GenericFloatMap, GenericFloatMap>(xyzData, confMap);
                }
              
                return results;
            }
        }

        private MeasurementInformationList GetCalibrationMeasurementInfoList()
        {//we don't combine 3D measurements in a calibration
            MeasurementInformationList milist = new MeasurementInformationList(false);
            // Angles are (wedge, spin delta) pairs from the "Calibration3D" strategy; when it is
            // missing or empty, an empty list is returned and the motor is not moved.
            Tuple<float, float>[] angles = GetWedgeSpinPositionsForStrategy("Calibration3D");

            if (angles.Length != 0)
            {
                m_Motor.SetPositionDH();
                m_Motor.MoveToPosition(false);

                Add3DMessung4CurrPos(milist, angles, new StrategyInformation());
            }
            return milist;
        }

        /// <summary>
        /// Builds the list by physically moving through each angle pair and recording where the
        /// axes ended up. Carrier and excenter stay at their current values. The wedge is taken as
        /// given, and each spin delta is added to the spin read once at entry, so deltas do not
        /// accumulate. For example, with base spin 30 and deltas 0 and +90, the motor goes to spins
        /// 30 and 120.
        /// </summary>
        private void Add3DMessung4CurrPos(MeasurementInformationList milist, Tuple<float, float>[] angles, StrategyInformation si)
        {
            log.Debug("Add3DMessung4CurrPos()");
            m_Motor.GetCurrentPosition(out double c, out double e, out double s, out double w);
            double base_s = s;

            for (int i = 0; i < angles.Length; i++)
            {
                double new_w = angles[i].Item1;
                double delta_s = angles[i].Item2;

                //apply spin angle delta
                double new_s = base_s;
                new_s += delta_s;

                m_Motor.SetPositionCESW(c, e, new_s, new_w);
                m_Motor.MoveToPosition(false);
                // AxesInformation receives wedge before spin, which differs from the c, e, s, w
                // order of SetPositionCESW.
                milist.Add(new MeasurementInformation(new AxesInformation(c, e, new_w, new_s, m_Motor.LastMoveToAxesPosition), si));
            }
        }

        /// <summary>
        /// Same as above, with the angle pairs looked up by the strategy's name.
        /// </summary>
        private void Add3DMessung4CurrPos(MeasurementInformationList milist, StrategyInformation si)
        {
            Tuple<float, float>[] angles = GetWedgeSpinPositionsForStrategy(si.Name);
            Add3DMessung4CurrPos(milist, angles, si);
        }
        
        /// <summary>
        /// Executes a measurement list, using shared events to hand each axis position to the
        /// image-grabber thread. The list is first merged and reordered, and triple-tray ramp
        /// settings are applied when needed. Then, for each measurement, it handles pause and abort
        /// requests, moves, publishes the reached angles and signals ourAxesMovementIsFinished. It
        /// then blocks until the grabber sets ourImageGrabbingIsFinished. Aborts are raised as
        /// soException "3DABBORT" or through throwIfUserWantsToAbort.
        /// </summary>
        private void processMeasurements(MeasurementInformationList milist, Stopwatch timeSinceTimestamp)
        {
            log.Debug("processMeasurements()");

            ProgressInit(m_pType);
           
            // The axes position is read before the null check because Optimize later needs the
            // start position.
            AxesPosition axPos = ourCard.GetAxesPosition(); //used for optimize() list 

            if (milist == null)
            {
                return;
            }

            Stopwatch stopWatch = Stopwatch.StartNew();

            log.Debug("processMeasurements(): {0}", milist.ToString());
            SetAbort(false);

            // Try to merge measurements at the same angles (but different illumination conditions).
            // Dither pattern: Includes zero, plus a little bit positive and negative,
            // so the result section around 0 doesn't have a negative/positive bias.
            //{0, +5, -5, +10, -10, ...}
            if (!ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("DONT_COMBINE_SIMILAR_MEASUREMENTS"))
            {
                // Merging repeats with a growing dither offset (1, 2, 3, ...) until a pass
                // combines nothing; the loop body is empty because all work happens in the
                // condition.
                for (int ditherOffset = 1; milist.CombineSimilarMeasurements(ditherOffset); ++ditherOffset)
                {
                }
            }

            // Reorder the measurements to avoid long movements, specifically
            // excenter rotations.
            // List scans are unsorted so optimizing is done here
            if (!ActivityRegKey.sScannerMode.ToUpperInvariant().Contains("NO_OPTIMIZE_LIST_SCAN"))
            {
                if (milist.IsToOptimizeOrder)
                {
                    milist.Optimize(axPos);
                }
            }

            Monitoring.add(Monitoring.ProjectEvent.ePE_MeasurementListSize, milist.Count + " measurements");

            // Reset before the loop so the first WaitOne really waits for the grabber instead of
            // passing on a stale signal.
            ourImageGrabbingIsFinished.Reset();

            // Ensure the original ramp settings are sent back to the card so the
            // non-standard ramp settings don't accidentally slip away to a normal
            // scan. Opt-out by using the Dismiss() method of the ScopeGuard.
            var reinitializeStandardRampParameters =
                new ScopeGuard(ourCard.TrySendRampParameterStandard);

            try
            {
                // Only the first measurement's strategy decides the ramp settings for the whole
                // list.
                if (milist.Count > 0 && milist[0].StrategyInfo.isTripleTrayOrBalticDentureStrategy())
                {
                    // We can't add enough sections to stabilize the system in the
                    // triple tray scans because those would overlap, so instead
                    // use special ramp settings to achieve stability. (Very hacky)
                    ourCard.TrySendRampParameterTripleTray();
                }
                else
                {
                    // Dismissing keeps the finally block from resending standard ramp parameters
                    // when none were changed.
                    reinitializeStandardRampParameters.Dismiss();
                }

                for (int i = 0; i < milist.Count; i++)
                {
                    // Exchange clears the request atomically, so one request causes exactly one
                    // pause even if another thread sets it again during the wait.
                    if (Interlocked.Exchange(ref m_pauseScanningRequest, 0) != 0)
                    {
                        ehScanPaused?.Invoke();
                        m_unpauseScanSignal.WaitOne();
                    }
                    // prepare things for abort

                    if (ourIs3DScanningToBeAborted)
                    {
                        Monitoring.add(Monitoring.ProjectEvent.ePE_AbortScan);

                        if (ourScanObject is DummyScanObject)
                        {
                            SetAbortProcess3DDataThreadSignal();
                            throw new soException(InfoText.EInfoTextType.ITT_Error, "3DABBORT");
                        }
                        else
                        {
                            throwIfUserWantsToAbort();
                        }
                    }

                    // The light is switched on for each measurement before moving, because
                    // calibration paths switch it off after acquiring.
                    ourCard.Licht(SO_CardControl.SO_Card.ESOC_LICHT.ESOC_LICHT_3D_SHOOT);
                    MeasurementInformation mi = milist[i];
                    SetStrategyInformation(mi.StrategyInfo, mi.TeethOfInterest);

                    Move2Position(mi);

                    // Abort is checked again after the move, which can take a while; this
                    // dummy-object path also turns the light off before throwing.
                    if (ourIs3DScanningToBeAborted)
                    {
                        Monitoring.add(Monitoring.ProjectEvent.ePE_AbortScan);

                        if (ourScanObject is DummyScanObject)
                        {
                            TurnLightOff();
                            SetAbortProcess3DDataThreadSignal();
                            throw new soException(InfoText.EInfoTextType.ITT_Error, "3DABBORT");
                        }
                        else
                        {
                            throwIfUserWantsToAbort();
                        }
                    }

                    // Write the axes values reached if accessed by the image grabber
                    // thread.
                    m_Motor.GetCurrentPosition(out double cValue, out double eValue, out double sValue,
                        out double wValue);

                    // These fields are read by the image grabber thread, so they must be written
                    // before ourAxesMovementIsFinished is set.
                    m_Angle.carrier = cValue;
                    m_Angle.excenter = eValue;
                    m_Angle.spin = sValue;
                    m_Angle.wedge = wValue;

                    // when there were no measurements in previous angles motor won't wait fixed time at first wedge position, thus first image in the list is empty
                    if (i == 0 && timeSinceTimestamp != null && timeSinceTimestamp.Elapsed < TimeSpan.FromSeconds(1.1))
                    {
                        log.Debug(
                            "Function processMeasurements(): 1 second sleep to fix timestamps.");
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                    }

                    log.Debug(
                        "Function processMeasurements(): Axes movement finished. Sending signal that axes movement finished now");
                    ourAxesMovementIsFinished.Set();

                    log.Debug("Function processMeasurements(): Axes movement finished");

                    // Progress is the rounded share of completed measurements: with 3
                    // measurements, the first reports round(33.3) = 33.
                    OnProgress(new ProgressEventArgs(m_pType, (int)Math.Round((i + 1D) / milist.Count * 100.0)));

                    // wait till data processing finished for these views before object.patch could be called by viewer
                    log.Debug(
                        "Function processMeasurements(): Waiting for image projection + grabbing to be finished...");
                    ourImageGrabbingIsFinished.WaitOne();
                    // A null camera list after grabbing is treated as a user abort.
                    if (m_Cameras == null)
                    {
                        // user wants to abort
                        throw new soException(InfoText.EInfoTextType.ITT_Error, "3DABBORT");
                    }
                }

                // Adding 0.5 before the uint cast rounds to whole seconds, e.g. 12.6 s is reported
                // as 13.
                Monitoring.add(Monitoring.ProjectEvent.ePE_MeasurementTime,
                    (uint)(stopWatch.Elapsed.TotalSeconds + 0.5) + " seconds");
            }
            finally
            {
                if (reinitializeStandardRampParameters != null)
                    reinitializeStandardRampParameters.Dispose();
            }
        }

        /// <summary>
        /// Rescans every measurement of the list into numbered PCM files and returns their paths in
        /// list order. Each spin target is corrected for the holder's default angle, and the axis
        /// positions after correction are passed to the rescan. Progress is reported both
        /// incrementally and as calibration progress in 25..75. An abort returns the files made so
        /// far, and a null list returns null.
        /// </summary>
        private ArrayList determineMeshCorrectionFactorScan(ScanInfo scanInfo, string filename, MeasurementInformationList milist)
        {
            if (milist == null)
            {
                return null;
            }

            Stopwatch stopWatch = Stopwatch.StartNew();

            log.Debug("do3DRescans4CurrPos: {0}", milist.ToString());

            SetAbort(false);

            ArrayList filelist = new ArrayList();
            //when we acquire a scan with a dies, the meshed model will not be horizontal on the holder
            //the missing angle must be corrected for the acquisition for the way back
            int defaultWHHolderAngle = (int)m_Motor.GetPos0_WH();
            for (int i = 0; i < milist.Count; i++)
            {
                OnIncrementalProgress((i + 1) * 100 / milist.Count);

                int progress = ((i + 1) * 100 / milist.Count);

                // Integer progress p maps to 25 + 0.5*p: with 4 measurements, the second gives p =
                // 50 and reports 50.
                ehScannerCalibrationProgress?.Invoke(this, new IntEventArgs((int)(25.0 + 0.5 * progress)));

                if (ourIs3DScanningToBeAborted)
                {
                    // Returning early skips the progress reset and ready status at the end.
                    return filelist;
                }

                MeasurementInformation mi = milist[i];
                log.Debug(string.Format("List-Measurement: wedge:{0}, spin:{1}", mi.Target.wedge, mi.Target.spin));
                //apply spin angle delta as function of the current holder angle
                float newSpinAngle = (float)(mi.Target.spin - (90 - defaultWHHolderAngle));
                log.Debug("MoveToPosition");
                m_Motor.MoveToPositionCESW(mi.Target.p0, mi.Target.p1, newSpinAngle, mi.Target.wedge);
                {
                    double[] correctedPositions = m_Motor.CorrectedAxesPositions(mi.Target.p0, mi.Target.p1,
                        newSpinAngle, mi.Target.wedge);
                    AxesModul.sMotorAngle correctedAxesPositions = new sMotorAngle(correctedPositions[0],
                        correctedPositions[1], correctedPositions[2], correctedPositions[3]);
                    // The measurement index is appended to the base filename, so each rescan
                    // writes its own .pcm file.
                    string newFile = Files.ExtendFilename(filename, Convert.ToString(i), ".pcm");
                    //do rescan
                    DoRescan(scanInfo, new int[] { 0 },
                        new AnalyzeFringeImagePostProcessingSettings(true, true, true,
                            (Settings.PencilScanModeEnabled) && (scanInfo.TextureMode != TextureScanMode.None)),
                        // we want color for a better position calculation
                        null, new string[] { newFile }, correctedAxesPositions);
                    filelist.Add(newFile);
                    Thread.Sleep(10);
                }
            }

            OnViewerProgress(0);
            ProgressInit(eProgress.None);
            setStatus("DSP_STATUS_READY");

            log.Debug("do3DRescans4CurrPos running time: {0}", stopWatch.Elapsed.TotalSeconds);
            return filelist;
        }

        /// <summary>
        /// Collects the distinct global scan strategy names of all 16 tooth slots that hold a
        /// tooth, in order of first appearance. ArrayList.Contains compares strings by value, so
        /// each name appears once.
        /// </summary>
        private ArrayList GetGlobalStrategyNames(DentalArch dentalArch)
        {
            ArrayList globalStrategyNames = new ArrayList();
            for (int i = 0; i < 16; i++)
            {
                if (dentalArch.GetSingleTooth(i).Type != eMType.NoTooth)
                {
                    string globalStrategyName = dentalArch.GetSingleTooth(i).GetGlobalScanStrategyName();
                    if (!globalStrategyNames.Contains(globalStrategyName))
                    {
                        globalStrategyNames.Add(globalStrategyName);
                    }
                }
            }
            return globalStrategyNames;
        }

        /// <summary>
        /// Moves to a 2D picture position: carrier 0, wedge 0, the device's fixed excenter angle
        /// and spin 90 plus the tooth angle, e.g. a tooth angle of -30 gives spin 60. The move runs
        /// directly, without going through a measurement list.
        /// </summary>
        private void setPicPos2D(double toothAngle)
        {
            log.Debug("setPicPos2D input angle: {0}", toothAngle);
            double spin = 90.0 + toothAngle;
            m_Motor.SetPositionCESW((double)0, DeviceInfo.Current.getFixedExcenterAngle(), spin, 0);
            m_Motor.MoveToPosition(false);
        }

        /// <summary>
        /// Flattens a strategy into (wedge, spin) pairs. Each Position4Wippe entry gives one wedge
        /// value shared by all spins in its Haupt list, and pairs come out in entry order, then
        /// spin order. An unknown strategy name yields an empty array, because the loop condition
        /// checks for null.
        /// </summary>
        private Tuple<float, float>[] GetWedgeSpinPositionsForStrategy(string name)
        {
            Strategy stra = m_StrategyList.GetStrategy(name);
            List<Tuple<float, float>> angles = new List<Tuple<float, float>>();

            for (int i = 0; (stra != null) && (i < stra.WippeList.Count); i++)
            {
                for (int j = 0; j < ((Position4Wippe)stra.WippeList[i]).Count; j++)
                {
                    // w contains the wedge angle
                    float wedge = ((Position4Wippe)stra.WippeList[i]).Wippe;

                    // h contains the spin angle
                    float spin = ((Position4Wippe)stra.WippeList[i]).Haupt[j];

                    angles.Add(new Tuple<float, float>(wedge, spin));
                }
            }
            return angles.ToArray();
        }

        private GenericUIntMap createColorStream(TextureScanMode textureMode, GenericFloatMap xyzData, FlatImage frameBuffer, FlatImage textureBuffer)
        {
            log.Info("Creating color data");
            GenericUIntMap colorStream;

            // Falls back to grey texture from the fringe images whenever the device lacks colour
            // support, even if colour was requested.
            if (!DeviceInfo.Current.isColorTextureSupported() ||
                textureMode == TextureScanMode.Monochrome)
            {
                colorStream = MonochromeFromFringeImages(xyzData, frameBuffer);
            }
            else
            {
                colorStream = ColorDataFromColorImages(xyzData, textureBuffer);
            }
            log.Info("Color data created.");
            return colorStream;
        }

        /// <summary>
        /// Builds a grey texture by summing the fringe images per pixel, normalising, correcting
        /// luminance and packing each pixel as alpha-grey-grey-grey. Alpha comes from a texture
        /// confidence map computed on a worker thread in parallel and awaited with Result. Pixels
        /// with low confidence fade to white. The confidence map is indexed like the frame, so both
        /// must describe the same pixel grid.
        /// </summary>
        private static GenericUIntMap MonochromeFromFringeImages(GenericFloatMap xyzData, FlatImage frameBuffer)
        {
            int frameWidth = (int)frameBuffer.m_realWidth;
            int frameHeight = (int)frameBuffer.m_realHeight;

            Task<GenericUCharMap> textureConfidenceMapTask = Task.Run(() => GlobalMembers.CreateTextureConfidenceMap(xyzData, true));

            Pixel[] allFringeImagesSummed = new Pixel[frameWidth * frameHeight];
            for (int i = 0; i < frameBuffer.m_numberOfImages; i++)
            {
                for (int j = 0; j < frameWidth * frameHeight; j++)
                {
                    // Sum the gray input values for all 3 fringe images (255*3 = 765).
                    allFringeImagesSummed[j].m_R +=
                        (byte)frameBuffer.m_imageDataPtr[frameWidth * frameHeight * i + j];
                }
            }

            for (int i = 0; i < (frameWidth * frameHeight); i++)
            {
                // Dividing by 765 scales the sum of three 8-bit images to 0..1 before the grey
                // value is copied into G and B.
                allFringeImagesSummed[i].m_R /= 765.0f;
                allFringeImagesSummed[i].m_G = allFringeImagesSummed[i].m_R;
                allFringeImagesSummed[i].m_B = allFringeImagesSummed[i].m_R;
            }

            ScanTextureData.correctLuminanceValuesGrey(frameWidth, frameHeight, allFringeImagesSummed,
                (float)Settings.IsToTextureCutOffFrequency,
                (float)Settings.IsToTextureWeight);

            GenericUIntMap colorData = new GenericUIntMap((uint)frameWidth, (uint)frameHeight, 1, 1);
            GenericUCharMap confidenceMap = textureConfidenceMapTask.Result;
            for (uint i = 0; i < colorData.m_width * colorData.m_height; i++)
            {
                Byte c = (Byte)(allFringeImagesSummed[i].m_R * 255);

                // apply confidence values so the interpolation fades to white
                Byte alpha = confidenceMap.m_mapPtr[i];

                // we want values below 32 to start moving towards white. Values below
                // 16 will be actual white.
                if (alpha < 16.0)
                {
                    c = 255;
                }
                else if (alpha < 32.0)
                {
                    // Between 16 and 32 the grey blends linearly toward white: with alpha 24 the
                    // factor is 0.5, so a grey of 200 becomes 200*0.5 + 255*0.5 = 227.5, which the
                    // cast truncates to 227.
                    float factor = ((alpha - 16.0f) / 16.0f);
                    float invFactor = 1.0f - factor;
                    c = (byte)(c * factor + 255 * invFactor);
                }

                // Packs alpha into the top byte and the same grey into the three lower bytes.
                colorData.m_mapPtr[i] = (uint)(alpha << 24) | (uint)(c << 16) | (uint)(c << 8) | c;
            }

            return colorData;
        }

        /// <summary>
        /// Builds a colour texture from a planar RGB buffer with three planes of pixelCount bytes
        /// each, in R, G, B order. A worker thread computes a brightness-weighted confidence map
        /// while the calling thread converts the planes into packed colours through a gain matrix.
        /// The confidence then limits each pixel's top byte. colorData takes its size from xyzData
        /// but is filled for pixelCount texture pixels, so the two grids must match.
        /// </summary>
        private unsafe static GenericUIntMap ColorDataFromColorImages(GenericFloatMap xyzData,
            FlatImage textureBuffer)
        {
            int pixelCount = (int)(textureBuffer.m_realWidth * textureBuffer.m_realHeight);


            Task<GenericUCharMap> textureCoNfidenceMapTask = Task.Run(() =>
            {
                Span<byte> r = new Span<byte>(textureBuffer.m_imageDataPtr, 0, pixelCount);
                Span<byte> g = new Span<byte>(textureBuffer.m_imageDataPtr, pixelCount, pixelCount);
                Span<byte> b = new Span<byte>(textureBuffer.m_imageDataPtr, pixelCount * 2, pixelCount);

                float[] luma = new float[pixelCount];
                for (int i = 0; i < pixelCount; i++)
                {
                    float sum = r[i] + g[i] + b[i];
                    // The weight is the square of the channel mean: 30, 60 and 90 sum to 180, and
                    // 180*180/9 = 3600 = 60 squared.
                    luma[i] = (sum * sum / 9.0f);
                }
                return GlobalMembers.CreateTextureConfidenceMap(xyzData, false, luma);
            });

            Matrix4x4 rgbMatrix = System.Numerics.Matrix4x4.Identity;
            var balancedGainR = SensorInfo.Current.getRedBalancedGain();
            var balancedGainG = SensorInfo.Current.getGreenBalancedGain();
            var balancedGainB = SensorInfo.Current.getBlueBalancedGain();

            // The 3x3 balanced gain matrix is used only when all three arrays exist with only
            // positive entries; otherwise a diagonal matrix of the plain per-channel gains is
            // used. Each balanced array needs at least three entries.
            if (balancedGainR == null || balancedGainG == null || balancedGainB == null ||
                balancedGainR.Any(a => a <= 0) || balancedGainG.Any(a => a <= 0) || balancedGainB.Any(a => a <= 0))
            {
                rgbMatrix.M11 = SensorInfo.Current.getRedGain();
                rgbMatrix.M22 = SensorInfo.Current.getGreenGain();
                rgbMatrix.M33 = SensorInfo.Current.getBlueGain();
            }
            else
            {
                rgbMatrix = new System.Numerics.Matrix4x4(
                    balancedGainR[0], balancedGainR[1], balancedGainR[2], 0f,
                    balancedGainG[0], balancedGainG[1], balancedGainG[2], 0f,
                    balancedGainB[0], balancedGainB[1], balancedGainB[2], 0f,
                    0f, 0f, 0f, 0f);
            }

            var colorData = new GenericUIntMap(xyzData.m_width, xyzData.m_height, 1);

            Span<byte> r2 = new Span<byte>(textureBuffer.m_imageDataPtr, 0, pixelCount);
            Span<byte> g2 = new Span<byte>(textureBuffer.m_imageDataPtr, pixelCount, pixelCount);
            Span<byte> b2 = new Span<byte>(textureBuffer.m_imageDataPtr, pixelCount * 2, pixelCount);

            // The planes are pinned so Combine can read them through raw pointers; its result
            // replaces the map's pixel array.
            fixed (byte* pr = &(r2.GetPinnableReference()), pg = &(g2.GetPinnableReference()), pb = &(b2.GetPinnableReference()))
            {
                colorData.m_mapPtr = CombineRGBImages.Combine(pixelCount, pr, pg, pb, rgbMatrix);
            }

            GenericUCharMap textureConfidenceMap = textureCoNfidenceMapTask.Result;
            for (int i = 0; i < pixelCount; i++)
            {
                // The mask keeps the 24 colour bits and ANDs the top byte with the confidence
                // value, so a confidence of 0 always clears the alpha byte.
                colorData.m_mapPtr[i] &= 0x0ffffff | ((uint)textureConfidenceMap.m_mapPtr[i] << 24);
            }

            return colorData;
        }
    }
}
