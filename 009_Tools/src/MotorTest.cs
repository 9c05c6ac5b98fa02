using System.Collections.Generic;

namespace Tools
{
    /// <summary>
    /// How a motor test moves the axes: along listed positions, or to random positions in ranges.
    /// A new test is Undefined until its TESTTYPE is read.
    /// </summary>
    public enum MotorTestType
    {
        Undefined,
        Sequence,
        Random
    }

    /// <summary>
    /// One position of a Sequence test, per axis.
    /// </summary>
    public class MotorTestPosition
    {
        public int carrier;
        public int excenter;
        public int spin;
        public int wedge;
    }

    /// <summary>
    /// One test of MotorTest.txt, filled by MotorTestInfo.
    /// </summary>
    public class MotorTest
    {
        public static Logger log = Logger.GetLogger("Tools.MotorTest");

        public string Name;
        public MotorTestType TestType = MotorTestType.Undefined;
        public List<MotorTestPosition> listMotorPositions;
        public int Iterations;
        public int randCarrierStart, randCarrierEnd;
        public int randExcenterStart, randExcenterEnd;
        public int randSpinStart, randSpinEnd;
        public int randWedgeStart, randWedgeEnd;

        /// <summary>
        /// A Sequence test needs a position, a Random test iterations and ranges that do not run
        /// backwards; a test whose type was never set is invalid.
        /// </summary>
        public bool Validate()
        {
            switch (TestType)
            {
                case MotorTestType.Sequence:
                    return listMotorPositions != null && listMotorPositions.Count > 0;
                case MotorTestType.Random:
                    return Iterations > 0 && randCarrierStart <= randCarrierEnd && randExcenterStart <= randExcenterEnd
                        && randSpinStart <= randSpinEnd && randWedgeStart <= randWedgeEnd;
                default:
                    return false;
            }
        }
    }
}
