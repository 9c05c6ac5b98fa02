/*
 * Fits a plane ax+by+cz=d to weighted 3D points by least squares and can drop outliers in repeated
 * passes. Points go in through ReserveData and then AddPoint into the flat m_xyz and m_conf
 * arrays. Calc builds and solves the 3x3 normal equations, Fit scales the result to a unit normal
 * with distance m_d, and Check fills the residual statistics that both ResidualFilter overloads
 * read. A weight of zero switches a point off, since every product with it is zero.
 * CalcEbenenfitValues2 chains these steps into rounds of fit, check and filter.
 */
using System;


namespace ActivityControl
{
    public class Ebene : IDisposable
    {
        protected SO.Logging.Logger log = SO.Logging.Logger.GetLogger("Data");
        /// <summary>
        /// The three plane coefficients from the last successful Calc, scaled to unit length after
        /// Fit; null when there is no solution.
        /// </summary>
        public Double[] m_coeff;
        /// <summary>
        /// Check sets m_r2, the root residual m_res with m_nobs-1 degrees of freedom, and the
        /// extremes m_resmax and m_resmin.
        /// </summary>
        public double m_r2;
        public double m_res;
        public double m_resmin;
        public double m_resmax;
        /// <summary>
        /// Count of points with weight above zero, recounted by each Calc and used as the divisor
        /// in Check.
        /// </summary>
        public int m_nobs;
        public double m_a;  // direction coefficient of x
        public double m_b;  // direction coefficient of y
        public double m_c;  // direction coefficient of z
        public double m_m;  // average z value
        public double m_sigma;  // standard deviation in z

        public double m_xm;  // position of the plane
        public double m_ym;
        public double m_zm;

        public float[] m_xyz;
        public float[] m_conf;
        public int m_numPoints;


        /// <summary>
        /// Right-hand side of the system: 1 while Fit solves, then the distance m_d, so that
        /// Distance and the residuals measure from the plane.
        /// </summary>
        public double m_B;  // kind of distance between 0 and z axis
        public double m_d;  // kind of distance of plane to origin
        public Ebene()
        {

            m_xm = 0.0;
            m_ym = 0.0;
            m_zm = 0.0;

            m_numPoints = 0;
            m_xyz = null;
            m_conf = null;
        }

        /// <summary>
        /// Explicit implementation, so Dispose is reachable only through an IDisposable reference,
        /// such as in a using block.
        /// </summary>
        void IDisposable.Dispose()
        {
            ClearData();
        }
        public void ClearData()
        {
            if (m_xyz != null)
            {
                m_xyz = null;
            }
            if (m_conf != null)
            {
                m_conf = null;
            }
            if (m_coeff != null)
            {
                m_coeff = null;
            }

            m_numPoints = 0;
        }
        public void SetB(double bval)
        {
            m_B = bval;
        }
        /// <summary>
        /// Design matrix entry: coordinate j (0 = x, 1 = y, 2 = z) of point i times its weight, so
        /// weights enter the normal equations squared.
        /// </summary>
        public double A(int i, int j)
        {
            return m_xyz[3 * i + j] * m_conf[i];
        }


        /// <summary>
        /// Weighted right-hand side; it is zero for points with weight zero, so such points drop
        /// out of every sum.
        /// </summary>
        public double B(int i)
        {
            return m_B * m_conf[i];
        }

        public int Nobs()
        {
            return m_numPoints;
        }

        public int Nreg()
        {  // n=2 nur z=f(x,y) ; n=3 ax+by+cz=d ;
            return 3;
        }
        /// <summary>
        /// Calls ClearData first, which also discards m_coeff; the capacity is exactly n points,
        /// and AddPoint does no bounds check, so adding point n+1 throws IndexOutOfRangeException.
        /// </summary>
        public void ReserveData(int n)
        {
            ClearData();
            m_xyz = new float[3 * n];
            m_conf = new float[n];           
        }

        public void AddPoint(float x, float y, float z, float confidence)
        {
            m_xyz[3 * m_numPoints] = x;
            m_xyz[3 * m_numPoints + 1] = y;
            m_xyz[3 * m_numPoints + 2] = z;
            m_conf[m_numPoints] = confidence;
            m_numPoints++;
        }
        public void AddPoint(float x, float y, float z)
        {
            AddPoint(x, y, z, 1.0f);
        }
        //abstand zwischen punkt und ebene
        public double Distance(float x, float y, float z)
        {
            return m_coeff[0] * x + m_coeff[1] * y + m_coeff[2] * z - m_B;
        }

