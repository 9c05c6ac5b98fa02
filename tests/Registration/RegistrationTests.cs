/*
 * Tests registration operations on point-cloud (PCM) files. Each test builds synthetic 20x20 grids
 * with MakePcm in a temporary folder unique to the test instance, wraps them in
 * PCMRegistrationObjectDesc objects and checks the written result files. Subtract and
 * ExtractLargestRegion results are read back with PcmFile, and the slot images are read as raw
 * pixels. Dispose clears the shared PCMCache and deletes the folder, so cached clouds and files
 * never carry over to the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MultiViewRegistration;
using PcmStorage;
using Xunit;

namespace Activity.Tests.Registration
{
    public class RegistrationTests : IDisposable
    {
        /// <summary>
        /// A new GUID per test-class instance, so tests running side by side never share files.
        /// </summary>
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "reg-tests-" + Guid.NewGuid().ToString("N"));

        public RegistrationTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            // The cache comes from Instance() and outlives this object, so it is emptied before
            // its files are deleted.
            PCMCache.Instance().Clear();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// A 20x20 PCM of a flat grid at height z, in micrometres as the scanner writes them; pixels with
        /// x >= bumpFrom are raised by 3 mm, pixels with x >= gapFrom moved 10 spacings away.
        /// </summary>
        private string MakePcm(string name, float z, int bumpFrom = int.MaxValue, int gapFrom = int.MaxValue, float spacing = 1000f)
        {
            var pcm = new PcmFile(20, 20);
            for (int y = 0; y < 20; y++)
                for (int x = 0; x < 20; x++)
                {
                    // Row-major index: pixel (x=15, y=0) is index 15, which the Subtract test
                    // checks.
                    int i = y * 20 + x;
                    // With gapFrom 15 and spacing 100, x=14 sits at 1400 and x=15 at 2500, a jump
                    // of 11 spacings against 1 inside each part.
                    pcm.Xyz[3 * i] = (x >= gapFrom ? x + 10 : x) * spacing;
                    pcm.Xyz[3 * i + 1] = y * spacing;
                    // The bump adds 3000, which is 3 mm in micrometres.
                    pcm.Xyz[3 * i + 2] = x >= bumpFrom ? z + 3000 : z;
                    // Every pixel is written valid, so CountValid on an untouched grid is 400.
                    pcm.Confidence[i] = 1.0f;
                }
            string path = Path.Combine(m_dir, name);
            pcm.Write(path);
            return path;
        }

        private static PCMRegistrationObjectDesc Object(string name, string file)
        {
            var rod = new PCMRegistrationObjectDesc(name);
            rod.AddPCMFile(file);
            return rod;
        }

        [Fact]
        public void SubtractWritesThePointsFartherThanTheToleranceFromTheSubtrahend()
        {
            PCMRegistrationObjectDesc minuend = Object("Minuend", MakePcm("minuend.pcm", 0, bumpFrom: 15));
            PCMRegistrationObjectDesc subtrahend = Object("Subtrahend", MakePcm("subtrahend.pcm", 0));
            string diff = Path.Combine(m_dir, "diff.pcm");

            // One subtrahend with one matching destination file; the tolerance 0.3 lies well below
            // the 3 mm bump.
            minuend.Subtract(new List<PCMRegistrationObjectDesc> { subtrahend }, 0.3f, new List<string> { diff });

            PcmFile result = PcmFile.Read(diff);
            // Only the raised columns x=15..19 differ, which gives 5 columns times 20 rows = 100
            // valid points.
            Assert.Equal(5 * 20, result.CountValid());
            // Index 15 (x=15, y=0) is raised and kept; index 14 (x=14, y=0) lies flat on the
            // subtrahend and is dropped.
            Assert.True(result.IsValid(15));
            Assert.False(result.IsValid(14));
        }

        [Fact]
        public void ExtractLargestRegionKeepsOnlyTheBiggerOfTwoSeparatedParts()
        {
            // Gives a left part of 15 columns and a right part of 5 columns.
            string file = MakePcm("two-parts.pcm", 0, gapFrom: 15, spacing: 100f);
            PCMRegistrationObjectDesc rod = Object("Parts", file);

            rod.ExtractLargestRegion();

            // The result is read from the same path, so the operation rewrites its input file.
            PcmFile result = PcmFile.Read(file);
            // 15 columns times 20 rows = 300 points of the larger part remain.
            Assert.Equal(15 * 20, result.CountValid());
            Assert.False(result.IsValid(15));
        }

        /// <summary>The pixel bytes of a binary PGM or PPM file with maximum value 255.</summary>
        private static byte[] Pixels(string file)
        {
            // Relies on a header of exactly three newline-terminated lines, with the magic, the
            // size and the maximum value.
            byte[] bytes = File.ReadAllBytes(file);
            int start = 0;
            // start advances past each byte, including the third newline, so it ends on the first
            // pixel byte.
            for (int lines = 0; lines < 3; start++)
                if (bytes[start] == '\n')
                    lines++;
            return bytes.Skip(start).ToArray();
        }

        [Fact]
        public void ExtractMultiDieSlotsWritesTheSlotMaskAndTheLabelImage()
        {
            // gapFrom 10 splits the holder into two parts of 10 columns each, so two slots are
            // expected.
            PCMRegistrationObjectDesc rod = Object("MDHolder", MakePcm("holder.pcm", 0, gapFrom: 10, spacing: 100f));
            // The clouds are loaded into the cache before the slot extraction runs on this object.
            rod.LoadFilesIntoCache();
            var param = new PCMRegistrationObjectDesc.ExtractMultiDieSlotParameters
            {
                BinarySlotMask = Path.Combine(m_dir, "BinaryMask.pgm"),
                LabelImage = Path.Combine(m_dir, "LabelImage.ppm")
            };

            rod.ExtractMultiDieSlots(m_dir, param);

            byte[] mask = Pixels(param.BinarySlotMask);
            byte[] labels = Pixels(param.LabelImage);
            // The label image is RGB, with three bytes for every mask byte.
            Assert.Equal(3 * mask.Length, labels.Length);
            Assert.Contains((byte)255, mask);
            // Groups pixel indices by whether the mask is 0, and maps each to its label colour
            // packed as 0xRRGGBB.
            var colours = Enumerable.Range(0, mask.Length).GroupBy(i => mask[i] == 0, i => labels[3 * i] << 16 | labels[3 * i + 1] << 8 | labels[3 * i + 2]);
            // Pixels outside the mask are all labelled black (colour 0).
            Assert.Equal(new[] { 0 }, colours.Single(g => g.Key).Distinct());
            // Pixels inside the mask carry exactly two distinct non-zero colours, one for each
            // separated part.
            Assert.Equal(2, colours.Single(g => !g.Key).Distinct().Count(c => c != 0));
        }

        [Fact]
        public void SubtractRefusesAWrongNumberOfDestinationFiles()
        {
            PCMRegistrationObjectDesc minuend = Object("Minuend", MakePcm("minuend.pcm", 0));

            // An empty subtrahend list with an empty destination list must be rejected with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() =>
                minuend.Subtract(new List<PCMRegistrationObjectDesc>(), 0.3f, new List<string>()));
        }
    }
}
