/*
 * Holds one axis's TMC5130 settings: integer register-style fields, a gear ratio, and a list of
 * named ramp profiles. The constructor stores the axis number and an empty name, then sets every
 * setting to -1 (GEAR_RATIO to -1.0) as the not-yet-initialized marker. All setters are internal,
 * so only code in this assembly can fill in values after construction. Ramp profiles are appended
 * with addRampParameters and retrieved by a case-insensitive ID lookup in getRampParameters.
 */
using System;
using System.Collections.Generic;

namespace MotorControl {
    public class TMC5130MotorParameters {
        private int myAXIS_NUMBER;
        private string myAXIS_NAME;

        private int mySW_MODE;
        
        private int myCHOPCONF1;
        private int myCHOPCONF2;
        private int myCHOPCONF3;
        private int myCHOPCONF4;

        private int myCOOLCONF1;
        private int myCOOLCONF2;
        private int myCOOLCONF3;
        private int myCOOLCONF4;

        private int myPWMCONF1;
        private int myPWMCONF2;
        private int myPWMCONF3;

        private int myREFSTEP;
        private int myREFDIFF;

        private double myGEAR_RATIO;
        private int mySTEPMODE;
        private int mySTEPS_PER_REV;
        private int myTZEROWAIT;

        private int myIHDEL;
        private int myIRUN;
        private int myIHOLD;
        private int myTPWRDWN;

        private int myTPWMTHRS;
        private int myTCOOLTHRS;
        private int myTHIGH;

        /// <summary>
        /// Created in the constructor, so it is non-null unless something assigns null through the
        /// RampParameters setter.
        /// </summary>
        private List<TMCRampParameters> myRampParameters;

        public TMC5130MotorParameters(int axisNo) {
            // Only negative numbers are rejected; zero is accepted, which matches the parameter
            // sets numbering their first record 0.
            if (axisNo < 0) {
                throw new ArgumentException("The axis number of the motor parameters must be greater than zero", "axisNo");
            }

            // Created before anything else so that addRampParameters and getRampParameters work on
            // a new object without null checks.
            myRampParameters = new List<TMCRampParameters>();

            //Set the property values indicating that they have not been initialized yet
            myAXIS_NUMBER = axisNo;
            myAXIS_NAME = "";
            this.SW_MODE = -1;
            this.CHOPCONF1 = -1;
            this.CHOPCONF2 = -1;
            this.CHOPCONF3 = -1;
            this.CHOPCONF4 = -1;
            this.COOLCONF1 = -1;
            this.COOLCONF2 = -1;
            this.COOLCONF3 = -1;
            this.COOLCONF4 = -1;
            this.PWMCONF1 = -1;
            this.PWMCONF2 = -1;
            this.PWMCONF3 = -1;
            this.REFSTEP = -1;
            this.REFDIFF = -1;
            // The double form of the -1 marker, so a ratio of -1.0 reads as unset like the integer
            // fields.
            this.GEAR_RATIO = -1.0;
            this.STEPMODE = -1;
            this.STEPS_PER_REV = -1;
            this.TZEROWAIT = -1;
            this.IHDEL = -1;
            this.IRUN = -1;
            this.IHOLD = -1;
            this.TPWRDWN = -1;
            this.TPWMTHRS = -1;
            this.TCOOLTHRS = -1;
            this.THIGH = -1;
        }

        /// <summary>
        /// The parameter set's getAxisByNumber matches on this value, so changing it changes which
        /// lookup finds the record.
        /// </summary>
        public int AXIS_NUMBER {
            get { return myAXIS_NUMBER; }
            internal set { myAXIS_NUMBER = value; }
        }

