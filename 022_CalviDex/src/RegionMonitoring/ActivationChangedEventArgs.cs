/*
 * Carries the new activation state and how long the tracker stayed in the state it just left.
 */
using System;

namespace CalviDex.RegionMonitoring
{
    internal sealed class ActivationChangedEventArgs : EventArgs
    {
        public ActivationChangedEventArgs(bool active, TimeSpan timeInLast)
        {
            IsActive = active;
            TimeInLast = timeInLast;
        }

        public bool IsActive { get; }

        public TimeSpan TimeInLast { get; }
    }
}
