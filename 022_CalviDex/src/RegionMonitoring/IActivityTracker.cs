/*
 * Abstract base for region trackers. In Update, each subclass computes a state per frame, passes
 * it to OnActivationUpdate to time how long that state has held and to raise ActivationChanged on
 * a change, then publishes its report through OnRegionUpdate. Subclasses read IsActive before that
 * call to get the previous frame's state.
 */
using System;
using System.Diagnostics;

namespace CalviDex.RegionMonitoring
{
    public abstract class IActivityTracker
    {
        public event EventHandler<ActivityReport> RegionUpdate;
        internal event EventHandler<ActivationChangedEventArgs> ActivationChanged;
        private Stopwatch m_lastStateChange;

        public bool IsActive { get; private set; }

        public string DebugName { get; private set; }
        public int MaxActivation { get; private set; }
        
        public abstract ActivityReport Update(float coverage, UnitsNet.Length averageZShift, UnitsNet.Length averageZ);
        public abstract void Reset();

        public IActivityTracker(string debugName, int maxActivation, bool startsActive)
        {
            IsActive = startsActive;
            DebugName = debugName;
            MaxActivation = maxActivation;
        }

        protected void OnRegionUpdate(object sender, ActivityReport activation)
        {
            RegionUpdate?.Invoke(sender, activation);
        }

        protected TimeSpan OnActivationUpdate(object sender, bool newIsActive)
        {
            //track last state change
            if (m_lastStateChange == null)
            {
                // Started on the first update rather than at construction, so the first state's
                // time counts from the first frame.
                m_lastStateChange = Stopwatch.StartNew();
            }

            var hasChanged = newIsActive != IsActive;
            IsActive = newIsActive;
            var t = m_lastStateChange.Elapsed;
            if (hasChanged)
            {
                // IsActive is already updated here, and the time passed is that of the state being
                // left: turning active after 2.5 s inactive raises (true, 2.5 s) and returns zero.
                ActivationChanged?.Invoke(sender, new ActivationChangedEventArgs(newIsActive, t));
                m_lastStateChange.Restart();
                t = TimeSpan.Zero;
            }
            return t;
        }
    }
}
