/*
 * Fills a 3×3 matrix with the axis–angle rotation formula (Rodrigues) and applies it to
 * coordinates in place.
 */
using System;

namespace RaltaTor
{
    public sealed class RotationMatrix3D : OrthogonalMatrix
    {
        public RotationMatrix3D(IVector3D axisToRotateAround, double angleInRadians) : base(3)
        {
            // The axis is normalised first, so its length does not affect the result; positive
            // angles turn counter-clockwise when seen from the axis tip.
            var axis = axisToRotateAround.Normalize();
            double x = axis.X; double y = axis.Y; double z = axis.Z;
            var theta = angleInRadians;

            // For axis Z and θ = π/2, the rows become (0, -1, 0), (1, 0, 0) and (0, 0, 1), up to
            // float rounding.
            var complement_of_cos_theta = 1 - Math.Cos(theta);
            Values[0][0] = (float)(x * x * complement_of_cos_theta + Math.Cos(theta));
            Values[0][1] = (float)(x * y * complement_of_cos_theta - z * Math.Sin(theta));
            Values[0][2] = (float)(x * z * complement_of_cos_theta + y * Math.Sin(theta));
            Values[1][0] = (float)(y * x * complement_of_cos_theta + z * Math.Sin(theta));
            Values[1][1] = (float)(y * y * complement_of_cos_theta + Math.Cos(theta));
            Values[1][2] = (float)(y * z * complement_of_cos_theta - x * Math.Sin(theta));
            Values[2][0] = (float)(z * x * complement_of_cos_theta - y * Math.Sin(theta));
            Values[2][1] = (float)(z * y * complement_of_cos_theta + x * Math.Sin(theta));
            Values[2][2] = (float)(z * z * complement_of_cos_theta + Math.Cos(theta));
        }

        public void Rotate(Space3D spaceToRotate)
        {
            if (null == spaceToRotate)
            {
                return;
            }

            // All three products are computed before any coordinate is written, so updating X
            // cannot change the input used for Y or Z.
            var result = CalculateProduct(spaceToRotate.Values);
            spaceToRotate.X = result[0];
            spaceToRotate.Y = result[1];
            spaceToRotate.Z = result[2];
        }
    }
}
