/*
 * Represents a box aligned with the axes by its minimum and maximum corners, and tests containment
 * with inclusive bounds on every axis.
 */
namespace RaltaTor
{
    public sealed class AxisAlignedBoundingBox : BoundingVolume
    {
        private readonly Point3D m_min;
        private readonly Point3D m_max;

        public AxisAlignedBoundingBox(Point3D min, Point3D max)
        {
            m_min = min;
            m_max = max;
        }

        /// <summary>
        /// rx, ry and rz are half extents, so a centre of (1, 2, 3) with rx = 1 spans X from 0 to
        /// 2.
        /// </summary>
        public static AxisAlignedBoundingBox createCenteredAABB(Point3D center, float rx, float ry, float rz)
        {
            var min = new Point3D(center.X - rx, center.Y - ry, center.Z - rz);
            var max = new Point3D(center.X + rx, center.Y + ry, center.Z + rz);
            return new AxisAlignedBoundingBox(min, max);
        }

        public override bool isInside(float point_x, float point_y, float point_z)
        {
            return point_x <= m_max.X && point_x >= m_min.X
                && point_y <= m_max.Y && point_y >= m_min.Y
                && point_z <= m_max.Z && point_z >= m_min.Z;
        }

        public override Point3D getCenter()
        {
            return m_min.GetMidpoint(m_max);
        }

        /// <summary>
        /// Moves the stored corner objects in place, so any Point3D passed to the constructor moves
        /// as well.
        /// </summary>
        public override void translate(Vector3D translationVector)
        {
            m_min.Move(translationVector);
            m_max.Move(translationVector);
        }
    }
}
