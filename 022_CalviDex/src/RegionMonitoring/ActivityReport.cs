/*
 * Immutable per-frame result that each tracker returns and also raises through RegionUpdate. The
 * counters mean different things per tracker. CoverageOnlyTracker puts 0 or 1 in both frame
 * counts. IntegratedActivityTracker gives its stable run length and its truncated integrated
 * count. SmoothedZHistoryTracker gives its number of filled history slots in both.
 */
using System;

namespace CalviDex.RegionMonitoring
{
    public struct ActivityReport
    {
        public ActivityReport(
            bool isActive,
            TimeSpan timeInCurrentState,
            int successiveActiveFrames,
            int latestStableActiveFrameAge,
            int stableTotalActiveFrames,
            int maxActivation,
            bool somethingDetected)
        {
            IsActive = isActive;
            TimeInCurrentState = timeInCurrentState;
            SuccessiveActiveFrames = successiveActiveFrames;
            LatestStableActiveFrameAge = latestStableActiveFrameAge;
            StableTotalActiveFrames = stableTotalActiveFrames;
            MaxActivation = maxActivation;
            SomethingDetected = somethingDetected; 
        }

        public bool IsActive { get; }
        public TimeSpan TimeInCurrentState { get; }
        public int SuccessiveActiveFrames { get;}
        public int LatestStableActiveFrameAge { get; }
        public int StableTotalActiveFrames { get; }
        public int MaxActivation { get; }
        public bool SomethingDetected { get; }
    }
}