        public Double[] Calc()
        {
            // Cleared first so that a failed solve leaves m_coeff null.
            if (m_coeff != null)
            {
                try
                {
                    m_coeff = null;
                }
                catch
                {
                }
            }

            int n = Nobs();
            int n1 = Nreg();
            double[] t = new double[n1 * n1];

            double[] r = new double[n1];
            m_nobs = 0;
            for (int i = 0; i < n; i++)
            {
                if (m_conf[i] > 0.0f)
                {
                    m_nobs++;
                }
            }

            // t becomes the symmetric 3x3 sum of A(i,i1)*A(i,i2), with only the lower triangle
            // summed and then mirrored; r gets the sums of B(i)*A(i,i1).
            for (int i1 = 0; i1 < n1; i1++)
            {
                for (int i2 = 0; i2 <= i1; i2++)
                {
                    double q = 0.0;
                    for (int i = 0; i < n; i++)
                    {
                        q += A(i, i2) * A(i, i1);
                    }
                    t[i2 * n1 + i1] = q;
                    if (i2 != i1)
                        t[i1 * n1 + i2] = q;
                }
                double p = 0.0;
                for (int i = 0; i < n; i++)
                {
                    p += B(i) * A(i, i1);
                }
                r[i1] = p;
            }

            // Only a non-zero return from RCalc keeps r as the coefficients; otherwise m_coeff
            // stays null and Calc returns null.
            double det = Data3D.RCalc(t, n1, r,1);
            t = null;
            if (det != 0.0)
            {
                return m_coeff = r;
            }
            else
            {
                r = null;
                m_coeff = null;  // siehe Definition bei /Calc/Check
                return null;
            }
        }
        public Boolean Check()
        {
            return Check(m_coeff);
        }
        /// <summary>
        /// Needs Calc to have run, because it divides by m_nobs from that call. Each residual is
        /// the point's weight times c·p minus m_B. When all positive weights are equal, every B is
        /// the same, var is 0 and m_r2 is set to 1.
        /// </summary>
        public Boolean Check(Double[] c)
        {
            if (c == null)
                return false;
            int n = Nobs();
            int n1 = Nreg();
            double var = 0.0;
            double sum_dev = 0.0;
            double m = 0.0;
            for (int i = 0; i < n; i++)
            { // Mittelwert
                m += B(i);
            }
            // Mean over active points only: the loop runs over all points, but zero-weight ones
            // add 0, and the sum is divided by m_nobs.
            m /= m_nobs;  // nobs
            var = 0.0;
            for (int i = 0; i < n; i++)
            { // Varianz
                if (m_conf[i] > 0.0f)
                    var += (B(i) - m) * (B(i) - m);
            }
            sum_dev = 0.0f;
            // Both extremes start at 0, so m_resmax is never negative and m_resmin is never
            // positive, even when all residuals share one sign.
            m_resmax = 0;
            m_resmin = 0;
            for (int i = 0; i < n; i++)
            {
                double pos = 0.0;
                for (int i1 = 0; i1 < n1; i1++)
                {
                    pos += c[i1] * A(i, i1);
                }
                double dev = pos - B(i);
                sum_dev += dev * dev;
                if (dev > m_resmax)
                {
                    m_resmax = dev;
                }
                if (dev < m_resmin)
                {
                    m_resmin = dev;
                }

            }
            m_r2 = var == 0.0 ? 1.0f : 1.0 - sum_dev / var;
            m_res = Math.Sqrt(sum_dev / (m_nobs - 1));
            return true;
        }

        /// <summary>
        /// Sets the weight to 0 for each point whose absolute residual exceeds fac times m_res and
        /// returns how many were removed. The extremes from the last Check give a quick exit when
        /// no point can exceed the limit. For example, m_res 0.5 and fac 4 give limit 2. Points
        /// already at weight 0 have residual 0 and are not counted again.
        /// </summary>
        public int ResidualFilter(double[] c, float fac)
        {
            int n = Nobs();
            int n1 = Nreg();
            float limit = fac * (float)m_res;
            int cnt = 0;

            if (m_resmax < limit && m_resmin > -limit)
                return 0;

            for (int i = 0; i < n; i++)
            {
                double pos = 0.0f;
                for (int i1 = 0; i1 < n1; i1++)
                {
                    pos += c[i1] * A(i, i1);
                }
                if (Math.Abs(pos - B(i)) > limit)
                {
                    m_conf[i] = 0f;
                    cnt++;
                }
            }
            return cnt;
        }

