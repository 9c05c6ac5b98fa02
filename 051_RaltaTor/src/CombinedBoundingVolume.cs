/*
 * Combines two volumes by applying a Boolean function to their separate containment results, which
 * is how BoundingVolume builds unions and intersections.
 */
using System;

namespace RaltaTor
{
    public sealed class CombinedBoundingVolume : BoundingVolume
    {
        private readonly BoundingVolume m_boundingVolumeA;
        private readonly BoundingVolume m_boundingVolumeB;
        private readonly Func<bool, bool, bool> m_operator;

        public CombinedBoundingVolume(BoundingVolume a, BoundingVolume b, Func<bool, bool, bool> boolOperator)
        {
            m_boundingVolumeA = a;
            m_boundingVolumeB = b;
            m_operator = boolOperator;
        }

        public override bool isInside(float point_x, float point_y, float point_z)
        {
            // Both operands are always evaluated, even when the first result already decides an OR
            // or an AND.
            bool a = m_boundingVolumeA.isInside(point_x, point_y, point_z);
            bool b = m_boundingVolumeB.isInside(point_x, point_y, point_z);
            return m_operator(a, b);
        }

        public override Point3D getCenter()
        {
            // This is the midpoint of the operands' centres, not a geometric centre; an Omega
            // operand contributes the origin.
            return m_boundingVolumeA.getCenter().GetMidpoint(m_boundingVolumeB.getCenter());
        }

        public override void translate(Vector3D translationVector)
        {
            m_boundingVolumeA.translate(translationVector);
            m_boundingVolumeB.translate(translationVector);
        }
    }
}