        /// <summary>
        /// Starts empty. The parameter sets find the Spin, Wedge and Elevator axes only by an
        /// exact, case-sensitive match on this value.
        /// </summary>
        public string AXIS_NAME {
            get { return myAXIS_NAME; }
            internal set { myAXIS_NAME = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers can add or remove entries directly,
        /// bypassing addRampParameters.
        /// </summary>
        public List<TMCRampParameters> RampParameters {
            get { return myRampParameters; }
            internal set { myRampParameters = value; }
        }

        /// <summary>
        /// Like every setting below, this reads -1 until code in the assembly assigns a value.
        /// </summary>
        public int SW_MODE {
            get { return mySW_MODE; }
            internal set { mySW_MODE = value; }
        }

        public int CHOPCONF1 {
            get { return myCHOPCONF1; }
            internal set { myCHOPCONF1 = value; }
        }
        public int CHOPCONF2 {
            get { return myCHOPCONF2; }
            internal set { myCHOPCONF2 = value; }
        }
        public int CHOPCONF3 {
            get { return myCHOPCONF3; }
            internal set { myCHOPCONF3 = value; }
        }
        public int CHOPCONF4 {
            get { return myCHOPCONF4; }
            internal set { myCHOPCONF4 = value; }
        }

        public int COOLCONF1 {
            get { return myCOOLCONF1; }
            internal set { myCOOLCONF1 = value; }
        }
        public int COOLCONF2 {
            get { return myCOOLCONF2; }
            internal set { myCOOLCONF2 = value; }
        }
        public int COOLCONF3 {
            get { return myCOOLCONF3; }
            internal set { myCOOLCONF3 = value; }
        }
        public int COOLCONF4 {
            get { return myCOOLCONF4; }
            internal set { myCOOLCONF4 = value; }
        }

        public int PWMCONF1 {
            get { return myPWMCONF1; }
            internal set { myPWMCONF1 = value; }
        }
        public int PWMCONF2 {
            get { return myPWMCONF2; }
            internal set { myPWMCONF2 = value; }
        }
        public int PWMCONF3 {
            get { return myPWMCONF3; }
            internal set { myPWMCONF3 = value; }
        }

        public int REFSTEP {
            get { return myREFSTEP; }
            internal set { myREFSTEP = value; }
        }
        public int REFDIFF {
            get { return myREFDIFF; }
            internal set { myREFDIFF = value; }
        }

        public double GEAR_RATIO {
            get { return myGEAR_RATIO; }
            internal set { myGEAR_RATIO = value; }
        }

        public int STEPMODE {
            get { return mySTEPMODE; }
            internal set { mySTEPMODE = value; }
        }

        public int STEPS_PER_REV {
            get { return mySTEPS_PER_REV; }
            internal set { mySTEPS_PER_REV = value; }
        }

        public int TZEROWAIT {
            get { return myTZEROWAIT; }
            internal set { myTZEROWAIT = value; }
        }

        public int IHDEL {
            get { return myIHDEL; }
            internal set { myIHDEL = value; }
        }

        public int IRUN {
            get { return myIRUN; }
            internal set { myIRUN = value; }
        }

        public int IHOLD {
            get { return myIHOLD; }
            internal set { myIHOLD = value; }
        }

        public int TPWRDWN {
            get { return myTPWRDWN; }
            internal set { myTPWRDWN = value; }
        }

        public int TPWMTHRS {
            get { return myTPWMTHRS; }
            internal set { myTPWMTHRS = value; }
        }

        public int TCOOLTHRS {
            get { return myTCOOLTHRS; }
            internal set { myTCOOLTHRS = value; }
        }

        public int THIGH {
            get { return myTHIGH; }
            internal set { myTHIGH = value; }
        }
        #region Public Methods
        /// <summary>
        /// Appends with no null or duplicate check. If two entries share an ID ignoring case,
        /// getRampParameters only ever returns the earlier one.
        /// </summary>
        public void addRampParameters(TMCRampParameters rampParams) {
            myRampParameters.Add(rampParams);
        }
        /// <summary>
        /// Compares the upper-invariant forms of both IDs, so asking for "fast" finds an entry
        /// stored as "FAST". It returns null when nothing matches. A null argument, or a stored
        /// entry with a null ID, throws when ToUpperInvariant is called.
        /// </summary>
        public TMCRampParameters getRampParameters(string ID) {
            for (int lc = 0; lc < myRampParameters.Count; lc++) {
                if (myRampParameters[lc].ID.ToUpperInvariant().CompareTo(ID.ToUpperInvariant()) == 0) {
                    return myRampParameters[lc];
                }
            }
            return null;
        }
        #endregion
    }
}