        /// <summary>
        /// Removes roughly the share part of active points with the largest residuals, but only
        /// those that are also above minfac times m_res. Absolute residuals are binned into 100000
        /// equal bins between 0 and maxres, the largest absolute residual from Check.
        /// </summary>
        public int ResidualFilter(double[] c, float minfac, float part)
        {
            int n = Nobs();
            int n1 = Nreg();
            float limit = (float)(minfac * m_res);

            if (m_resmax < limit && m_resmin > -limit)
                return 0;

            int firstlimit;
            float maxres = Math.Abs(m_resmax) > Math.Abs(m_resmin) ? (float)Math.Abs(m_resmax) : (float)Math.Abs(m_resmin);

            float[] resarr = new float[100000];
            for (int i = 0; i < 100000; i++)
            {
                resarr[i] = 0;
            }
            for (int i = 0; i < n; i++)
            {
                if (m_conf[i] > 0.0f)
                {
                    double pos = 0.0f;
                    for (int i1 = 0; i1 < n1; i1++)
                    {
                        pos += c[i1] * A(i, i1);
                    }
                    // A residual equal to maxres maps to 100000 and is put into the last bin.
                    int ind = (int)(((float)Math.Abs(pos - B(i))) / maxres * 100000);
                    resarr[ind == 100000 ? ind - 1 : ind]++;
                }
            }

            // Walks down from the top bin until the summed bins hold at least m_nobs*part points;
            // for example, 1000 points and part 0.05 stop once 50 are reached.
            float cnt = m_nobs * part;
            firstlimit = 99999;
            int sum = (int)resarr[firstlimit];
            while (sum < cnt)
            {
                firstlimit--; sum += (int)resarr[firstlimit];
            }

            // If the last bin added overshoots the target by more than half its content, that bin
            // is given back and the threshold moves up one bin.
            if (firstlimit < 99999 && sum - (int)cnt > resarr[firstlimit] / 2.0)
            {
                sum -= (int)resarr[firstlimit]; firstlimit++;
            }

            // Converts the bin index back to a residual value: bin 95000 with maxres 2 gives 1.9.
            float count = (float)((float)firstlimit / 100000 * maxres);

            int cnt1 = 0;
            for (int i = 0; i < n; i++)
            {
                if (m_conf[i] > 0.0f)
                {
                    double pos = 0.0f;
                    for (int i1 = 0; i1 < n1; i1++)
                    {
                        pos += c[i1] * A(i, i1);
                    }
                    float dist = (float)(Math.Abs(pos - B(i)));
                    if (dist > limit && dist > count)
                    {
                        m_conf[i] = 0f;
                        cnt1++;
                    }
                }
            }
            return cnt1;
        }
        /// <summary>
        /// Solving with right-hand side 1 yields n/dist for the plane n·p = dist; dividing by that
        /// vector's length d leaves a unit normal, and m_d = 1/d is the plane's distance from the
        /// origin. For example, z = 2 gives (0,0,0.5), d = 0.5 and m_d = 2.
        /// </summary>
        public Boolean Fit()
        {
            SetB(1.0);
            if (Calc() == null)
                return false;
            double d = Math.Sqrt(m_coeff[0] * m_coeff[0] + m_coeff[1] * m_coeff[1] + m_coeff[2] * m_coeff[2]);
            for (int i = 0; i < Nreg(); i++)
                m_coeff[i] /= d;
            m_d = 1.0 / d;
            SetB(m_d);
            return true;

        }

        public Boolean CalcEbenenfitValues2()
        {
            return CalcEbenenfitValues2(1000.0f, 4.0f, 10);
        }
        /// <summary>
        /// Runs up to cntfits fits, dropping outliers with fac between fits, while the last filter
        /// removed points and more than minnobs active points would remain. The defaults are 1000
        /// points, factor 4 and 10 fits.
        /// </summary>
        public Boolean CalcEbenenfitValues2(float minnobs, float fac, int cntfits)
        {
            if (Fit() == false)
                return false;

            Boolean res = Check();
            if (cntfits <= 1)
                return res;

            // saved holds the weights used by the current fit; if the final filter removed points
            // without a refit, the weights are restored from saved so that m_conf matches m_coeff
            // and the returned statistics.
            var saved = (float[])m_conf.Clone();
            int cnt = ResidualFilter(m_coeff, fac);
            // m_nobs still counts the points from before this filter, so m_nobs - cnt is the
            // number the next fit would use.
            for (int i = 1; i < cntfits && cnt > 0 && (m_nobs - cnt) > minnobs; i++)
            {
                float maxdev = m_resmax > -m_resmin ? (float)m_resmax : (float)(-m_resmin);
                log.Debug("Fit {0}: err={1}, maxdev={2}", i, m_res, maxdev);
                if (Fit() == false)
                    return false;
                res = Check();
                saved = (float[])m_conf.Clone();
                cnt = ResidualFilter(m_coeff, fac);
            }
            if (cnt > 0)
                m_conf = saved;

            return res;
        }
    }
}
