/*
 * Models a cylinder whose axis runs parallel to Z through a centre point, storing half the height
 * so the slab test needs no halving on each call.
 */
namespace RaltaTor
{
    public sealed class AxisAlignedBoundingCylinder : BoundingVolume
    {
        private readonly Point3D m_center;
        private readonly float m_radius;
        private readonly float m_halfHeight;

        public AxisAlignedBoundingCylinder(Point3D center, float height, float radius)
        {
            m_center = center;
            m_halfHeight = 0.5f * height;
            m_radius = radius;
        }

        public override bool isInside(float point_x, float point_y, float point_z)
        {
            // Rejects points outside the Z slab first; a centre z of 0 and a height of 4 accept z
            // from -2 to 2 inclusive.
            if (point_z > m_center.Z + m_halfHeight || point_z < m_center.Z - m_halfHeight)
                return false;

            var dx = point_x - m_center.X;
            var dy = point_y - m_center.Y;
            // Compares the squared XY distance with the squared radius, which skips a square root
            // and counts the rim as inside.
            return dx * dx + dy * dy <= m_radius * m_radius;
        }

        public override Point3D getCenter()
        {
            return m_center;
        }

        public override void translate(Vector3D translationVector)
        {
            m_center.Move(translationVector);
        }

        public float getRadius() { return m_radius; }
        public float getHalfHeight() { return m_halfHeight; }
    }
}
