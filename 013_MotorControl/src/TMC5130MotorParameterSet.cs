/*
 * Holds a named, optionally versioned set of TMC5130 per-axis parameter records in an array. Every
 * constructor goes through initAxis, which sets NAME, VERSION and the inherited myBaseType, then
 * fills the array with fresh records numbered 0 to axisCount-1. The SPIN_AXIS, WEDGE_AXIS and
 * ELEVATOR_AXIS properties scan that array for a record with a matching AXIS_NAME. Records built
 * here start with an empty name, so these properties return null until code in the assembly names
 * the records.
 */
namespace MotorControl
{
    public class TMC5130MotorParameterSet : TMCMotorParameterSet
    {
        private TMC5130MotorParameters[] myAxes;

        public TMC5130MotorParameters[]  AXES
        {
          get { return myAxes; }
          internal set { myAxes = value; }
        }

        /// <summary>
        /// Computed on every read by a linear scan. It returns null when no record is named exactly
        /// "Spin".
        /// </summary>
        public TMC5130MotorParameters SPIN_AXIS
        {
          get { return getSpinAxis(); }
        }

        public TMC5130MotorParameters WEDGE_AXIS
        {
          get { return getWedgeAxis(); }
        }

        public TMC5130MotorParameters ELEVATOR_AXIS
        {
          get { return getElevatorAxis(); }
        }

        private TMC5130MotorParameters getWedgeAxis()
        {
          return getAxisByName("Wedge");
        }

        private TMC5130MotorParameters getSpinAxis()
        {
          return getAxisByName("Spin");
        }

        private TMC5130MotorParameters getElevatorAxis()
        {
          return getAxisByName("Elevator");
        }

        /// <summary>
        /// Matches on the stored AXIS_NUMBER, not the array index. initAxis makes the two equal,
        /// but the internal setter can renumber a record later. It returns null when nothing
        /// matches.
        /// </summary>
        private TMC5130MotorParameters getAxisByNumber(int axisNumber)
        {
          for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++)
          {
              if (myAxes[axisCounter].AXIS_NUMBER == axisNumber)
              {
                  return myAxes[axisCounter];
              }
          }
          
          return null;
        }

        /// <summary>
        /// The two-argument string.Compare is case-sensitive, so "spin" does not match "Spin". The
        /// first match wins, so a later record with the same name is never returned.
        /// </summary>
        private TMC5130MotorParameters getAxisByName(string axisName)
        {
            for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++)
            {
                if (string.Compare(myAxes[axisCounter].AXIS_NAME, axisName) == 0)
                {
                    return myAxes[axisCounter];
                }
            }
          
            return null;
        }

        private void initAxis(string name, string version, int axisCount)
        { 
            this.NAME = name;
            this.VERSION = version;
            myBaseType = name;
            // A zero count gives an empty array, and every lookup then returns null. A negative
            // count makes the array allocation throw.
            myAxes = new TMC5130MotorParameters[axisCount];

            for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++)
            {
                this.myAxes[axisCounter] = new TMC5130MotorParameters(axisCounter);
            }
        }
        public TMC5130MotorParameterSet(string name)
        {
            // Name-only and name-plus-version constructors default to five axes. With five axes
            // the records are numbered 0 to 4.
            initAxis(name, null, /* Axis Count */ 5);
        }

        public TMC5130MotorParameterSet(string name, int axisCount)
        {
            initAxis(name, null, axisCount);
        }

        public TMC5130MotorParameterSet(string name, string version)
        {
            initAxis(name, version, /* Axis Count */ 5);
        }

        public TMC5130MotorParameterSet(string name, string version, int axisCount)
        {
            initAxis(name, version, axisCount);
        }
    }
}
