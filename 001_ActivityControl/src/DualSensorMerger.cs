using System;
using System.Collections.Generic;
using System.Threading;
using ActivityCommon;
using TallaRel;

namespace ActivityControl
{
    /// <summary>
    /// Merges the data of a second 3D sensor into the first one's: the secondary sensor keeps only
    /// the points where the primary sensor measured nothing nearby. Runs as a worker that lives
    /// from Run until RequestTerminate.
    /// </summary>
    public class DualSensorMerger
    {
        private readonly ManualResetEvent m_started = new ManualResetEvent(false);
        private readonly ManualResetEvent m_terminate = new ManualResetEvent(false);
        private Exception m_initFailure;

        public void Run()
        {
            try
            {
                m_terminate.Reset();
            }
            catch (Exception e)
            {
                m_initFailure = e;
            }
            m_started.Set();
            m_terminate.WaitOne();
        }

        public void ThrowOnInitFailure()
        {
            m_started.WaitOne();
            if (m_initFailure != null)
                throw new InvalidOperationException("Dual sensor merger failed to start", m_initFailure);
        }

        public void RequestTerminate()
        {
            m_terminate.Set();
        }

        /// <summary>
        /// Returns a mask over the secondary map: 1 where the secondary point is kept, 0 where the
        /// primary sensor already has a valid point in the same cell (twice the primary's mean point
        /// spacing).
        /// </summary>
        public GenericUCharMap ReduceSecondary(bool debug, PmtBaseControl primaryPmt, GenericFloatMap primaryXyz, GenericFloatMap primaryConf, GenericFloatMap secondaryXyz, GenericFloatMap secondaryConf)
        {
            var mask = new GenericUCharMap(secondaryXyz.Width, secondaryXyz.Height, 1, 1);
            double cell = 2.0 * MeanSpacing(primaryXyz, primaryConf);
            if (cell <= 0.0)
                return mask;
            var occupied = new HashSet<(long, long, long)>();
            for (int i = 0; i < primaryXyz.Width * primaryXyz.Height; i++)
            {
                if (IsValid(primaryXyz, primaryConf, i))
                    occupied.Add(Cell(primaryXyz, i, cell));
            }
            for (int i = 0; i < secondaryXyz.Width * secondaryXyz.Height; i++)
            {
                if (IsValid(secondaryXyz, secondaryConf, i) && occupied.Contains(Cell(secondaryXyz, i, cell)))
                    mask.Map[i] = 0;
            }
            return mask;
        }

        private static bool IsValid(GenericFloatMap xyz, GenericFloatMap conf, int i)
        {
            float x = xyz.Map[3 * i], y = xyz.Map[3 * i + 1], z = xyz.Map[3 * i + 2];
            return conf.Map[i] > 0 && !float.IsNaN(x) && !float.IsNaN(y) && !float.IsNaN(z);
        }

        private static (long, long, long) Cell(GenericFloatMap xyz, int i, double cell)
        {
            return ((long)Math.Floor(xyz.Map[3 * i] / cell), (long)Math.Floor(xyz.Map[3 * i + 1] / cell), (long)Math.Floor(xyz.Map[3 * i + 2] / cell));
        }

        private static double MeanSpacing(GenericFloatMap xyz, GenericFloatMap conf)
        {
            double sum = 0.0;
            int count = 0;
            for (int row = 0; row < xyz.Height; row++)
            {
                for (int col = 1; col < xyz.Width; col++)
                {
                    int i = (int)(row * xyz.Width + col);
                    if (!IsValid(xyz, conf, i) || !IsValid(xyz, conf, i - 1))
                        continue;
                    double dx = xyz.Map[3 * i] - xyz.Map[3 * i - 3], dy = xyz.Map[3 * i + 1] - xyz.Map[3 * i - 2], dz = xyz.Map[3 * i + 2] - xyz.Map[3 * i - 1];
                    sum += Math.Sqrt(dx * dx + dy * dy + dz * dz);
                    count++;
                }
            }
            return count == 0 ? 0.0 : sum / count;
        }
    }
}
