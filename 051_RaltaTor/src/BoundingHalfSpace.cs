/*
 * Treats a plane as a solid region: a point is inside when its offset from the plane's position
 * has a non-negative dot product with the unit normal.
 */
namespace RaltaTor
{
    public sealed class BoundingHalfSpace : BoundingVolume
    {
        private readonly Hyperplane m_hyperplane;

        public BoundingHalfSpace(Hyperplane hyperplane)
        {
            m_hyperplane = hyperplane;
        }

        public override bool isInside(float point_x, float point_y, float point_z)
        {
            var dx = point_x - m_hyperplane.Position.X;
            var dy = point_y - m_hyperplane.Position.Y;
            var dz = point_z - m_hyperplane.Position.Z;

            // Points on the plane give zero and count as inside; points on the side the normal
            // points to give positive values.
            return dx * m_hyperplane.Normal.X +
                    dy * m_hyperplane.Normal.Y +
                    dz * m_hyperplane.Normal.Z >= 0f;
        }

        public override Point3D getCenter()
        {
            return m_hyperplane.Position;
        }

        public override void translate(Vector3D translationVector)
        {
            m_hyperplane.Position.Move(translationVector);
        }
    }
}
