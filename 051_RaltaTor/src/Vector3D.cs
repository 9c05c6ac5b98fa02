/*
 * Mutable 3D vector built from coordinates, points, other vectors or text, with arithmetic that
 * either changes it in place (Subtract, Scale) or returns a new vector (GetInverse, Scaled).
 */
namespace RaltaTor
{
    public class Vector3D : IVector3D
    {
        public Vector3D() : base(0f, 0f, 0f)
        {
        }

        public Vector3D(float x, float y, float z) : base(x, y, z)
        {
        }

        /// <summary>
        /// The cast selects the base constructor that takes an IVector3D.
        /// </summary>
        public Vector3D(Vector3D r) : base((IVector3D)r)
        {
        }

        public Vector3D(Point3D p) : base(p.X, p.Y, p.Z)
        {
        }

        public Vector3D(UnitVector3D r) : base((IVector3D)r)
        {
        }

        public static Vector3D FromString(string s)
        {
            var coords = Space3D.CoeffsFromString(s);
            // When CoeffsFromString gives null, so does this method; otherwise only the first
            // three coefficients are used.
            if (null != coords)
            {
                return new Vector3D((float)coords[0], (float)coords[1], (float)coords[2]);
            }

            return null;
        }

        public void Subtract(Vector3D r)
        {
            // A null argument leaves this vector unchanged.
            if ((Space3D)null == (Space3D)r)
            {
                return;
            }

            X = X - r.X;
            Y = Y - r.Y;
            Z = Z - r.Z;
        }

        public Vector3D GetInverse()
        {
            return new Vector3D(-X, -Y, -Z);
        }

        public void Scale(float scaleFactor)
        {
            X *= scaleFactor;
            Y *= scaleFactor;
            Z *= scaleFactor;
        }

        public Vector3D Scaled(float scaleFactor)
        {
            return new Vector3D(X * scaleFactor, Y * scaleFactor, Z * scaleFactor);
        }
    }
}
