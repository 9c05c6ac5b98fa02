/*
 * Holds the settings of one motor axis. Some values live in a MotorParameterValues object that the
 * properties forward to; the rest are plain fields that start at -1. Setters are internal, so
 * outside code changes values only through OverrideSetting, which maps a setting name to a
 * property. Equals and GetHashCode cover every value except the axis number, so parameter objects
 * for different axes compare equal when their settings match.
 */
using System;
using System.Collections.Generic;

namespace MotorControl
{
    public abstract class MotorParameters
    {
        /// <summary>
        /// Set once by the constructor and exposed read-only through achse. It is left out of
        /// equality and hashing.
        /// </summary>
        private int myAxis;
        /// <summary>
        /// Backing store for the forwarded properties such as vmin, rm and refconf. It is assigned
        /// at the end of the constructor and is non-null in every constructed object.
        /// </summary>
        private MotorParameterValues myInternalParameters;
        /// <summary>
        /// These fields start at -1 and keep that value until a setter or OverrideSetting replaces
        /// it.
        /// </summary>
        private int myVminRef;
        private int myVmaxRef;
        private int myAmaxRef;
        private int myRefStep;
        private int myRefDiff;

        private int myAxisType;
        private int myGearRatio;
        private int myStepsPerRev;

        /// <summary>
        /// Compares every value except myAxis. The forwarded values are compared by calling
        /// MotorParameterValues.Equals on the two backing objects.
        /// </summary>
        internal static bool ArePropertiesEqual(MotorParameters l, MotorParameters r)
        {
            if (Object.ReferenceEquals(l, r))
                return true;

            if (l == null)
                return false;
            if (r == null)
                return false;

            return l.myInternalParameters.Equals(r.myInternalParameters) &&
                    l.myVminRef == r.myVminRef &&
                    l.myVmaxRef == r.myVmaxRef &&
                    l.myAmaxRef == r.myAmaxRef &&
                    l.myRefStep == r.myRefStep &&
                    l.myRefDiff == r.myRefDiff &&
                    l.myAxisType == r.myAxisType &&
                    l.myGearRatio == r.myGearRatio &&
                    l.myStepsPerRev == r.myStepsPerRev;
        }

        /// <summary>
        /// The fields are set before the axis check, so the exception is the only early exit. Only
        /// negative numbers throw, so axis 0 is accepted.
        /// </summary>
        protected MotorParameters(int axisNo)
        {
            myAxis = axisNo;
            myInternalParameters = null;
            myVminRef = -1;
            myVmaxRef = -1;
            myAmaxRef = -1;
            myRefStep = -1;
            myRefDiff = -1;
            myAxisType = -1;
            myGearRatio = -1;
            myStepsPerRev = -1;

            if (axisNo < 0)
                throw new System.ArgumentException("The axis number of the motor parameters must be greater than zero", "axisNo");

            myInternalParameters = new MotorParameterValues();
        }

        public int achse
        { 
            get { return myAxis; } 
        }

        /// <summary>
        /// Forwards to the shared backing object; this property has no field of its own.
        /// </summary>
        public int vmin 
        { 
            get { return myInternalParameters.vmin; }
            internal set { myInternalParameters.vmin = value; }
        }

        public int vmax 
        { 
            get { return myInternalParameters.vmax; }
            internal set { myInternalParameters.vmax = value; }
        }

        public int amax
        { 
            get { return myInternalParameters.amax; }
            internal set { myInternalParameters.amax = value; }
        }
        public int vmin_ref
        {
            get { return myVminRef; }
            internal set { myVminRef = value; }
        }
        public int vmax_ref
        {
            get { return myVmaxRef; }
            internal set { myVmaxRef = value; }
        }
        public int amax_ref
        {
            get { return myAmaxRef; }
            internal set { myAmaxRef = value; }
        }
        public int ref_step
        {
            get { return myRefStep; }
            internal set { myRefStep = value; }
        }
        public int ref_diff
        {
            get { return myRefDiff; }
            internal set { myRefDiff = value; }
        }
        public int axistype
        {
            get { return myAxisType; }
            internal set { myAxisType = value; }
        }
        public int gear_ratio
        {
            get { return myGearRatio; }
            internal set { myGearRatio = value; }
        }
        public int steps_per_rev
        {
            get { return myStepsPerRev; }
            internal set { myStepsPerRev = value; }
        }
        public int a_threshold
        {
            get { return myInternalParameters.a_threshold; }
            internal set { myInternalParameters.a_threshold = value; }
        }
        public int is_v0 
        { 
            get { return myInternalParameters.is_v0; }
            internal set { myInternalParameters.is_v0 = value; }
        }

        public int is_agtat
        { 
            get { return myInternalParameters.is_agtat; }
            internal set { myInternalParameters.is_agtat = value; }
        }
        public int is_aleat
        {
            get { return myInternalParameters.is_aleat; }
            internal set { myInternalParameters.is_aleat = value; }
        }
        public int rm
        { 
            get { return myInternalParameters.rm; }
            internal set { myInternalParameters.rm = value; }
        }

        /// <summary>
        /// Virtual so that subclasses can restrict the setter. Callers here, OverrideSetting and
        /// ToString included, go through virtual dispatch and therefore reach any override.
        /// </summary>
        public virtual int refconf
        {
            get { return myInternalParameters.refconf; }
            internal set { myInternalParameters.refconf = value; }
        }
        public int stepparameter
        { 
            get { return myInternalParameters.stepparameter; }
            internal set { myInternalParameters.stepparameter = value; }
        }
        public int puldiv
        { 
            get { return myInternalParameters.puldiv; }
            internal set { myInternalParameters.puldiv = value; }
        }
        public int rmpdiv
        { 
            get { return myInternalParameters.rmpdiv; }
            internal set { myInternalParameters.rmpdiv = value; }
        }

