/*
 * Abstract contract for 2D shapes: each one exposes a midpoint and supports moving, scaling and a
 * point-containment test.
 */
using RaltaTor;

namespace SO_Shapes
{
    public abstract class Shape2D
    {
        public abstract Point2D Midpoint { get; }
        public abstract void Move(Vector2D displacement);
        public abstract void Scale(float scaleFactor);
        public abstract bool IsPointInSurface(Point2D pointToCheck);
    }
}
