/*
 * Writes scanner image buffers to disk and fits a weighted plane to 3D points by least squares.
 * ImageDumping builds file names and palettes, then passes each plane of a flat image buffer, by
 * pixel offset, to the bitmap saver as an indexed PNG. It also writes a depth map as a 16-bit PGM.
 * Plane is filled with ReserveData and AddPoint. CalculatePlaneFitValues then runs Fit and Check,
 * zeroes outlier confidences through ResidualFilter and refits, with all steps reading and
 * rewriting the shared point, Confidence, Intercept and Coefficients state.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using SO.Utils;
using System.Linq;
using System.Diagnostics;

namespace ActivityControl
{
    static class ImageDumping
    {
        /// <summary>
        /// Names are in r, g, b order, which is the plane order DumpColorImageSet saves; camera 1
        /// and counter 7 give 1_07_texture_r.png.
        /// </summary>
        public static IEnumerable<string> DumpColorImageSetNames(string path, int cameraIndex, int globalCounter, string suffix = "")
            => new string[] { "r", "g", "b" }.Select(color => System.IO.Path.Combine(path, $"{cameraIndex}_{globalCounter:00}_texture{suffix}_{color}.png"));
        /// <summary>
        /// One name per image, with the index padded to two digits: camera 0, counter 3 and three
        /// images give 0_03_fringe_00.png to 0_03_fringe_02.png.
        /// </summary>
        public static IEnumerable<string> DumpFringeImageSetNames(string path, int cameraIndex, int globalCounter, uint numberOfFringeImages, string suffix = "")
            => Enumerable.Range(0, (int)numberOfFringeImages).Select(imageIndex => System.IO.Path.Combine(path, $"{cameraIndex}_{globalCounter:00}_fringe{suffix}_{imageIndex:00}.png"));

        public static void DumpFringeImageSet(ActivityCommon.FlatImage imageBuffer, string path, int cameraIndex, int globalCounter, string suffix = "")
        {
            // Create monochrome bitmap (r = g = b)
            byte[] colors = new byte[1024];
            // Each of the 256 four-byte entries maps index c to grey c with the fourth byte 255,
            // so raw sample values show as grey.
            for (uint c = 0; c < 256; c++)
            {
                colors[c * 4] = (byte)c;
                colors[c * 4 + 1] = (byte)c;
                colors[c * 4 + 2] = (byte)c;
                colors[c * 4 + 3] = 255;
            }
            // Create one file per image
            List<string> fileNames = Enumerable.ToList(DumpFringeImageSetNames(path, cameraIndex, globalCounter, imageBuffer.m_numberOfImages, suffix));
            // Images lie back to back, so image n starts at n × width × height; for 640×480 the
            // second one begins at 307200.
            uint numberOfPixels = imageBuffer.m_width * imageBuffer.m_height;
            for (uint image = 0; image < imageBuffer.m_numberOfImages; image++)
            {
                BitmapUtils.SaveIndexedBitmapAsPNG(fileNames[(int)image], colors, imageBuffer.m_width, imageBuffer.m_height, imageBuffer.m_imageDataPtr, image * numberOfPixels);
            }
        }

        public static void DumpColorImageSet(ActivityCommon.FlatImage textureImages, string path, int cameraIndex, int globalCounter, string suffix = "")
        {
            // Each palette ramps a different byte of the entry: red byte 2, green byte 1, blue
            // byte 0, with byte 3 at 255 in all.
            byte[] blueData = new byte[1024];
            byte[] greenData = new byte[1024];
            byte[] redData = new byte[1024];

            for (int i = 0; i < 256; i++)
            {
                redData[i * 4 + 2] = (byte)i;
                greenData[i * 4 + 1] = (byte)i;
                blueData[i * 4] = (byte)i;
                redData[i * 4 + 3] = 255;
                greenData[i * 4 + 3] = 255;
                blueData[i * 4 + 3] = 255;
            }

            // Plane 0 goes to the r file with the red palette, plane 1 to g and plane 2 to b; the
            // offsets assume exactly the three names checked below.
            uint numberOfPixels = textureImages.m_width * textureImages.m_height;
            string[] fileNames = Enumerable.ToArray(DumpColorImageSetNames(path, cameraIndex, globalCounter, suffix));
            Trace.Assert(fileNames.Length == 3);
            BitmapUtils.SaveIndexedBitmapAsPNG(fileNames[0], redData, textureImages.m_width, textureImages.m_height, textureImages.m_imageDataPtr, 0);
            BitmapUtils.SaveIndexedBitmapAsPNG(fileNames[1], greenData, textureImages.m_width, textureImages.m_height, textureImages.m_imageDataPtr, numberOfPixels);
            BitmapUtils.SaveIndexedBitmapAsPNG(fileNames[2], blueData, textureImages.m_width, textureImages.m_height, textureImages.m_imageDataPtr, 2 * numberOfPixels);
        }

        /// <summary>
        /// Writes a height map as a 16-bit binary PGM (most significant byte first).
        /// </summary>
        public static void WriteDebugDepthMap(string fileName, int width, int height, ushort[] depthMap)
        {
            using (var stream = new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                var header = System.Text.Encoding.ASCII.GetBytes($"P5\n{width} {height}\n65535\n");
                stream.Write(header, 0, header.Length);
                // Needs at least width × height samples, or indexing throws; 0x1234 is written as
                // 0x12 then 0x34.
                for (int i = 0; i < width * height; i++)
                {
                    stream.WriteByte((byte)(depthMap[i] >> 8));
                    stream.WriteByte((byte)depthMap[i]);
                }
            }
        }
    }

    /// <summary>
    /// Points are packed three floats each in XYZCoordinates, with one weight each in Confidence; a
    /// weight of 0 leaves a point out of every sum.
    /// </summary>
    sealed class Plane
    {
        public double[] Coefficients { get; set; } = null!;
        /// <summary>
        /// Set by Check as 1 minus the squared residuals over the spread of the weighted targets,
        /// or 1.0 when that spread is 0.
        /// </summary>
        public double ResidualSquared { get; set; }
        public double Residual { get; set; }
        public double MinResidual { get; set; }
        public double MaxResidual { get; set; }
        public int NumberOfObservations { get; set; }
        public float[] XYZCoordinates { get; set; } = null!;
        public float[] Confidence { get; set; } = null!;
        public int NumberOfPoints { get; set; }
        /// <summary>
        /// This is the d in n·p = d: 1.0 while Fit solves, then the distance from the origin.
        /// </summary>
        public double Intercept { get; set; }
        public double DistanceFromOrigin { get; set; }

        /// <summary>
        /// Clear the internal buffers.
        /// </summary>
        public void ClearData()
        {
            if (XYZCoordinates != null)
                XYZCoordinates = null!;
            if (Confidence != null)
                Confidence = null!;
            if (Coefficients != null)
                Coefficients = null!;

            NumberOfPoints = 0;
        }

        /// <summary>
        /// The arrays don't grow, so calling AddPoint more than n times throws.
        /// </summary>
        public void ReserveData(int n)
        {
            ClearData();
            XYZCoordinates = new float[3 * n];
            Confidence = new float[n];
        }

        public void AddPoint(float x, float y, float z, float confidence)
        {
            XYZCoordinates[3 * NumberOfPoints] = x;
            XYZCoordinates[3 * NumberOfPoints + 1] = y;
            XYZCoordinates[3 * NumberOfPoints + 2] = z;
            Confidence[NumberOfPoints] = confidence;
            NumberOfPoints++;
        }

        /// <summary>
        /// Solves the weighted normal equations (AᵀA)c = Aᵀb, with the points as rows of A and b
        /// equal to Intercept. Each row is scaled by its confidence, so the weight enters squared.
        /// </summary>
        public double[]? CalculateCoefficients()
        {
            Coefficients = null!;

            double[] ata = new double[9];
            double[] atb = new double[3];
            NumberOfObservations = Confidence.Count(x => x > 0);
            // Calculate coefficients for each equation with the ATA-Matrix and the ATB-Vector
            for (int i = 0; i < 3; i++)
            {
                // Only j ≤ i is summed; the mirrored store fills the rest because AᵀA is
                // symmetric.
                for (int j = 0; j <= i; j++)
                {
                    double sum = 0;        // ATA-Matrix-Element 
                    for (int k = 0; k < NumberOfPoints; k++)
                        sum += XYZCoordinates[3 * k + j] * Confidence[k] * XYZCoordinates[3 * k + i] * Confidence[k];
                    ata[j * 3 + i] = sum;
                    if (j != i)
                        ata[i * 3 + j] = sum;
                }

                // Calculate the ATB-Vector
                double atbSum = 0;
                for (int k = 0; k < NumberOfPoints; k++)
                    atbSum += Intercept * Confidence[k] * XYZCoordinates[3 * k + i] * Confidence[k];
                atb[i] = atbSum;
            }

            // A return of 0 means no solution; otherwise the coefficients are read back from atb,
            // the array passed in.
            if (Data3D.RCalc(ata, 3, atb, 1) == 0)
            {
                Coefficients = null!;
                return null;
            }
            return Coefficients = atb;
        }

        public bool Check()
        {
            if (Coefficients == null)
                return false;

            // Kalkuliriere den Mittelwert aller Zielwerte
            double y0 = 0;
            for (int i = 0; i < NumberOfPoints; i++)
                y0 += Intercept * Confidence[i];
            y0 /= NumberOfObservations;

            // Hilfsgrößen für die Varianzreduktion (SQR: Summe der Quadrate)
            double sqr0 = 0;
            // With all confidences equal, every target equals y0, so sqr0 is 0 and ResidualSquared
            // falls back to 1.0.
            for (int i = 0; i < NumberOfPoints; i++)
                if (Confidence[i] > 0)
                    sqr0 += (Intercept * Confidence[i] - y0) * (Intercept * Confidence[i] - y0);

            // Kalkulation der Residuen der Filterung
            double sqr = 0;                                                 // Summe der Quadrate der Residuen
            MaxResidual = 0;                                                // Größtes Residuum
            MinResidual = 0;                                                // Kleinstes Residuum
            for (int i = 0; i < NumberOfPoints; i++)
            {
                double v = 0;
                for (int j = 0; j < 3; j++)                                 // Hier wird die Normale x Punktkoordinaten gerechnet
                    v += Coefficients[j] * XYZCoordinates[3 * i + j] * Confidence[i];
                v -= Intercept * Confidence[i];                             // und der Offset abgezogen
                sqr += v * v;                                               // Berechnung der Summe der Quadrate
                if (v > MaxResidual)
                    MaxResidual = v;
                if (v < MinResidual)
                    MinResidual = v;
            }
            ResidualSquared = sqr0 == 0 ? 1.0f : 1 - sqr / sqr0;
            // Needs at least two observations to be finite; sqr 0.09 over 10 observations gives
            // sqrt(0.01) = 0.1.
            Residual = Math.Sqrt(sqr / (NumberOfObservations - 1));

            return true;
        }

        /// <summary>
        /// Zeroes the confidence of points deviating by more than 4 × Residual and returns their
        /// count. It skips the pass when Check's extremes already lie inside that band. With
        /// Residual 0.5 the band is ±2, so a point 2.3 off is dropped. Points already at 0 give v =
        /// 0 and are never counted again.
        /// </summary>
        public int ResidualFilter(double[] c)
        {
            float residualMax = 4f * (float)Residual;
            int number = 0;
            if (MaxResidual < residualMax && MinResidual > -residualMax)
                return 0;

            for (int i = 0; i < NumberOfPoints; i++)
            {
                double v = 0;
                for (int j = 0; j < 3; j++)     // Hier wird die Normale * Punktkoordinaten gerechnet
                    v += c[j] * XYZCoordinates[3 * i + j] * Confidence[i];
                if (Math.Abs(v - Intercept * Confidence[i]) > residualMax)		  // Abweichung zu groß?
                {
                    Confidence[i] = 0;
                    number++;
                }
            }
            return number;
        }

        /// <summary>
        /// Find the best-fitting plane
        /// in a least-squares sense.
        /// </summary>
        public bool Fit()
        {
            // Solves n·p = 1 and then normalizes: points on z = 2 give c = (0, 0, 0.5), k = 0.5,
            // unit normal (0, 0, 1) and distance 2.
            Intercept = 1.0;

            if (CalculateCoefficients() == null)
                return false;

            double k = Math.Sqrt(
                Coefficients![0] * Coefficients[0] +
                Coefficients[1] * Coefficients[1] +
                Coefficients[2] * Coefficients[2]
                );
            for (int i = 0; i < 3; i++)
                Coefficients[i] /= k;

            DistanceFromOrigin = 1.0 / k;
            // From here on, Check and ResidualFilter measure signed distances to the plane.
            Intercept = DistanceFromOrigin;

            return true;
        }

        /// <summary>
        /// Allows up to nine removal-and-refit rounds. It stops when nothing is removed, or when
        /// 1000 or fewer observations would remain. saved holds the confidences that match the last
        /// fit.
        /// </summary>
        public bool CalculatePlaneFitValues()
        {
            if (!Fit())
                return false;

            var result = Check();
            var saved = (float[])Confidence.Clone();

            // The ResidualFilter call in the condition has already zeroed points when the loop
            // exits; 1500 observations with 600 removed leave 900, which ends the loop without a
            // refit.
            for (int remove = ResidualFilter(Coefficients!), j = 1; j < 10 && remove > 0 && NumberOfObservations - remove > 1000; remove = ResidualFilter(Coefficients!), j++)
            {
                var mad = MaxResidual > -MinResidual ? (float)MaxResidual : (float)-MinResidual;

                log.Debug("Fit {0}: err={1}, maxdev={2}", new object[] { j, Residual, mad });
                if (!Fit())
                    return false;

                result = Check();
                saved = (float[])Confidence.Clone();
            }
            // Points zeroed without a refit make the count differ, so the confidences of the last
            // fit are restored.
            if (Confidence.Count(x => x > 0) != NumberOfObservations)
                Confidence = saved;

            return result;
        }

        protected SO.Logging.Logger log = SO.Logging.Logger.GetLogger("Data");
    }
}