        /// <summary>
        /// Objects of the same runtime type are compared value by value. For objects of different
        /// types, base.Equals is reference equality, which was already ruled out, so two subclasses
        /// with identical values still compare unequal.
        /// </summary>
        public override bool Equals(Object objToCompare)
        {
            if (Object.ReferenceEquals(this, objToCompare))
                return true;

            if (objToCompare == null)
                return false;

            if (this.GetType().Equals(objToCompare.GetType()))
            {
                return ArePropertiesEqual(this, (MotorParameters)objToCompare);
            }

            return base.Equals(objToCompare);
        }

        /// <summary>
        /// Produces two lines of name=value pairs with a line break before, between and after them;
        /// fields still unset show -1.
        /// </summary>
        public override string ToString()
        {
            string result = Environment.NewLine  + 
                string.Format("achse={0}; vmin={1}; vmax={2};", myAxis, vmin, vmax) +
                string.Format(" amax={0}; vmin_ref={1}; vmax_ref={2};", amax, myVminRef, myVmaxRef) +
                string.Format(" amax_ref={0}; ref_step={1}; ref_diff={2};", myAmaxRef, myRefStep, myRefDiff) +
                string.Format(" axistype={0};", myAxisType) +
                string.Format(" gear_ratio={0};", myGearRatio) +
                string.Format(" steps_per_rev={0};", myStepsPerRev) + Environment.NewLine +
                string.Format("a_threshold={0}; is_v0={1}; is_agtat={2};", a_threshold, is_v0, is_agtat) +
                string.Format(" is_aleat={0}; rm={1}; refconf={2};", is_aleat, rm, refconf) +
                string.Format(" stepparameter={0}; puldiv={1}; rmpdiv={2};", stepparameter, puldiv, rmpdiv) + 
                Environment.NewLine ;

            return result;
        }

        /// <summary>
        /// Matches the name after trimming and upper-casing, so " vmax " sets vmax. An unknown name
        /// returns false and changes nothing. A name that is recognised returns true unless the
        /// setter throws.
        /// </summary>
        public virtual bool OverrideSetting(string settingToOverride, uint newValue)
        {
            if (settingToOverride == null)
                return false;

            string normalizedSetting = settingToOverride.Trim().ToUpperInvariant();  // We don' care if the string has different casing.

            if (normalizedSetting.Equals("VMIN"))
            {
                // The cast from uint wraps in an unchecked context, so 4294967295 is stored as -1,
                // the same value as "unset".
                this.vmin = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("VMAX"))
            {
                this.vmax = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("AMAX"))
            {
                this.amax = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("VMIN_REF"))
            {
                this.vmin_ref = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("VMAX_REF"))
            {
                this.vmax_ref = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("AMAX_REF"))
            {
                this.amax_ref = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("REF_STEP"))
            {
                this.ref_step = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("REF_DIFF"))
            {
                this.ref_diff = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("AXISTYPE"))
            {
                this.axistype = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("GEAR_RATIO"))
            {
                this.gear_ratio = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("STEPS_PER_REV"))
            {
                this.steps_per_rev = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("A_THRESHOLD"))
            {
                this.a_threshold = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("IS_V0"))
            {
                this.is_v0 = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("IS_AGTAT"))
            {
                this.is_agtat = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("IS_ALEAT"))
            {
                this.is_aleat = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("RM"))
            {
                this.rm = (int)newValue;
                return true;
            }
            // Goes through the virtual refconf setter, so on a subclass with a restricted setter
            // an invalid value throws here instead of returning false.
            if (normalizedSetting.Equals("REFCONF"))
            {
                this.refconf = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("STEPPARAMETER"))
            {
                this.stepparameter = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("PULDIV"))
            {
                this.puldiv = (int)newValue;
                return true;
            }
            if (normalizedSetting.Equals("RMPDIV"))
            {
                this.rmpdiv = (int)newValue;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Combines the same fields that ArePropertiesEqual compares, in the same order, and leaves
        /// out myAxis, so objects that compare equal also hash equal. unchecked lets each
        /// multiply-and-add wrap instead of overflowing.
        /// </summary>
        public override int GetHashCode()
        {
            int hash1 = unchecked(-1398796835 * -1521134295 + EqualityComparer<MotorParameterValues>.Default.GetHashCode(this.myInternalParameters));
            int hash2 = unchecked(hash1 * -1521134295 + this.myVminRef.GetHashCode());
            int hash3 = unchecked(hash2 * -1521134295 + this.myVmaxRef.GetHashCode());
            int hash4 = unchecked(hash3 * -1521134295 + this.myAmaxRef.GetHashCode());
            int hash5 = unchecked(hash4 * -1521134295 + this.myRefStep.GetHashCode());
            int hash6 = unchecked(hash5 * -1521134295 + this.myRefDiff.GetHashCode());
            int hash7 = unchecked(hash6 * -1521134295 + this.myAxisType.GetHashCode());
            int hash8 = unchecked(hash7 * -1521134295 + this.myGearRatio.GetHashCode());
            int hash9 = unchecked(hash8 * -1521134295 + this.myStepsPerRev.GetHashCode());
            return hash9;
        }
    };
}
