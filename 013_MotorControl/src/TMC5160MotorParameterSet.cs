/*
 * Holds a named, optionally versioned set of TMC5160 per-axis records, built the same way as the
 * TMC5130 set but typed to the extended record. initAxis sets NAME, VERSION and myBaseType, then
 * creates one record per axis, numbered by index. The Spin, Wedge and Elevator properties return
 * the first record with that exact AXIS_NAME, or null.
 */
namespace MotorControl {
    public class TMC5160MotorParameterSet : TMCMotorParameterSet {
        /// <summary>
        /// Declared with the TMC5160 type, so callers get the extra driver settings without
        /// casting.
        /// </summary>
        private TMC5160MotorParameters[] myAxes;

        public TMC5160MotorParameters[] AXES {
            get { return myAxes; }
            internal set { myAxes = value; }
        }
        
        public TMC5160MotorParameters SPIN_AXIS {
            get { return getSpinAxis(); }
        }

        public TMC5160MotorParameters WEDGE_AXIS {
            get { return getWedgeAxis(); }
        }

        public TMC5160MotorParameters ELEVATOR_AXIS {
            get { return getElevatorAxis(); }
        }

        private TMC5160MotorParameters getWedgeAxis() {
            return getAxisByName("Wedge");
        }

        private TMC5160MotorParameters getSpinAxis() {
            return getAxisByName("Spin");
        }

        private TMC5160MotorParameters getElevatorAxis() {
            return getAxisByName("Elevator");
        }

        /// <summary>
        /// Searches by the stored AXIS_NUMBER, which matches the index only until a record is
        /// renumbered. It returns null on no match.
        /// </summary>
        private TMC5160MotorParameters getAxisByNumber(int axisNumber) {
            for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++) {
                if (myAxes[axisCounter].AXIS_NUMBER == axisNumber) {
                    return myAxes[axisCounter];
                }
            }

            return null;
        }

        /// <summary>
        /// A case-sensitive, culture-aware comparison; for duplicate names, the first array entry
        /// wins.
        /// </summary>
        private TMC5160MotorParameters getAxisByName(string axisName) {
            for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++) {
                if (string.Compare(myAxes[axisCounter].AXIS_NAME, axisName) == 0) {
                    return myAxes[axisCounter];
                }
            }

            return null;
        }

        private void initAxis(string name, string version, int axisCount) {
            this.NAME = name;
            this.VERSION = version;
            myBaseType = name;
            // With an axis count of zero, the array is empty and every lookup returns null. A
            // negative count throws at allocation.
            myAxes = new TMC5160MotorParameters[axisCount];

            for (int axisCounter = 0; axisCounter < myAxes.Length; axisCounter++) {
                this.myAxes[axisCounter] = new TMC5160MotorParameters(axisCounter);
            }
        }
        /// <summary>
        /// The five-axis default matches the TMC5130 set, giving records numbered 0 to 4.
        /// </summary>
        public TMC5160MotorParameterSet(string name) {
            initAxis(name, null, /* Axis Count */ 5);
        }

        public TMC5160MotorParameterSet(string name, int axisCount) {
            initAxis(name, null, axisCount);
        }

        public TMC5160MotorParameterSet(string name, string version) {
            initAxis(name, version, /* Axis Count */ 5);
        }
        public TMC5160MotorParameterSet(string name, string version, int axisCount) {
            initAxis(name, version, axisCount);
        }
    }

}
