/*
 * Holds a three-component float point or vector with a one-byte segment tag, and provides in-place
 * vector arithmetic, cross products, angles, distances and rotation helpers for geometry code.
 * Most methods change the instance's own components, except Scalar(a, b), GetOrthogonal and the
 * Distance, Length and angle queries. The surface-normal helpers take the cross product of two
 * triangle edges, with points read from a packed coordinate array. CalcXYZRotationTrafo and
 * GetPlaneDistance call Data3D for the rotation matrix and arc cosine. GetPlaneDistance also
 * writes the plane angle and distance to the "Data" logger.
 */
using System;
using ActivityControl;
using Tools;
using Logger = SO.Logging.Logger;

namespace ActivityControl
{
    public class COnePoint
    {
        public float m_fCX = 0.0f;
        public float m_fCY = 0.0f;
        public float m_fCZ = 0.0f;
        /// <summary>
        /// Segment tag, used as the first key by the &lt; and &gt; operators; every constructor
        /// leaves it at 0.
        /// </summary>
        public byte m_ucSegment;

        public COnePoint()
        {
            this.Clear();
        }

        /// <summary>
        /// The span must hold at least three values (x, y, z), or indexing it throws.
        /// </summary>
        public COnePoint(ReadOnlySpan<float> span)
            :this(span[0], span[1], span[2])
        {
        }

        public COnePoint(float x, float y, float z)
        {
            this.m_fCX = x;
            this.m_fCY = y;
            this.m_fCZ = z;
            this.m_ucSegment = 0;
        }

        /// <summary>
        /// Orders points lexicographically by segment, then X, then Y, then Z, so all points of a
        /// lower segment sort first regardless of coordinates.
        /// </summary>
        public static bool operator <(COnePoint ImpliedObject, COnePoint p2)
        {
            COnePoint p1 = ImpliedObject;
            if (p1.m_ucSegment != p2.m_ucSegment)
                return p1.m_ucSegment < p2.m_ucSegment;

            if (p1.m_fCX != p2.m_fCX)
                return p1.m_fCX < p2.m_fCX;

            if (p1.m_fCY != p2.m_fCY)
                return p1.m_fCY < p2.m_fCY;

            return p1.m_fCZ < p2.m_fCZ;
        }

        public static bool operator >(COnePoint ImpliedObject, COnePoint p2)
        {
            COnePoint p1 = ImpliedObject;
            if (p1.m_ucSegment != p2.m_ucSegment)
                return p1.m_ucSegment > p2.m_ucSegment;

            if (p1.m_fCX != p2.m_fCX)
                return p1.m_fCX > p2.m_fCX;

            if (p1.m_fCY != p2.m_fCY)
                return p1.m_fCY > p2.m_fCY;

            return p1.m_fCZ > p2.m_fCZ;
        }

        public void Add(float[] xyz)
        {
            m_fCX += xyz[0];
            m_fCY += xyz[1];
            m_fCZ += xyz[2];
        }

        public void Add(float x, float y, float z)
        {
            m_fCX += x;
            m_fCY += y;
            m_fCZ += z;
        }

        public void Add(COnePoint a)
        {
            m_fCX += a.m_fCX;
            m_fCY += a.m_fCY;
            m_fCZ += a.m_fCZ;
        }

        /// <summary>
        /// Overwrites this instance with a - b; unlike Sub(a), its own previous value is not used.
        /// </summary>
        public void Sub(COnePoint a, COnePoint b)
        {
            this.m_fCX = a.m_fCX - b.m_fCX;
            this.m_fCY = a.m_fCY - b.m_fCY;
            this.m_fCZ = a.m_fCZ - b.m_fCZ;
        }

        public void Sub(COnePoint a)
        {
            m_fCX -= a.m_fCX;
            m_fCY -= a.m_fCY;
            m_fCZ -= a.m_fCZ;
        }

        /// <summary>
        /// The products are summed in float and only the final result is widened to double.
        /// </summary>
        public static double Scalar(COnePoint a, COnePoint b)
        {
            return (a.m_fCX * b.m_fCX + a.m_fCY * b.m_fCY + a.m_fCZ * b.m_fCZ);
        }

        /// <summary>
        /// Scales in place; the factor is cast to float before each multiply.
        /// </summary>
        public void Scalar(double f)
        {
            m_fCX *= (float)f;
            m_fCY *= (float)f;
            m_fCZ *= (float)f;
        }

        public double Length()
        {
            return Math.Sqrt(m_fCX * m_fCX + m_fCY * m_fCY + m_fCZ * m_fCZ);
        }

