namespace MotorControl
{
    /// <summary>
    /// Holds all data of a motor control board for an wedge axis.
    /// </summary>
    public abstract
    class CommonWedgeAxisMotorParameters : WedgeAxisMotorParameters
    {
        /// <summary>
        /// Common parameter values are set after the wedge base constructor has filled the tables
        /// with -1.
        /// </summary>
        protected CommonWedgeAxisMotorParameters()
        {
            CommonMotorParameters.setCommonParameterValues( this );
        }
    }
}
