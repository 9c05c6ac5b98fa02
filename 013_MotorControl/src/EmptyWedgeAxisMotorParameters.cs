namespace MotorControl
{
    /// <summary>
    /// Auxiliary class to serve as placeholder in cases where suitable parameter values are not yet known or such a placeholder is otherwise needed.
    /// </summary>
    public
    class EmptyWedgeAxisMotorParameters : WedgeAxisMotorParameters
    {
        /// <summary>
        /// The lookup tables stay at -1 until the configuration file fills them.
        /// </summary>
        internal
        EmptyWedgeAxisMotorParameters() {}
    }
}
