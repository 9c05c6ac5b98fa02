/*
 * Runs a scan's two worker threads and supports calibration. One thread measures and one processes
 * 3D data. The threads share the s_messungActive flag, the m_axesMovementIsFinished event,
 * m_queue3DData and a cancellation token source that is guarded by Process3DDataAbortSignalLock.
 * StartWorkerThreads must come before WaitForWorkerThreads, and RestartProcessingThread swaps only
 * the processing side and drops queued data. Strategy names are turned into lists of axes
 * positions, with each spin angle shifted by 90 degrees. For calibration, a PCM or mesh file is
 * binned into a grid, a cylinder and two spheres are located in it, and the cylinder height and
 * the distance between the spheres are derived from them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

using ActivityControlNative;

using DentInfoModul;

using FlexeraFacade;

using ScanDataProcessing;

using SO;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Properties;
using SO.CardControl;
using SO.Logging;
using AlneVik;
using ActivityCommon;
using SO.Resources;
using SO.ScannerInfo;
using BelvoVex;
using SO.StereoSensorFacade;
using SO.Utils;
using RaltaTor;

using Tools;

using static SO_CameraWrapper.Camera;
using static System.Math;
using static PCMInterface.MeasurementInterface;
using static SO_CameraWrapper.Camera;
using static System.Math;
using static System.Runtime.InteropServices.Marshal;

using Size = System.Drawing.Size;
using ActivityControl.UserInterfaceDevices;
using ActivityControl.UserInterfaceDevices.ComplexTouchscreen;
using SO.Licensing;
using System.Diagnostics;
using MotorControl;
using SO_ProjectorApiFacade;
using System.Collections.Concurrent;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    /// <summary>
    /// Stellt die Methoden zum Scannen eines Modells bereit.
    /// </summary>
    public sealed partial class Scanner : IDisposable
    {
        /// <summary>
        /// Start thread
        /// </summary>
        internal void StartWorkerThreads(string baseFileName, ScanInfo scanInfo, string toothGroupName = null)
        {
            s_scanningLogger.Trace("startWorkerThreads()");

            // A measuring thread left over from an earlier run is aborted and joined first, so two
            // measuring threads never work on the shared flag, event and queue at the same time.
            if (m_measuringThread != null && m_measuringThread.IsAlive)
            {
                m_measuringThread.Abort();
                m_measuringThread.Join();
                m_measuringThread = null;
            }

            // The processing thread from an earlier run is ended the same way before a new one is
            // created.
            if (m_data3dProcessingThread != null && m_data3dProcessingThread.IsAlive)
            {
                m_data3dProcessingThread.Abort();
                m_data3dProcessingThread.Join();
                m_data3dProcessingThread = null;
            }

            // These fields are set before either thread starts because the threads read them. The
            // fresh queue drops any 3D data left over from an earlier scan.
            s_messungActive = true;
            m_messenThreadFinished = false;
            m_queue3DData = new Queue();

            // The event is reset so the new measuring thread waits for the next axes movement
            // instead of seeing a signal left from the last run.
            m_axesMovementIsFinished.Reset();

            // The lambda captures the three arguments, so the thread receives them without any
            // shared fields.
            m_measuringThread = Threading.CreateNamedThread("measuring thread", () => MessenThread(baseFileName, scanInfo, toothGroupName));
            m_measuringThread.Start();

            // Only the reference is cleared here. StartProcessingThread creates a new cancellation
            // source and assigns the new thread.
            m_data3dProcessingThread = null;
            StartProcessingThread(scanInfo);
        }

        /// <summary>
        /// Wait for threads and terminate them
        /// </summary>
        internal void WaitForWorkerThreads()
        {
            s_scanningLogger.Trace("waitForWorkerThreads()");
            // The measuring thread is stopped and joined before the processing thread is joined.
            StopScanThread();
            StopProcessingThread();
        }

        /// <summary>
        /// Stops the measuring thread and waits until it has finished.
        /// </summary>
        private void StopScanThread()
        {
            // Clearing the flag tells the measuring loop to end. Setting the event releases a
            // thread that is blocked waiting for the axes, which would otherwise keep Join
            // waiting. The null-conditional Join makes this a no-op when no thread was started.
            s_messungActive = false;
            m_axesMovementIsFinished.Set(); //measurement was aborted while axes were moving
            m_measuringThread?.Join();
        }

        /// <summary>
        /// Requests cancellation of the current processing run through its token source. The lock
        /// keeps this from racing with the Dispose and replacement in StartProcessingThread and
        /// StopProcessingThread. When no source exists, the call does nothing.
        /// </summary>
        private void SetAbortProcess3DDataThreadSignal()
        {
            lock (Process3DDataAbortSignalLock)
            {
                m_process3DDataAbortSignal?.Cancel();
            }
        }

        /// <summary>
        /// Under the lock, the previous token source is disposed, a new one is created and
        /// HandleAbortInProcessingThread is cleared. The thread is then started with scanInfo
        /// passed as the argument to Process3DDataThread.
        /// </summary>
        private void StartProcessingThread(ScanInfo scanInfo)
        {
            lock (Process3DDataAbortSignalLock)
            {
                m_process3DDataAbortSignal?.Dispose();
                m_process3DDataAbortSignal = new CancellationTokenSource();
                HandleAbortInProcessingThread = false;
            }

            m_data3dProcessingThread = Threading.CreateNamedThread("process 3D data thread", Process3DDataThread);
            m_data3dProcessingThread.Start(scanInfo);
        }

        /// <summary>
        /// Does not cancel anything itself. Join returns only once the thread ends on its own,
        /// after SetAbortProcess3DDataThreadSignal, or after an Abort. The token source is then
        /// disposed and set to null, so a later abort signal becomes a no-op.
        /// </summary>
        private void StopProcessingThread()
        {
            if (m_data3dProcessingThread != null)
            {
                m_data3dProcessingThread.Join();
                m_data3dProcessingThread = null;
            }

            lock (Process3DDataAbortSignalLock)
            {
                m_process3DDataAbortSignal?.Dispose();
                m_process3DDataAbortSignal = null;
                HandleAbortInProcessingThread = false;
            }
        }

        /// <summary>
        /// Stops the current 3D data processing and start over.
        /// 
        /// The data processing thread contains a measurement queue, holding the data points 
        /// measured by the active sensor. On a change of scanner motion parameters to appropriate 
        /// values we have to restart the processing thread to ensure we handle all the different 
        /// point data in a consistent manner (dependent on the current setting of the scanner 
        /// motion parameters). Most prominent observation is poor point cloud quality due to 
        /// stitching failures. Problems with the restart and core dumps could not yet be identified 
        /// but are suspected as causal.
        /// </summary>
        internal void RestartProcessingThread(ScanInfo scanInfo)
        {
            // Abort comes before StopProcessingThread so that the Join inside it does not wait for
            // a normal finish. A processing thread must already have been started, because the
            // field is dereferenced without a null check.
            m_data3dProcessingThread.Abort();

            StopProcessingThread();

            // Aufgelaufene Messungen löschen
            Queue.Synchronized(m_queue3DData).Clear();

            // The new thread starts on the queue emptied just above, with a fresh cancellation
            // source.
            StartProcessingThread(scanInfo);
        }

        /// <summary>
        /// Builds a global measurement sequence according to selected strategy.
        /// </summary>
        private MeasurementInformationList GetMeasurementListForForGlobalStratey(ScanInfo scanInfo, DentalArch dentalArch)
        {
            s_scanningLogger.Debug("Determine scan strategy for teeth indices");

            // Toothless volume names are removed only when more than one name is present. A list
            // holding only a toothless name keeps it.
            ArrayList scanStrategyNames = GetGlobalStrategyNames(dentalArch);
            if (scanStrategyNames.Count > 1)
            {
                scanStrategyNames.Remove(VolumeType.UpperJawToothless.ToString());
                scanStrategyNames.Remove(VolumeType.LowerJawToothless.ToString());
            }

            // GetFinalStrategy reduces the names to one. SingleDieGlobalPlus mode then overrides
            // that result with a fixed name.
            string globalStrategyName = GetFinalStrategy(scanStrategyNames);
            if (scanInfo.PresentationMode == PresentationType.SingleDieGlobalPlus)
            {
                globalStrategyName = "multiDie+_Global";
            }
            else if (scanInfo.ScanLayer == ScanLayerType.Attachor && scanInfo.PresentationMode == PresentationType.Presentation4 && dentalArch.HasSegmentToBePresented() || scanInfo.PresentationMode == PresentationType.SingleDieGlobalPlus)
            {
                // Chosen for the Attachor layer in Presentation4 mode when the dental arch has a
                // segment to be presented.
                globalStrategyName = "multiDieGlobalComplex";
            }

            s_scanningLogger.Debug("Selected scan strategy for global scan: [{0}]", globalStrategyName);

            // The list is built with order optimisation requested. It holds one entry that
            // Add3DMessung4CurrPos creates for the current axes position, tagged with the chosen
            // strategy name.
            SetPicturePosition2D(0.0);
            MeasurementInformationList measurementList = new MeasurementInformationList(true);
            Add3DMessung4CurrPos(measurementList, new StrategyInformation(globalStrategyName));
            return measurementList;
        }

        /// <summary>
        /// Ruft die Strategie der Messungs-Werte ab.
        /// </summary>
        /// <returns>Die gewünschte Strategie.</returns>
        internal MeasurementInformationList GetMeasurementListForScanStrategy(string strategyName, bool bOptimizeOrder = false)
        {
            s_scanningLogger.Debug("getMeasurementListForScanStrategy() strategy: [{0}] optimize order: [{1}]", strategyName, bOptimizeOrder ? "yes" : "no");

            MeasurementInformationList measurementList =
                new MeasurementInformationList(bOptimizeOrder);

            StrategyInformation strategyInformation = new StrategyInformation(strategyName);
            // An unknown name yields a null strategy, and the method then returns an empty list
            // rather than failing.
            Strategy strategy = m_strategyList.GetStrategy(strategyName);

            if (strategy != null)
            {
                ArrayList wippeList = strategy.WippeList;
                // Every wedge entry adds one measurement per spin angle in Haupt. The axes
                // position is (0, 0, spin + 90, wedge). For example, wedge 30 with spins 0 and 180
                // gives (0,0,90,30) and (0,0,270,30), in that order.
                for (int iWedge = 0; iWedge < strategy.WippeList.Count; iWedge++)
                {
                    Position4Wippe wedge = (Position4Wippe)strategy.WippeList[iWedge];
                    int wedgeAngle = wedge.Wippe;

                    for (int iSpin = 0; iSpin < wedge.Count; iSpin++)
                    {
                        int angle = wedge.Haupt[iSpin];
                        measurementList.Add(new MeasurementInformation(new MotorControl.AxesInformation(new AxesPosition(0, 0, angle + 90, wedgeAngle)), strategyInformation));
                    }
                }
            }

            return measurementList;
        }

        /// <summary>
        /// Returns the measurement list for a scan strategy as part of the new scan strategy format (1.00 and above).
        /// </summary>
        /// <remarks>
        /// The old format is still supported to parse in legacy database versions for see <see cref="GetMeasurementListForScanStrategy"/>
        /// </remarks>
        /// <param name="strategyName">Name of the strategy.</param>
        /// <param name="bOptimizeOrder">Whether to optimize order.</param>
        /// <returns>Measurement list according to the strategy or an empty list if loading failed.</returns>
        internal static MeasurementInformationList GetMeasurementListForScanStrategyWithNewFormat(string strategyName, bool bOptimizeOrder)
        {
            s_scanningLogger.Debug("getMeasurementListForScanStrategy() strategy: [{0}] optimize order: [{1}]", strategyName, bOptimizeOrder ? "yes" : "no");

            MeasurementInformationList measurementList = new MeasurementInformationList(bOptimizeOrder);

            StrategyInformation strategyInformation = new StrategyInformation(strategyName);
            // A null result from the reader leaves the list empty, which is the documented result
            // when loading fails.
            List<MeasurementInstruction> measurementInstructionList = ScanStrategyReader.GetMeasurementInstructions(strategyName);

            if (measurementInstructionList != null)
            {
                foreach (MeasurementInstruction measurementInstruction in measurementInstructionList)
                {
                    int wedgeAngle = measurementInstruction.wedgeAngle;
                    int spinAngle = measurementInstruction.spinAngle;

                    // Uses the same spin + 90 offset as the legacy format, so both formats give
                    // identical axes positions for the same angles. For example, spin -90 with
                    // wedge 0 gives (0,0,0,0).
                    measurementList.Add(new MeasurementInformation(new MotorControl.AxesInformation(new AxesPosition(0, 0, spinAngle + 90, wedgeAngle)), strategyInformation));
                }
            }

            return measurementList;
        }

        /// <summary>
        /// Both outputs start at -1, and -1 remains the result for any value that could not be
        /// measured. If no cylinder and two spheres are located, an InvalidDataException is thrown.
        /// Otherwise the cylinder height comes from CalcHeight through pcd, and the sphere distance
        /// comes from ball fits near the located positions.
        /// </summary>
        private void CalcCalibrationDistances(string filename, CalibrationData pcd, int measurementNumber, ref double sphereDistance, ref double cylinderHeight, bool isPCM)
        {
            cylinderHeight = -1;
            sphereDistance = -1;
            float cylinderMidPointX = -1;
            float cylinderMidPointY = -1;
            float cylinderMidPointZ = -1;
            double ball1X = 0.0;
            double ball1Y = 0.0;
            double ball1Z = 0.0;
            double ball2X = 0.0;
            double ball2Y = 0.0;
            double ball2Z = 0.0;
            if (!FindPositionOfCylinderAndSpheres(filename, ref cylinderMidPointX, ref cylinderMidPointY, ref cylinderMidPointZ, ref ball1X, ref ball1Y, ref ball1Z, ref ball2X, ref ball2Y, ref ball2Z))
            {
                throw new InvalidDataException($"Calculation of {nameof(FindPositionOfCylinderAndSpheres)} failed for {filename}");
            }

            Points3D pcm3d = null;

            int success = 1;
            // CalcHeight is tried at most twice, and the points are reloaded from the file on each
            // attempt. A return of 1 means try again and 0 means success. Any other value ends the
            // loop and leaves both outputs at -1.
            for (int tryNr = 0; tryNr < 2 && 1 == success; tryNr++)
            {
                pcm3d = Files.IsMeshFilename(filename) ? LoadPoints3DFromSTL(filename) : LoadPoints3D(filename);
                success = pcm3d.CalcHeight(cylinderMidPointX, cylinderMidPointY, cylinderMidPointZ, pcd, tryNr, measurementNumber, isPCM);
            }

            if (0 == success)
            {
                // pcd was filled by the successful CalcHeight call, and its height10 value is
                // taken as the cylinder height.
                cylinderHeight = pcd.height10;

                s_scanningLogger.Debug("Searching for sphere 1 at: ( {0}, {1}, {2} )", ball1X, ball1Y, ball1Z);
                s_scanningLogger.Debug("Searching for sphere 2 at: ( {0}, {1}, {2} )", ball2X, ball2Y, ball2Z);

                Ball sphere1 = pcm3d.GetBall((float)ball1X, (float)ball1Y, (float)ball1Z, pcd);
                Ball sphere2 = pcm3d.GetBall((float)ball2X, (float)ball2Y, (float)ball2Z, pcd);

                // The distance is set only when both spheres were found and report done. Otherwise
                // sphereDistance stays -1 and no exception is raised.
                if (sphere1 != null && sphere1.done && sphere2 != null && sphere2.done)
                {
                    sphereDistance = sphere1.Distance(sphere2);

                    s_scanningLogger.Debug("Sphere 1 center: ( {0}, {1}, {2} )", sphere1.xm, sphere1.ym, sphere1.zm);
                    s_scanningLogger.Debug("Radius: {0}, +-{1}", sphere1.radius, sphere1.sigma);
                    s_scanningLogger.Debug("Sphere 2 center: ( {0}, {1}, {2} )", sphere2.xm, sphere2.ym, sphere2.zm);
                    s_scanningLogger.Debug("Radius: {0}, +-{1}", sphere2.radius, sphere2.sigma);

                    s_scanningLogger.Debug("Distance between sphere 1 and sphere 2: {0}", sphereDistance);

                }
            }
        }

        /// <summary>
        /// True when |value1 - value2| &lt;= tolerance, found by branching on the sign instead of
        /// calling Abs. For example, (5, 7, 2) gives -2 + 2 = 0 &gt;= 0, which is true, and (5, 8,
        /// 2) gives -1, which is false.
        /// </summary>
        private static bool IsValueSimilar(float value1, float value2, float tolerance)
        {
            if ((value1 - value2) < 0)
            {
                return value1 - value2 + tolerance >= 0;
            }
            return value1 - value2 - tolerance <= 0;
        }

        /// <summary>
        /// Double version of the same test, with identical boundary behaviour: a difference exactly
        /// equal to the tolerance counts as similar.
        /// </summary>
        private static bool IsValueSimilar(double value1, double value2, double tolerance)
        {
            if ((value1 - value2) < 0)
            {
                return value1 - value2 + tolerance >= 0;
            }
            return value1 - value2 - tolerance <= 0;
        }

        /// <summary>
        /// Bins the points into a grid of 100-unit cells in X and Y. The cylinder centre is the
        /// centroid of cells whose neighbourhood Z pattern scores best. Two spheres are then
        /// searched for about 30000 units from that centre, by random ball fits for PCM files and
        /// by height-step tests for meshes. The method returns false when no cylinder cell
        /// qualifies or when fewer than two spheres are found. Outputs are in the file's point
        /// coordinates.
        /// </summary>
        private unsafe bool FindPositionOfCylinderAndSpheres(string filename, ref float cylMidx, ref float cylMidy, ref float cylMidz, ref double px1, ref double py1, ref double pz1, ref double px2, ref double py2, ref double pz2)
        {
            bool success = true;
            bool isPCM = Files.IsPCMFilename(filename);

            s_scanningLogger.Debug("Cylinder search in {0}", filename);

            // The bounds start at opposite extremes so the first valid point sets all six.
            float minimumX = float.MaxValue;
            float maximumX = float.MinValue;
            float minimumY = float.MaxValue;
            float maximumY = float.MinValue;
            float minimumZ = float.MaxValue;
            float maximumZ = float.MinValue;

            GenericFloatMap pcm = new GenericFloatMap();
            SO_PointCloud pointCloud = null;

            if (isPCM)
            {
                PCMInterface.MeasurementInterface meas = new PCMInterface.MeasurementInterface();

                meas.Load(filename);
                // The map is sized as width x height with three channels. CopyXYZTo fills it with
                // X, Y and Z interleaved per pixel.
                pcm.update((uint)meas.GetWidth(), (uint)meas.GetHeight(), 3);

                meas.CopyXYZTo(pcm);

                for (int i = 0; i < pcm.Width * pcm.Height * 3; i = i + 3)
                {
                    // A pixel with -1 in any coordinate is skipped, so invalid pixels never widen
                    // the bounds.
                    if (pcm.Map[i] != -1 && pcm.Map[i + 1] != -1 && pcm.Map[i + 2] != -1)
                    {
                        float x = pcm.Map[i];
                        float y = pcm.Map[i + 1];
                        float z = pcm.Map[i + 2];

                        maximumX = Max(maximumX, x);
                        minimumX = Min(minimumX, x);
                        maximumY = Max(maximumY, y);
                        minimumY = Min(minimumY, y);
                        maximumZ = Max(maximumZ, z);
                        minimumZ = Min(minimumZ, z);
                    }
                }
                meas = null;
            }
            else if (Files.IsMeshFilename(filename))
            {
                // Any filename containing ".ply" uses the PLY reader, and other mesh names use the
                // STL reader. Triangle centres serve as the points.
                if (filename.Contains(".ply"))
                {
                    pointCloud = new PlyMeshFile(new FilePath(filename)).getTriangleCentersAsPointCloud();
                }
                else
                {
                    pointCloud = new StlMeshFile(new FilePath(filename)).getTriangleCentersAsPointCloud();
                }

                for (int i = 0; i < pointCloud.myNumberOfPoints * 3; i++)
                {
                    // Every coordinate is multiplied by 1000 before CalculateValues recomputes the
                    // bounds that the grid below is built from.
                    pointCloud.myPoints[i] = pointCloud.myPoints[i] * 1000f;
                }
                pointCloud.CalculateValues();
                minimumX = pointCloud.minX;
                maximumX = pointCloud.maxX;
                minimumY = pointCloud.minY;
                maximumY = pointCloud.maxY;
                minimumZ = pointCloud.minZ;
                maximumZ = pointCloud.maxZ;
            }


            // The width counts 100-unit cells, and the remainder modulo 4 is then added. For
            // example, 37 becomes 38, 38 becomes 40 and 41 becomes 42. Only the height gets +1, so
            // points whose column index reaches pcmWidth are dropped by the bounds check below.
            int pcmWidth = (int)(Abs(maximumX - minimumX) / 100.0f);
            pcmWidth = pcmWidth + (pcmWidth % 4);
            int pcmHeight = (int)(Abs(maximumY - minimumY) / 100.0f) + 1;

            s_scanningLogger.Debug("minX: {0} minY: {1} minZ: {2} )", minimumX, minimumY, minimumZ);
            s_scanningLogger.Debug("maxX: {0} maxY: {1} maxZ: {2} )", maximumX, maximumY, maximumZ);

            // Empty cells keep 0 in both arrays. When several points fall into one cell, the last
            // point written wins.
            float[] onlyZ = new float[pcmWidth * pcmHeight];
            float[] allXYZ = new float[3 * pcmWidth * pcmHeight];

            Span<float> map = null;
            int pcmSize = 0;

            if (isPCM)
            {
                map = pcm.Map.AsSpan();
                pcmSize = (int)(pcm.Width * pcm.Height);
            }
            else if (Files.IsMeshFilename(filename))
            {
                pcmSize = pointCloud.myNumberOfPoints;
                map = new Span<float>(pointCloud.myPoints, pcmSize * 3);
            }
            for (int i = 0; i < pcmSize * 3; i = i + 3)
            {
                if (map[i] != -1 && map[i + 1] != -1 && map[i + 2] != -1)
                {
                    int x = (int)(Abs(map[i] - minimumX) / 100.0f);
                    // Rows run from maximum Y downward. For example, with minX -5000 and maxY
                    // 3000, the point (-4750, 2820) lands in column 2 and row 1.
                    int y = (int)(Abs(maximumY - map[i + 1]) / 100.0f);
                    if (x >= 0 && y >= 0 && x < pcmWidth && y < pcmHeight)
                    {
                        int count = x + y * pcmWidth;
                        onlyZ[count] = map[i + 2];
                        allXYZ[count * 3] = map[i];
                        allXYZ[count * 3 + 1] = map[i + 1];
                        allXYZ[count * 3 + 2] = map[i + 2];
                    }
                }
            }

            Bitmap tmpMap = new Bitmap(pcmWidth, pcmHeight);

            // For each cell with positive Z, neighbours are sampled every 5 cells over offsets -70
            // to 65. Those within radius 48 add |dz|, and those in the ring from 52 to 70 add
            // ||dz| - 10000|. Offsets such as (30, 40), with a squared length of 2500, fall in the
            // gap and are ignored. A low mean therefore marks a flat disc whose surrounding ring
            // differs by about 10000 in Z.
            float[] pcmRes = new float[pcmWidth * pcmHeight];
            float globalPcmResMin = float.MaxValue;
            for (int y = 0; y < pcmHeight; y++)
            {
                for (int x = 0; x < pcmWidth; x++)
                {
                    Mean mean = new Mean();
                    int index = x + y * pcmWidth;
                    if (onlyZ[index] > 0)
                    {
                        float d = onlyZ[index];

                        for (int yOffset = -70; yOffset < 70; yOffset += 5)
                        {
                            for (int xOffset = -70; xOffset < 70; xOffset += 5)
                            {
                                if (x + xOffset >= 0 && x + xOffset < pcmWidth && y + yOffset >= 0 && y + yOffset < pcmHeight)
                                {
                                    index = (x + xOffset) + (y + yOffset) * pcmWidth;
                                    if (onlyZ[index] > 0)
                                    {
                                        int length = xOffset * xOffset + yOffset * yOffset;
                                        if (length < 48 * 48)
                                        {
                                            mean.Add(Abs(d - onlyZ[index]));
                                        }
                                        else if (length > 52 * 52 && length < 70 * 70)
                                        {
                                            mean.Add(Abs(Abs(d - onlyZ[index]) - 10000));
                                        }
                                    }
                                }
                            }
                        }
                        // At most 28 x 28 = 784 offsets are tested, and a score is kept only with
                        // more than 289 samples. Cells near the grid border and cells with Z <= 0
                        // stay at 0.
                        if (mean.Count() > 17 * 17)
                        {
                            float value = (float)mean.Value();
                            // The cell index is recomputed here because the neighbour loop has
                            // overwritten index.
                            pcmRes[x + y * pcmWidth] = value;
                            globalPcmResMin = Min(value, globalPcmResMin);
                        }
                    }
                }
            }

            Mean meanX = new Mean();
            Mean meanY = new Mean();

            for (int y = 0; y < pcmHeight; y++)
            {
                for (int x = 0; x < pcmWidth; x++)
                {
                    int index = x + y * pcmWidth;
                    // Keeps cells whose score is within roughly 11 percent of the best. With a
                    // minimum of 50, a score of 55 gives 0.909 and is kept, while 56 gives 0.893
                    // and is dropped. Their centroid becomes the cylinder cell.
                    if (pcmRes[index] > 0 && globalPcmResMin / pcmRes[index] > 0.9)
                    {
                        meanX.Add(x);
                        meanY.Add(y);
                    }
                }
            }

            // When no cell qualified, the method returns false and leaves every output unchanged.
            if (!meanX.IsValid())
            {
                return false;
            }
            int spX = (int)meanX.Value();
            int spY = (int)meanY.Value();

            int center = spX + (spY * pcmWidth);

            // Reverses the binning to a cell's lower edge: x = column * 100 + minX and y = maxY -
            // row * 100. For example, column 2 with minX -5000 gives -4800.
            cylMidx = (float)(spX * 100 + minimumX);
            cylMidy = (float)(maximumY + (-spY * 100));
            cylMidz = onlyZ[center];

            // An empty centre cell takes the mean of the non-zero Z values in its 3x3
            // neighbourhood, or 0 when all of them are empty.
            if (cylMidz == 0)
            {
                Mean local = new Mean();
                for (int yOffset = -1; yOffset < 2; yOffset++)
                {
                    if (spY + yOffset >= 0 && spY + yOffset < pcmHeight)
                    {
                        for (int xOffset = -1; xOffset < 2; xOffset++)
                        {
                            if (spX + xOffset >= 0 && spX + xOffset < pcmWidth)
                            {
                                float z = onlyZ[spX + xOffset + (spY + yOffset) * pcmWidth];
                                if (z != 0)
                                {
                                    local.Add(z);
                                }
                            }
                        }
                    }
                }
                cylMidz = (float)local.ValueOr(0);
            }

            s_scanningLogger.Debug("Position Cylinder: ( {0}; {1} ).", spX, spY);
            s_scanningLogger.Debug("Position Cylinder in PCM/STL: ( {0}; {1}; {2} )", cylMidx, cylMidy, cylMidz);

            s_scanningLogger.Debug("Ball search in {0}", filename);

            Point2D cylinderPosition = new Point2D(cylMidx, cylMidy); // ( cyl mid in original map )
            Point2D ball1 = null;
            Point2D ball2 = null;


            Mean meanBall1X = new Mean();
            Mean meanBall1Y = new Mean();
            Mean meanBall2X = new Mean();
            Mean meanBall2Y = new Mean();
            if (!Files.IsMeshFilename(filename))
            {
                // Draws up to 10000 random cells and stops after 1000 of them fall in the ring at
                // distance 27000 to 33000 from the cylinder. The Random instance is unseeded, so
                // the hits can differ between runs on the same file.
                int randomPixelCount = 0;
                Random rnd = new Random();

                for (int count = 0; count < 10000 && randomPixelCount < 1000; count++)
                {
                    // The margin of 15 keeps the 30x30 patch below inside the grid. A grid
                    // narrower or lower than 30 cells makes Next throw
                    // ArgumentOutOfRangeException.
                    int x = rnd.Next(15, pcmWidth - 15);
                    int y = rnd.Next(15, pcmHeight - 15);
                    int center2 = 3 * (y * pcmWidth + x);

                    Point2D ball1And2Position = new Point2D(allXYZ[center2], allXYZ[center2 + 1]);
                    if (IsValueSimilar(cylinderPosition.DistanceTo(ball1And2Position), 300 * 100, 30 * 100))
                    {
                        randomPixelCount++;
                        // An X of 0 marks a cell that no point reached. Such draws still count
                        // toward the 1000 ring hits.
                        if (0 != allXYZ[center2])
                        {
                            List<(double x, double y, double z)> val = new List<(double x, double y, double z)>();
                            for (int xOffset = -15; xOffset < 15; xOffset++)
                            {
                                for (int yOffset = -15; yOffset < 15; yOffset++)
                                {
                                    int linIndex = 3 * ((y - yOffset) * pcmWidth + x + xOffset);
                                    val.Add((allXYZ[linIndex], allXYZ[linIndex + 1], allXYZ[linIndex + 2]));
                                }
                            }

                            (double r, double sigma)? ballAtPos = AlternativeBallFitAlgorithm.Calculate(val);

                            // A fit is accepted as a sphere only when its radius is between 4000
                            // and 6000 and its sigma is below 20.
                            if (ballAtPos != null)
                            {
                                if (ballAtPos?.r < 6000 && ballAtPos?.r > 4000 && ballAtPos?.sigma < 20)
                                {
                                    // The first accepted position becomes the sphere 1 reference.
                                    // Hits within 20000 of it are averaged as sphere 1. The first
                                    // hit outside that range becomes the sphere 2 reference, and
                                    // later hits near neither sphere are dropped. The means
                                    // collect grid indices, not coordinates.
                                    if (ball1 == null)
                                    {
                                        ball1 = ball1And2Position;
                                    }
                                    if (IsValueSimilar(ball1And2Position.DistanceTo(ball1), 0, 200 * 100))
                                    {
                                        meanBall1X.Add(x);
                                        meanBall1Y.Add(y);
                                    }
                                    else
                                    {
                                        if (ball2 == null)
                                        {
                                            ball2 = ball1And2Position;
                                        }
                                        if (IsValueSimilar(ball1And2Position.DistanceTo(ball2), 0, 200 * 100))
                                        {
                                            meanBall2X.Add(x);
                                            meanBall2Y.Add(y);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Mesh files are scanned cell by cell. A candidate cell must have a Z within 3000
                // of cylMidz - 1000, lie in the same ring around the cylinder, and find in each of
                // four directions, 46 to 54 cells away, a cell about 4200 lower in Z (within 500).
                // For example, a candidate Z of 9000 needs neighbours between 4300 and 5300.
                for (int y = 0; y < pcmHeight; y++)
                {
                    for (int x = 0; x < pcmWidth; x++)
                    {
                        int center2 = x + y * pcmWidth;
                        if (IsValueSimilar(onlyZ[center2], (cylMidz - 10 * 100), 30 * 100))
                        {
                            Point2D ball1And2Position = new Point2D((float)(x * 100 + minimumX), (float)(-1 * y * 100 + maximumY));
                            if (IsValueSimilar(cylinderPosition.DistanceTo(ball1And2Position), 300 * 100, 30 * 100))
                            {
                                bool left = false;
                                bool right = false;
                                bool up = false;
                                bool down = false;
                                for (int tx = center2 - 46; tx >= center2 - 54 && tx > 0; tx--)
                                {
                                    if (IsValueSimilar(onlyZ[center2], onlyZ[tx] + 4200, 5 * 100))
                                    {
                                        left = true;
                                        break;
                                    }
                                }
                                for (int tx = center2 + 46; tx <= center2 + 54 && tx < pcmWidth * pcmHeight - 1; tx++)
                                {
                                    if (IsValueSimilar(onlyZ[center2], onlyZ[tx] + 4200, 5 * 100))
                                    {
                                        right = true;
                                        break;
                                    }
                                }
                                // Vertical neighbours are reached by stepping the linear index by
                                // whole rows, and the loop conditions stop it at the first and
                                // last rows.
                                for (int ty = center2 - 46 * pcmWidth; ty >= center2 - 54 * pcmWidth && ty > pcmWidth; ty -= pcmWidth)
                                {
                                    if (IsValueSimilar(onlyZ[center2], onlyZ[ty] + 4200, 5 * 100))
                                    {
                                        up = true;
                                        break;
                                    }
                                }
                                for (int ty = center2 + 46 * pcmWidth; ty <= center2 + 54 * pcmWidth && ty < pcmWidth * pcmHeight - pcmWidth; ty += pcmWidth)
                                {
                                    if (IsValueSimilar(onlyZ[center2], onlyZ[ty] + 4200, 5 * 100))
                                    {
                                        down = true;
                                        break;
                                    }
                                }
                                if (left && right && up && down)
                                {
                                    if (ball1 == null)
                                    {
                                        ball1 = ball1And2Position;
                                    }
                                    if (IsValueSimilar(ball1And2Position.DistanceTo(ball1), 0, 200 * 100))
                                    {
                                        meanBall1X.Add(x);
                                        meanBall1Y.Add(y);
                                    }
                                    else
                                    {
                                        if (ball2 == null)
                                        {
                                            ball2 = ball1And2Position;
                                        }
                                        if (IsValueSimilar(ball1And2Position.DistanceTo(ball2), 0, 200 * 100))
                                        {
                                            meanBall2X.Add(x);
                                            meanBall2Y.Add(y);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Both sphere means must have samples. Each centroid is converted back with the same
            // formula used for the cylinder. Z is read from the centroid cell without the
            // neighbour fallback that the cylinder uses.
            if (meanBall1X.IsValid() && meanBall2X.IsValid())
            {
                int ball1X = (int)meanBall1X.Value();
                int ball1Y = (int)meanBall1Y.Value();

                int ball2X = (int)meanBall2X.Value();
                int ball2Y = (int)meanBall2Y.Value();

                int ball1Pos = ball1X + ball1Y * pcmWidth;
                float ball1PosX = (float)(ball1X * 100 + minimumX);
                float ball1PosY = (float)(-1 * ball1Y * 100 + maximumY);
                float ball1PosZ = onlyZ[ball1Pos];


                int ball2Pos = ball2X + ball2Y * pcmWidth;
                float ball2PosX = (float)(ball2X * 100 + minimumX);
                float ball2PosY = (float)(-1 * ball2Y * 100 + maximumY);
                float ball2PosZ = onlyZ[ball2Pos];

                px1 = ball1PosX;
                py1 = ball1PosY;
                pz1 = ball1PosZ;

                px2 = ball2PosX;
                py2 = ball2PosY;
                pz2 = ball2PosZ;

                s_scanningLogger.Debug("Position of sphere 1: ( {0}; {1}; {2} )", ball1PosX, ball1PosY, ball1PosZ);
                s_scanningLogger.Debug("Position of sphere 2: ( {0}; {1}; {2} )", ball2PosX, ball2PosY, ball2PosZ);
            }
            else
            {
                // On failure, the sphere outputs keep the values the caller passed in, and the
                // method returns false.
                s_calibrationLogger.Error("At least one sphere could not be found!");
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Shows a blocking modal message box with a hand icon, with the title repeated in the
        /// body. ScanBox devices get an injury warning and the aborting text. Other devices get the
        /// card control title and the text about not opening the scanner.
        /// </summary>
        private static void ShowReachedIntoScannerOrDoorOpenedDuringMeasurementDialog()
        {
            string title = SO.Resources.ResourceManager.Instance.CARDCONTROLTITEL;
            string messageText = SO.Resources.ResourceManager.Instance.DONT_OPEN_SCANNER_DURING_MEASUREMENT;
            
            if (SO.ScannerInfo.DeviceInfo.Current.IsScanBox)
            {
                title = SO.Resources.ResourceManager.Instance.WARNING_INJURY_DANGER;
                messageText = SO.Resources.ResourceManager.Instance.DONT_REACH_INTO_SCANNER_DURING_MEASUREMENT_ABORTING;
            }


            System.Windows.Forms.MessageBox.Show(
                title + "\n\n" + messageText,
                title,
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Holds one reference of type T in a settable property.
        /// </summary>
        private class TrivialWrapper<T> where T: class
        {
            public T Value { get; set; }
        }

        /// <summary>
        /// Fixed at construction: four post-processing flags exposed through get-only properties.
        /// </summary>
        internal sealed class AnalyzeFringeImagePostProcessingSettings
        {
            public AnalyzeFringeImagePostProcessingSettings(bool applySensorFactors, bool applyCameraAlignment, bool applyZOffset, bool usePencilSharpening)
            {
                ApplySensorFactors = applySensorFactors;
                ApplyCameraAlignment = applyCameraAlignment;
                ApplyZOffset = applyZOffset;
                UsePencilSharpening = usePencilSharpening;
            }

            public bool ApplySensorFactors { get; }
            public bool ApplyCameraAlignment { get; }
            public bool ApplyZOffset { get; }
            public bool UsePencilSharpening { get; }
        }

        /// <summary>
        /// Pairs an XYZ float map with a per-pixel map of error codes. Both fields stay public and
        /// can be reassigned after construction.
        /// </summary>
        private class AnalyzeFringeImagesResult
        {
            public GenericFloatMap XyzData;
            public GenericUCharMap PmtErrorCodes;

            public AnalyzeFringeImagesResult(GenericFloatMap xyzData, GenericUCharMap pmtErrorCodes)
            {
                XyzData = xyzData;
                PmtErrorCodes = pmtErrorCodes;
            }
        }




        /// <summary>
        /// Loggers are shared by all instances and named by category. Thread and strategy traces go
        /// to "Scanning", and the missing-sphere error goes to "Calibration".
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        private static readonly Logger s_scanningLogger = Logger.GetLogger("Scanning");
        private static readonly Logger s_calibrationLogger = Logger.GetLogger("Calibration");
        private static readonly Logger s_cameraLogger = Logger.GetLogger("Camera");
    }
}
