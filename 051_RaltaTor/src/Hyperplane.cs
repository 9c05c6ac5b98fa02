/*
 * Holds a plane as a point on it plus a normal scaled to unit length; Position is kept by
 * reference, so translating it moves the caller's point.
 */
namespace RaltaTor
{
    public sealed class Hyperplane
    {
        public Hyperplane(Point3D position, Vector3D normal)
        {
            Position = position;
            Normal = new Vector3D(normal);
            Normal.Scale(1f / (float)normal.Length);
        }

        public Point3D Position { get; }
        public Vector3D Normal { get; }
    }
}
