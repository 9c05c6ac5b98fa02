/*
 * Carries a wedge angle, a spin angle and a visibility flag as data-contract members, so a
 * DataContractSerializer writes exactly these three fields; the second constructor copies them
 * from another instance.
 */
using System.Runtime.Serialization;

namespace ActivityControl
{
    [DataContract]
    public class MeasurementInstruction
    {
        [DataMember]
        public int wedgeAngle;

        [DataMember]
        public int spinAngle;

        [DataMember]
        public bool visibleToUser;

        public MeasurementInstruction(int p_wedgeAngle, int p_spinAngle, bool p_visibleToUser)
        {
            wedgeAngle = p_wedgeAngle;
            spinAngle = p_spinAngle;
            visibleToUser = p_visibleToUser;
        }

        public MeasurementInstruction(MeasurementInstruction other)
        {
            wedgeAngle = other.wedgeAngle;
            spinAngle = other.spinAngle;
            visibleToUser = other.visibleToUser;
        }
    }
}
