/*
 * Turns scan results into a map of packed uints, with a confidence byte on top and color below.
 * CreateColorStream takes one of two paths. The monochrome path averages the fringe images and
 * enhances local contrast; the color path combines the three texture planes through a gain matrix.
 * In both, a background task builds the confidence map from depth steps to neighbors, and the
 * color path also uses normalized depth and brightness. Its Result is awaited before the
 * confidence is merged in.
 */
using System;
using SO.SensorInfo;
using System.Drawing;
using SO.Logging;
using SO.Utils;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ActivityControl
{
    static class ColorStreamCreator
    {
        public static ActivityCommon.GenericUIntMap CreateColorStream(SO.ScannerInfo.TextureScanMode textureMode, ActivityCommon.GenericFloatMap xyzData, ActivityCommon.FlatImage frameBuffer, ActivityCommon.FlatImage textureBuffer, SensorProperties sensorProperties)
        {
            s_scanningLogger.Info("Creating color data");
            ActivityCommon.GenericUIntMap colorStream;
            // The color path needs device support and a mode other than Monochrome.
            if (SO.ScannerInfo.DeviceInfo.Current.isColorTextureSupported() && textureMode != SO.ScannerInfo.TextureScanMode.Monochrome)
                colorStream = ColorDataFromColorImages(xyzData, textureBuffer, sensorProperties);
            else
                colorStream = MonochromeFromFringeImages(xyzData, frameBuffer);
            s_scanningLogger.Info("Color data created.");
            return colorStream;
        }

        private static ActivityCommon.GenericUIntMap MonochromeFromFringeImages(ActivityCommon.GenericFloatMap xyzData,
                                                                                ActivityCommon.FlatImage frameBuffer)
        {
            int width = (int)frameBuffer.m_width;
            int height = (int)frameBuffer.m_height;

            // Started first so the confidence map is built alongside the pixel work; Result below
            // waits for it.
            Task<ActivityCommon.GenericUCharMap> textureConfidenceTask = Task.Run(() => CreateTextureConfidenceMap(xyzData, true, null));

            Pixel[] texturePixels = new Pixel[width * height];

            // combine all fringe projections for each point:
            for (int image = 0; image < frameBuffer.m_numberOfImages; image++)
                for (int pi = 0; pi < width * height; pi++)
                    texturePixels[pi].R += frameBuffer.m_imageDataPtr[width * height * image + pi];
            for (int pi = 0; pi < width * height; pi++)
            {
                // A summed value of 510 becomes about 0.667, and 765 becomes 1.0.
                texturePixels[pi].R /= 765;
                // The copies are needed: the filter uses R and G as scratch and reads B as the
                // original value.
                texturePixels[pi].G = texturePixels[pi].R;
                texturePixels[pi].B = texturePixels[pi].R;
            }
            ScanTextureData.correctLuminanceValuesGrey(width, height, texturePixels, 0.25f, 0.0f);


            ActivityCommon.GenericUIntMap colorStream = new ActivityCommon.GenericUIntMap((uint)width, (uint)height, 1, 1);

            ActivityCommon.GenericUCharMap textureConfidenceMap = textureConfidenceTask.Result;

            for (uint pi = 0; pi < colorStream.Width * colorStream.Height; pi++)
            {
                byte intensity = (byte)(texturePixels[pi].R * 255);
                byte confidence = textureConfidenceMap.Map[pi];

                // Below 16 the pixel turns white. From 16 to 31 it blends toward its grey, so
                // confidence 24 gives wa = 0.5 and intensity 100 becomes 177. From 32 on it is
                // kept.
                if (confidence < 16)
                    intensity = 255;
                else if (confidence < 32)
                {
                    float wa = ((confidence - 16f) / 16f);
                    float wb = 1.0f - wa;
                    intensity = (byte)(intensity * wa + (255 * wb));
                }
                colorStream.Map[pi] = ((uint)confidence) << 24 |
                              ((uint)intensity) << 16 |
                              ((uint)intensity) << 8 |
                              (uint)intensity;
            }
            return colorStream;
        }



        private static unsafe ActivityCommon.GenericUIntMap ColorDataFromColorImages(ActivityCommon.GenericFloatMap xyzData, ActivityCommon.FlatImage textureBuffer, SensorProperties sensorProperties)
        {
            int length = (int)(textureBuffer.m_width*textureBuffer.m_height);

            Task<ActivityCommon.GenericUCharMap> textureConfidenceTask = Task.Run(() =>
            {

                Span<byte> chan1Span = new Span<byte>(textureBuffer.m_imageDataPtr, 0, length);
                Span<byte> chan2Span = new Span<byte>(textureBuffer.m_imageDataPtr, length, length);
                Span<byte> chan3Span = new Span<byte>(textureBuffer.m_imageDataPtr, length * 2, length);
                float[] lumina = new float[length];
                for (int index = 0; index < length; index++)
                {
                    // The squared sum over 9 is the squared channel mean: 30, 60, 90 gives 3600.
                    // Since the depth terms are at most 1, this lowers confidence only when the
                    // sum is 2 or less (0.44).
                    float l = chan1Span[index] + chan2Span[index] + chan3Span[index];
                    lumina[index] = (l * l) / 9f;
                }

                return CreateTextureConfidenceMap(xyzData, false, lumina);
            });


            var gainMatrix = System.Numerics.Matrix4x4.Identity;

            var colorRow1 = sensorProperties.getRedBalancedGain();
            var colorRow2 = sensorProperties.getGreenBalancedGain();
            var colorRow3 = sensorProperties.getBlueBalancedGain();

            // Uses the plain gains on the diagonal if any balanced row is null or has an entry ≤
            // 0; M44 then stays 1, while the full matrix has M44 0.
            if ( colorRow1 is null || colorRow2 is null || colorRow3 is null ||
                colorRow1.Any(a => a <= 0) || colorRow2.Any(a => a <= 0) || colorRow3.Any(a => a <= 0) )
            {
                gainMatrix.M11 = sensorProperties.getRedGain();
                gainMatrix.M22 = sensorProperties.getGreenGain();
                gainMatrix.M33 = sensorProperties.getBlueGain();
            }
            else
            {
                gainMatrix = new System.Numerics.Matrix4x4(colorRow1[0], colorRow1[1], colorRow1[2], 0,
                                                           colorRow2[0], colorRow2[1], colorRow2[2], 0,
                                                           colorRow3[0], colorRow3[1], colorRow3[2], 0,
                                                           0, 0, 0, 0);
            }


            
            ActivityCommon.GenericUIntMap colorStream = new ActivityCommon.GenericUIntMap(xyzData.Width, xyzData.Height, 1);

            
            Span<byte> chan1Span = new Span<byte>(textureBuffer.m_imageDataPtr, 0, length);
            Span<byte> chan2Span = new Span<byte>(textureBuffer.m_imageDataPtr, length, length);
            Span<byte> chan3Span = new Span<byte>(textureBuffer.m_imageDataPtr, length * 2, length);

            fixed(byte* channel1 = chan1Span, channel2 = chan2Span, channel3 = chan3Span)
            {
                // Replaces the map allocated above; the merge loop indexes it up to length.
                colorStream.Map = ActivityControlNative.CombineRGBImages.Combine(length, channel1, channel2, channel3, gainMatrix);
            }

            ActivityCommon.GenericUCharMap textureConfidenceMap = textureConfidenceTask.Result;

            for (int index = 0; index < length; index++)
            {
                // Keeps the low 24 bits and ANDs the top byte with the confidence.
                colorStream.Map[index] &= 0x00FFFFFF | ((uint)textureConfidenceMap.Map[index]) << 24;
            }
            return colorStream;
        }

        /// <summary>
        /// zMaxDist is the depth step at which confidence drops to its floor of 1.
        /// </summary>
        private static ActivityCommon.GenericUCharMap CreateTextureConfidenceMap(ActivityCommon.GenericFloatMap xyzData, bool isMonoChromeMode, float[] lumina)
        {
            Trace.Assert(isMonoChromeMode || (lumina != null && lumina.Length == xyzData.Width * xyzData.Height));
            float zMaxDist = isMonoChromeMode ? 500.0f : 100.0f;

            (float zMin, float zMax)? medianMinMax = null;  
            if (!isMonoChromeMode)
                medianMinMax = CalculateMedianMinMax(xyzData);

            var result = CalculateColorConfidence(xyzData, zMaxDist, medianMinMax is not null ? (medianMinMax.Value.zMin, medianMinMax.Value.zMax, lumina) : null);

            if (isMonoChromeMode)
            {
                ErodeMonochromeTexture(result);
            }

            return result;
        }

        /// <summary>
        /// Spreads each pixel with confidence 0 or 1 over a disc with distance² ≤ 25. reachX covers
        /// rows row - 5 to row + 4, and reachY covers columns col - 5 to col + 4, stopping before w
        /// - 1.
        /// </summary>
        public static void ErodeMonochromeTexture(ActivityCommon.GenericUCharMap colorConfidence)
        {
            int h = (int)colorConfidence.Height;
            int w = (int)colorConfidence.Width;

            // Lets copy the color confidence data. As we do not know, which order we cross the whole image map,
            // we need this if we want to stay at the current value
            byte[] confidence = new byte[w * h];
            // Reads come from Map and writes go to the copy, so newly darkened pixels don't spread
            // again in this pass.
            colorConfidence.Map.CopyTo(confidence, 0);

            // Go through the image map
            for (int row = 0; row < h; row++)
            {
                for (int col = 0; col < w; col++)
                {
                    byte color = colorConfidence.Map[col + row * w];
                    
                    if (color <= 1) // Black
                    {
                        for (int reachX = Math.Max(row - 5, 0); reachX < Math.Min(row + 5, h); reachX++)
                        {
                            for (int reachY = Math.Max(col - 5, 0); reachY < Math.Min(col + 5, w - 1); reachY++)
                            {
                                if (((reachY - col) * (reachY - col) + (reachX - row) * (reachX - row)) <= 25)
                                { // Neighbor Square
                                    //Draw a radius
                                    confidence[reachY + reachX * w] = color;
                                }
                            }
                        }
                    }
                }
            }

            colorConfidence.Map = confidence;
        }


        /// <summary>
        /// Each valid interior point gets 1 to 255 from the smallest of its neighbor terms and,
        /// with trueColorData, the depth and lumina terms; border pixels and z = -1 are skipped.
        /// </summary>
        public static ActivityCommon.GenericUCharMap CalculateColorConfidence(ActivityCommon.GenericFloatMap xyzData, float zMaxDist,
                                                                              (float, float, float[])? trueColorData)
        {
            int rows = (int)xyzData.Height;
            int cols = (int)xyzData.Width;
            int dims = (int)xyzData.Dimensions;

            ActivityCommon.GenericUCharMap colorConfidence = new ActivityCommon.GenericUCharMap((uint)cols, (uint)rows, 1, 0, null, true);

            float[] mapPts = xyzData.Map;
            byte[] colorConf = colorConfidence.Map;

            for (int row = 1; row < rows - 1; row++)
            {
                for (int col = 1; col < cols - 1; col++)
                {
                    float z0 = mapPts[col * dims + row * cols * dims + 2];
                    if (z0 == -1) // Invalid data
                        continue;
                    float z1 = mapPts[(col - 1) * dims + row * cols * dims + 2];
                    float z2 = mapPts[(col + 1) * dims + row * cols * dims + 2];
                    float z3 = mapPts[col * dims + (row - 1) * cols * dims + 2];
                    float z4 = mapPts[col * dims + (row + 1) * cols * dims + 2];

                    // With zMaxDist 100, a neighbor 25 away gives 0.75, or 191 after scaling; a
                    // step of 100 or more ends at 1.
                    float tmp1 = (1 - Math.Abs(z0 - z1) / zMaxDist);
                    float tmp2 = (1 - Math.Abs(z0 - z2) / zMaxDist);
                    float tmp3 = (1 - Math.Abs(z0 - z3) / zMaxDist);
                    float tmp4 = (1 - Math.Abs(z0 - z4) / zMaxDist);
                    float maxTmp = Math.Min(Math.Min(tmp1,tmp2), Math.Min(tmp3,tmp4));
                    
                    if (trueColorData is not null)
                    {
                        // With a median range of 200 to 400, z0 = 300 gives 0.5² = 0.25, which
                        // caps confidence at 63.
                        var tmp = (z0 - trueColorData.Value.Item1) / (trueColorData.Value.Item2 - trueColorData.Value.Item1) * ((z0 - trueColorData.Value.Item1) / (trueColorData.Value.Item2 - trueColorData.Value.Item1));
                        maxTmp = Math.Min(Math.Min(maxTmp, tmp), trueColorData.Value.Item3[col + row * (int)cols]);
                    }

                    //limit the confidence betweeen 1 to 255: 
                    colorConf[col + row * cols] = (byte)(Math.Min(255, Math.Max(1, 255 * maxTmp)));
                }
            }

            return colorConfidence;
        }

        /// <summary>
        /// Finds the min and max of the median of each interior cross, skipping crosses that
        /// contain -1. Index i maps to row 1 + i / (width - 2); width 10 and i = 9 give row 2, col
        /// 2. With no valid cross the result is (float.MaxValue, float.MinValue).
        /// </summary>
        private static (float, float) CalculateMedianMinMax(ActivityCommon.GenericFloatMap xyzData)
        {
            var height = (int)xyzData.Height;
            var width = (int)xyzData.Width;
            var dims = (int)xyzData.Dimensions;
            float zMin = float.MaxValue, zMax = float.MinValue;
            var syncRoot = new object();

            Parallel.For(0, (width - 2) * (height - 2), () => (float.MaxValue, float.MinValue), (i, state, local) =>
            {
                var row = 1 + i / (width - 2);
                var col = 1 + i % (width - 2);

                float z0 = xyzData.Map[col * dims + row * width * dims + 2];
                float z1 = xyzData.Map[(col - 1) * dims + row * width * dims + 2];
                float z2 = xyzData.Map[(col + 1) * dims + row * width * dims + 2];
                float z3 = xyzData.Map[col * dims + (row - 1) * width * dims + 2];
                float z4 = xyzData.Map[col * dims + (row + 1) * width * dims + 2];
                if (z0 == -1 || z1 == -1 || z2 == -1 || z3 == -1 || z4 == -1)
                    return local;

                var z = CalculateMedian(z0, z1, z2, z3, z4);
                return (Math.Min(local.Item1, z), Math.Max(local.Item2, z));
            },
            local =>
            {
                lock (syncRoot)
                {
                    zMin = Math.Min(local.Item1, zMin);
                    zMax = Math.Max(local.Item2, zMax);
                }
            });
            return (zMin, zMax);
        }

        /// <summary>
        /// Sorts two pairs and drops the lowest of the first four, which can't be the median, then
        /// reuses z0 for z4. Tracing 5, 4, 3, 2, 1 leaves z3 = 3 and z0 = 4, so 3 is returned.
        /// </summary>
        public static float CalculateMedian(float z0, float z1, float z2, float z3, float z4)
        {
            if (z1 < z0)
                (z0, z1) = (z1, z0);
            if (z3 < z2)
                (z2, z3) = (z3, z2);
            if (z2 < z0)
                (z1, z3, z2) = (z3, z1, z0);
            z0 = z4;
            if (z1 < z0)
                (z0, z1) = (z1, z0);
            if (z0 < z2)
                (z3, z0) = (z1, z2);
            return z3 < z0 ? z3 : z0;
        }

        private static readonly Logger s_scanningLogger = Logger.GetLogger("Scanning");
    }

    static class ScanTextureData
    {
        /// <summary>
        /// Convolves the image with gaussian filter.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="frequency">The frequency. 0.0 &lt= frequency &lt= 1.0</param>
        private static void gaussianFilter(int width, int height, Pixel[] pixels, float frequency)
        {
            // Each pass computes lastR·(1 - f) + value·f; with f = 0.25, 0.8 and 0.4 give 0.7.
            // Rows run forward into G and back into R, and columns do the same, so R ends smoothed
            // and B is untouched.
            float f = frequency;
            float rf = 1.0f - f;
            for (int y = 0; y < height; y++)
            {
                float lastR = pixels[y * width].R;
                for (int x = 0; x < width; x++)
                {
                    lastR = lastR * rf + pixels[x + y * width].R * f;
                    pixels[x + y * width].G = lastR;
                }
                lastR = pixels[(width - 1) + y * width].G;
                for (int x = width - 1; x >= 0; x--)
                {
                    lastR = lastR * rf + pixels[x + y * width].G * f;
                    pixels[x + y * width].R = lastR;
                }
            }

            for (int x = 0; x < width; x++)
            {
                float lastR = pixels[x].R;
                for (int y = 0; y < height; y++)
                {
                    lastR = lastR * rf + pixels[x + y * width].R * f;
                    pixels[x + y * width].G = lastR;
                }
                lastR = pixels[x + (height - 1) * width].G;
                // Like the row pass, this second column pass runs in reverse.
                for (int y = height - 1; y >= 0; y--)
                {
                    lastR = lastR * rf + pixels[x + y * width].G * f;
                    pixels[x + y * width].R = lastR;
                }
            }
        }


        /// <summary>
        /// Corrects the luminance values.
        /// </summary>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        /// <param name="pixels">The pixels.</param>
        /// <param name="frequency">The frequency.</param>
        /// <param name="weight">The weight.</param>
        public static void correctLuminanceValuesGrey(int width, int height, Pixel[] pixels, float frequency, float weight)
        {
            // Clamps weight to [0, 1] and frequency to [0.01, 0.99]; after the filter, R holds the
            // smoothed value and B the original.
            weight = (weight > 1.0f) ? 1.0f : ((weight < 0.0f) ? 0.0f : weight);
            frequency = (frequency > 0.99f) ? 0.99f : ((frequency < 0.01f) ? 0.01f : frequency);

            // calculated smoothed image with gaussian filter
            gaussianFilter(width, height, pixels, frequency);

            // add high-frequency image to original image
            // mean value of original image stays the same
            // make sure not to over- or undershoot the [0.0; 1.0] interval
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Original 0.4 over smoothed 0.5 gives 0.7; 0.6 over 0.5 gives 1.3, clamped to
                    // 1.0; equal values give 1.0.
                    float enhR = (pixels[x + y * width].B / pixels[x + y * width].R - 1.0f) * 1.5f + 1.0f;

                    float originalR = pixels[x + y * width].B;
                    float newR = enhR * (1.0f - weight) + originalR * weight;

                    newR = newR > 1.0f ? 1.0f : newR;
                    newR = newR < 0.0f ? 0.0f : newR;
                    pixels[x + y * width].R = newR;
                    pixels[x + y * width].G = newR;
                    pixels[x + y * width].B = newR;
                }
            }
        }
    }
}
