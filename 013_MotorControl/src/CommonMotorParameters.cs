using System.Linq;

namespace MotorControl
{
    public abstract class CommonMotorParameters : MotorParameters
    {
        /// <summary>
        /// Writes the default values shared by all axes. Does nothing for null.
        /// </summary>
        internal static void setCommonParameterValues(MotorParameters setToValuate)
        {
            if (setToValuate == null)
            {
                return;
            }
            //Default settings
            setToValuate.amax_ref = 5;
            //range of register values: 0x00 derived from basic axis parameters(default)
            //Axistypes:       0x01 spindle
            //                 0x02 linear axis, default: 1280000
            //                 0x03 angular axis, default: 51200
            //                 0x04 double linear axis, default 1280000
            //                 0x05 double angular axis, default: 51200
            setToValuate.axistype = 0;
            //range of register values: 0 − 63
            setToValuate.a_threshold = 5;
            //range of register values: 0 − 8
            setToValuate.is_agtat = 7;
            //range of register values: 0 − 8
            setToValuate.is_aleat = 7;
            //range of register values: 0 − 16
            setToValuate.puldiv = 2;
            //range of register values: 0 − 16
            setToValuate.rmpdiv = 2;
        }

        /// <summary>
        /// The axis number is cast to int unchecked. A value above int.MaxValue becomes negative,
        /// and the base constructor then throws ArgumentException.
        /// </summary>
        protected CommonMotorParameters(uint axisNo) : base((int)axisNo)
        {
            setCommonParameterValues(this);
        }
    }
}
