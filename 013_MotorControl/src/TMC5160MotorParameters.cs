/*
 * Extends the TMC5130 axis record with five more settings: PWMCONF4, GLOBALSCALER and DRVCONF1 to
 * 3. Each starts at -1 through a field initializer, the same not-yet-initialized marker the base
 * constructor uses. All setters are internal, as in the base class.
 */
namespace MotorControl {
    public class TMC5160MotorParameters : TMC5130MotorParameters {
        private int myPWMCONF4 = -1;
        private int myGLOBALSCALER = -1;
        private int myDRVCONF1 = -1;
        private int myDRVCONF2 = -1;
        private int myDRVCONF3 = -1;

        /// <summary>
        /// Field initializers in this class run before the base constructor. So every setting,
        /// inherited or added, reads -1 by the time construction finishes.
        /// </summary>
        public TMC5160MotorParameters(int axisNo) : base(axisNo) {
            // Since the base did everything that's needed to be done, NOP.
        }
        public int PWMCONF4
        {
          get { return myPWMCONF4; }
          internal set { myPWMCONF4 = value; }
        }

        public int GLOBALSCALER
        {
          get { return myGLOBALSCALER; }
          internal set { myGLOBALSCALER = value; }
        }

        public int DRVCONF1
        {
          get { return myDRVCONF1; }
          internal set { myDRVCONF1 = value; }
        }

        public int DRVCONF2
        {
          get { return myDRVCONF2; }
          internal set { myDRVCONF2 = value; }
        }

        public int DRVCONF3 {
          get { return myDRVCONF3; }
          internal set { myDRVCONF3 = value; }
        }
    }
}