        /// <summary>
        /// A zero-length vector has no direction, so it is left unchanged instead of being divided
        /// by zero.
        /// </summary>
        public void NewLength(double newlen)
        {
            double oldlen = Length();

            if (oldlen != 0)
                this.Scalar(newlen / oldlen);
        }

        public void Normalize()
        {
            NewLength(1.0);
        }

        public double Distance(COnePoint a)
        {
            return Math.Sqrt((m_fCX - a.m_fCX) * (m_fCX - a.m_fCX) + (m_fCY - a.m_fCY) * (m_fCY - a.m_fCY) + (m_fCZ - a.m_fCZ) * (m_fCZ - a.m_fCZ));
        }

        public double Distance(double x, double y, double z)
        {
            return Math.Sqrt((m_fCX - x) * (m_fCX - x) + (m_fCY - y) * (m_fCY - y) + (m_fCZ - z) * (m_fCZ - z));
        }

        public double Distance(float x, float y, float z)
        {
            return Math.Sqrt((m_fCX - x) * (m_fCX - x) + (m_fCY - y) * (m_fCY - y) + (m_fCZ - z) * (m_fCZ - z));
        }

        /// <summary>
        /// Reads T as a row-major 4x4 matrix and applies only its upper-left 3x3 part, so a
        /// translation in column 3 is ignored. For example, with rows (0,-1,0), (1,0,0), (0,0,1),
        /// the point (1,0,0) becomes (0,1,0).
        /// </summary>
        public void Rotate(double[] T)
        {
            double u = T[0 * 4 + 0] * m_fCX + T[0 * 4 + 1] * m_fCY + T[0 * 4 + 2] * m_fCZ;
            double v = T[1 * 4 + 0] * m_fCX + T[1 * 4 + 1] * m_fCY + T[1 * 4 + 2] * m_fCZ;
            double w = T[2 * 4 + 0] * m_fCX + T[2 * 4 + 1] * m_fCY + T[2 * 4 + 2] * m_fCZ;

            m_fCX = (float)u;
            m_fCY = (float)v;
            m_fCZ = (float)w;
        }

        /// <summary>
        /// Sets this instance to the cross product a x b, without normalizing; for example,
        /// a=(1,0,0) and b=(0,1,0) give (0,0,1).
        /// </summary>
        public void CalcTriOrthogonal(COnePoint a, COnePoint b)
        {
            this.m_fCX = a.m_fCY * b.m_fCZ - a.m_fCZ * b.m_fCY;
            this.m_fCY = a.m_fCZ * b.m_fCX - a.m_fCX * b.m_fCZ;
            this.m_fCZ = a.m_fCX * b.m_fCY - a.m_fCY * b.m_fCX;
        }

        /// <summary>
        /// True unless all three coordinates are exactly -1, which callers use to mark a missing
        /// height-map sample.
        /// </summary>
        public bool IsHeightMapPoint()
        {
            return (m_fCX != -1 || m_fCY != -1 || m_fCZ != -1);
        }

        /// <summary>
        /// xyz packs points as consecutive triples, so point i starts at 3*i; conf holds one value
        /// per point. The result is the unnormalized cross product of the edges (u - v) and (v -
        /// w). It is zero if any of the three points has non-positive confidence or is a missing
        /// (-1,-1,-1) sample.
        /// </summary>
        public void CalcTriOrthogonal(float[] xyz, float[] conf, int iu, int iv, int iw)
        {
            COnePoint a = new COnePoint();
            COnePoint b = new COnePoint();

            COnePoint u = new COnePoint(xyz[3 * iu], xyz[3 * iu + 1], xyz[3 * iu + 2]);
            COnePoint v = new COnePoint(xyz[3 * iv], xyz[3 * iv + 1], xyz[3 * iv + 2]);
            COnePoint w = new COnePoint(xyz[3 * iw], xyz[3 * iw + 1], xyz[3 * iw + 2]);

            if ((conf[iu] > 0) && (conf[iv] > 0) && (conf[iw] > 0) && u.IsHeightMapPoint() && v.IsHeightMapPoint() && w.IsHeightMapPoint())
            {
                a.Sub(u, v);
                b.Sub(v, w);

                this.CalcTriOrthogonal(a, b);
            }
            else
            {
                this.m_fCX = 0.0f;
                this.m_fCY = 0.0f;
                this.m_fCZ = 0.0f;
            }

            // Logs the inputs and edges only at debug level, and only when iu is a multiple of
            // 10000, so large scans do not flood the log.
            if ((ManagedGlobals.logger.IsLoggingAllowed(ManagedGlobals.logger.GetLogLevel(), InfoText.EInfoTextType.ITT_DEBUG)) && (iu % 10000) == 0)
            {   
                ManagedGlobals.logger.Debug("CalcTriOrthogonal");

                string xyz_u = string.Format("x = {0} *** y = {1} *** z = {2}", u.m_fCX, u.m_fCY, u.m_fCZ);
                ManagedGlobals.logger.Debug("CalcTriOrthogonal - Point U @ index={0} is    {1}", iu, xyz_u);

                string xyz_v = string.Format("x = {0} *** y = {1} *** z = {2}", v.m_fCX, v.m_fCY, v.m_fCZ);
                ManagedGlobals.logger.Debug("CalcTriOrthogonal - Point V @ index={0} is    {1}", iv, xyz_v);

                string xyz_w = string.Format("x = {0} *** y = {1} *** z = {2}", w.m_fCX, w.m_fCY, w.m_fCZ);
                ManagedGlobals.logger.Debug("CalcTriOrthogonal - Point W @ index={0} is    {1}", iw, xyz_w);

                string xyz_a = string.Format("x = {0} *** y = {1} *** z = {2}", a.m_fCX, a.m_fCY, a.m_fCZ);
                ManagedGlobals.logger.Debug("CalcTriOrthogonal - Point A [sub(u,v)] is    {0}", xyz_a);

                string xyz_b = string.Format("x = {0} *** y = {1} *** z = {2}", b.m_fCX, b.m_fCY, b.m_fCZ);
                ManagedGlobals.logger.Debug("CalcTriOrthogonal - Point B [sub(v,w)] is    {0}", xyz_b);
            }
        }

