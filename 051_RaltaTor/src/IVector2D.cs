using SO.Logging;
using SO_Math;
using SO_Text;
using System;

namespace RaltaTor
{
    /// <summary>
    /// 2D Vectors are directional quantities.
    /// </summary>
    public abstract class IVector2D : Space2D, IVector
    {
        #region INTERFACES

        #region IVector Interface

        /// <summary>
        /// Returns the length (magnitude) of this vector.
        /// </summary>
        public virtual double Length
        {
            // Both components within the FloatMath.TinyToZero band give exactly 0.0 here, so a
            // near-zero vector has zero length.
            get { return (Math.Sqrt(this.SquaredLength)); }
        }

        /// <summary>
        /// Returns the squared length of this vector.
        /// </summary>
        public virtual double SquaredLength
        {
            get
            {
                // If either component is non-tiny, both are squared in full, tiny one included.
                // For example, (3, 4) gives 25.
                if ((0.0 != FloatMath.TinyToZero(this.X)) || (0.0 != FloatMath.TinyToZero(this.Y)))
                    return ((this.X * this.X) + (this.Y * this.Y));

                return (0.0);
            }
        }

        #endregion // IVector Interface

        #endregion // INTERFACES

        /// <summary>
        /// Creates an instance of this 2D Vector class.
        /// </summary>
        /// <param name="x">The x-coordinate of this vector</param>
        /// <param name="y">The y-coordinate of this vector</param>
        protected IVector2D(float x, float y)
          : base(x, y)
        {
            return;
        }

        #region PUBLIC METHODS

        /// <summary>
        /// Rotates this vector about the origin by the specified angle.
        /// </summary>
        /// <param name="angleInRadians">Angle in radians (between 0 and 2*pi)</param>
        public void Rotate(double angleInRadians)
        {
            // The following is the rotation equation class:
            //   x' = Cos(t)*x - Sin(t)*y
            //   y' = Sin(t)*x + Cos(t)*y
            //   where t = original angle
            //         x = original x coordinate
            //         y = original y coordinate

            double cosine = Math.Cos(angleInRadians);
            double sine = Math.Sin(angleInRadians);

            // The new X goes into a local first because the Y line below still needs the original
            // X. The result is narrowed back to float.
            double newX = (this.X * cosine) - (this.Y * sine);
            this.Y = (float)((this.X * sine) + (this.Y * cosine));
            this.X = (float)newX;
        }

        #endregion // PUBLIC METHODS
    }

} // RaltaTor namespace
