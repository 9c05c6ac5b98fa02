/*
 * Scales a 2D vector to length one when it is built, leaving it unchanged if TinyToZero zeroes
 * both coordinates or the length minus one; Length then answers 1 or 0 instead of computing a
 * root.
 */
using System;
using SO_Math;

namespace RaltaTor
{
    internal sealed class UnitVector2D : IVector2D
    {
        public UnitVector2D(float x, float y) : base(x, y)
        {
            NormalizeCoordinates();
        }

        public override double Length
        {
            get
            {
                if (0 != FloatMath.TinyToZero(X) ||
                    0 != FloatMath.TinyToZero(Y))
                {
                    return 1;
                }

                return 0;
            }
        }

        private void NormalizeCoordinates()
        {
            if (0 == FloatMath.TinyToZero(X) && 
                0 == FloatMath.TinyToZero(Y))
            {
                return;
            }

            // For (3,4) this is 5, so the coordinates become (0.6, 0.8).
            double vectorLength = Math.Sqrt(X * X + Y * Y);

            if (0 == FloatMath.TinyToZero(1 - vectorLength))
            {
                return;
            }

            X /= (Single)vectorLength;
            Y /= (Single)vectorLength;
        }
    }
}
