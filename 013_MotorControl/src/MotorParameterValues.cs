namespace MotorControl
{
   /// <summary>
   /// Plain container of motor parameter values for a C++/CLI source code interface.
   /// </summary>
    public class MotorParameterValues
    {
		/// <summary>
		/// Every field starts at -1, meaning not set, the same marker that validation rejects.
		/// </summary>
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
    }
}
