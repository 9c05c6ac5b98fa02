/*
 * Decides region activity from the depth history of a still object. Each stable frame updates a
 * running smoothed depth and writes it into a ring buffer of MaxActivation slots, while any
 * unstable frame clears the buffer. The region turns active once every slot is filled and the
 * smoothed depths span no more than the allowed change. It then stays active while the object is
 * detected and its depth shift stays small. Reset either prepares an empty buffer or leaves it
 * null for Update to allocate.
 */
using SO.Logging;
using System.Diagnostics;
using System.Linq;

namespace CalviDex.RegionMonitoring
{
    public sealed partial class SmoothedZHistoryTracker : IActivityTracker
    {
        private readonly float m_minCoverage;
        private readonly float m_maxCoverageChangeBetweenFrames;
        private readonly UnitsNet.Length m_maxAverageZShiftBetweenFrames;
        private readonly UnitsNet.Length m_maxChangeOfSmoothedAverageZ;
        private readonly int m_smoothingWindowLength;
        private readonly bool m_startsActive;
        private int m_currentZHistoryIdx;
        /// <summary>
        /// Null until the first stable frame after a clear, which seeds the mean with its raw
        /// depth.
        /// </summary>
        private UnitsNet.Length? m_smoothedAverageZ;

        /// <summary>
        /// Ring buffer written at m_currentZHistoryIdx; once full, it keeps overwriting the oldest
        /// slot, so the range check slides over the last MaxActivation stable frames.
        /// </summary>
        private UnitsNet.Length?[] m_smoothedAverageZHistory;

        private float m_previousFrameCoverage;
        private int m_latestStableActiveFrameAge;

        private readonly Logger log = Logger.GetLogger("SmoothedZHistoryRegionActivation");

        public SmoothedZHistoryTracker(
            string debugName,
            float minCoverage,
            float maxCoverageChangeBetweenFrames, 
            UnitsNet.Length maxAverageZShiftBetweenFrames,
            UnitsNet.Length maxChangeOfSmoothedAverageZ,
            int historyLength,
            int smoothingWindowLength = 3,
            bool startsActive = false) : base(debugName, historyLength, startsActive)
        {
            Trace.Assert(historyLength >= 2);
            Trace.Assert(historyLength >= smoothingWindowLength);
            m_minCoverage = minCoverage;
         
            m_maxCoverageChangeBetweenFrames = maxCoverageChangeBetweenFrames;
            m_maxAverageZShiftBetweenFrames = maxAverageZShiftBetweenFrames;
            m_maxChangeOfSmoothedAverageZ = maxChangeOfSmoothedAverageZ;
            m_smoothingWindowLength = smoothingWindowLength;
            m_startsActive = startsActive;
            Reset();
        }

        public override ActivityReport Update(float coverage, UnitsNet.Length averageZShift, UnitsNet.Length averageZ)
        {
            var somethingDetected = coverage > m_minCoverage;
            var stable = somethingDetected
                         && System.Math.Abs(coverage - m_previousFrameCoverage) <= m_maxCoverageChangeBetweenFrames
                         && System.Math.Abs(averageZShift.Micrometers) <= m_maxAverageZShiftBetweenFrames.Micrometers;
            m_previousFrameCoverage = coverage;

            if (m_smoothedAverageZHistory == null)
            {
                // Started active: the history begins with this frame, and the object stays active
                // meanwhile as long as it is seen lying still (see below).
                m_smoothedAverageZHistory = Enumerable.Repeat<UnitsNet.Length?>(null, MaxActivation).ToArray();
            }

            if (stable)
            {
                // Running mean over about the last m_smoothingWindowLength frames.
                m_smoothedAverageZ = m_smoothedAverageZ == null
                    ? averageZ
                    : m_smoothedAverageZ.Value + (averageZ - m_smoothedAverageZ.Value) / m_smoothingWindowLength;
                // With a window of 3, a smoothed depth of 30 mm and a new depth of 33 mm give 30 +
                // 3 / 3 = 31 mm; the value is stored before the index advances, and the index
                // wraps to 0 after the last slot.
                m_smoothedAverageZHistory[m_currentZHistoryIdx] = m_smoothedAverageZ;
                m_currentZHistoryIdx = (m_currentZHistoryIdx + 1) % MaxActivation;
            }
            else
            {
                // Anything that moved starts the history again.
                m_smoothedAverageZ = null;
                for (int i = 0; i < m_smoothedAverageZHistory.Length; i++)
                {
                    m_smoothedAverageZHistory[i] = null;
                }
                m_currentZHistoryIdx = 0;
            }

            // Active once the whole history holds stable frames whose smoothed depth stayed within
            // the allowed change; an active object stays active while it is seen and does not
            // move, even when its coverage flickers.
            var filled = m_smoothedAverageZHistory.Count(z => z != null);
            // Max and Min read z.Value with no null check, which relies on && testing filled ==
            // MaxActivation first. With 4 slots, the fourth stable frame fills the last slot and
            // the range check runs on that same frame.
            var active = (filled == MaxActivation
                          && (m_smoothedAverageZHistory.Max(z => z.Value.Micrometers) - m_smoothedAverageZHistory.Min(z => z.Value.Micrometers)) <= m_maxChangeOfSmoothedAverageZ.Micrometers)
                         || (IsActive && somethingDetected && System.Math.Abs(averageZShift.Micrometers) <= m_maxAverageZShiftBetweenFrames.Micrometers);
            // Here the age counts frames since the last active frame, not the last stable one, and
            // is capped at MaxActivation + 1.
            m_latestStableActiveFrameAge = active ? 0 : System.Math.Min(m_latestStableActiveFrameAge + 1, MaxActivation + 1);

            var t = OnActivationUpdate(this, active);

            log.Trace($"'{DebugName}': coverage: {coverage}({m_minCoverage}), averageZShift: {averageZShift.Millimeters}, averageZ: {averageZ.Millimeters}"
                      + $", stable: {stable}, filled history: {filled}, active: {active}");

            // The filled slot count is passed for both frame-count fields of the report.
            var report = new ActivityReport(
                active, t, filled, m_latestStableActiveFrameAge,
                filled, MaxActivation, somethingDetected
            );
            OnRegionUpdate(this, report);
            return report;
        }

        public override void Reset()
        {
            log.Trace($"{DebugName}': Reset() called");
            if (m_startsActive)
            {
                m_smoothedAverageZHistory = null;
                // -1 as the previous coverage makes the first frame's change coverage + 1, so that
                // frame is stable only if the allowed change covers it.
                m_previousFrameCoverage = -1;
                m_latestStableActiveFrameAge = 0;
            }
            else
            {
                m_smoothedAverageZHistory = Enumerable.Repeat<UnitsNet.Length?>(null, MaxActivation).ToArray();
                m_previousFrameCoverage = 0;
                // A tracker that starts inactive has an age of MaxActivation + 1, the same cap
                // that Update uses.
                m_latestStableActiveFrameAge = MaxActivation + 1;
            }
        }
    }
}