        public void CalcTriOrthogonal(COnePoint u, COnePoint v, COnePoint w)
        {
            COnePoint a = new COnePoint();
            COnePoint b = new COnePoint();

            a.Sub(u, v);
            b.Sub(v, w);

            this.CalcTriOrthogonal(a, b);
        }

        /// <summary>
        /// Returns the unit cross product of a and b, or null when the cross product is zero, as
        /// for parallel vectors or a zero input.
        /// </summary>
        public static COnePoint GetOrthogonal(COnePoint a, COnePoint b)
        {
            COnePoint c = new COnePoint();

            double x = a.m_fCY * b.m_fCZ - a.m_fCZ * b.m_fCY;
            double y = a.m_fCZ * b.m_fCX - a.m_fCX * b.m_fCZ;
            double z = a.m_fCX * b.m_fCY - a.m_fCY * b.m_fCX;

            double sq = x * x + y * y + z * z;

            if (sq == 0)
                return (null);

            if (Math.Sqrt(sq) == 0)
            {
                if (a.m_fCX != 0)
                {
                    x = -(a.m_fCY + a.m_fCZ) / (a.m_fCX);
                    y = 1;
                    z = 1;
                }
                else if (a.m_fCY != 0)
                {
                    x = 1;
                    y = -(a.m_fCX + a.m_fCZ) / (a.m_fCY);
                    z = 1;
                }
                else if (a.m_fCZ != 0)
                {
                    x = 1;
                    y = 1;
                    z = -(a.m_fCX + a.m_fCY) / (a.m_fCZ);
                }
            }

            c.m_fCX = (float)x;
            c.m_fCY = (float)y;
            c.m_fCZ = (float)z;

            c.Normalize();

            return (c);
        }

        /// <summary>
        /// Treats this instance as the current normal and (x, y, z) as the target direction. The
        /// rotation axis is target x current and the angle is the arc cosine of their normalized
        /// dot product, in degrees. Data3D.CalcRotationMatrix then fills T from them. The method
        /// returns true on every path.
        /// </summary>
        public bool CalcXYZRotationTrafo(double[] T, int x, int y, int z)
        {
            double u = (double)x;
            double v = (double)y;
            double w = (double)z;

            double h = (double)this.m_fCX;
            double i = (double)this.m_fCY;
            double j = (double)this.m_fCZ;

            // Axis of rotation = Cross product of plane normals
            double p = v * j - w * i;
            double q = w * h - u * j;
            double r = u * i - v * h;

            double len = Math.Sqrt(p * p + q * q + r * r);

            // When the two directions are parallel, the cross product is zero, so a fallback axis
            // is built from the target's components. For example, current (0,0,1) and target
            // (0,0,1) give p=1, q=1, r=0, which normalizes to (0.707, 0.707, 0); the angle is
            // acos(1) = 0.
            if (len == 0)
            {
                if (x != 0)
                {
                    p = -(y + z) / (x);
                    q = 1;
                    r = 1;
                }
                else if (y != 0)
                {
                    p = 1;
                    q = -(x + z) / (y);
                    r = 1;
                }
                else if (z != 0)
                {
                    p = 1;
                    q = 1;
                    r = -(x + y) / (z);
                }
            }

            // Normalizes the axis whichever branch produced it, because the fallback axis is not
            // unit length.
            len = Math.Sqrt(p * p + q * q + r * r);
            p /= len;
            q /= len;
            r /= len;

            // rotation angle
            double cosangle = h * u + i * v + j * w;
            double len2 = Math.Sqrt(h * h + i * i + j * j) * Math.Sqrt(u * u + v * v + w * w);
            double angle = Math.Acos(cosangle / len2) / Math.PI * 180.0;

            Data3D.CalcRotationMatrix(T, p, q, r, angle);

            return true;
        }

