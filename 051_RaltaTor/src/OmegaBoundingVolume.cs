/*
 * Represents all of space: every point is inside, the centre is a new origin point on each call,
 * and translation has no effect.
 */
namespace RaltaTor
{
    public sealed class OmegaBoundingVolume : BoundingVolume
    {
        public override bool isInside(float point_x, float point_y, float point_z)
        {
            return true;
        }

        public override Point3D getCenter()
        {
            return new Point3D();
        }

        public override void translate(Vector3D translationVector)
        { }
    }
}
