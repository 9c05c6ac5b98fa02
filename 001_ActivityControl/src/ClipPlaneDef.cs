/*
 * Describes a plane by a point on it and its normal, and gives it value equality so that two
 * definitions with the same center and normal compare equal and hash alike.
 */
using RaltaTor;

using System.Collections.Generic;
using System;

namespace ActivityControl
{
    public class ClipPlaneDef : IEquatable<ClipPlaneDef>
    {
        public Point3D center;
        public Vector3D normal;

        public ClipPlaneDef(Point3D a_center, Vector3D a_normal)
        {
            center = a_center;
            normal = a_normal;
        }

        public override bool Equals(object obj)
        {
            // The runtime type must match exactly, so a subclass instance never equals a
            // ClipPlaneDef, even with matching fields.
            if (obj == null || obj.GetType() != typeof(ClipPlaneDef))
                return false;

            return Equals(obj as ClipPlaneDef);
        }

        public bool Equals(ClipPlaneDef other)
        {
            if (other == null)
                return false;

            return (this.center == other.center &&
                    this.normal == other.normal);
        }

        public override int GetHashCode()
        {
            var hashCode = 815163766;
            // Each field's hash is folded in by multiply-and-add, so equal center and normal
            // always give equal hashes.
            hashCode = hashCode * -1521134295 + EqualityComparer<Point3D>.Default.GetHashCode(center);
            hashCode = hashCode * -1521134295 + EqualityComparer<Vector3D>.Default.GetHashCode(normal);
            return hashCode;
        }
    }
}
