/*
 * Scales a 3D vector to length one in its constructor, skipping the division when TinyToZero
 * zeroes all three coordinates or the length minus one. Length relies on that: it returns 1 if any
 * coordinate survives TinyToZero, else 0.
 */
using System;
using SO_Math;

namespace RaltaTor
{
    public sealed class UnitVector3D : IVector3D
    {
        public UnitVector3D(float x, float y, float z) : base(x, y, z)
        {
            normalizeCoordinates();
        }

        public override double Length
        {
            get
            {
                if (0 != FloatMath.TinyToZero(X) || 
                    0 != FloatMath.TinyToZero(Y) ||
                    0 != FloatMath.TinyToZero(Z))
                {
                    return 1;
                }

                return 0;
            }
        }

        private void normalizeCoordinates()
        {
            if (0 == FloatMath.TinyToZero(X) && 
                0 == FloatMath.TinyToZero(Y) &&
                0 == FloatMath.TinyToZero(Z))
            {
                // A zero vector has no direction, and returning here also avoids dividing by zero.
                return;
            }

            double vectorLength = Math.Sqrt(X * X + Y * Y + Z * Z);

            if (0 == FloatMath.TinyToZero(1 - vectorLength))
            {
                return;
            }

            X /= (Single)vectorLength;
            Y /= (Single)vectorLength;
            Z /= (Single)vectorLength;
        }
    }
}
