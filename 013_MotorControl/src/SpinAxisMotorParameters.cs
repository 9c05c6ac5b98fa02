/*
 * Base for spin-axis parameters: the axis number is fixed at 2, refconf starts at 1, and setting
 * refconf below 1 through the property throws.
 */
using System;

namespace MotorControl
{
    public abstract class SpinAxisMotorParameters : MotorParameters
    {
        protected SpinAxisMotorParameters() : base(2)
        {
            base.refconf = 1;
        }

        public override int refconf
        {
            internal set {
                if (value < 1)
                {
                    throw new Exception("The \"refconf\" value of a spin axis may not be 0");
                }
                base.refconf = value; 
            }
        }
    }
}
