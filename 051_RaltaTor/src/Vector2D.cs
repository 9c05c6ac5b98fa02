/*
 * Builds a two-coordinate value by handing x and y unchanged to the base constructor.
 */
using SO_Math;
using SO_Text;

namespace RaltaTor
{
    public class Vector2D : IVector2D
    {
        public Vector2D(float x, float y) : base(x, y)
        {
        }

    }
}
