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
            // integratedMax must exceed stableFramesToBeginActivation, e.g. 3 stable frames needs
            // a maximum of at least 4.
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

        public override void Reset()
        {
            log.Trace($"{DebugName}': Reset() called");
            if (m_startsActive)
            {
                // -1 is a coverage no frame can match, so the first comparison against it always
                // sees a change.
                m_previousFrameCoverage = -1;
                // Starting active means the counters begin saturated at MaxActivation, so the
                // region stays active until decay runs it down.
                m_successiveStableFrames = MaxActivation;
                m_latestStableActiveFrameAge = 0;
                m_integratedActiveFrames = MaxActivation;
            }
            else
            {
                m_previousFrameCoverage = 0;
                m_successiveStableFrames = 0;
                // One past MaxActivation marks no stable active frame yet.
                m_latestStableActiveFrameAge = MaxActivation + 1;
                m_integratedActiveFrames = 0;
            }
        }
    }
}
