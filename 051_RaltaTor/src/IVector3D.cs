/*
 * Adds vector operations on top of the three coordinates held by Space3D: lengths, dot product,
 * angle, projection and cross product. Lengths and angles pass through FloatMath.TinyToZero, and
 * results it maps to zero are handled as zero-length cases. Projection and cross product write
 * into ref outputs, so subclasses can build their own result types from them.
 */
using System;

namespace RaltaTor
{
    using SO_Math;

    public abstract class IVector3D : Space3D, IVector
    {
        protected IVector3D(float x, float y, float z) : base(x, y, z) { }
        protected IVector3D(float[] coordinates) : base(coordinates) { }
        protected IVector3D(IVector3D r) : base(r) { }

        public virtual double Length
        {
            get { return determineLength(X, Y, Z); }
        }

        public virtual double SquaredLength
        {
            get { return determineSquaredLength(X, Y, Z); }
        }

        public UnitVector3D Normalize()
        {
            return new UnitVector3D(X, Y, Z);
        }

        public double DotProduct(IVector3D r)
        {
            if (null == r)
            {
                return 0.0;
            }
            else
            {
                return X * r.X + Y * r.Y + Z * r.Z;
            }
        }

        public double AngleBetweenAbsolute(IVector3D r)
        {
            if (null == r)
            {
                return 0.0;
            }

            var r_length = r.Length;
            var this_length = Length;
            // A zero-length operand has no direction, so 0 is returned instead of dividing by
            // zero.
            if (0 == FloatMath.TinyToZero(r_length) || 0 == FloatMath.TinyToZero(this_length))
            {
                return 0.0;
            }

            // The cosine is clamped to [-1, 1] so rounding just past the range cannot make Acos
            // return NaN; for (1,0,0) and (0,1,0) the cosine is 0 and the angle is π/2.
            return FloatMath.TinyToZero(System.Math.Acos(System.Math.Max(-1.0, System.Math.Min(1.0, DotProduct(r) / (r_length * this_length)))));
        }

        protected void determineProjectionCoordinates(IVector3D r, ref float projX, ref float projY, ref float projZ)
        {
            if (null == r)
            {
                throw new ArgumentNullException("r", "A vector to reference against must be provided to determine what the projection onto it is");
            }

            double r_length = r.Length;
            if (0 == FloatMath.TinyToZero(r_length))
            {
                projX = 0;
                projY = 0;
                projZ = 0;
                return;
            }

            // The projection of this onto r is r times dot/|r|²; for this = (2,3,0) and r =
            // (1,0,0), scale is 2 and the result is (2,0,0).
            var scale = DotProduct(r) / (r_length * r_length);
            projX = (float)(scale * r.X);
            projY = (float)(scale * r.Y);
            projZ = (float)(scale * r.Z);
        }

        protected void determineCrossProductCoordinates(IVector3D r, ref float crossX, ref float crossY, ref float crossZ)
        {
            if (null == r)
            {
                throw new ArgumentNullException("r", "A vector must be provided to determine the cross product against");
            }

            // Right-handed cross product: (1,0,0) × (0,1,0) gives (0,0,1).
            crossX = Y * r.Z - Z * r.Y;
            crossY = Z * r.X - X * r.Z;
            crossZ = X * r.Y - Y * r.X;
        }

        private static double determineLength(float x, float y, float z)
        {
            return FloatMath.TinyToZero(System.Math.Sqrt(determineSquaredLength(x, y, z)));
        }

        private static double determineSquaredLength(float x, float y, float z)
        {
            if (0 != FloatMath.TinyToZero((double)x) || 0 != FloatMath.TinyToZero((double)y) || 0 != FloatMath.TinyToZero((double)z))
            {
                // The sum is formed in float before being widened to double.
                return FloatMath.TinyToZero((double)(x * x + y * y + z * z));
            }

            return 0.0;
        }
    }
}
