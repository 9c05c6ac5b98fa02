/*
 * Models a sphere by centre and radius, comparing squared distances so containment needs no square
 * root and surface points count as inside; translate moves the centre object in place.
 */
namespace RaltaTor
{
    public sealed class BoundingSphere : BoundingVolume
    {
        private readonly Point3D m_center;
        private readonly float m_radius;

        public BoundingSphere(Point3D center, float radius)
        {
            m_center = center;
            m_radius = radius;
        }

        public override bool isInside(float point_x, float point_y, float point_z)
        {
            var dx = point_x - m_center.X;
            var dy = point_y - m_center.Y;
            var dz = point_z - m_center.Z;
            return dx * dx + dy * dy + dz * dz <= m_radius * m_radius;
        }

        public override Point3D getCenter()
        {
            return m_center;
        }

        public override void translate(Vector3D translationVector)
        {
            m_center.Move(translationVector);
        }
    }
}
