namespace MotorControl
{
    /// <summary>
    /// Auxiliary class to serve as placeholder in cases where suitable parameter values are not yet known or such a placeholder is otherwise needed.
    /// </summary>
    public
    class EmptySpinAxisMotorParameters : SpinAxisMotorParameters
    {
        /// <summary>
        /// Uses the spin axis defaults; parsed values overwrite them later.
        /// </summary>
        internal
        EmptySpinAxisMotorParameters() {}
    }
}
