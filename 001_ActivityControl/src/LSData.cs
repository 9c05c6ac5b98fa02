/*
 * Least-squares sphere fitting over a Points3D cloud. LSData holds the shared fit state: the
 * per-point Filter mask, coeff, r2, err, the residual range and nobs. LSBallData turns each point
 * into a confidence-weighted row of the linearized sphere equation x*cx + y*cy + z*cz + k = (x^2 +
 * y^2 + z^2) / 2. Ball builds the normal equations, solves them with Data3D.RCalc and repeatedly
 * drops outliers. The expected order is SetPoints, then Fit or SimpleFit, then reading xm, ym, zm,
 * radius and sigma.
 */
using System;
using Tools;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    /*
        Least Squares
    */
    public class LSData : IDisposable
    {
        protected Logger log = Logger.GetLogger("Data");
        public bool done;
        /// <summary>
        /// Filter[i] false removes point i from every sum by zeroing its A, B and C terms.
        /// SetPoints seeds the mask from confidence, and the residual filters only ever clear
        /// entries.
        /// </summary>
        public bool[] Filter;
        /// <summary>
        /// When true, residuals are geometric (distance to center minus radius) instead of the
        /// weighted linear form.
        /// </summary>
        public bool RealMode;
        public double[] coeff;
        public double r2, err, resmin, resmax;
        public int nobs;
        public LSData()
        {
            Filter = null;
            RealMode = false;
            done = false;
        }
        void IDisposable.Dispose()
        {
            if (Filter != null)
                Filter = null;
        }
        /// <summary>
        /// Ball calls these hooks with done false before its work and with done true after it; the
        /// base versions only report success.
        /// </summary>
        public virtual bool Calc(bool done)
        {
            return true;
        }
        public virtual bool Check(bool done)
        {
            return true;
        }
    }

    public class LSBallData : LSData
    {
        /// <summary>
        /// The cloud is referenced, not copied, and bMemoryControl decides whether Dispose also
        /// disposes it.
        /// </summary>
        private Points3D p3d;
        private bool bMemoryControl;
        public double xm;
        public double ym;
        public double zm;
        public double radius;
        public double sigma;
        public LSBallData()
        {
            xm = ym = zm = radius = sigma = 0;
            bMemoryControl = false;
        }
        /// <summary>
        /// Disposes the cloud only when SetPoints was called with bMem true, so a cloud passed
        /// without ownership survives.
        /// </summary>
        public void Dispose()
        {
            if (bMemoryControl)
            {
                if(p3d!=null)
                    p3d.Dispose();
                p3d = null;
            }
        }
        public Points3D GetPoints()
        { return p3d;}
        public void SetPoints(Points3D p, bool bMem)
        {
            SetPoints(p);
            bMemoryControl = bMem;
        }
        /// <summary>
        /// Rebuilds Filter from scratch, which discards earlier residual filtering. A null cloud
        /// leaves Filter null, so A, B and C return 0.
        /// </summary>
        public void SetPoints(Points3D p)
        {
            if (Filter != null)
                Filter = null;
            p3d = p;
            if (p3d == null) return;
            Filter = new bool[p3d.getSize()];
            for (int i = 0; i < p3d.getSize(); i++)
                Filter[i] = (p3d.getConfidence(i) > 0);
        }
        /// <summary>
        /// Column 3 is the constant 1 that multiplies the unknown k, and columns 0 to 2 read x, y
        /// and z.
        /// </summary>
        public double MATRIX(int i, int j)
        {
            return (j == 3) ? 1 : p3d.xyz[3 * i + j];
        }
        /// <summary>
        /// Gives one entry of the weighted design matrix. Because A and B share the same confidence
        /// factor, the normal equations weight each point by confidence squared.
        /// </summary>
        public double A(int i, int j)
        {
            if (Filter != null && Filter[i])
                return (p3d.getConfidence(i) * MATRIX(i, j));
            else
                return 0;
        }
        public double C(int i)
        {
            return (Filter == null || Filter[i] == false) ? 0 : p3d.getConfidence(i);
        }
        public double B(int i)
        {
            // Right side of the equation: half the squared norm times confidence. Example: point
            // (2, 0, 0) with confidence 0.5 gives 4 / 2 * 0.5 = 1.
            return (Filter == null || Filter[i] == false) ? 0 : ((p3d.X(i) * p3d.X(i) + p3d.Y(i) * p3d.Y(i) + p3d.Z(i) * p3d.Z(i)) / 2 * p3d.getConfidence(i));
        }
        public double F(int i, double[] c)
        {
            // Weighted prediction c·(x, y, z, 1) to compare with B; excluded points give 0 on both
            // sides.
            if (C(i) != 0)
                return C(i) * (c[0] * MATRIX(i, 0) + c[1] * MATRIX(i, 1) + c[2] * MATRIX(i, 2) + c[3] * MATRIX(i, 3));
            else
                return 0;
        }
        public bool FILTER(int i)
        {
            return Filter[i];
        }
        public void FILTER(int i, bool b)
        {
            Filter[i] = b;
        }
        //in real mode is the fitted radius equal the radius of the sphere because it isnt weighted with the confidence of the points
        public double REALB(int i)
        {
            return (C(i) != 0) ? radius : 0;
        }
        public double REALF(int i, double[] c)
        {
            // Geometric distance from the point to the center held in c; minus REALB, this is the
            // distance to the surface.
            if (C(i) != 0)
                return Math.Sqrt((MATRIX(i, 0) - c[0]) * (MATRIX(i, 0) - c[0]) +
                                 (MATRIX(i, 1) - c[1]) * (MATRIX(i, 1) - c[1]) +
                                 (MATRIX(i, 2) - c[2]) * (MATRIX(i, 2) - c[2]));
            else
                return 0;
        }
        public double SELECTB(int i)
        {
            return (RealMode == false) ? B(i) : REALB(i);
        }
        public double SELECTF(int i, double[] c)
        {
            return (RealMode == false) ? F(i, c) : REALF(i, c);
        }
        public int NOBS()
        {
            // Counts every point, filtered or not; nobs counts only the kept ones.
            return p3d.getSize();
        }
        public int NREG()
        {
            return 4;
        }
        /// <summary>
        /// From the solved coefficients, k = (r^2 - |c|^2) / 2, so r = sqrt(2k + |c|^2). Example:
        /// center (1, 2, 2) and k 0 give radius 3. A negative radicand yields NaN.
        /// </summary>
        public override bool Calc(bool done)
        {
            if (done)
            {
                if (coeff == null)
                    return false;
                xm = coeff[0];
                ym = coeff[1];
                zm = coeff[2];
                radius = Math.Sqrt(2 * coeff[3] + xm * xm + ym * ym + zm * zm);
            }
            return true;
        }
        public override bool Check(bool done)
        {
            // sigma copies err, so it follows whichever mode the last Check used.
            if (done)
                sigma = err;
            return true;
        }
        public double Distance(LSBallData ball)
        {
            if (done == false || ball == null || ball.done == false)
            {
                log.Debug("Ball-Distance: Fit not done!");
                return -1;
            }
            return Math.Sqrt((xm - ball.xm) * (xm - ball.xm) + (ym - ball.ym) * (ym - ball.ym) + (zm - ball.zm) * (zm - ball.zm));
        }
        public double Distance(Kugel k)
        {
            // A Kugel whose sigma is not above zero is treated as not fitted.
            if (done == false || k == null || k.sigma <= 0)
            {
                log.Info("Ball-Distance: Fit not done!");
                return -1.0;
            }
            return Math.Sqrt((xm - k.xm) * (xm - k.xm) + (ym - k.ym) * (ym - k.ym) + (zm - k.zm) * (zm - k.zm));
        }
    }

    public class Ball : LSBallData
    {
        //least squares ball fit -> result stored in coeff array: three center coordinates (0,1,2) and one value also needed for the radius (3)
        public double[] Calc()
        {
            int n, m, i, j, k;
            double SUM;
            double[] ATA, Y;
            if (!base.Calc(false))
                return null;
            // Old coefficients are dropped first, so a failed solve leaves coeff null.
            if (coeff != null)
            {
                try
                {
                    coeff = null;
                }
                catch
                {
                }
            }
            n = NOBS();
            m = NREG();
            ATA = new double[m * m];
            Y = new double[m];
            // nobs counts the points still kept with positive confidence, and Check and the
            // filters divide by it.
            nobs = 0;
            for (i = 0; i < n; i++)
                if (C(i) > 0)
                    nobs++;
            // Builds the symmetric 4x4 matrix A^T A by computing the entries with k <= j and
            // mirroring them, and builds A^T B in the same loop.
            for (j = 0; j < m; j++) //Matrixmultiplikation
            {
                for (k = 0; k <= j; k++)
                {
                    SUM = 0.0;
                    for (i = 0; i < n; i++)
                        SUM += A(i, k) * A(i, j);
                    ATA[k * m + j] = SUM;
                    if (k != j)
                        ATA[j * m + k] = SUM;
                }
                SUM = 0.0;
                for (i = 0; i < n; i++)
                    SUM += B(i) * A(i, j);
                Y[j] = SUM;
            }
            // RCalc reduces ATA in place and overwrites Y with the solution. It returns a zero
            // determinant when it meets an exactly zero pivot, and then no coefficients are kept.
            double det = Data3D.RCalc(ATA, m, Y, 1);
            ATA = null;
            if (det != 0)
            {
                coeff = Y;
                base.Calc(true);
                return coeff;
            }
            Y = null;
            coeff = null;
            return null;
        }
        public bool Check()
        {
            return Check(coeff);
        }
        public bool Check(double[] c)
        {
            if (!base.Check(false))
                return false;
            if (c == null)
                return false;
            int n, m, i;
            double meanb, sum, sumdif, dif;
            n = NOBS();
            m = NREG();
            // Excluded points add 0 and the sum is divided by nobs, so meanb is the mean over kept
            // points.
            for (meanb = i = 0; i < n; i++)
                meanb += SELECTB(i);
            meanb /= nobs;
            for (sum = i = 0; i < n; i++)
                if (C(i) != 0)
                    sum += (SELECTB(i) - meanb) * (SELECTB(i) - meanb);
            // resmax and resmin start at 0, so resmax is never negative and resmin never positive.
            for (sumdif = 0, resmax = resmin = 0, i = 0; i < n; i++)
            {
                double f = SELECTF(i, c) - SELECTB(i);
                sumdif += f * f;
                if (f > resmax)
                    resmax = f;
                if (f < resmin)
                    resmin = f;
            }
            // In real mode every kept B equals radius, so sum is 0 and r2 reports 1.
            r2 = (sum == 0) ? 1 : 1 - sumdif / sum;
            err = Math.Sqrt(sumdif / (nobs - 1));
            return base.Check(true);
        }
        /// <summary>
        /// Drops each kept point whose absolute residual exceeds fac * err and returns how many it
        /// dropped. It returns 0 without scanning when resmax and resmin already lie within that
        /// band. It relies on err, resmax and resmin from a Check run with the same coefficients.
        /// </summary>
        public int ResidualFilter(double[] c, float fac)
        {
            int n, m;
            float err2;
            int cnt;
            int i;
            n = NOBS();
            m = NREG();
            err2 = fac * (float)this.err;
            cnt = 0;
            if (resmax < err2 && resmin > -err2)
                return 0;
            for (i = 0; i < n; i++)
            {
                if (C(i) > 0 && Math.Abs(SELECTF(i, c) - SELECTB(i)) > err2)
                {
                    FILTER(i, false);
                    cnt++;
                }
            }
            return cnt;
        }
        //part gibt an wie viel residuen raus geschmissen werden sollen
        public int ResidualFilter(double[] c, float minfac, float part)
        {
            int n, m;
            float err2, fac;
            int[] hist;
            float val;
            float target;
            int i, j = 9999, cnt, sum;
            float maxresiduum;
            n = NOBS();
            m = NREG();
            err2 = minfac * (float)this.err;
            // Nothing is dropped when all residuals stay within minfac * err.
            if (resmax < err2 && resmin > -err2)
                return 0;
            // Residuals are scaled by the largest absolute residual into 0 to 1 and counted in
            // 10000 bins; the exact maximum lands at 10000 and is folded into bin 9999.
            fac = ((Math.Abs(resmax) > Math.Abs(resmin)) ? (float)Math.Abs(resmax) : (float)Math.Abs(resmin));
            hist = new int[10000];
            for (i = 0; i < 10000; i++)
                hist[i] = 0;
            for (i = 0; i < n; i++)
            {
                if (C(i) > 0)
                {
                    val = (float)Math.Abs(SELECTF(i, c) - SELECTB(i)) / fac;
                    cnt = (int)(val * 10000);
                    hist[cnt == 10000 ? cnt - 1 : cnt]++;
                }
            }
            // Walks down from the top bin until the bins passed hold at least part * nobs points.
            // Example: nobs 1000 and part 0.01 give a target of 10.
            target = nobs * part;
            sum = hist[j];
            while (sum < target)
            {
                j--;
                sum += hist[j];
            }
            // If the last bin overshoots the target by more than half its count, the threshold
            // moves one bin up, so fewer points go.
            if (j < 9999 && sum - target > hist[j] / 2)
            {
                sum -= hist[j];
                j++;
            }
            // Converts the bin back to residual units; a point is dropped only if it exceeds both
            // this value and minfac * err.
            maxresiduum = (float)j / 10000 * fac;
            cnt = 0;
            for (i = 0; i < n; i++)
            {
                if (C(i) > 0)
                {
                    float f = (float)Math.Abs(SELECTF(i, c) - SELECTB(i));
                    if (f > err2 && f > maxresiduum)
                    {
                        FILTER(i, false);
                        cnt++;
                    }
                }
            }
            hist = null;
            return cnt;
        }
        public virtual bool SimpleFit()
        {
            if (Calc() == null)
                return false;
            return Check();
        }
        /// <summary>
        /// Runs up to 10 rounds with stop count 100, then sets RealMode and reruns Check. That
        /// makes err and sigma the root of summed squared surface distances over nobs - 1. RealMode
        /// stays set afterwards.
        /// </summary>
        public bool Fit()
        {
            if (!Fit(100, 10))
                return (done = false);
            RealMode = true;
            return (done = Check());
        }
        public virtual bool Fit(float stopnobs, int cntfits)
        {
            const float part = 0.01f; //parameter for residual fit
            const float minfac = 4.0f; //parameter for residual fit
            log.Debug("Residual-Fitting");
            bool res = SimpleFit();
            // A cntfits of 1 or less means a single unfiltered solve.
            if (cntfits <= 1)
                return res;
            for (int fit = 1; fit < cntfits; fit++)
            {
                // Each round filters against the previous solution, then refits with the reduced
                // Filter; a failed refit returns false.
                int n = ResidualFilter(coeff, minfac, part);
                res = SimpleFit();
                if (res == false) return res;
                log.Debug("Fit {0}: err={1}, maxdev={2}", fit, err, (resmax > -resmin) ? (float)resmax : (float)((-1.0) * resmin));
                // Stops once a round removes nothing or nobs - n falls below stopnobs, where nobs
                // already comes from the refit.
                if (n == 0 || nobs - n < stopnobs) break;
            }
            return res;
        }
    }
}
