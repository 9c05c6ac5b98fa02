/*
 * Captures a 2D overview image of the object and builds the prescan record that pairs each output
 * pixel with a metric position. perform2DScan is the entry point. It takes two camera images at
 * different spin angles through take2DScanImages, then merges them into one 8-bit buffer with
 * combine2DScanImages, optionally running an interior depth measurement in parallel.
 * processRawMeasurementData and the viewer-import helpers turn one measurement into deferred steps
 * that save, cut, color and load point-cloud files. The remaining methods build the rigid
 * transforms between axis, mounting-plate and sensor coordinate systems from the spin and wedge
 * axes and device offsets.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Security.Principal;
using ActivityCommon;
using ActivityControlNative;
using AxesModul;
using DentInfoModul;
using MotorControl;
using ScanDataProcessing;
using ScanModeling;
using ScanModeling.Objects;
using DalroTec;
using RaltaTor;
using SO_ScanPlanning;
using SO_CameraWrapper;
using TallaRel;
using SO_Resources;
using Tools;
using System.Linq;
using IxbeLix;
using TorneLin;
using AlneVik;
using SO_Text;

namespace ActivityControl
{
    public partial class TalreTor : IDisposable
    {
        /// <summary>
        /// zElevator has a value          => elevator moved
        /// zElevator == MelbeRix.Optional&lt;float&gt;.None => elevator not moved
        /// </summary>

        public PrescanInfo perform2DScan(int width2DCompletePrescan, int height2DCompletePrescan, MelbeRix.Optional<float> zElevator, bool withInterior3DMeasurement)
        {
            // Fills a PrescanInfo with the covered metric area, center and pixel size first, so
            // the parallel depth task and the image merge can read them. It then supplies either a
            // placeholder image (virtual scanner) or the merged camera image.
            log.Debug("TalreTor::perform2DScan(), begin");
            var prescanInfo = new PrescanInfo();

            int sensorWidth = SensorInfo.Current.getWidth(), sensorHeight = SensorInfo.Current.getHeight();

            // The reference frame comes from the first sensor's pixel-to-metric mapping, sampled
            // at the top-left pixel, the bottom-right pixel and the pixel just before the
            // midpoint.
            var (xMinPmt, yMinPmt, zMinPmt) = m_pmts[0].EvaluateXyz((short)0, (short)0);
            var (xMaxPmt, yMaxPmt, zMaxPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth - 1), (short)(sensorHeight - 1));
            var (xCenterPmt, yCenterPmt, zCenterPmt) = m_pmts[0].EvaluateXyz((short)(sensorWidth / 2 - 1), (short)(sensorHeight / 2 - 1));

            // Covered height is derived from the covered width and the output aspect ratio, not
            // from heightPmt. For example, widthPmt 30000.7 with an 800x600 output gives covered
            // width 30000 and covered height (int)(30000.7*0.75) = 22500.
            var widthPmt = Math.Abs(xMaxPmt - xMinPmt);
            var heightPmt = Math.Abs(yMaxPmt - yMinPmt);
            prescanInfo.setCoveredWidth((int)widthPmt);
            prescanInfo.setCoveredHeight((int)(widthPmt * ((float)height2DCompletePrescan / width2DCompletePrescan)));

            // An unset elevator counts as 0, so the center z stays unchanged. An elevator of 2.5
            // lowers the center z by 2500.
            prescanInfo.setCenterPoint(new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt - 1000 * zElevator.ValueOr(0.0f)));

            prescanInfo.setPxWidth(width2DCompletePrescan);
            prescanInfo.setPxHeight(height2DCompletePrescan);

            // The virtual scanner gets a blank bitmap of the requested size with centered text
            // drawn on it, and no hardware is touched.
            if (VirtualScannerEnabled)
            {
                var image = new System.Drawing.Bitmap(width2DCompletePrescan, height2DCompletePrescan);
                var graphics = System.Drawing.Graphics.FromImage(image);
                graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                graphics.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                var format = new System.Drawing.StringFormat
                {
                    Alignment = System.Drawing.StringAlignment.Center,
                    LineAlignment = System.Drawing.StringAlignment.Center
                };
                var rect = new System.Drawing.RectangleF(0, 0, image.Width, image.Height);
                graphics.DrawString("2D Scan Image", new System.Drawing.Font(System.Drawing.SystemFonts.DefaultFont.FontFamily, 80), System.Drawing.Brushes.White, rect, format);
                graphics.Flush();
                prescanInfo.setPrescanImage(image);
            }
            else
            {
                // One byte per output pixel, filled by combine2DScanImages and later copied into
                // an 8bpp indexed bitmap.
                var img2DScanBuffer = new byte[width2DCompletePrescan * height2DCompletePrescan];
                using (new IdleStateGuard())
                {
                    // The event tells the depth task that image capture has ended. The token lets
                    // it be cancelled when capture or merging fails.
                    var stopMeasuringEvent = new ManualResetEventSlim(); 
                    var cancellationSource = new System.Threading.CancellationTokenSource();
                    // Only start the interiorDepthMeasurementTask if needed
                    System.Threading.Tasks.Task<GenericFloatMap> interiorDepthMeasurementTask = null;
                    if (withInterior3DMeasurement)
                    {
                        // The task receives the center and covered size already stored in
                        // prescanInfo, so those setters must run before this point.
                        interiorDepthMeasurementTask = System.Threading.Tasks.Task.Run(
                            () => ourScanner.asyncInterior3DSensorMeasurementDuring2DScan(
                                stopMeasuringEvent,
                                cancellationSource.Token,
                                prescanInfo.getPxWidth(),
                                prescanInfo.getPxHeight(),
                                prescanInfo.getCenterPoint(),
                                zElevator,
                                prescanInfo.getCoveredWidth(),
                                prescanInfo.getCoveredHeight()));
                    }

                    try
                    {
                        var imagesAndTrafos = take2DScanImages(sensorWidth, sensorHeight, zElevator);
                        if (imagesAndTrafos == null)
                            throw new Exception("Failed to capture 2D scan images");
                        // Set only after both images were captured successfully. On failure the
                        // catch below cancels the task instead.
                        stopMeasuringEvent.Set();

                        combine2DScanImages(imagesAndTrafos, new Vector3D(xCenterPmt, yCenterPmt, zCenterPmt), new Vector3D(xMinPmt, yMinPmt, zCenterPmt), new Vector3D(xMaxPmt, yMaxPmt, zCenterPmt), sensorWidth, sensorHeight, width2DCompletePrescan, height2DCompletePrescan, prescanInfo, img2DScanBuffer);
                        if (interiorDepthMeasurementTask != null)
                        {
                            // Reading Result blocks until the depth measurement completes.
                            prescanInfo.DepthInformation = interiorDepthMeasurementTask.Result;
                        }
                    }
                    catch
                    {
                        if (interiorDepthMeasurementTask != null)
                        {
                            // Cancels the depth task and rethrows the original exception. The
                            // finally block still waits for the task to end, so it never outlives
                            // this method.
                            cancellationSource.Cancel();
                        }
                        throw;
                    }
                    finally
                    {
                        // since cancellation might take a while, we wait for the depth measurement to finish
                        interiorDepthMeasurementTask?.Wait(); 
                    }

                    // LockBits exposes the bitmap's pixel memory, and the merged buffer is copied
                    // into it as one contiguous block before the bits are unlocked.
                    Bitmap image = new Bitmap(width2DCompletePrescan, height2DCompletePrescan, PixelFormat.Format8bppIndexed);
                    BitmapData data = image.LockBits(new Rectangle(0, 0, width2DCompletePrescan, height2DCompletePrescan), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
                    System.Runtime.InteropServices.Marshal.Copy(img2DScanBuffer, 0, data.Scan0, img2DScanBuffer.Length);
                    image.UnlockBits(data);

                    prescanInfo.setPrescanImage(image);
                }
            } /* VirtualScannerEnabled */

            log.Trace("TalreTor::perform2DScan(), marker#a, Prescan-Image set.");

            // Necessary for grayscale-images. (Or rather, "Palette"-indexed and 8bpp images.)
            // Needs to be set AFTER "setPrescanImage()"
            prescanInfo.getPrescanImage().Palette = m_pal;

            log.Trace("TalreTor::perform2DScan(), marker#d, finished, returning PrescanInfo.");

            return prescanInfo;
        }

        public Tuple<FlatImage, float[]>[] take2DScanImages(int sensorWidth, int sensorHeight, MelbeRix.Optional<float> zElevator)
        { 
            // Two poses differ only in spin, 315 and 45 degrees, with carrier, excenter and wedge
            // at 0. Each pose yields one camera image paired with the transform of the position
            // the axes actually reached.
            var motorAngles = new sMotorAngle[2];
            for (var i = 0; i < motorAngles.Length; i++)
                motorAngles[i] = new sMotorAngle();
            motorAngles[0].carrier = 0.0;
            motorAngles[0].excenter = 0.0;
            motorAngles[0].spin = 315.0;
            motorAngles[0].wedge = 0.0;

            motorAngles[1].carrier = 0.0;
            motorAngles[1].excenter = 0.0;
            motorAngles[1].spin = 45.0;
            motorAngles[1].wedge = 0.0;

            log.Trace("TalreTor::take2DScanImages(), marker#1, just before image-acquisition");
            var imagesAndTrafos = new Tuple<FlatImage, float[]>[motorAngles.Length];
            try
            {
                // If the texture mode cannot be set, null is returned. The caller turns that into
                // an exception. The finally block still restores MODE_INTERIOR_2D on this path.
                if (!m_Cameras[0].SetMode(Camera.Mode.MODE_INTERIOR_2D_TEXTURE))
                {
                    return null;
                }
                // Sets gain, shutter and 1x1 binning for the 2D texture shot before any image is
                // taken.
                cameraPrepare2DScan(SensorInfo.Current.getShutterTime2DScan());
                
                for (var i = 0; i < motorAngles.Length; ++i)
                {
                    {
                        // Up to ten move attempts, stopping at the first one that reports success.
                        // The transform below is built from the position read back after capture,
                        // not from the requested angles.
                        for (var trial = 0; trial < 10; trial++)
                        {
                            if (m_Motor.MoveToPositionCESW(motorAngles[i].carrier, motorAngles[i].excenter, motorAngles[i].spin, motorAngles[i].wedge))
                                break;
                        }
                    }

                    FlatImage image = null;
                    // Up to four capture attempts per pose. Each attempt switches the light on,
                    // waits 120 ms, takes two shots and keeps only the second, then waits 50 ms
                    // and switches the light off. A failed attempt waits another 125 ms before
                    // retrying.
                    for (var tries = 0; tries < 4; tries++)
                    {
                        log.Trace("TalreTor::perform2DScan(), marker#2, turn light on");
                        TurnLightOn();
                        System.Threading.Thread.Sleep(120);
                        log.Trace("TalreTor::perform2DScan(), marker#3, capture single shot");
                        image = MakeOneBufferShot(m_Cameras[0], sensorWidth, sensorHeight); // to get the real color of the object

                        // Clear them buffers!
                        if (image != null)
                        {
                            image = null;
                            image = null;
                        }
                        image = MakeOneBufferShot(m_Cameras[0], sensorWidth, sensorHeight); // to get the real color of the object

                        log.Trace("TalreTor::perform2DScan(), marker#4, turn light off");
                        System.Threading.Thread.Sleep(50);
                        TurnLightOff();
                        if (image != null)
                        {
                            break;
                        }
                        log.Trace("TalreTor::perform2DScan(), marker#5, camera error (USB-BUS?)");
                        System.Threading.Thread.Sleep(125);
                    }

                    // When all four attempts return null, the user is shown a message and the
                    // process exits with code -1, so no null image reaches the result array.
                    if (image == null)
                    {
                        log.Trace("TalreTor::perform2DScan(), marker#6, Prescan failed.");
                        log.Trace("TalreTor::perform2DScan(), marker#6, Prescan failed.");
                        MessageBox.Show("ERROR: persisting USB-Bus error. Please restart software.");
                        Environment.Exit(-1);
                    } else
                    {
                        log.Trace("TalreTor::perform2DScan(), marker#7, Prescan successful.");
                    }

                    // With i = 0 and i = 1 this reports (int)(100*1/3.0) = 33 and (int)(100*2/3.0)
                    // = 66.
                    OnViewerProgress((int)(100.0 * ((i + 1) / 3.0)));
                    double carrier = 0, excenter = 0, spin = 0, wedge = 0;
                    m_Motor.GetCurrentPosition(out carrier, out excenter, out spin, out wedge);

                    // The transform uses the read-back carrier, excenter, spin and wedge plus the
                    // elevator, so each image is placed where the axes really were.
                    var trafo = m_fun.Rotation(new sMotorAngle(carrier, excenter, spin, wedge), zElevator);
                    imagesAndTrafos[i] = new Tuple<FlatImage, float[]>(image, trafo);

                    log.Trace("TalreTor::perform2DScan(), marker#8, addCamShot successful.");

                    if (Settings.SaveDebugDataForCurrentSession)
                    {
                        // Grayscale palette of 256 four-byte entries, each j,j,j,0xFF. It is only
                        // used to write the debug PNG.
                        var tmp = new byte[4 * 256];
                        for (int j = 0; j < 256; j++)
                        {
                            tmp[j * 4] = (byte)j;
                            tmp[j * 4 + 1] = (byte)j;
                            tmp[j * 4 + 2] = (byte)j;
                            tmp[j * 4 + 3] = 0xFF;
                        }
                        // The file name combines the two-digit session counter and the pose index,
                        // for example 2D_scan_03_1.png. The counter advances once per saved image.
                        GlobalMembers.SaveIndexedBitmapAsPNG(Path.Combine(ActivityRegKey.sServiceDir, $"2D_scan_{take2DScanImages_counter.ToString("00")}_{i}.png"), tmp, image.m_realWidth, image.m_realHeight, image.m_imageDataPtr);
                        take2DScanImages_counter++;
                    }
                }
            }
            finally
            {
                // Runs on every exit path, including the early null return and any exception.
                m_Cameras[0].SetMode(Camera.Mode.MODE_INTERIOR_2D);
            }
            return imagesAndTrafos;
        }

        public void combine2DScanImages(Tuple<FlatImage, float[]>[] imagesAndTrafos, Vector3D pmtCenter, Vector3D pmtMinimum, Vector3D pmtMaximum, int sensorWidth, int sensorHeight, int width2DCompletePrescan, int height2DCompletePrescan, PrescanInfo prescanInfo, byte[] img2DScanBuffer)
        {
            // Output area is center ± half the covered size, using integer halving of the int
            // sizes. A covered width of 30001 gives ±15000.
            var xMinMetric = pmtCenter.X - prescanInfo.getCoveredWidth() / 2;
            var xMaxMetric = pmtCenter.X + prescanInfo.getCoveredWidth() / 2;
            var yMinMetric = pmtCenter.Y - prescanInfo.getCoveredHeight() / 2;
            var yMaxMetric = pmtCenter.Y + prescanInfo.getCoveredHeight() / 2;

            // The sample grid starts at the first-sensor corner minimum, and every sample lies on
            // the center z plane before transformation.
            var xMinPmt = pmtMinimum.X; var yMinPmt = pmtMinimum.Y; // not transformed!
            var zPmt = pmtCenter.Z; // untransfomed maximum center pos in z

            // Metric step per sensor pixel, so sensor pixel (i, j) maps to (xMin + dx*i, yMin +
            // dy*j) before the pose transform moves it.
            var dxMetric = (pmtMaximum.X - pmtMinimum.X) / sensorWidth;
            var dyMetric = (pmtMaximum.Y - pmtMinimum.Y) / sensorHeight;

            // The first pass records, for every output pixel, which images hit it. The second pass
            // reads this back as a set of per-image bits to tell exclusive pixels from overlap
            // pixels.
            var bitCodeField = new BitCodeField(width2DCompletePrescan, height2DCompletePrescan);
            int imageX = 0, imageY = 0;
            for (var imageIndex = 0; imageIndex < imagesAndTrafos.Length; ++imageIndex)
            {
                var trafo = imagesAndTrafos[imageIndex].Item2;
                // Image 0 uses bit 1 and image 1 uses bit 2, so an output pixel hit by both
                // carries bits 1 and 2.
                byte bitCode = (byte)Math.Pow(2.0, imageIndex);
                for (var j = 0; j < sensorHeight; ++j)
                {
                    for (var i = 0; i < sensorWidth; ++i)
                    {
                        var (x, y, z) = (xMinPmt + dxMetric * i, yMinPmt + dyMetric * j, zPmt);
                        AxesFuncs.TransformPoint(trafo, ref x, ref y, ref z);
                        // The same tests as the second pass, so both passes reach exactly the same
                        // output pixels.
                        if (x < xMinMetric || x > xMaxMetric || y < yMinMetric || y > yMaxMetric)
                            continue; // point is not in prescan

                        if (!prescanInfo.get2DPixelCoordinatesFrom3DCoordinates(x, y, ref imageX, ref imageY))
                            continue; // point is not in 2DScan (shouldn't happend).

                        // Flips the row index so row 0 of the buffer is the top of the image. With
                        // a height of 600, mapped row 0 becomes 599.
                        imageY = height2DCompletePrescan - 1 - imageY;

                        bitCodeField.addBitCode(imageX, imageY, bitCode);
                    }
                }
            }

            var numPixel = width2DCompletePrescan * height2DCompletePrescan;
            // One extra slot past the last pixel. Only indices below numPixel are read back in the
            // blending loop.
            var corrections = new int[numPixel + 1];
            var sumApproximations = new int[numPixel + 1];
            for (var i = 0; i < numPixel + 1; i++)
            {
                corrections[i] = 0;
                sumApproximations[i] = 0;
            }

            imageX = 0;
            imageY = 0;
            for (var imageIndex = 0; imageIndex < imagesAndTrafos.Length; ++imageIndex)
            {
                var cameraImage = imagesAndTrafos[imageIndex].Item1;
                var trafo = imagesAndTrafos[imageIndex].Item2;
                byte bitCode = (byte)Math.Pow(2.0, imageIndex);
                // Skips a sensor pixel only when it lands on the same output pixel as the directly
                // preceding accepted sample. Non-adjacent repeats are handled by the checks below.
                var lastIndex = -1;
                // Reset for every image, so each image contributes at most once to the weighted
                // blend of any overlap pixel.
                var measuredInImageBuffer = new byte[numPixel + 1];
                for (var j = 0; j < sensorHeight; ++j)
                {
                    for (var i = 0; i < sensorWidth; ++i)
                    {
                        var (x, y, z) = (xMinPmt + dxMetric * i, yMinPmt + dyMetric * j, zPmt);
                        AxesFuncs.TransformPoint(trafo, ref x, ref y, ref z);
                        if (x < xMinMetric || x > xMaxMetric || y < yMinMetric || y > yMaxMetric)
                            continue; // point is not in prescan

                        if (!prescanInfo.get2DPixelCoordinatesFrom3DCoordinates(x, y, ref imageX, ref imageY))
                            continue; // point is not in 2DScan (shouldn't happend).

                        imageY = height2DCompletePrescan - 1 - imageY;

                        int newIndex = imageY * width2DCompletePrescan + imageX;
                        if (lastIndex == newIndex)
                            continue; // Pixel already computed. Probably caused by math inaccuracies (Pmt-angle-read-out-offset in x-direction).
                        lastIndex = newIndex;

                        var bits = bitCodeField.getBitCode(imageX, imageY);
                        byte pxlValue = (byte)bits;//get pmt-pixel value
                        // The camera image is read row-major with sensorWidth as the row length,
                        // matching the i/j loop.
                        byte imageValue = cameraImage.m_imageDataPtr[j * sensorWidth + i];
                        if (bitCode == pxlValue)
                        {//pmt-pixel value = image-pixel value.
                            // A pixel seen only by this image takes its camera value directly. If
                            // several sensor pixels map here, the last one written wins.
                            img2DScanBuffer[newIndex] = imageValue;
                        } else if ((bitCode & pxlValue) != 0)
                        {//pmt-pixel value = image-pixel value and other image's-pixel value.
                            if (measuredInImageBuffer[newIndex] == 0)// is the current pixel-value affiliated with the current image, and hasn´t been corrected yet?
                            {// yes: add value up, and count its approximation times.
                                var imageWidth = (int)cameraImage.m_realWidth;
                                var imageHeight = (int)cameraImage.m_realHeight;
                                // The weight is the sample's distance to the nearest camera image
                                // edge, so samples near an image border count less. With a 640x480
                                // image, i = 10 and j = 300 give min(10, 480-300-1 = 179) = 10,
                                // and a sample on the border gets 0.
                                var approximation = Math.Min(i > imageWidth / 2 ? imageWidth - i - 1 : i,
                                    j > imageHeight / 2 ? imageHeight - j - 1 : j);
                                corrections[newIndex] += imageValue * approximation;
                                sumApproximations[newIndex] += approximation;
                                measuredInImageBuffer[newIndex] = 1;
                            }// no: Pixel already corrected. Nothing to do.
                        }
                    }
                }
            }
            //correct ambiguous pixel-values in per-image-borders
            for (var i = 0; i < width2DCompletePrescan * height2DCompletePrescan; i++)
                if (corrections[i] != 0 && sumApproximations[i] != 0)//is there any correction ? yes: divide final correction-value by number of corrections
                {
                        // Weighted mean of the contributions. Image values 100 (weight 10) and 200
                        // (weight 30) give (1000+6000)/40 = 175. A pixel whose total or weight sum
                        // is zero keeps its earlier value.
                        byte correctedValue = (byte)(corrections[i] / sumApproximations[i]);
                        img2DScanBuffer[i] = correctedValue;
                }
            // The factor is applied to every pixel and clamped at 255. A factor of 1.3 turns 220
            // into 286, which is stored as 255.
            var factor = computeIntensityCorrectionFactor(img2DScanBuffer, width2DCompletePrescan, height2DCompletePrescan);
            for (var i = 0; i < width2DCompletePrescan * height2DCompletePrescan; i++)
                img2DScanBuffer[i] = (byte)Math.Min(factor * img2DScanBuffer[i], 255);
        }

        public void cameraPrepare2DScan(float exposureTime)
        {
            // Configures the first camera for the 2D shot: fixed gain 0, the given shutter time
            // and 1x1 binning.
            var camera = m_Cameras[0];

            const float fixedGain = 0;
            // Gain is retried once after 200 ms. A second failure is only logged, and setup
            // continues with shutter and binning.
            if (!camera.SetGain(fixedGain))
            {
                log.Debug("Calling setGain({0}) from TalreTor::cameraPrepare2DScan(). Trying again...", fixedGain);
                Thread.Sleep(200);
                if (!camera.SetGain(fixedGain))
                {
                    log.Debug("Calling setGain({0}) from TalreTor::cameraPrepare2DScan() failed again.", fixedGain);
                }
            }

            camera.SetShutter(exposureTime);
            SetBinning(1, 1);
        }

        public Action processRawMeasurementData(int cameraIndex, AlneVik.PcmFilePath pathToFileToBe, ToothPresentationGroup teethToBeScanned, ref GenericFloatMap xyzDataBufferMicroMeter, GenericFloatMap confidence, float[] trafo, FlatImage frameBuffer, FlatImage textureBuffer, GenericUCharMap errorCodesFromPMT, DentalArch dentalArch, ScanObject scanObject, MeasurementContext measurementContext, TextureScanMode textureMode, PresentationType presentationType, int rescanGroup, bool loadIntoViewer, MelbeRix.Optional<ColorOverrideMode> mode)
        {
            // Builds the chain of steps for one raw measurement: color data, optional bite
            // cutting, PCM file creation and then per-case cutting, processing-chain registration
            // and viewer import. It returns them as one Action. Any exception is logged and turned
            // into a null return, as is the dummy-object case.
            using (var timer = EtwTraceHelper.TraceBlock("processRawMeasurementData", cameraIndex.ToString()))
            {
                try
                {
                    GenericUIntMap colorDataMap = null;
                    // A color override takes priority over the texture mode. Confidence is the
                    // only handled override. Any other override is logged and leaves the color map
                    // null, just like texture mode NONE.
                    if (mode.HasValue)
                    {
                        if (mode.Value == ColorOverrideMode.COLORMODE_CONFIDENCE)
                        {
                            colorDataMap = GlobalMembers.createConfidenceFakeColorStream(confidence);
                        }
                        else
                        {
                            log.Debug("Unhandled color override mode: {}", mode.Value.ToString());
                        }
                    }
                    else if (textureMode != TextureScanMode.NONE)
                    {
                        colorDataMap = createColorStream(textureMode, xyzDataBufferMicroMeter, frameBuffer, textureBuffer);
                    }

                    // check if boundingcylinder is necessary
                    var cuttingVolumes = new Dictionary<int, AxisAlignedBoundingCylinder>();
                    // Bite cutting needs no scan object, a dental arch, the bite presentation and
                    // at least one tooth to scan. The filtered buffer is written back through the
                    // ref parameter, so the caller sees it.
                    if (scanObject == null && dentalArch != null && presentationType == PresentationType.SPT_BITE && teethToBeScanned != null && teethToBeScanned.getNumberOfTeeth() > 0)
                    {
                        // the following cutting just applies for biting. -> Dont cut for scan near a defined tooth.
                        // Iterate over all activatable teeth -> B18(2), B19(3), B20(4), B21(5), F18(10), F19(11), F20(12), F21(13), this is enough for now.
                        for (var toothIndex = 0; toothIndex < 16; ++toothIndex)
                        {
                            // Indices 0 to 15 are examined. Entries of type MT_NO are skipped, and
                            // each remaining tooth needs a stored 2D scan position under its own
                            // Index.
                            var tooth = dentalArch.GetSingleTooth(toothIndex); // toothIndex != tooth.Index ((→ 2d-ScanBenchPosition!); toothIndex should be within [0, 15], because axesValues.x < 1500 in SOToothPresentation::SetXyz
                            if (tooth.Type == eMType.MT_NO) continue; // skip "no-teeth"

                            System.Diagnostics.Trace.Assert(dentalArch.Scan2DPositionInfo != null && dentalArch.Scan2DPositionInfo.Positions3D != null && dentalArch.Scan2DPositionInfo.Positions3D.ContainsKey(tooth.Index));
                            var scanPos = dentalArch.Scan2DPositionInfo.Positions3D[tooth.Index];

                            // Cylinder of unbounded height, centered at the tooth's scan x/y with
                            // z 0. The radius is the registry segmentation radius times 1000. A
                            // repeated tooth Index overwrites the earlier cylinder.
                            cuttingVolumes[tooth.Index] = new AxisAlignedBoundingCylinder(new Point3D(scanPos.X, scanPos.Y, 0), float.PositiveInfinity, (float)ActivityRegKey.dSegmentationRadius * 1000f); // see Bug 19245: Changed from ActivityRegKey.iSegmentRadius
                        }

                        if (cuttingVolumes.Count > 0)
                        {
                            xyzDataBufferMicroMeter = SO_MultiAreaFilter.FilterByBoundingCylinders(xyzDataBufferMicroMeter, trafo, new List<AxisAlignedBoundingCylinder>(cuttingVolumes.Values));
                        }
                    }

                    // pcmFileSingle is a step that yields the written file path. The dummy branch
                    // calls it right here, and the other branches wrap it into the returned
                    // Action.
                    Func<string> pcmFileSingle;
                    if (VirtualScannerEnabled)
                    {
                        pcmFileSingle = PcmProcessing.CopyPcmFile(VirtualScannerUtils.FindPreExistingPcmFile(pathToFileToBe), pathToFileToBe.Path);
                    }
                    else
                    {
                        pcmFileSingle = PcmProcessing.SavePcmFile(pathToFileToBe.Path, xyzDataBufferMicroMeter, trafo, confidence,
                            errorCodesFromPMT, colorDataMap);
                    }

                    // A dummy scan object bypasses cutting and viewer import. It writes the file
                    // now, optionally copies it to the service directory, raises
                    // ehMeasurementFinished with the path and returns null.
                    if (scanObject != null && scanObject is DummyScanObject)
                    {
                        pcmFileSingle();
                        if (Settings.SaveDebugDataForCurrentSession)
                        {
                            File.Copy(pathToFileToBe.Path, Path.Combine(ActivityRegKey.sServiceDir, Path.GetFileName(pathToFileToBe.Path)), true);
                        }
                        ehMeasurementFinished?.Invoke(this, pathToFileToBe.Path);
                        return null;
                    }

                    Action pcmFileProcessing = null;

                    if (scanObject != null)
                    {
                        // transformation matrix to axes movement corrected coordinates with origin in the middle of the mounting plate

                        var trafoToMountingPlateRelativeCoordinates =
                            Scanner.axesMovementCorrectedToMountingPlateRelativeCoordinates(DeviceInfo.Current);

                        // NaN stands for no multi-die holder cut. A real distance is only computed
                        // when the setting asks for the holder to be cut out.
                        float MultiDieAdapterCuttingDistanceInMicroMeter = float.NaN;
                        if (Settings.IsToCutOutMultiDieHolder)
                        {
                            MultiDieAdapterCuttingDistanceInMicroMeter = DeviceInfo.Current.getHeightOfMultiDieHolderInMicroMeter() + (float)(ActivityRegKey.iMultiDieAdapterCuttingOffsetInMicroMeter);
                        }

                        // Taken from the field ourScanObject, not from the scanObject parameter.
                        var multiDieHolder = ourScanObject as MultiDieHolder; // can be null!
                        var scanStrategyContainsMultidie = scanObject.ScanStrategy.ToLower().Contains("multidie"); // true on "Intraoral-multidie" and false on "Orthotypodont-single".

                        // Cylinder cutting is used when the registry flag asks for it, or when the
                        // scan strategy name does not contain "multidie" (compared in lower case).
                        bool regCutting = ActivityRegKey.bUseCylinderCuttingForMultiDie || !scanStrategyContainsMultidie;

                        // Cuts the single file per tooth in mounting-plate coordinates. The result
                        // is either colored, tagged with context and rescan group and imported
                        // into the viewer, or run with its result discarded.
                        var cutEachTooth = PcmProcessing.MultiDieCutting(pcmFileSingle, trafoToMountingPlateRelativeCoordinates, multiDieHolder,
                            regCutting, MultiDieAdapterCuttingDistanceInMicroMeter);
                        if (loadIntoViewer && m_Viewer3DControl != null)
                        {
                            pcmFileProcessing = ImportIntoViewerFunc(DataColoring.AddContext(DataColoring.MultiDieColoring(cutEachTooth, regCutting, multiDieHolder), measurementContext, rescanGroup));
                        }
                        else
                        {
                            pcmFileProcessing = MelbeRix.LambdaUtils.LambdaUtils.discardResult(cutEachTooth);
                        }
                    }
                    else if (cuttingVolumes.Count > 0 &&
                        !ActivityRegKey.sScannerMode.Contains("DONT_CUT_PCM_TO_BOUNDING_BOX_OF_CURRENT_TOOTH"))
                    {
                        // second cutting
                        var (boundingVolumes, filenames) = CreateSecondDieCuttingBoundingVolumesAndFilenames(teethToBeScanned, dentalArch, cuttingVolumes);
                        // Cuts the single PCM into one file per bounding volume and name. The next
                        // line keeps only the cut files that exist.
                        Func<string[]> cutEachTooth = PcmProcessing.Cutting(pcmFileSingle, boundingVolumes, filenames);

                        // keep only the cut files that exist
                        cutEachTooth = PcmProcessing.OnlyExistingFiles(cutEachTooth);

                        // The processing chain receives the cut files when a chain is present.
                        if (ourProcessingChain != null)
                            cutEachTooth = PcmProcessing.AddToProcessingChain(cutEachTooth, ourProcessingChain);

                        if (loadIntoViewer && m_Viewer3DControl != null)
                        {
                            pcmFileProcessing = ImportIntoViewerFunc(DataColoring.AddContext(DataColoring.AttachColor(cutEachTooth, Settings.ViewerObjectColor), measurementContext, rescanGroup));
                        }
                        else
                        {
                            pcmFileProcessing = MelbeRix.LambdaUtils.LambdaUtils.discardResult(cutEachTooth);
                        }
                    }
                    else { 
                        // Single-file case: the file joins the processing chain unless the current
                        // scan layer is individual plastic casts.
                        if (ourProcessingChain != null && ProjectInfo.CurrentScan.ScanLayer != ScanLayerType.LAYER_PLASTIC_CASTS_INDIVIDUAL)
                            pcmFileSingle = PcmProcessing.AddToProcessingChain(pcmFileSingle, ourProcessingChain);

                        if (loadIntoViewer && m_Viewer3DControl != null)
                        {
                            pcmFileProcessing = ImportIntoViewerFunc(DataColoring.AddContext(DataColoring.AttachColor(pcmFileSingle, Settings.ViewerObjectColor), measurementContext, rescanGroup));
                        }
                        else
                        {
                            pcmFileProcessing = MelbeRix.LambdaUtils.LambdaUtils.discardResult(pcmFileSingle);
                        }
                    }

                    return pcmFileProcessing;
                }
                catch (Exception e)
                {
                    log.Error(e, "Exception in processRawMeasurementData");
                }
                return null;
            }
        }

        public void ImportIntoViewerFuncImpl(Func<Tuple<string, MeasurementContext, Color, int>[]> processingFunc)
        {
            try
            {
                // processingFunc runs first and outside the viewer lock. Its failure is logged as
                // "processingFunc failed" and nothing is imported.
                Tuple<string, MeasurementContext, Color, int>[] actions = processingFunc();
                try
                {
                    // All imports of one batch run while holding the viewer control's monitor, so
                    // batches from different threads do not interleave.
                    Monitor.Enter(m_Viewer3DControl);
                    for (int i = 0; i < actions.Length; ++i)
                    {
                        string filename = actions[i].Item1;
                        MeasurementContext context = actions[i].Item2;
                        int color = Viewer3DControl.GetPagodaColor(actions[i].Item3);
                        int group = actions[i].Item4;
                        switch (context)
                        {
                            case MeasurementContext.PreScanIndividual:
                                {
                                    // bUseInvokeRequired is switched on only for the duration of
                                    // each import call.
                                    Viewer3DControl.bUseInvokeRequired = true;
                                    ImportRescanIntoViewerControl(filename, false, color, group);
                                    Viewer3DControl.bUseInvokeRequired = false;
                                }
                                break;
                            case MeasurementContext.FinalScanIndividual:
                                // Mesh optimization is requested only for the last entry of the
                                // batch. Contexts other than the two individual ones are ignored.
                                var doOpt = i == actions.Length - 1;
                                Viewer3DControl.bUseInvokeRequired = true;
                                ImportMeshIntoViewerControl(filename, doOpt, color);
                                Viewer3DControl.bUseInvokeRequired = false;
                                break;
                            default:
                                break;
                        }
                    }
                } catch (Exception e)
                {
                    log.Error(e, "Viewer import failed");
                } finally {
                    Monitor.Exit(m_Viewer3DControl);
                }
            }
            catch (Exception e)
            {
                log.Error(e, "processingFunc failed");
            }
        }

        public Action ImportIntoViewerFunc(Func<Tuple<string, MeasurementContext, Color, int>[]> processingFunc)
        {
            // Binds processingFunc now and returns an Action that runs the fetch-and-import only
            // when it is invoked.
            return MelbeRix.LambdaUtils.LambdaUtils.partial(ImportIntoViewerFuncImpl, processingFunc);
        }

        public void setSignalToMessenStartToRecoverFromTimeDeadlock()
        {
            // Releases whatever is waiting on ourAxesMovementIsFinished, just as a finished axis
            // movement would.
            ourAxesMovementIsFinished.Set();
        }


        //create a axis orthogonal set of two axes -> Master first
        public void calculateAxisOrthogonalSetOfAxes(Vec3 masterPoint, Vec3 masterDirection, Vec3 slavePoint, ref Vec3 slaveDirection, out Vec3 thirdPoint, out Vec3 thirdDirection)
        {
            // Finds the third point from the two lines (master and slave) and discards the
            // distance and second point. The slave direction is then orthogonalized against the
            // master through ref, and the third direction is their cross product, which gives
            // three mutually orthogonal axes.
            GlobalMembers.intersectTwoStraightLines(masterPoint, masterDirection, slavePoint, slaveDirection, out double dist, out thirdPoint, out Vec3 _);
            GlobalMembers.orthogonalize(ref slaveDirection, masterDirection);
            thirdDirection = GlobalMembers.cross(masterDirection, slaveDirection);
        }

        public SimpleTrafo calculateTransformationToAxisCoordinates()
        {
            // Diagnostic text collects every axis point and direction and is logged once at the
            // end.
            var output = "";
            Vec3 spinPoint = new Vec3(), spinDirection = new Vec3();
            AxesFuncs.GetSpinAxis(out spinPoint.x, out spinPoint.y, out spinPoint.z, out spinDirection.x, out spinDirection.y, out spinDirection.z);
            output += $"spinPoint: ({spinPoint.x} / {spinPoint.y} / {spinPoint.z})\n";
            output += $"spinDirection: ({spinDirection.x} / {spinDirection.y} / {spinDirection.z})\n";

            // Die Richtung soll immer in die Kamera zeigen, da es eine positive Drehung um die Spindel-Achse nach links ist
            if (spinDirection.z < 0)
            {
                spinDirection *= -1;
                output += "spinDirection flipped because z-coordinate was negative.\n";
            }

            Vec3 wedgePoint = new Vec3(), wedgeDirection = new Vec3();
            AxesFuncs.GetWedgeAxis(out wedgePoint.x, out wedgePoint.y, out wedgePoint.z, out wedgeDirection.x, out wedgeDirection.y, out wedgeDirection.z);
            output += $"wedgePoint: ({wedgePoint.x} / {wedgePoint.y} / {wedgePoint.z})\n";
            output += $"wedgeDirection: ({wedgeDirection.x} / {wedgeDirection.y} / {wedgeDirection.z})\n";

            Vec3 intersectionPoint, intersectionDirection;
            calculateAxisOrthogonalSetOfAxes(spinPoint, spinDirection, wedgePoint, ref wedgeDirection, out intersectionPoint, out intersectionDirection);
            output += $"point: ({intersectionPoint.x} / {intersectionPoint.y} / {intersectionPoint.z})\n";
            output += $"direction: ({intersectionDirection.x} / {intersectionDirection.y} / {intersectionDirection.z})\n";

            // Columns hold wedge, third and spin directions as the x, y and z axes, with the
            // intersection point as origin. This maps axis-frame coordinates into device
            // coordinates.
            var matrix = new SimpleTrafo(new[] {
                wedgeDirection.x, intersectionDirection.x, spinDirection.x,intersectionPoint.x,
                wedgeDirection.y, intersectionDirection.y, spinDirection.y,intersectionPoint.y,
                wedgeDirection.z, intersectionDirection.z, spinDirection.z,intersectionPoint.z,
                0,0,0,1 });

            float distanceInZ = DeviceInfo.Current.getDistanceFromAxisIntersectionPointToBase();
            Vec3 distance = -spinDirection * distanceInZ; // Das innere Koordinatensystem ist relativ zur Drehmitte um den vektor "distance" verschoben

            // Moves the frame along the spin axis by the device distance to the base, opposite to
            // the spin direction.
            matrix.translate(distance.x, distance.y, distance.z);

            log.Trace(output);
            // The inverse is returned, so the result maps device coordinates into the axis frame.
            return matrix.getInversed();
        }

        /// <summary>
        /// Transformation for object coordinates relative to axes movement.
        /// If you transform your object imaged in the same position as it was during 3D scan measurement with this trafo, you get the axes movement output.
        /// Specifically, the object is transformed into coordinates relative to a mounting unit sitting on axes movement.
        /// </summary>
        public SimpleTrafo axesPositionToAxesMovementCorrectedCoordinates(DeviceInfo deviceInfo, double spin, double wedge, MelbeRix.Optional<float> elevator)
        {
            // Carrier and excenter are fixed at 0. The four corrected values are used in the order
            // carrier, excenter, spin, wedge to build the rotation with the elevator.
            var correctedPositions = m_Motor.CorrectedAxesPositions(0.0, 0.0, spin, wedge);
            return new SimpleTrafo(m_fun.Rotation(new sMotorAngle(correctedPositions[0], correctedPositions[1], correctedPositions[2], correctedPositions[3]), elevator));
        }

        /// <summary>
        /// Transformation for object coordinates relative to mounting place for machine-spared mountings.
        /// If you transform your object imaged in the same position as it was during 3D scan measurement with this trafo, you get the axes movement output.
        /// Specifically, the object is transformed into coordinates relative to a mounting unit sitting on axes movement.
        /// So the lidding plate is placed into a grounded coordinate system.
        /// Attention: This trafo has to be used on every measurement data you want to process with the machine.
        /// </summary>
        public SimpleTrafo axesMovementCorrectedToMountingPlateRelativeCoordinates(DeviceInfo deviceInfo)
        {
            // Starts from the axis-frame transform computed by Scanner, not by this instance.
            var trafo = Scanner.calculateTransformationToAxisCoordinates();
            var zOffsetLockingPlate = deviceInfo.getHeightOfLockingPlateInMicroMeter();
            // The offset is multiplied by 1000 to get micrometers, so 2.5 becomes 2500. The log
            // divides both offsets by 1000 to print millimeters.
            var yOffsetSpinAxis = deviceInfo.getOffsetBetweenMainRotationAndObjectMiddle() * 1000.0; // in micro meters
            log.Trace("Created trafo to mounting plate relative coordinates with z-offset " + zOffsetLockingPlate/1000f + "mm for the locking plate and a y-translation of " + yOffsetSpinAxis/1000 + "mm for the offset between spin axis and the center of the mounting plate.");
            // Shifts by the spin-axis offset in y and lowers by the locking plate height in z.
            trafo.translate(0f, (float)yOffsetSpinAxis, -(float)zOffsetLockingPlate);
            return trafo;
        }

        /// <summary>
        /// This trafo works as in <see cref="axesMovementCorrectedToMountingPlateRelativeCoordinates"/>, but it also accounts for the distance between the angular gauge and the back of the sensor.
        /// </summary>
        public SimpleTrafo mountingPlateRelativeToInterior3DSensorCoordinateSystem(DeviceInfo deviceInfo, double spin, double wedge, MelbeRix.Optional<float> elevator)
        {
                // Passes the interior 3D sensor's calibration transform and calibration position
                // to the shared helper.
                var trafo = mountingPlateRelativeToDifferentCoordinateSystem(deviceInfo, spin, wedge, elevator,
                    deviceInfo.Interior3DSensorInfo.AxisMovementCorrectedAtCalibrationPositionToInterior3DSensorCoordinateSystem, GetInterior3DSensorCalibrationPosition());
            log.Debug("interior 3D sensor trafo for s{0}, w{1}, e{2}: {3}", spin, wedge, elevator, trafo.ToLegibleString());
            return trafo;
        }

        /// <summary>
        /// Like calling the overload with the extracted.
        /// </summary>
        public SimpleTrafo mountingPlateRelativeToInterior3DSensorCoordinateSystem(DeviceInfo deviceInfo, IDictionary<int, float> position)
        {
            // Spin and turning-axis values are read by direct key lookup, so both keys must be
            // present. The turning axis is passed as the wedge angle, and a missing elevator key
            // becomes None.
            return mountingPlateRelativeToInterior3DSensorCoordinateSystem(deviceInfo, position[(int)SO_Resources.AxisIds.Spin], position[(int)SO_Resources.AxisIds.TurningAxis], position.ContainsKey((int)AxisIds.Elevator) ? (MelbeRix.Optional<float>)position[(int)AxisIds.Elevator] : MelbeRix.Optional<float>.None);
        }

        /// <summary>
        /// This trafo works as in <see cref="axesMovementCorrectedToMountingPlateRelativeCoordinates"/>, but it also accounts for the distance between the angular gauge and the back of the sensor.
        /// </summary>
        public SimpleTrafo mountingPlateRelativeToInteriorProjectorCoordinateSystem(DeviceInfo deviceInfo, double spin, double wedge, MelbeRix.Optional<float> elevator)
        {
            // Same construction as for the 3D sensor, but with the interior projector's
            // calibration transform and calibration position. The result is logged at trace level.
            var trafo = mountingPlateRelativeToDifferentCoordinateSystem(deviceInfo, spin, wedge, elevator,
                deviceInfo.InteriorProjectorInfo.AxisMovementCorrectedAtCalibrationPositionToInteriorProjectorCoordinateSystem, GetInteriorProjectorCalibrationPosition());
            log.Trace("interior projector trafo for s{0}, w{1}, e{2}: {3}", spin, wedge, elevator, trafo.ToLegibleString());
            return trafo;
        }
    }
}
