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
        /// <summary>
        /// Must not exceed the history length, which is checked below.
        /// </summary>
        private readonly int m_smoothingWindowLength;
        private readonly bool m_startsActive;
        private int m_currentZHistoryIdx;
        private UnitsNet.Length? m_smoothedAverageZ;

        /// <summary>
        /// One slot per frame up to MaxActivation; null slots mean no sample yet.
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
            // History length doubles as MaxActivation and sets the size of the Z history array.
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

        public override void Reset()
        {
            log.Trace($"{DebugName}': Reset() called");
            if (m_startsActive)
            {
                // Starting active leaves the history null instead of filled with empty slots; code
                // that reads it must handle null.
                m_smoothedAverageZHistory = null;
                // -1 cannot equal a real coverage, so the first frame always counts as changed.
                m_previousFrameCoverage = -1;
                m_latestStableActiveFrameAge = 0;
            }
            else
            {
                // An inactive start fills every slot with null so smoothing has no earlier depth
                // to compare with.
                m_smoothedAverageZHistory = Enumerable.Repeat<UnitsNet.Length?>(null, MaxActivation).ToArray();
                m_previousFrameCoverage = 0;
                m_latestStableActiveFrameAge = MaxActivation + 1;
            }
        }
    }
}
