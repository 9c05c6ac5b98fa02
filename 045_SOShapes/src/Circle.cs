/*
 * Holds a circle as a midpoint and radius: moving shifts the midpoint, scaling multiplies the
 * radius, and hit testing compares squared distances. The constructor and Scale both set the
 * radius through the Radius setter, so every new value passes its positivity check.
 */
using RaltaTor;
using System;

namespace SO_Shapes
{
    public class Circle : Shape2D
    {
        protected Point2D myMidpoint;
        protected float myRadius;

        public Circle(Point2D midpoint, float radius)
        {
            myMidpoint = midpoint;
            Radius = radius;
        }

        public override Point2D Midpoint => myMidpoint;

        public float Radius
        {
            get { return myRadius; }
            set
            {
                Dimension.EnforceDimensionPositive(value);
                myRadius = value;
            }
        }

        public override void Move(Vector2D displacement)
        {
            myMidpoint.Move(displacement);
        }

        public override void Scale(float scaleFactor)
        {
            Radius *= scaleFactor;
        }

        public override bool IsPointInSurface(Point2D position)
        {
            // The strict comparison leaves out the edge: for radius 2 at (0,0), the point (2,0)
            // gives 4 < 4, which is false.
            return Math.Pow(position.X - myMidpoint.X, 2) + Math.Pow(position.Y - myMidpoint.Y, 2) < myRadius*myRadius;
        }

    }
}
