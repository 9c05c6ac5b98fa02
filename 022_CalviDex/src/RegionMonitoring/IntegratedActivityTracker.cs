/*
 * Decides region activity by integrating stable frames, where a frame counts when coverage is
 * high, steady and not shifting in depth. After a run of such frames, each further stable frame
 * adds one to a counter capped at MaxActivation, and each unstable frame subtracts the decay. The
 * region turns active when the counter is full and stays active until the counter reaches zero.
 * Reset puts the counters in the full or the empty state according to startsActive, and every
 * Update raises the base timing and report events.
 */
using System.Diagnostics;
using SO.Logging;
using UnitsNet;

namespace CalviDex.RegionMonitoring
{
    internal sealed partial class IntegratedActivityTracker : IActivityTracker
    {
        private readonly float m_minCoverage;
        private readonly float m_maxCoverageChangeBetweenFrames;
        private readonly Length m_maxAverageZShift;
        private readonly double m_decayPerInactiveFrame;
        private readonly bool m_startsActive;
        private readonly int m_stableFramesToBeginActivation;
        private readonly bool m_resetToZeroAfterActivatingFromDecay;

        private float m_previousFrameCoverage;
        private int m_successiveStableFrames;
        private int m_latestStableActiveFrameAge;
        /// <summary>
        /// A double, so that a fractional decay such as 0.5 takes several unstable frames to remove
        /// one count.
        /// </summary>
        private double m_integratedActiveFrames;
        private readonly SO.Logging.Logger log = Logger.GetLogger("TrueIntegratedRegionActivation");

        public IntegratedActivityTracker(
            string debugName,
            float minCoverage,
            float maxCoverageChangeBetweenFrames,
            Length maxAverageZShift,
            int integratedMax,
            double decayPerInactiveFrame = 1,
            bool startsActive = false,
            int stableFramesToBeginActivation = 3,
            bool resetToZeroAfterActivatingFromDecay = false) : base(debugName, integratedMax, startsActive)
        {
            Trace.Assert(integratedMax >= 2);
            Trace.Assert(stableFramesToBeginActivation >= 1);
            Trace.Assert(integratedMax > stableFramesToBeginActivation);
            m_minCoverage = minCoverage;
        
            m_maxCoverageChangeBetweenFrames = maxCoverageChangeBetweenFrames;
            m_maxAverageZShift = maxAverageZShift;
            m_decayPerInactiveFrame = decayPerInactiveFrame;
            m_startsActive = startsActive;
            m_stableFramesToBeginActivation = stableFramesToBeginActivation;
            m_resetToZeroAfterActivatingFromDecay = resetToZeroAfterActivatingFromDecay;
            Reset();
        }

        public override ActivityReport Update(float coverage, Length averageZShift, Length averageZ)
        {
            // A frame is stable when enough of the region is covered, the coverage barely changed
            // since the last frame and the covered surface did not move in depth.
            var somethingDetected = coverage > m_minCoverage;
            var stable = somethingDetected
                         && System.Math.Abs(coverage - m_previousFrameCoverage) <= m_maxCoverageChangeBetweenFrames
                         && System.Math.Abs(averageZShift.Micrometers) <= m_maxAverageZShift.Micrometers;
            m_previousFrameCoverage = coverage;

            // Capped at MaxActivation so that the run length cannot grow without bound during long
            // stable stretches.
            m_successiveStableFrames = stable ? System.Math.Min(m_successiveStableFrames + 1, MaxActivation) : 0;
            m_latestStableActiveFrameAge = stable ? 0 : System.Math.Min(m_latestStableActiveFrameAge + 1, MaxActivation + 1);

            // Stable frames in a run that is still below the threshold neither add nor decay. With
            // MaxActivation 5, threshold 3 and decay 1, stable frames give counts 0, 0, 1, 2, 3,
            // 4, 5 and the region turns active on the seventh frame; five unstable frames then
            // bring the count to 0 and make it inactive.
            if (stable && m_successiveStableFrames >= m_stableFramesToBeginActivation)
            {
                // An inactive region that starts building up again from a partly decayed count
                // starts from zero when so configured.
                if (m_resetToZeroAfterActivatingFromDecay && !IsActive && m_successiveStableFrames == m_stableFramesToBeginActivation)
                {
                    m_integratedActiveFrames = 0;
                }
                m_integratedActiveFrames = System.Math.Min(m_integratedActiveFrames + 1, MaxActivation);
            }
            else if (!stable)
            {
                m_integratedActiveFrames = System.Math.Max(m_integratedActiveFrames - m_decayPerInactiveFrame, 0);
            }

            // Hysteresis: the region turns active when the count reaches MaxActivation and stays
            // active until the count has decayed to zero.
            var active = IsActive ? m_integratedActiveFrames > 0 : m_integratedActiveFrames >= MaxActivation;
            var t = OnActivationUpdate(this, active);

            log.Trace($"'{DebugName}': coverage: {coverage}({m_minCoverage}), averageZShift: {averageZShift.Millimeters}, averageZ: {averageZ.Millimeters}"
                      + $", stable: {stable}, SuccessiveStableFrames: {m_successiveStableFrames}, IntegratedActiveFrames: {m_integratedActiveFrames}, active: {active}");

            // The cast truncates the counter, so 2.5 is reported as 2.
            var report = new ActivityReport(
                active, t, m_successiveStableFrames, m_latestStableActiveFrameAge,
                (int)m_integratedActiveFrames, MaxActivation, somethingDetected
            );
            OnRegionUpdate(this, report);
            return report;
        }

        public override void Reset()
        {
            log.Trace($"{DebugName}': Reset() called");
            if (m_startsActive)
            {
                // With -1 as the previous coverage, the first frame's change is coverage + 1, so
                // that frame is stable only when the allowed change is at least that large;
                // meanwhile the full counter keeps the region active while it decays.
                m_previousFrameCoverage = -1;
                m_successiveStableFrames = MaxActivation;
                m_latestStableActiveFrameAge = 0;
                m_integratedActiveFrames = MaxActivation;
            }
            else
            {
                // A previous coverage of zero makes the first frame stable only if its coverage is
                // itself within the allowed change.
                m_previousFrameCoverage = 0;
                m_successiveStableFrames = 0;
                m_latestStableActiveFrameAge = MaxActivation + 1;
                m_integratedActiveFrames = 0;
            }
        }
    }
}
