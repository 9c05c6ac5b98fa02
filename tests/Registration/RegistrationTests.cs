using System;
using System.Collections.Generic;
using System.IO;
using MultiViewRegistration;
using PcmStorage;
using Xunit;

namespace Activity.Tests.Registration
{
    public class RegistrationTests : IDisposable
    {
        private readonly string m_dir = Path.Combine(Path.GetTempPath(), "reg-tests-" + Guid.NewGuid().ToString("N"));

        public RegistrationTests()
        {
            Directory.CreateDirectory(m_dir);
        }

        public void Dispose()
        {
            PCMCache.Instance().Clear();
            Directory.Delete(m_dir, true);
        }

        /// <summary>
        /// A 20x20 PCM of a flat grid at height z; pixels with x >= bumpFrom are raised by 3 mm, pixels with
        /// x >= gapFrom moved 10 spacings away.
        /// </summary>
        private string MakePcm(string name, float z, int bumpFrom = int.MaxValue, int gapFrom = int.MaxValue, float spacing = 1.0f)
        {
            var pcm = new PcmFile(20, 20);
            for (int y = 0; y < 20; y++)
                for (int x = 0; x < 20; x++)
                {
                    int i = y * 20 + x;
                    pcm.Xyz[3 * i] = (x >= gapFrom ? x + 10 : x) * spacing;
                    pcm.Xyz[3 * i + 1] = y * spacing;
                    pcm.Xyz[3 * i + 2] = x >= bumpFrom ? z + 3 : z;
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

            minuend.Subtract(new List<PCMRegistrationObjectDesc> { subtrahend }, 0.3f, new List<string> { diff });

            PcmFile result = PcmFile.Read(diff);
            Assert.Equal(5 * 20, result.CountValid());
            Assert.True(result.IsValid(15));
            Assert.False(result.IsValid(14));
        }

        [Fact]
        public void ExtractLargestRegionKeepsOnlyTheBiggerOfTwoSeparatedParts()
        {
            string file = MakePcm("two-parts.pcm", 0, gapFrom: 15, spacing: 0.1f);
            PCMRegistrationObjectDesc rod = Object("Parts", file);

            rod.ExtractLargestRegion();

            PcmFile result = PcmFile.Read(file);
            Assert.Equal(15 * 20, result.CountValid());
            Assert.False(result.IsValid(15));
        }

        [Fact]
        public void SubtractRefusesAWrongNumberOfDestinationFiles()
        {
            PCMRegistrationObjectDesc minuend = Object("Minuend", MakePcm("minuend.pcm", 0));

            Assert.Throws<ArgumentException>(() =>
                minuend.Subtract(new List<PCMRegistrationObjectDesc>(), 0.3f, new List<string>()));
        }
    }
}
