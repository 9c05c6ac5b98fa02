/*
 * Marks a region active on any frame whose coverage exceeds the minimum, with no smoothing or
 * delay; the depth values are only logged. The base gets a maximum activation of 1, which caps the
 * inactive-frame age at 2. Each Update records the state change through the base clock before it
 * reports.
 */
using SO.Logging;
using System;

namespace CalviDex.RegionMonitoring
{
    public sealed class CoverageOnlyTracker : IActivityTracker
    {
        private readonly float m_minCoverage;
        private readonly bool m_startsActive;
        private int m_latestStableActiveFrameAge;

        private readonly Logger log = Logger.GetLogger("CoverageOnlyTracker");

        public CoverageOnlyTracker(string debugName, float minCoverage, bool startsActive = false) : base(debugName, 1, startsActive)
        {
            m_minCoverage = minCoverage;
            m_startsActive = startsActive;
            Reset();
        }

        public override ActivityReport Update(float coverage, UnitsNet.Length averageZShift, UnitsNet.Length averageZ)
        {
            var active = coverage > m_minCoverage;
            // Counts frames since the last active one, capped at MaxActivation + 1 = 2, so a run
            // of inactive frames gives 1, 2, 2, and so on.
            m_latestStableActiveFrameAge = active ? 0 : Math.Min(m_latestStableActiveFrameAge+1, MaxActivation+1);
            
            // Update the current state clock 
            var t = OnActivationUpdate(this, active);

            log.Trace($"'{DebugName}': coverage: {coverage}({m_minCoverage}),"
                      + $" averageZShift: {averageZShift.Millimeters}, averageZ: {averageZ.Millimeters}"
                      + $", active: {active}, , LatestStableActiveFrameAge: {m_latestStableActiveFrameAge}, MaxActivation: {MaxActivation}");

            var report = new ActivityReport(
                active, t, active ? 1 : 0, m_latestStableActiveFrameAge,
                (active ? 1 : 0), MaxActivation, active
            );
            OnRegionUpdate(this, report);
            return report;
        }

        public override void Reset()
        {
            log.Trace($"{DebugName}': Reset() called");
            // Runs in the constructor after the base has set MaxActivation, so a tracker that does
            // not start active begins at age 2, as if it had been inactive for a long time.
            m_latestStableActiveFrameAge = m_startsActive ? 0 : MaxActivation + 1;
        }
    }
}
