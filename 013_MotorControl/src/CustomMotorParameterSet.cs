namespace MotorControl
{
    using System;
    using System.Linq;

    /// <summary>
    /// Small base class for a custom set that uses properties of defined sets as models.
    /// </summary>
    public
    class CustomMotorParameterSet : MotorParameterSet
    {
        #region Constructors

        /// <summary>
        /// The name becomes the base type, so lookup by name finds this set under its file name.
        /// </summary>
        public
        CustomMotorParameterSet( string name )
                : base( MotorParameterSet.ScannerFamily.Unknown )
        {
            myName = name;
            myBaseType = name;

            // A name containing "_FIXATOR" in any case selects the strong power mode.
            if( name.ToUpperInvariant().Contains( "_FIXATOR" ) )
                myPower = PowerMode.Strong;

            // Axes 0 and 1 are generic, axis 2 is a spin axis and axis 3 a wedge axis, matching
            // the wedge check on axis number 3 in validation.
            for( int i = 0; i < 2; ++i ) // classes for spin and wedge axes are fixed and given below
                myAxes[i] = new EmptyMotorParameters( (uint) i );
            myAxes[2] = new EmptySpinAxisMotorParameters();
            myAxes[3] = new EmptyWedgeAxisMotorParameters();

            // If a defined set has the same name, its scanner family is copied; otherwise the
            // family stays Unknown.
            for( int i = 0; i < MotorParameterSet.DefinedSets.Length; ++i )
                if( MotorParameterSet.DefinedSets[i].BaseType.ToUpperInvariant() == myName.ToUpperInvariant() )
                {
                    // preserve ScannerFamily
                    myScannerFamily = DefinedSets[i].Family;
                    break;
                }
        }

        #endregion // Constructors

        #region Fields

        protected string myName;

        #endregion // Fields
    }
}
