namespace MotorControl
{
    /// <summary>
    /// Auxiliary class to serve as placeholder in cases where suitable parameter values are not yet known or such a placeholder is otherwise needed.
    /// </summary>
    public
    class EmptyMotorParameters : MotorParameters
    {
        /// <summary>
        /// The axis number is passed on unchanged as the base's axis number.
        /// </summary>
        internal
        EmptyMotorParameters( uint axisNo )
                : base( (int)axisNo ) {}
    }
}
