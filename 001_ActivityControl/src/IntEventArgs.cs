using System;

namespace ActivityControl
{
    /// <summary>
    /// Carries a number with an event: a progress in percent or an error code.
    /// </summary>
    public sealed class IntEventArgs : EventArgs
    {
        public readonly int wert;

        public IntEventArgs(int wert)
        {
            this.wert = wert;
        }
    }
}
