/*
 * Shared base for the TMC parameter sets. It passes ScannerFamily.Unknown to MotorParameterSet and
 * exposes NAME and VERSION, which only subclasses can set.
 */
namespace MotorControl {
    public class TMCMotorParameterSet : MotorParameterSet {
        public TMCMotorParameterSet() : base(MotorParameterSet.ScannerFamily.Unknown) {

        }
        public string NAME {
            get;
            protected set;
        }
        public string VERSION {
            get;
            protected set;
        }
    }
}