        //returns angle in IN DEG
        public double GetAngleInDEG(COnePoint a)
        {
            double alpha = 0.0;
            double angle;

            alpha = (m_fCX * a.m_fCX + m_fCY * a.m_fCY + m_fCZ * a.m_fCZ);

            angle = (Math.Sqrt(m_fCX * m_fCX + m_fCY * m_fCY + m_fCZ * m_fCZ) * Math.Sqrt(a.m_fCX * a.m_fCX + a.m_fCY * a.m_fCY + a.m_fCZ * a.m_fCZ));
            return (Math.Acos(alpha / angle) / Math.PI * 180.0);
        }

        public void Clear()
        {
            m_fCX = m_fCY = m_fCZ = 0.0f;
            m_ucSegment = 0;
        }

        /// <summary>
        /// Planes are given as n.X = d. From this point, the method walks along the bisector of the
        /// two normals to each plane and returns the distance between the two hit points. Example:
        /// n1=(0,0,1), d1=0; n2=(0,0,1), d2=5; point (0,0,0). The bisector is (0,0,1), mu=0, nu=5,
        /// so the result is 5.
        /// </summary>
        public float GetPlaneDistance(float n1x, float n1y, float n1z, float n1d, float n2x, float n2y, float n2z, float n2d)
        {
            float d;
            Double angle;

            // Each normal is normalized only when it is non-zero, so d must be expressed for the
            // unit normal for the hit points to land on the planes.
            float len = (float)Math.Sqrt(n1x * n1x + n1y * n1y + n1z * n1z);
            if (len > 0)
            {
                n1x /= len;
                n1y /= len;
                n1z /= len;
            }

            len = (float)Math.Sqrt(n2x * n2x + n2y * n2y + n2z * n2z);
            if (len > 0)
            {
                n2x /= len;
                n2y /= len;
                n2z /= len;
            }

            double dotpr;

            dotpr = (n1x * n2x + n1y * n2y + n1z * n2z);

            // If the normals point opposite ways, flipping the second plane's normal and d
            // describes the same plane. This keeps the bisector from cancelling to zero.
            if (dotpr < 0)
            {
                n2x = -n2x;
                n2y = -n2y;
                n2z = -n2z;
                n2d = -n2d;
            }

            // The angle between the planes is only logged; it does not affect the returned
            // distance.
            angle = Data3D.ArcCos(Math.Abs(dotpr)) * 180.0 / Math.PI;

            /* construct cut line direction and get a point on that line */
            COnePoint norm = new COnePoint(n1x, n1y, n1z);
            norm.Add(n2x, n2y, n2z);
            norm.Normalize();

            // mu solves n1.(P + mu*norm) = n1d for the step length from this point along norm; nu
            // solves the same for the second plane.
            float k = n1x * this.m_fCX + n1y * this.m_fCY + n1z * this.m_fCZ;
            float l = n1x * norm.m_fCX + n1y * norm.m_fCY + n1z * norm.m_fCZ;
            float mu = (float)(n1d / l - k / l);

            float p11x = this.m_fCX + mu * norm.m_fCX;
            float p11y = this.m_fCY + mu * norm.m_fCY;
            float p11z = this.m_fCZ + mu * norm.m_fCZ;

            float m = n2x * this.m_fCX + n2y * this.m_fCY + n2z * this.m_fCZ;
            float n = n2x * norm.m_fCX + n2y * norm.m_fCY + n2z * norm.m_fCZ;
            float nu = (float)(n2d / n - m / n);

            float p12x = this.m_fCX + nu * norm.m_fCX;
            float p12y = this.m_fCY + nu * norm.m_fCY;
            float p12z = this.m_fCZ + nu * norm.m_fCZ;

            d = (float)new COnePoint(p11x, p11y, p11z).Distance(new COnePoint(p12x, p12y, p12z));

            Logger.GetLogger("Data").Info("PlaneDistance: planes angle: {0}°, distance: {1} um", (float)angle, d);

            return (d);
        }
    }
}
