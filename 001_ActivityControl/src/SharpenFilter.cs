/*
 * Sharpens each image of a FlatImage stack in place. It blurs the image with a separable Gaussian,
 * a horizontal pass and then a vertical pass, and pushes every pixel away from that blur. The
 * images lie one after another in m_imageDataPtr, each w*h bytes long. Each iteration works on the
 * output of the one before, so more iterations sharpen more.
 */
using System;
using ActivityCommon;

namespace ActivityControl
{
    /// <summary>
    /// Pencil scan mode: sharpens the fringe images by unsharp masking (image + (image - blurred
    /// image)) with a Gaussian of the configured kernel size and sigma (in hundredths of a pixel).
    /// </summary>
    public static class SharpenFilter
    {
        public static void sharpenFringeImagesInplace(FlatImage images, int iterations)
        {
            // The OR with 1 forces an odd size, so the kernel has a center tap. For example, 4
            // becomes 5, 6 becomes 7 and 5 stays 5. A setting below 1 gives 1, which means no
            // blur.
            int kernelSize = Math.Max(1, Tools.SystemSettings.Instance.FringeImageSharpenKernelSize) | 1;
            // The setting is in hundredths of a pixel, so 150 gives sigma 1.5. A floor of 0.01
            // keeps the exponent finite.
            double sigma = Math.Max(0.01, Tools.SystemSettings.Instance.FringeImageSharpenSigma / 100.0);
            int radius = kernelSize / 2;
            var kernel = new double[kernelSize];
            double sum = 0.0;
            for (int k = -radius; k <= radius; k++)
                sum += kernel[k + radius] = Math.Exp(-k * k / (2 * sigma * sigma));
            // Normalizing makes the weights sum to 1, so flat areas come out unchanged. For
            // example, size 3 with sigma 1 gives 0.607, 1, 0.607, which normalizes to 0.274,
            // 0.452, 0.274.
            for (int k = 0; k < kernelSize; k++)
                kernel[k] /= sum;

            int w = (int)images.m_width, h = (int)images.m_height;
            // A count of 0 is still treated as one image.
            int count = (int)Math.Max(1, images.m_numberOfImages);
            var blurred = new double[w * h];
            var row = new double[w * h];
            for (int image = 0; image < count; image++)
            {
                int offset = image * w * h;
                for (int iteration = 0; iteration < iterations; iteration++)
                {
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                        {
                            double v = 0.0;
                            for (int k = -radius; k <= radius; k++)
                                v += kernel[k + radius] * images.m_imageDataPtr[offset + y * w + Math.Min(w - 1, Math.Max(0, x + k))];
                            row[y * w + x] = v;
                        }
                    for (int y = 0; y < h; y++)
                        for (int x = 0; x < w; x++)
                        {
                            double v = 0.0;
                            for (int k = -radius; k <= radius; k++)
                                v += kernel[k + radius] * row[Math.Min(h - 1, Math.Max(0, y + k)) * w + x];
                            blurred[y * w + x] = v;
                        }
                    for (int i = 0; i < w * h; i++)
                    {
                        // Twice the pixel minus the blur, which is the same as the pixel plus
                        // (pixel − blur).
                        double sharpened = 2.0 * images.m_imageDataPtr[offset + i] - blurred[i];
                        // The result is rounded and clamped to a byte. For example, 2·200−150
                        // gives 250, but 2·240−180 gives 300, which is stored as 255.
                        images.m_imageDataPtr[offset + i] = (byte)Math.Min(255.0, Math.Max(0.0, Math.Round(sharpened)));
                    }
                }
            }
        }
    }
}
