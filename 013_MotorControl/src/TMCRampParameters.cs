/*
 * Stores one named motion ramp profile: an ID plus eight integers named VSTART, A1, V1, AMAX,
 * VMAX, DMAX, D1 and VSTOP. Axis records keep a list of these and find them by ID. One constructor
 * fills every value with -1 as the unset marker, and the other takes all eight values at once.
 */
namespace MotorControl
{
    public class TMCRampParameters
    {
        private string myID;
        private int myVSTART;
        private int myA1;
        private int myV1;
        private int myAMAX;
        private int myVMAX;
        private int myDMAX;
        private int myD1;
        private int myVSTOP;

        /// <summary>
        /// Marks all eight values -1, so a partly filled profile can be told apart from one built
        /// with explicit values. The setters are internal, so only code in the assembly can fill it
        /// in later.
        /// </summary>
        public TMCRampParameters(string identifier)
        {
            this.ID = identifier;
            this.VSTART = -1;
            this.A1 = -1;
            this.V1 = -1;
            this.AMAX = -1;
            this.VMAX = -1;
            this.DMAX = -1;
            this.D1 = -1;
            this.VSTOP = -1;
        }

        /// <summary>
        /// Stores the arguments as given, with no range or ordering checks between the values.
        /// </summary>
        public TMCRampParameters(string identifier, int vStart, int a1, int v1, int aMax, int vMax, int dMax, int d1, int vStop)
        {
            this.ID = identifier;
            this.VSTART = vStart;
            this.A1 = a1;
            this.V1 = v1;
            this.AMAX = aMax;
            this.VMAX = vMax;
            this.DMAX = dMax;
            this.D1 = d1;
            this.VSTOP = vStop;
        }

        /// <summary>
        /// getRampParameters matches this ID ignoring case. A null ID here makes that lookup throw
        /// when it reaches this entry.
        /// </summary>
        public string ID
        {
            get { return myID; }
            internal set { myID = value; }
        }

        public int VSTART
        {
            get { return myVSTART; }
            internal set { myVSTART = value; }
        }

        public int A1
        {
            get { return myA1; }
            internal set { myA1 = value; }
        }

        public int V1
        {
            get { return myV1; }
            internal set { myV1 = value; }
        }

        public int AMAX
        {
            get { return myAMAX; }
            internal set { myAMAX = value; }
        }

        public int VMAX
        {
            get { return myVMAX; }
            internal set { myVMAX = value; }
        }

        public int DMAX
        {
            get { return myDMAX; }
            internal set { myDMAX = value; }
        }

        public int D1
        {
            get { return myD1; }
            internal set { myD1 = value; }
        }

        public int VSTOP
        {
            get { return myVSTOP; }
            internal set { myVSTOP = value; }
        }
    }
}
