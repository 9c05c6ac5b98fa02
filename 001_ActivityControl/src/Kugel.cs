/*
 * Represents a sphere by its center (xm, ym, zm), radius and fit spread sigma, and fits these to
 * the points gathered with addPoint. Callers add points, call CalcKugelfitValues, and then read
 * the fields or measure center distances. The fit overwrites center, radius and sigma in place.
 * Points whose x, y and z all equal -1 are skipped.
 */
using System;
using System.Collections;

namespace ActivityControl
{
    public class Kugel : IDisposable
    {
        public double xm;
        public double ym;
        public double zm;
        public double radius;
        public double sigma;
        public ArrayList Points;
        /// <summary>
        /// The parameterless constructor leaves Points null; addPoint creates the list on first
        /// use.
        /// </summary>
        public Kugel() { }
        public Kugel(double x, double y, double z, double r)
        {
            xm = x;
            ym = y;
            zm = z;
            radius = r;
            sigma = 0;
            Points = new ArrayList();
        }

        public void addPoint(double x, double y, double z)
        {
            if (Points == null) Points = new ArrayList();
            Points.Add(new XYZDoublePoint(x, y, z));
        }
        public XYZDoublePoint getPoint(int i)
        {
            return (XYZDoublePoint)Points[i];
        }
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Returns the distance to the center, not to the surface.
        /// </summary>
        public double Distance(float x, float y, float z)
        {
            return Math.Sqrt((x - xm) * (x - xm) + (y - ym) * (y - ym) + (z - zm) * (z - zm));
        }
        /// <summary>
        /// A null sphere yields -1, which can never be a real distance.
        /// </summary>
        public double Distance(Kugel k)
        {
            if (k == null)
                return -1.0;
            return Math.Sqrt((k.xm - xm) * (k.xm - xm) + (k.ym - ym) * (k.ym - ym) + (k.zm - zm) * (k.zm - zm));
        }
        public bool CalcKugelfitValues()
        {
            if (Points == null)
                return false;
            int i, nobs = 0;
            double SumX = 0, SumY = 0, SumZ = 0, SumX2 = 0, SumY2 = 0, SumZ2 = 0, SumX3 = 0, SumY3 = 0, SumZ3 = 0, SumXY = 0, SumXZ = 0, SumYX2 = 0, SumXZ2 = 0, SumYZ = 0, SumXY2 = 0, SumYZ2 = 0, SumZX2 = 0, SumZY2 = 0;
            double FXX = 0, FYY = 0, FZZ = 0, FXYZ = 0, FYXZ = 0, FZXY = 0, ALPHA1 = 0, ALPHA2 = 0, ALPHA3 = 0;
            nobs = 0;
            for (i = 0; i < Points.Count; i++)
            {
                double x = getPoint(i).x;
                double y = getPoint(i).y;
                double z = getPoint(i).z;
                // A point is used unless all three coordinates are -1; a point with only one or
                // two -1 values still counts.
                if (x != -1 || y != -1 || z != -1)
                {
                    nobs++;
                    SumX += x;
                    SumY += y;
                    SumZ += z;
                    SumX2 += x * x;
                    SumY2 += y * y;
                    SumZ2 += z * z;
                    SumX3 += x * x * x;
                    SumY3 += y * y * y;
                    SumZ3 += z * z * z;
                    SumXY += (x * y);
                    SumXZ += (x * z);
                    SumYX2 += (x * x * y);
                    SumXZ2 += (x * z * z);
                    SumYZ += (y * z);
                    SumXY2 += (x * y * y);
                    SumYZ2 += (y * z * z);
                    SumZX2 += (z * x * x);
                    SumZY2 += (z * y * y);
                }
            }
            if (nobs == 0)
                return false;
            // From here on, SumX, SumY and SumZ hold means while every other sum stays a total,
            // and the formulas below rely on that mix.
            SumX /= nobs;
            SumY /= nobs;
            SumZ /= nobs;
            // The F terms equal -2 times centered products, for example FXX = -2 * sum((x - mean
            // x)^2). The ALPHA terms equal sum((coordinate - mean) * (x^2 + y^2 + z^2)). The
            // center solves the symmetric 3x3 system with these F terms as its matrix and -ALPHA
            // as its right side, written out by Cramer's rule.
            FXX = (2.0 * nobs * SumX * SumX - 2.0 * SumX2);
            FXYZ = (2.0 * nobs * SumX * SumY - 2.0 * SumXY);
            FYXZ = (2.0 * nobs * SumX * SumZ - 2.0 * SumXZ);
            FYY = (2.0 * nobs * SumY * SumY - 2.0 * SumY2);
            FZZ = (2.0 * nobs * SumY * SumZ - 2.0 * SumYZ);
            FZXY = (2.0 * nobs * SumZ * SumZ - 2.0 * SumZ2);
            ALPHA1 = (SumX3 + SumXY2 + SumXZ2 - SumX * (SumX2 + SumY2 + SumZ2));
            ALPHA2 = (SumYX2 + SumY3 + SumYZ2 - SumY * (SumX2 + SumY2 + SumZ2));
            ALPHA3 = (SumZX2 + SumZY2 + SumZ3 - SumZ * (SumX2 + SumY2 + SumZ2));
            // The shared denominator is the negative determinant of that system. For coplanar or
            // collinear points it is zero, so the center becomes infinite or NaN while the method
            // still returns true.
            xm = (-FYXZ * ALPHA3 * FYY + ALPHA2 * FYXZ * FZZ + FXYZ * ALPHA3 * FZZ
                   - ALPHA1 * FZZ * FZZ - FXYZ * ALPHA2 * FZXY + ALPHA1 * FYY * FZXY)
                    / (FYXZ * FYXZ * FYY - 2.0 * FXYZ * FYXZ * FZZ + FXX * FZZ * FZZ
                       + FXYZ * FXYZ * FZXY - FXX * FYY * FZXY);
            ym = (-ALPHA2 * FYXZ * FYXZ + FXYZ * FYXZ * ALPHA3 + ALPHA1 * FYXZ * FZZ
                   - FXX * ALPHA3 * FZZ - ALPHA1 * FXYZ * FZXY + FXX * ALPHA2 * FZXY)
                    / (FYXZ * FYXZ * FYY - 2.0 * FXYZ * FYXZ * FZZ + FXX * FZZ * FZZ
                       + FXYZ * FXYZ * FZXY - FXX * FYY * FZXY);
            zm = (FXYZ * ALPHA2 * FYXZ - FXYZ * FXYZ * ALPHA3 - ALPHA1 * FYXZ * FYY
                  + FXX * ALPHA3 * FYY + ALPHA1 * FXYZ * FZZ - FXX * ALPHA2 * FZZ)
                    / (FYXZ * FYXZ * FYY - 2.0 * FXYZ * FYXZ * FZZ + FXX * FZZ * FZZ
                        + FXYZ * FXYZ * FZXY - FXX * FYY * FZXY);
            // This is the mean squared distance of the used points to the new center, expanded
            // with the means. Example: points all 2 away from the center give 4, hence radius 2.
            radius = SumX2 / nobs - 2.0 * xm * SumX + xm * xm + SumY2 / nobs - 2.0 * ym * SumY + ym * ym + SumZ2 / nobs - 2.0 * zm * SumZ + zm * zm;
            radius = Math.Sqrt(radius);
            sigma = 0;
            for (i = 0; i < Points.Count; i++)
            {
                double x = getPoint(i).x;
                double y = getPoint(i).y;
                double z = getPoint(i).z;
                if (x != -1 || y != -1 || z != -1)
                {
                    // Each residual is the signed distance to the surface, and sigma is their root
                    // of summed squares over nobs - 1.
                    double d = Math.Sqrt((x - xm) * (x - xm) + (y - ym) * (y - ym) + (z - zm) * (z - zm)) - radius;
                    sigma += (d * d);
                }
            }
            sigma = Math.Sqrt(sigma / (nobs - 1));
            return true;
        }
    }
}
