/*
 * Fits a sphere to 3D points by least squares and returns its radius and the RMS deviation of the
 * points from its surface, or null when no point is valid. A point whose three coordinates are all
 * -1 is ignored in both passes. The first pass accumulates coordinate sums, squares, cubes and
 * mixed products. These form a 3×3 linear system for the center, solved in closed form, after
 * which the radius follows from the mean squared distance to the center. A second pass then
 * measures each point's radial deviation.
 */
using System;
using System.Collections.Generic;

namespace ActivityControl 
{
    public static class AlternativeBallFitAlgorithm
    {
        public static (double itemRadius, double itemResidualError)? Calculate(List<(double x, double y, double z)> points)
        {
            int i = 0;
            double planeXPoints = 0;
            double planeYPoints = 0;
            double planeZPoints = 0;
            double planeXPointsSquared = 0;
            double planeYPointsSquared = 0;
            double planeZPointsSquared = 0;
            double planeXPointsCubed = 0;
            double planeYPointsCubed = 0;
            double planeZPointsCubed = 0;
            double planeXPointsYPoints = 0;
            double planeXPointsZPoints = 0;
            double planeXPointsYPointsSquared = 0;
            double planeXPointsZPointsSquared = 0;
            double planeYPointsZPoints = 0;
            double planeYPointsXPointsSquared = 0;
            double planeYPointsZPointsSquared = 0;
            double planeZPointsXPointsSquared = 0;
            double planeZPointsYPointsSquared = 0;
            double x, y, z;

            uint n = 0;
            for (i = 0; i < points.Count; i++)
            {
                (x, y, z) = points[i];
                // Only the exact triple (-1, -1, -1) is skipped; a point such as (-1, 0, 5) still
                // counts.
                if (x != -1 || y != -1 || z != -1)
                {
                    n += 1; // n holds the number of valid points
                    planeXPoints += x;
                    planeYPoints += y;
                    planeZPoints += z;
                    planeXPointsSquared += x * x;
                    planeYPointsSquared += y * y;
                    planeZPointsSquared += z * z;
                    planeXPointsCubed += x * x * x;
                    planeYPointsCubed += y * y * y;
                    planeZPointsCubed += z * z * z;
                    planeXPointsYPoints += x * y;
                    planeXPointsZPoints += x * z;
                    planeXPointsYPointsSquared += x * y * y;
                    planeXPointsZPointsSquared += x * z * z;
                    planeYPointsZPoints += y * z;
                    planeYPointsXPointsSquared += y * x * x;
                    planeYPointsZPointsSquared += y * z * z;
                    planeZPointsXPointsSquared += z * x * x;
                    planeZPointsYPointsSquared += z * y * y;
                }
            }
            if (n == 0)
            {
                return null;
            }
            // From here these three hold the coordinate means, used by the coefficient and radius
            // formulas below.
            planeXPoints = planeXPoints / n;
            planeYPoints = planeYPoints / n;
            planeZPoints = planeZPoints / n;

            double A = 2 * n * planeXPoints * planeXPoints - 2 * planeXPointsSquared;
            double B = 2 * n * planeXPoints * planeYPoints - 2 * planeXPointsYPoints;
            double C = 2 * n * planeXPoints * planeZPoints - 2 * planeXPointsZPoints;
            double D = 2 * n * planeYPoints * planeYPoints - 2 * planeYPointsSquared;
            double E = 2 * n * planeYPoints * planeZPoints - 2 * planeYPointsZPoints;
            double F = 2 * n * planeZPoints * planeZPoints - 2 * planeZPointsSquared;
            double G = planeXPointsCubed + planeXPointsYPointsSquared + planeXPointsZPointsSquared - planeXPoints * (planeXPointsSquared + planeYPointsSquared + planeZPointsSquared);
            double H = planeYPointsCubed + planeYPointsXPointsSquared + planeYPointsZPointsSquared - planeYPoints * (planeXPointsSquared + planeYPointsSquared + planeZPointsSquared);
            double I = planeZPointsCubed + planeZPointsXPointsSquared + planeZPointsYPointsSquared - planeZPoints * (planeXPointsSquared + planeYPointsSquared + planeZPointsSquared);
            // Cramer's rule for that system: each numerator is a determinant with one column
            // replaced, over a common denominator equal to the matrix determinant up to sign.
            // Coplanar points make it zero and the center non-finite.
            double centerX = (-C * I * D + H * C * E + B * I * E - G * E * E - B * H * F + G * D * F) / (C * C * D - 2 * B * C * E + A * E * E + B * B * F - A * D * F);
            double centerY = (-H * C * C + B * C * I + G * C * E - A * I * E - G * B * F + A * H * F) / (C * C * D - 2 * B * C * E + A * E * E + B * B * F - A * D * F);
            double centerZ = (B * H * C - B * B * I - G * C * D + A * I * D + G * B * E - A * H * E) / (C * C * D - 2 * B * C * E + A * E * E + B * B * F - A * D * F);

            // Squared radius as the mean of |p − c|², expanded into the accumulated sums and means
            // so no extra pass over the points is needed.
            double itemRadius = planeXPointsSquared / n - 2 * centerX * planeXPoints + centerX * centerX + planeYPointsSquared / n - 2 * centerY * planeYPoints + centerY * centerY + planeZPointsSquared / n - 2 * centerZ * planeZPoints + centerZ * centerZ;
            itemRadius = Math.Sqrt(itemRadius);

            double itemResidualError = 0;
            for (i = 0; i < points.Count; i++)
            {
                (x, y, z) = points[i];
                if (x != -1 || y != -1 || z != -1)
                {
                    // Signed radial distance, positive outside the fitted sphere and negative
                    // inside.
                    double deviationFromSphereSurface = Math.Sqrt((x - centerX) * (x - centerX) + (y - centerY) * (y - centerY) + (z - centerZ) * (z - centerZ)) - itemRadius;
                    itemResidualError += deviationFromSphereSurface * deviationFromSphereSurface;
                }
            }
            // Square root of the summed squared deviations divided by n − 1, as in a sample
            // standard deviation.
            itemResidualError = Math.Sqrt(itemResidualError / (n - 1));

            return (itemRadius, itemResidualError);
        }
    }
}
