/*
 * Acquires and merges the 2D prescan images, turns measured point data into saved point files with
 * deferred viewer import, and builds the axis and sensor coordinate transforms used while
 * scanning. Take2DScanImages moves the axes to two fixed positions, grabs one lit frame at each,
 * and pairs it with the axis rotation reported at that moment. Combine2DScanImages maps every
 * sensor pixel of each frame through its transform into one shared prescan buffer, choosing per
 * output pixel between a direct copy and a blend weighted by distance to the image edge.
 * ProcessRawMeasurementData optionally colors and crops the measured points, picks a save, copy,
 * cut or processing-chain path, and returns an action. The caller runs that action later to
 * produce the files and, through ImportIntoViewer, load them into the 3D viewer. The remaining
 * members report progress, check and cache license activations, start a merge thread for
 * two-camera sensors, and pass access determination to one of two licensing paths.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Management;
using System.Diagnostics;

using SO.SensorInfo;
using RaltaTor;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Runtime;
using SO.Logging;
using SO.ScannerInfo;

using ActivityCommon;

using Tools;
using MotorControl;
using DentInfoModul;

using SO_CameraWrapper;

using AlneVik;
using SO_ScanPlanning;

using SO.Licensing;
using Flexera4=FlexeraHelpers;

using ScanModeling;
using ScanModeling.Objects;
using ScanDataProcessing;

using SO.Utils;

using System.Numerics;

using System.Xml.Linq;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public sealed partial class Scanner : IDisposable
    {
        /// <summary>
        /// Returns one (image, transform) pair per fixed position, or null if the camera cannot be
        /// switched to free-run mode. The finally block always tries to put the camera back into
        /// triggered mode, also after an exception. If no image can be taken after four attempts,
        /// the process shows a message box and exits, so the caller does not get a partly filled
        /// array back.
        /// </summary>
        public Tuple<ActivityCommon.FlatImage, float[]>[] Take2DScanImages(int sensorWidth, int sensorHeight, float? zElevator)
        {
            // hardcoded 2D scan positions
            AxesPosition[] positions = new AxesPosition[] { new AxesPosition(0, 0, 315, 0), new AxesPosition(0, 0, 45, 0) };
            s_scanningLogger.Trace("TalreTor::take2DScanImages(), marker#1, just before image-acquisition");
            // This shutter time is applied to the camera in CameraPrepare2DScan before any shot is
            // taken.
            var automaticShutterTime = SO.SensorInfo.SensorProperties.Current.getShutterTime2DScan();
            var result = new Tuple<ActivityCommon.FlatImage, float[]>[2];
            try
            {
                // Free-run mode has to be set before preparation; on failure null is returned
                // before any axis moves.
                if(!m_cameras[0].SetMode(Camera.Mode.Freerun))
                    return null;
                CameraPrepare2DScan(sensorWidth, sensorHeight, automaticShutterTime);

                // For each position: move, capture with retries, record the transform, and
                // optionally save a debug PNG.
                for (int i=0; i<2; ++i)
                {
                    // before taking the shot, we try at max 10 times to move the axes into the proper position
                    for (int ntry = 0; ntry < 10; ntry++)
                        if (m_motorController.MoveToPositionCESW(positions[i].Carrier, positions[i].ExCenter, positions[i].Spin, positions[i].Wedge))
                            break;
                    // taking an image is tried at max 4 times
                    ActivityCommon.FlatImage flatImage = null;
                    // Each attempt switches the light on and off again before the null check, so a
                    // retry starts with the light off.
                    for (int iShots = 0; iShots < 4; iShots++)
                    {
                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#2, turn light on");
                        TurnLightOn();
                        // 120 ms settle time between switching the light on and grabbing frames.
                        Thread.Sleep(120);

                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#3, capture single shot");
                        //throw away first frame since it tends to be too dark
                        flatImage = MakeOneBufferShot(m_cameras[0]);
                        // Only the second frame is kept because it overwrites the first, so a null
                        // from the first grab alone does not count as a failure.
                        flatImage = MakeOneBufferShot(m_cameras[0]);


                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#4, turn light off");
                        // 50 ms pause after the capture before the light goes off.
                        Thread.Sleep(50);
                        TurnLightOff();

                        if (flatImage != null)
                        {
                            break;
                        }
                        else
                        {
                            s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#5, camera error (USB-BUS?)");
                            // Waits 125 ms before the next attempt; after the fourth failure
                            // flatImage stays null and the fatal branch below runs.
                            Thread.Sleep(125);
                        }
                    }

                    if (flatImage == null)
                    {
                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#6, Prescan failed.");
                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#6, Prescan failed.");
                        // The whole process terminates here with exit code -1 after the user
                        // dismisses the message.
                        MessageBox.Show("ERROR: persisting USB-Bus error. Please restart software.");
                        System.Environment.Exit(-1);
                    }
                    else
                    {
                        s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#7, Prescan successful.");
                    }
    
                    // The divisor is 3, not the number of positions, so the two shots report 100 ×
                    // 1/3 → 33 and 100 × 2/3 → 66 percent after truncation.
                    OnViewerProgress((int)(100.0 * ((i+1) / 3.0)));
                    // The transform uses the position the motor controller reports after the move,
                    // not the requested one, so it matches where the axes actually stopped.
                    float[] trafo = Axes.Rotation(m_motorController.GetCurrentPosition(), zElevator);
                    result[i] = Tuple.Create(flatImage, trafo);

                    s_scanningLogger.Trace("TalreTor::perform2DScan(), marker#8, addCamShot successful.");

                    if (RuntimeSettings.Instance.SaveDebugData)
                    {

                        // 256-entry palette of four bytes per entry: the first three bytes equal
                        // the index and the fourth is 255, so pixel value j is drawn as grey level
                        // j.
                        byte[] colorMap = new byte[ 256*4 ];
                        for ( int j=0; j<256; j++ )
                        {
                            colorMap[ j*4+0 ] = (byte)j;
                            colorMap[ j*4+1 ] = (byte)j;
                            colorMap[ j*4+2 ] = (byte)j;
                            colorMap[ j*4+3 ] = (byte)255;
                        }
                        // The counter grows once per saved image, so with the counter at 3 the two
                        // shots are saved as 2D_scan_03_0.png and 2D_scan_04_1.png.
                        BitmapUtils.SaveIndexedBitmapAsPNG( System.IO.Path.Combine(RuntimeSettings.Instance.ServiceDirectory,
                            String.Format("2D_scan_{0}_{1}.png", m_countOfTaken2DScanImages.ToString("00"), i)),
                            colorMap, flatImage.m_width, flatImage.m_height, flatImage.m_imageDataPtr, 0);
                        ++m_countOfTaken2DScanImages;
                    }
                }
            }
            finally
            {
                // Restores triggered mode on every exit path from the try block, including the
                // early null return.
                m_cameras[0].SetMode(Camera.Mode.Triggered);
            }
            return result;
        }

        /// <summary>
        /// Writes into img2DScanBuffer, a caller-allocated byte image of width2DCompletePrescan ×
        /// height2DCompletePrescan. It makes two passes over every sensor pixel of every shot. The
        /// first pass records in a bit field which shots reach each output pixel; the second writes
        /// the values. Shot images are indexed as y * sensorWidth + x, so each image must be
        /// sensorWidth wide and at least sensorHeight tall. The bit codes are cast to byte, which
        /// holds distinct bits for at most eight shots.
        /// </summary>
        public static void Combine2DScanImages(Tuple<ActivityCommon.FlatImage, float[]>[] imagesAndTrafos,
            Vector3D pmtCenter, Vector3D pmtMinimum, Vector3D pmtMaximum, int sensorWidth, int sensorHeight,
            int width2DCompletePrescan, int height2DCompletePrescan,
            Tools.PrescanInfo prescanInfo, byte[] img2DScanBuffer)
        {
            // problem: center of the pmt and width/height of the projector field does not exactly co-incide
            // so...we'll use the center of the pmt-coord system for the 2Dpre-scan as well...btw: z is not used
            float minX = pmtCenter.X - prescanInfo.getCoveredWidth() / 2; // center - coveredDistance/2
            // The accepted window is centred on pmtCenter and spans the covered width and height;
            // a covered width of 40 around X = 0 accepts X from -20 to 20.
            float maxX = pmtCenter.X + prescanInfo.getCoveredWidth() / 2; // center + coveredDistance/2

            float minY = pmtCenter.Y - prescanInfo.getCoveredHeight() / 2;
            float maxY = pmtCenter.Y + prescanInfo.getCoveredHeight() / 2;

			float rangeMinX = pmtMinimum.X;
            float rangeMinY = pmtMinimum.Y;
            // Every sensor pixel is placed on the plane at the centre Z before it is transformed;
            // only the transformed X and Y are used afterwards.
            float rangeZ    = pmtCenter.Z;
            // Size of one sensor pixel in the coordinate system. For example, a span of 30 over
            // 1500 pixels gives 0.02. Pixel 0 maps to the minimum, and the last pixel falls one
            // step short of the maximum.
            float widthPerPixel = (pmtMaximum.X - pmtMinimum.X) / sensorWidth;
            float heightPerPixel = (pmtMaximum.Y - pmtMinimum.Y) / sensorHeight;

            // create Bitcodefield
            BitCodeField bitCodeField = new BitCodeField(width2DCompletePrescan, height2DCompletePrescan);
            // compute the bitCodeField we need to determine how often each pixel is projected
            for (int iCamShot = 0; iCamShot < imagesAndTrafos.Length; ++iCamShot)
            {
                float[] imgToPmtTrafo = imagesAndTrafos[iCamShot].Item2;
                // Shot i owns bit i (1, 2, 4, …), so the & test in the second pass can tell
                // whether a given shot is among those that reach a pixel.
                byte bitCodeForCurrentTransformation = (byte)Math.Pow(2, iCamShot);

                for(int pmtcY=0; pmtcY<sensorHeight; ++pmtcY)
                {
                    for(int pmtcX=0; pmtcX<sensorWidth; ++pmtcX)
                    {
                        // compute pos in pmt coord-system
                        float x = rangeMinX + widthPerPixel * pmtcX;
                        float y = rangeMinY + heightPerPixel * pmtcY;
                        float z = rangeZ;

                        // transform point
                        AxesModul.AxesFuncs.TransformPoint(imgToPmtTrafo, ref x, ref y, ref z);

                        // only increase visualized pixel if ...
                        if (x < minX || x > maxX || y < minY || y > maxY)
                            continue;


                        // Points that get2DPixelCoordinatesFrom3DCoordinates cannot map into the
                        // prescan grid are dropped. The row is then flipped, so grid row 0 becomes
                        // the last row of the buffer; the second pass flips in the same way so
                        // both passes address the same cells.
                        int ix = 0, iy = 0;
                        // calculate index for z-Buffer for every transformed input value and test to pass depth-test
                        if(prescanInfo.get2DPixelCoordinatesFrom3DCoordinates(x, y, out ix, out iy))
                        {
                            // evil mirroring!
                            iy = height2DCompletePrescan-1-iy;
                            // index is in range.
                            bitCodeField.addBitCode(ix, iy, bitCodeForCurrentTransformation);
                        }
                    }
                }
            }

            // Per-output-pixel accumulators for the blend: the sum of value × weight and the sum
            // of weights.
            int[] weightedCombinedValues = new int[width2DCompletePrescan * height2DCompletePrescan + 1];
            int[] weightedDistances = new int[width2DCompletePrescan * height2DCompletePrescan + 1];
            for (int iWeight = 0; iWeight < width2DCompletePrescan * height2DCompletePrescan + 1; ++iWeight)
            {
                weightedCombinedValues[iWeight] = 0;
                weightedDistances[iWeight] = 0;
            }

            // paint AND-Combination of available Images
            // compare the Bitcodefield
            for (int iCamShot = 0; iCamShot < imagesAndTrafos.Length; ++iCamShot)
            {
                // Second pass: same mapping as the first, now reading pixel values and the bit
                // field built above.
                ActivityCommon.FlatImage flatImage = imagesAndTrafos[iCamShot].Item1;
                float[] imgToPmtTrafo = imagesAndTrafos[iCamShot].Item2;

                byte bitCodeForCurrentTransformation = (byte)Math.Pow(2, iCamShot);
                // Holds the last output index this shot wrote. Consecutive sensor pixels that land
                // on the same output pixel are skipped, so only the first of such a run
                // contributes. It is reset once per shot, not once per row.
                int angleIndex = -1;

                // Marks the output pixels this shot has already added to the blend, so each shot
                // adds at most one weighted sample per pixel even when non-adjacent sensor pixels
                // map there; it is recreated for each shot.
                byte[] visited = new byte[width2DCompletePrescan * height2DCompletePrescan + 1];

                for(int y=0; y<sensorHeight; ++y)
                {

                    for(int x=0; x<sensorWidth; ++x)
                    {
                        // compute pos in pmt coord-system
                        float xInPmt = rangeMinX + widthPerPixel * x;
                        float yInPmt = rangeMinY + heightPerPixel * y;
                        float zInPmt = rangeZ;

                        // transform point
                        AxesModul.AxesFuncs.TransformPoint(imgToPmtTrafo, ref xInPmt, ref yInPmt, ref zInPmt);

                        int egoCentricX = 0;
                        int egoCentricY = 0;

                        // only increase visualized pixel if ...
                        if (xInPmt < minX || xInPmt > maxX || yInPmt < minY || yInPmt > maxY)
                            continue;

                        
                        // calculate index for z-Buffer for every transformed input value and test to pass depth-test
                        if (!prescanInfo.get2DPixelCoordinatesFrom3DCoordinates(xInPmt, yInPmt, out egoCentricX, out egoCentricY))
                            continue;
                        // evil mirroring!
                        egoCentricY = height2DCompletePrescan - 1 - egoCentricY;
                        // index is in range.
                        int bitCodeIndex = egoCentricY * width2DCompletePrescan + egoCentricX;
                        // skip if the index equals the previous one
                        if (angleIndex == bitCodeIndex)
                            continue;

                        angleIndex = bitCodeIndex;

                        // The stored code says which shots reach this output pixel.
                        byte bitcode = (byte)bitCodeField.getBitCode(egoCentricX, egoCentricY);
                        byte value = flatImage.m_imageDataPtr[y * sensorWidth + x];

                        // direct match
                        if (bitCodeForCurrentTransformation == bitcode)
                        {
                            // Only this shot reaches the pixel, so the value is copied unchanged;
                            // if later non-consecutive sensor pixels of the same shot map here,
                            // the last one wins.
                            img2DScanBuffer[angleIndex] = value;
                        }
                        // weighted match
                        else
                        {
                            // The pixel is shared with other shots. This shot adds one sample,
                            // weighted by the sensor pixel's distance to the nearest image edge,
                            // so data from the image centre counts more than data near a border.
                            if ((bitCodeForCurrentTransformation & bitcode) != 0 && visited[angleIndex] == 0)
                            {
                                int camShotWidth = (int)flatImage.m_width;
                                int camShotHeight = (int)flatImage.m_height;
                                // For a 1280-wide image, x = 10 gives 10, x = 1270 gives 1280 −
                                // 1270 − 1 = 9, and x = 640 gives 640 because 640 is not greater
                                // than 640.
                                int distancePixelX = x > camShotWidth / 2 ? camShotWidth - x - 1 : x;
                                int distancePixelY = y > camShotHeight / 2 ? camShotHeight - y - 1 : y;
                                // The smaller of the two edge distances is the weight; a sensor
                                // pixel on the outermost row or column has weight 0 and adds
                                // nothing to the average.
                                int distancePixelOutside = Math.Min(distancePixelX, distancePixelY);

                                weightedCombinedValues[angleIndex] += value * distancePixelOutside;
                                weightedDistances[angleIndex] += distancePixelOutside;

                                visited[angleIndex] = 1;
                            }
                        }
                    }
                }
            }

            //step: evaluate weights
            for (int i = 0; i < width2DCompletePrescan * height2DCompletePrescan; ++i)
            {
                // Pixels with no weight, or whose weighted sum is zero, keep the value the
                // direct-match step or the caller left there; this also prevents division by zero.
                if (weightedDistances[i] == 0 || weightedCombinedValues[i] == 0)
                    continue;

                // Integer division truncates: a value of 100 with weight 3 and a value of 200 with
                // weight 1 give (300 + 200) / 4 = 125.
                byte newValue = (byte)(weightedCombinedValues[i] / weightedDistances[i]);
                img2DScanBuffer[i] = newValue;
            }

            // normalize -> rescale image intensity
            float factor = ComputeIntensityCorrectionFactor(img2DScanBuffer, width2DCompletePrescan, height2DCompletePrescan, 127f);
            // Scales every pixel by a factor computed from the buffer with target 127. Results are
            // clamped to 255 before the byte cast, so a factor of 1.5 turns 200 into 255 instead
            // of wrapping to 44.
            for (int i = 0; i < width2DCompletePrescan * height2DCompletePrescan; ++i)
            {
                img2DScanBuffer[i] = (byte)Math.Min(factor * img2DScanBuffer[i], 255);
            }
        }

        /// <summary>
        /// Prepares one measurement and returns an Action for the caller to run later, or null.
        /// Null is returned for a DummyScanObject, which is saved and reported right here, and when
        /// any step throws, because the exception is logged and not rethrown. Otherwise the
        /// returned action calls the chosen save, cut or chain function and, if loadIntoViewer is
        /// set and a viewer exists, imports the result. xyzDataBufferMicroMeter is passed by ref
        /// because cylinder filtering can replace it.
        /// </summary>
        public Action ProcessRawMeasurementData(int cameraIndex, PcmFilePath pathToFileToBe, ToothPresentationGroup teethToBeScanned,
            ref GenericFloatMap xyzDataBufferMicroMeter, GenericFloatMap confidence, SimpleTrafo trafo,
            FlatImage frameBuffer, FlatImage textureBuffer, GenericUCharMap errorCodesFromPMT, DentalArch dentalArch,
            ScanObject scanObject, MeasurementContext measurementContext, TextureScanMode textureMode,
            PresentationType presentationType, int rescanGroup, bool loadIntoViewer)
        {
            // The trace block is disposed when the using ends, so it also covers the early return
            // and the exception path.
            using ( BlockTraceHelper traceBlock = EtwTraceHelper.TraceBlock("processRawMeasurementData", cameraIndex.ToString()) )
            {

            try
            {
                
                GenericUIntMap colorMap = null;
                // Without a texture mode, colorMap stays null and is passed to the save as null.
                if (textureMode != TextureScanMode.Disabled )
                {
                        colorMap = ColorStreamCreator.CreateColorStream(textureMode, xyzDataBufferMicroMeter, frameBuffer, textureBuffer, SO.SensorInfo.SensorProperties.Current);
                }


                Dictionary<int, AxisAlignedBoundingCylinder> boundingCylinders = new Dictionary<int, AxisAlignedBoundingCylinder>();

                // Cylinder filtering runs only for dual-entity presentations on a dental arch with
                // at least one tooth to scan and no scan object.
                if (scanObject == null && dentalArch != null && presentationType == PresentationType.DualEntity && teethToBeScanned != null && teethToBeScanned.getNumberOfTeeth() > 0)
                {
                    // Walks 16 tooth slots and skips empty ones. Every other tooth must have a 3D
                    // position in the 2D scan info, which Trace.Assert checks before the lookup.
                    for (int index = 0; index < 16; index++)
                    {
                        SingleTooth singleTooth = dentalArch.GetSingleTooth(index);
                        if (singleTooth.Type == eMType.emt_EMPTY)
                            continue;

                        Trace.Assert(dentalArch.Scan2DPositionInfo != null && dentalArch.Scan2DPositionInfo.Positions3D != null && dentalArch.Scan2DPositionInfo.Positions3D.ContainsKey(singleTooth.Index));
                        var position3D = dentalArch.Scan2DPositionInfo.Positions3D[singleTooth.Index];
                        // Each cylinder is centred on the tooth's X and Y at z 0, has infinite
                        // height, and its radius is the segmentation radius × 1000, so a setting
                        // of 4 gives 4000.
                        boundingCylinders[singleTooth.Index] = new AxisAlignedBoundingCylinder(new Point3D(position3D.X, position3D.Y, 0), float.PositiveInfinity, 1000.0f * (float)Tools.SystemSettings.Instance.SegmentationRadius);
                    }

                    // Cylinders are keyed by tooth index, so a repeated index keeps only its last
                    // cylinder; with none built, the point map is left untouched.
                    if (boundingCylinders.Count > 0)
                        xyzDataBufferMicroMeter = SO_MultiAreaFilter.FilterByBoundingCylinders(xyzDataBufferMicroMeter, trafo.ToFloatArray(), new List<AxisAlignedBoundingCylinder>(boundingCylinders.Values) );
                }

                Func<string> saveAction = null;
                // With the virtual scanner, a pre-existing file is copied to the target path
                // instead of saving the measured data.
                if (VirtualScannerEnabled)
                {
                    var preExisting = VirtualScannerUtils.FindPreExistingPcmFile(pathToFileToBe);
                    saveAction = PcmProcessing.CopyPcmFile(preExisting, pathToFileToBe.Path);
                }
                else
                {
                    saveAction = PcmProcessing.SavePcmFile(pathToFileToBe.Path, xyzDataBufferMicroMeter, trafo.ToFloatArray(), confidence, errorCodesFromPMT, colorMap, 1.0f);
                }

                // Dummy scan objects are saved immediately; the debug copy overwrites an existing
                // file of the same name, listeners are told the path and strategy, and null tells
                // the caller there is nothing left to run.
                if (scanObject is DummyScanObject)
                {
                    saveAction();
                    if (RuntimeSettings.Instance.SaveDebugData)
                    {
                        File.Copy(pathToFileToBe.Path, Path.Combine(RuntimeSettings.Instance.ServiceDirectory, Path.GetFileName(pathToFileToBe.Path)), true);
                    }
                    MeasurementFinished?.Invoke(this, (pathToFileToBe.Path, scanObject.ScanStrategy));
                    return null;
                }

                // The local functions below capture the variables createFiles and saveAction, not
                // their current values. Reassigning either later in this method changes what the
                // returned action does.
                Func<string[]> createFiles = () => new[] { saveAction() };
                string[] createdFiles = null;
                void ImportPcmFile() => createdFiles = createFiles();
                // Reads createdFiles through a lambda, so ImportPcmFile has to run first; the
                // actions below call them in that order.
                void ImportScanItem() => ImportIntoViewer(DataColoring.AddContext(DataColoring.AttachColor(() => createdFiles, Settings.ViewerObjectColor), measurementContext, rescanGroup));
                // For strategy names containing "multidie", cylinder cutting depends on the
                // registry flag; for every other strategy, including a null scan object read as an
                // empty string, it is on.
                bool doCylinderCutting = ActivityRegKey.bUseCylinderCuttingForMultiDie || !(scanObject?.ScanStrategy ?? "").ToLower().Contains("multidie");
                // Builds a new cutting function on each call; the cast to MultiDieHolder holds
                // because it is only called from the MultiDieHolder branch.
                Func<string[]> MultiDieCutting(SimpleTrafo toPlate) => PcmProcessing.MultiDieCutting(saveAction, toPlate, (MultiDieHolder)scanObject, doCylinderCutting, float.NaN);
                void ImportMultiDiePcm(string path, int camera, SimpleTrafo toPlate, int group, MeasurementContext context) => createdFiles = MultiDieCutting(toPlate)();
                void ImportMultiDieScanItem(string path, int camera, SimpleTrafo toPlate, int group, MeasurementContext context) =>
                    ImportIntoViewer(DataColoring.AddContext(DataColoring.MultiDieColoring(MultiDieCutting(toPlate), doCylinderCutting, (MultiDieHolder)scanObject), context, group));

                Action postPMCProcessingLoadViewer = null;
                // The mounting-plate transform is computed now, while the action is built, not
                // when it runs.
                if (scanObject is MultiDieHolder)
                {
                    var transformToMountingPlateRelativeCoordSystem = GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(SO.ScannerInfo.DeviceInfo.Current);
                    // With a viewer, the die files are cut and imported with per-die coloring;
                    // without one, they are only cut.
                    postPMCProcessingLoadViewer = loadIntoViewer && (Viewer3DControl != null)
                        ? (Action)(() =>
                        {
                            ImportMultiDieScanItem(pathToFileToBe.Path, cameraIndex, transformToMountingPlateRelativeCoordSystem,
                                rescanGroup, measurementContext);
                        })
                        : (Action)(() =>
                        {
                            ImportMultiDiePcm(pathToFileToBe.Path, cameraIndex, transformToMountingPlateRelativeCoordSystem,
                                rescanGroup, measurementContext);
                        });
                }
                else if (boundingCylinders.Count > 0 && !Tools.SystemSettings.Instance.ScannerMode.Contains("DONT_CUT_PCM_TO_BOUNDING_BOX_OF_CURRENT_TOOTH"))
                {
                    // Reached when cylinders were built and the scanner mode does not contain the
                    // opt-out token. The saved file is cut into per-tooth files, and only outputs
                    // that exist are kept. When a processing chain exists, the cutting function is
                    // added to it.
                    var boundingVolumesAndFilenames = CreateSecondDieCuttingBoundingVolumesAndFilenames(teethToBeScanned, dentalArch, boundingCylinders);
                    Func<string[]> cuttingFunction = PcmProcessing.Cutting(saveAction, boundingVolumesAndFilenames.Item1, boundingVolumesAndFilenames.Item2, float.NaN, true);
                    cuttingFunction = PcmProcessing.OnlyExistingFiles(cuttingFunction);
                    if (ProcessingChain != null)
                    {
                        cuttingFunction = PcmProcessing.AddToProcessingChain(cuttingFunction, ProcessingChain);
                    }
                    // Replacing createFiles makes ImportPcmFile run the cutting function instead
                    // of the plain save.
                    createFiles = cuttingFunction;
                    postPMCProcessingLoadViewer = loadIntoViewer && (Viewer3DControl != null)
                        ? (Action)(() =>
                        {
                            ImportPcmFile();
                            ImportScanItem();
                        })
                        : (Action)(() =>
                        {
                            ImportPcmFile();
                        });
                }
                else
                {
                    // In the plain path the chain wraps saveAction itself, except for CAD_DECK
                    // scan layers; createFiles picks this up because its lambda reads saveAction
                    // only when invoked.
                    if ( (ProcessingChain != null) && (ProjectInfo.CurrentScan.ScanLayer != ScanLayerType.CAD_DECK))
                    {
                        saveAction = PcmProcessing.AddToProcessingChain(saveAction, ProcessingChain);
                    }
                    postPMCProcessingLoadViewer = loadIntoViewer && (Viewer3DControl != null)
                        ? (Action)(() =>
                        {
                            ImportPcmFile();
                            ImportScanItem();
                        })
                        : (Action)(() =>
                        {
                            ImportPcmFile();
                        });
                }
                
                return postPMCProcessingLoadViewer;
            }
            catch (Exception e)
            {
                // The exception is logged and null is returned, which the caller cannot tell apart
                // from the dummy case.
                s_scanningLogger.Error(e, "Exception in processRawMeasurementData");
            }
            return null;
            }
        }

        /// <summary>
        /// Runs processingFunc first, outside the viewer lock. It then holds a Monitor lock on
        /// Viewer3DControl while importing each returned file according to its context. Failures in
        /// processingFunc and in the import are logged separately and not rethrown.
        /// </summary>
        public void ImportIntoViewer(Func<Tuple<string, MeasurementContext, Color, int>[]> processingFunc)
        {
            try
            {
                var imports = processingFunc();
                try
                {
                    System.Threading.Monitor.Enter(Viewer3DControl);
                    for (int i = 0; i < imports.Length; ++i)
                    {
                        string path = imports[i].Item1;
                        MeasurementContext measurementContext = imports[i].Item2;

                        // Each entry's Color is converted to the viewer's integer color code.
                        int color = Viewer3DControl.GetPagodaColor(imports[i].Item3);
                        int rescanGroup = imports[i].Item4;

                        switch (measurementContext)
                        {
                            // Automated scans are imported as rescan data without centring the
                            // view; UseInvokeRequired is set only around the single import call.
                            // Contexts not listed here are skipped.
                            case MeasurementContext.Automated3DScan:
                                Viewer3DControl.UseInvokeRequired = true;
                                ImportRescanIntoViewerControl(path, bCenterView: false, color: color, rescanGroup: rescanGroup);
                                Viewer3DControl.UseInvokeRequired = false;
                                break;
                            case MeasurementContext.Rescan:
                                // Only the last import of the batch centres the view (the flag is
                                // bCenterView); the earlier meshes of the batch stay in the viewer.
                                bool cleanViewer = (i == imports.Length - 1);
                                Viewer3DControl.UseInvokeRequired = true;
                                ImportMeshIntoViewerControl(path, cleanViewer, color);
                                Viewer3DControl.UseInvokeRequired = false;
                                break;
                        }
                    }
                }
                catch (Exception e)
                {
                    s_scanningLogger.Error(e, "Viewer import failed");
                }
                finally
                {
                    System.Threading.Monitor.Exit(Viewer3DControl);
                }
            }
            catch (Exception e)
            {
                s_scanningLogger.Error(e, "processingFunc failed");
            }
        }

        public void SetSignalToMessenStartToRecoverFromTimeDeadlock()
        {
            // Sets m_axesMovementIsFinished so that anything waiting for the end of an axes
            // movement continues even though no movement signalled completion.
            m_axesMovementIsFinished.Set();
        }

        public SimpleTrafo GetAxesPositionToAxesMovementCorrectedCoordinates(SO.ScannerInfo.DeviceInfo deviceInfo, double spin, double wedge, float? elevator)
        {
            // Carrier and excenter are passed as 0; only spin and wedge, plus the elevator, affect
            // the resulting rotation.
            var correctedPosition = m_motorController.CorrectedAxesPositions(0, 0, spin, wedge);

            return new SimpleTrafo(Axes.Rotation(correctedPosition, elevator));
        }


        /// <summary>
        /// Starts from the axis-coordinate transform. It then translates by the spin-axis offset in
        /// Y and by minus the locking plate height in Z, both in micrometres. The offset getter is
        /// multiplied by 1000, so 2.5 becomes 2500, and the log divides by 1000 again to print
        /// 2.5mm.
        /// </summary>
        public static SimpleTrafo GetAxesMovementCorrectedToMountingPlateRelativeCoordinates(SO.ScannerInfo.DeviceInfo deviceInfo)
        {
            var correction = AxesCalculations.CalculateTransformationToAxisCoordinates();

            int lockingPlateHeight = deviceInfo.getHeightOfLockingPlateInMicroMeter();
            double spinAxisToMountingPlateOffset = deviceInfo.getOffsetBetweenMainRotationAndObjectMiddle()*1000;

            s_scanningLogger.Trace("Created trafo to mounting plate relative coordinates with z-offset " + (lockingPlateHeight/1000.0f) + "mm for the locking plate and a y-translation of " + (spinAxisToMountingPlateOffset/1000.0) + "mm for the offset between spin axis and the center of the mounting plate.");
            correction.translate(0, (float)spinAxisToMountingPlateOffset, -lockingPlateHeight);

            return correction;
        }

        public SimpleTrafo MountingPlateRelativeToInterior3DSensorCoordinateSystem(SO.ScannerInfo.DeviceInfo deviceInfo, double spin, double wedge, float? elevator)
        {
            // Both this and the projector variant go through
            // GetMountingPlateRelativeToDifferentCoordinateSystem, differing only in the
            // calibrated transform and the calibration position they pass in.
            return GetMountingPlateRelativeToDifferentCoordinateSystem(deviceInfo, spin, wedge, elevator, deviceInfo.Interior3DSensorInfo.AxisMovementCorrectedAtCalibrationPositionToInterior3DSensorCoordinateSystem, GetInterior3DSensorCalibrationPosition());
        }

        public SimpleTrafo MountingPlateRelativeToInterior3DSensorCoordinateSystem(SO.ScannerInfo.DeviceInfo deviceInfo, IDictionary<int, float> position)
        {
            // Keys are axis numbers: key 2 is read as spin, key 3 as wedge, and key 4, when
            // present, as elevator; without key 4 the elevator is null.
            return MountingPlateRelativeToInterior3DSensorCoordinateSystem(deviceInfo, position[2], position[3], position.ContainsKey(4)?(float?)position[4] : null);
        }

        public SimpleTrafo MountingPlateRelativeToInteriorProjectorCoordinateSystem(SO.ScannerInfo.DeviceInfo deviceInfo, double spin, double wedge, float? elevator)
        {
            var trafo = GetMountingPlateRelativeToDifferentCoordinateSystem(deviceInfo, spin, wedge, elevator, deviceInfo.InteriorProjectorInfo.AxisMovementCorrectedAtCalibrationPositionToInteriorProjectorCoordinateSystem, GetInteriorProjectorCalibrationPosition());
            s_scanningLogger.Trace("interior projector trafo for s{0}, w{1}, e{2}: {3}", spin, wedge, elevator, trafo.ToLegibleString());
            return trafo;
        }

        public SimpleTrafo MountingPlateRelativeToInteriorProjectorCoordinateSystem(SO.ScannerInfo.DeviceInfo deviceInfo, IDictionary<int, float> position)
        {
            return MountingPlateRelativeToInteriorProjectorCoordinateSystem(deviceInfo, position[2], position[3], position.ContainsKey(4)?(float?)position[4] : null);
        }


        /// <summary>
        /// Resets the accumulated progress and immediately reports 0 for the new progress type.
        /// </summary>
        internal void ProgressInit(ProgressType type)
        {
            m_progressType = type;
            m_progress = 0.0;
            OnProgress(new ProgressUpdate(m_progressType, 0, false));
        }

        protected void OnProgress(ProgressUpdate progressUpdate)
        {
            if (ProgressEvent != null)
                ProgressEvent(progressUpdate);
            // DoEvents processes pending UI messages so the progress display updates during long
            // synchronous work; other queued UI events can also run here.
            Application.DoEvents();
        }

        protected void OnIncrementalProgress(double inc)
        {
            // Increments accumulate as a double and are truncated and capped at 100 when reported:
            // three increments of 33.4 give 100.2, reported as 100.
            m_progress += inc;
            OnProgress(new ProgressUpdate(m_progressType,
                                          Math.Min((int)m_progress, 100), false));
        }

        /// <summary>
        /// Checks one activation id and keeps a cache file per activation type in
        /// Licenses/&lt;sensorId&gt; under the device-characteristics path. On FEATURES_OK or
        /// GRANTED the file is overwritten: the activation id goes on the first line, then one
        /// feature name per line. On DURATION_OFFLINE the cached names are read back and appended
        /// to the result's feature list. Any other status returns the check result unchanged.
        /// </summary>
        public static Tuple<FlexeraFacade.FeatureStatus, List<Feature>> CheckAndSaveSingleFlexeraActivationId(string sensorId, Flexera4.FlexeraActivationIdType type, FlexeraFacade.LicensingMode[] checkPriority, string activationId)
        {
            var licensePath = Path.Combine(RuntimeSettings.Instance.DeviceCharacteristicsPath.ToDirectoryInfo().FullName, "Licenses", sensorId);
            string hostId = Flexera4.HostId(type, sensorId, activationId);

            var result = FlexeraFacade.Facade.performLicensingCheck(DefaultFlexeraUrl, hostId, activationId, licensePath.ToString(), checkPriority);

            var licenseFile = new FileInfo(Path.Combine(licensePath, Flexera4.FlexeraActivationIdFilename(type)));

            switch (result.Item1)
            {
                case FlexeraFacade.FeatureStatus.FEATURES_OK:
                case FlexeraFacade.FeatureStatus.GRANTED:
                {
                    var writer = System.IO.File.CreateText(licenseFile.FullName);
                    writer.WriteLine(activationId);
                    foreach (var feature in result.Item2)
                    {
                        writer.WriteLine(feature.Name);
                    }
                    writer.Close();
                    break;
                }
                case FlexeraFacade.FeatureStatus.DURATION_OFFLINE:
                {
                    if (System.IO.File.Exists(licenseFile.FullName))
                    {
                        var reader = System.IO.File.OpenText(licenseFile.FullName);
                        // first line activation-id
                        reader.ReadLine();
                        while (!reader.EndOfStream)
                        {
                            try
                            {
                                // Lines that FromName maps to null are skipped. An exception stops
                                // reading the remaining lines but keeps the features already
                                // added.
                                var feature = Feature.FromName(reader.ReadLine());
                                if (feature != null)
                                {
                                    result.Item2.Add(feature);
                                }
                            }
                            catch (Exception e)
                            {
                                s_scanningLogger.Warn(e, "While reading feature list from activationID file");
                                break;
                            }
                        }
                        reader.Close();
                    }
                    break;
                }
            }
            return result;
        }

        public void SetConnectionStatus(int status)
        {
            m_connectionStatus = status;      
        }

        /// <summary>
        /// Clearing the stored position and unsubscribing from rescanModeLeft together stop the
        /// axes from moving back when rescan mode ends.
        /// </summary>
        public void DisableMoveToPreviousPositionAfterLeavingRescanMode()
        {
            try
            {
                m_positionBeforeRescanMovement = null;
                Viewer3DControl.rescanModeLeft -= RestorePositionAfterLeavingRescanMode;
            }
            catch (Exception e)
            {
                s_scanningLogger.Error(e, "couldn't disable rescan position reset mechanism");
            }
        }

        public void StartSensorMergeThread()
        {
            // Dual-camera means the sensor reports more than one camera; the merge thread starts
            // only when both this and the merging setting are true.
            bool dualCameraMode = SensorProperties.Current.getCameraInfo().Length > 1;
            if (!Tools.SystemSettings.Instance.UseDualSensorMerging || !dualCameraMode)
                return;
            try
            {
                m_sensorMerger = new DualSensorMerger();
                // The thread is started first, and ThrowOnInitFailure then raises an
                // initialization failure from it. On any exception the thread gets 500 ms to end
                // before it is aborted. The fields are then cleared so no half-started merger
                // remains, and the exception is rethrown.
                m_sensorMergeThread = Tools.Threading.CreateNamedThread("DualMergeThread", m_sensorMerger.Run);
                m_sensorMergeThread.Start();
                m_sensorMerger.ThrowOnInitFailure();
            }
            catch(Exception e)
            {
                if (m_sensorMergeThread != null)
                {
                    m_sensorMergeThread.Join(500);
                    if (m_sensorMergeThread.IsAlive)
                        m_sensorMergeThread.Abort();
                }
                m_sensorMerger = null;
                m_sensorMergeThread = null;
                s_scanningLogger.Error("StartSensorMergeThread(): {0}", e.Message);
                throw;
            }
        }

        #region Thread handler
        internal bool Is3dScanningToBeAborted { get; private set; }
        internal bool HandleAbortInProcessingThread { get; set; }

        #endregion

        /// <summary>
        /// Takes an object so it can serve as a parameterized thread start; null does nothing.
        /// FlexeraAccessDeterminationParameters go to PerformFlexeraLicensing, and anything else is
        /// cast to AccessSentinel parameters. A failed cast, like any other exception, is stored in
        /// m_accessDeterminationException instead of escaping, because an unhandled exception on a
        /// thread would end the process.
        /// </summary>
        void StartAccessDeterminationProcessing(object accessDeterminationParamsObj)
        {
            if (accessDeterminationParamsObj == null )  { return; }
            try
            {
                if (accessDeterminationParamsObj is FlexeraFacade.FlexeraAccessDeterminationParameters flexeraParameters)
                {
                    PerformFlexeraLicensing(flexeraParameters);
                }
                else
                {
                    var accessSentinelParameters = (AccessSentinelAccessDeterminationParameters) accessDeterminationParamsObj;
                    AvailableSoftwareFeatures = AccessSentinel.DetermineAccess(accessSentinelParameters,
                        VirtualScannerEnabled);
                }
            }
            catch (Exception e)
            {
                m_accessDeterminationException = e;
            } 
        }
    }
}
