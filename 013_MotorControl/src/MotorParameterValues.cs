/*
 * Plain value holder for twelve integer motor settings, with every field public and starting at
 * -1, plus value-based Equals and GetHashCode over those fields.
 */
namespace MotorControl
{
   /// <summary>
   /// Plain container of motor parameter values for a C++/CLI source code interface.
   /// </summary>
    public class MotorParameterValues
    {
		public int vmin;
		public int vmax;
		public int amax;

        public int a_threshold;
		public int is_v0;
		public int is_agtat;
		public int is_aleat;
		public int rm;
		public int refconf;
		public int stepparameter;
		public int puldiv;
        public int rmpdiv;

        public MotorParameterValues()
        {
			// Fields start at -1 rather than 0, so an unassigned value can be told apart from a
			// real zero.
			vmin = -1;
			vmax = -1;
			amax = -1;

            a_threshold = -1;
			is_v0 = -1;
			is_agtat = -1;
			is_aleat = -1;
			rm = -1;
			refconf = -1;
			stepparameter = -1;
			puldiv = -1;
            rmpdiv = -1;
        }

        public override bool Equals(object objToCompare)
        {
            // Any object that is not a MotorParameterValues, including null, compares unequal.
            MotorParameterValues r = objToCompare as MotorParameterValues;
            if (r == null)
                return false;

            return vmin == r.vmin && vmax == r.vmax && amax == r.amax &&
                    a_threshold == r.a_threshold && is_v0 == r.is_v0 && is_agtat == r.is_agtat &&
                    is_aleat == r.is_aleat && rm == r.rm && refconf == r.refconf &&
                    stepparameter == r.stepparameter && puldiv == r.puldiv && rmpdiv == r.rmpdiv;
        }

        /// <summary>
        /// Only vmin, vmax, amax and refconf are hashed. Equals compares all of them, so equal
        /// objects still hash alike. For example 1, 2, 3 and 4 give ((1*31+2)*31+3)*31+4 = 31810.
        /// </summary>
        public override int GetHashCode()
        {
            // unchecked lets large values wrap instead of throwing.
            return unchecked(((vmin * 31 + vmax) * 31 + amax) * 31 + refconf);
        }
    }
}
