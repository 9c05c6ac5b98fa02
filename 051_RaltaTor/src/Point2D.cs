using SO_Math;
using SO_Text;
using System;

namespace RaltaTor
{
/// <summary>
/// 2D points deal with positioning only, e.g., no rotation, no scaling.
/// </summary>
public sealed class Point2D : Space2D
{
// Public static fields
public static Point2D Origin { get; } = new Point2D(0.0f, 0.0f);

#region INSTANCE_DATA

// Private instance data

private readonly int myHashCode;

#endregion // INSTANCE_DATA

#region CONSTRUCTORS / DESTRUCTOR

/// <summary>
/// Creates a 2D point with all coordinates at 0.0.
/// </summary>
public Point2D()
    : base(0.0f, 0.0f)
{
    this.myHashCode = 0;

    return;
}

/// <summary>
/// Creates a 2D point to the specified coordinates.
/// </summary>
/// <param name="x">X-coordinate of this point</param>
/// <param name="y">Y-coordinate of this point</param>
public Point2D(float x, float y)
    : base(x, y)
{
    return;
}

/// <summary>
/// Creates a 2D point with the specified coordinates.
/// </summary>
/// <param name="r">Input 2D point</param>
public Point2D(Point2D r)
    : base(r)
{
    // Casting to object compares against null without calling any == operator on Point2D. A null
    // source gives hash 0.
    this.myHashCode = (null == (object)r)
        ? 0
        : r.myHashCode;

    return;
}

#endregion // CONSTRUCTORS / DESTRUCTOR

#region PUBLIC METHODS

/// <summary>
/// Obtains the difference, in the form of a vector, between this point and specified
/// one. The resultant vector is from this point to the input, rather than vice versa.
/// </summary>
/// <param name="r">2D point</param>
/// <returns>Differential 2D vector</returns>
public Vector2D GetDifference(Point2D r)
{
    // The vector runs from this point to r. For example, this (1, 2) and r (4, 6) give (3, 4).
    if (null != r)
        return (new Vector2D(r.X - this.X, r.Y - this.Y));

    return null;
}

/// <summary>
/// Returns the distance between this point and the specified input point.
/// </summary>
/// <param name="r">2D point</param>
/// <returns>Distance</returns>
public double DistanceTo(Point2D r)
{
    // A null point gives 0.0, the same result as two coincident points.
    if (null != r)
        return (this.GetDifference(r).Length);

    return 0.0;
}

/// <summary>
/// Returns the squared distance between this point and the specified input point.
/// The square root operation is not performed.
/// </summary>
/// <param name="r">2D point</param>
/// <returns>Squared distance</returns>
public double SquaredDistanceTo(Point2D r)
{
    // This avoids the square root, which is enough when comparing distances. For example, (1, 2)
    // to (4, 6) gives 25.
    if (null != r)
        return (this.GetDifference(r).SquaredLength);

    return 0.0;
}

/// <summary>
/// Moves this point by a displacement vector.
/// </summary>
/// <param name="displacement">Displacement 2D vector</param>
public void Move(Vector2D displacement)
{
    // A null displacement leaves the point unchanged.
    if (null == displacement)
        return;

    this.X += displacement.X;
    this.Y += displacement.Y;
}

/// <summary>
/// Rotates this point about another point by the specified angle.
/// </summary>
/// <param name="pointToRotateAbout">2D point</param>
/// <param name="angleInRadians">Angle in radians (between 0 and 2*pi)</param>
public void Rotate(Point2D pointToRotateAbout, double angleInRadians)
{
    if (null == pointToRotateAbout)
        return;

    // This finds the offset from the pivot, rotates it about the origin, then adds the pivot back.
    // For example, pivot (1, 1), point (2, 1) and pi/2 give (1, 2).
    Vector2D radialVector = pointToRotateAbout.GetDifference(this);
    radialVector.Rotate(angleInRadians);
    this.X = pointToRotateAbout.X + radialVector.X;
    this.Y = pointToRotateAbout.Y + radialVector.Y;
}

/// <summary>
/// Returns the angle (in radians) from this point to the input one, where the angle lies
/// between 0 and pi, inclusive, if the input Y coordinate is less than this point's
/// Y coordinate. Otherwise, the range of the angle lies between 0 and (-pi).
/// </summary>
/// <param name="pointRef">2D reference point</param>
/// <returns>Angle in radians</returns>
public double AngleTo(Point2D pointRef)
{
    if (null != pointRef)
    {
        if (0.0 != FloatMath.TinyToZero(pointRef.Y - this.Y))
            return (Math.Atan2(pointRef.Y - this.Y, pointRef.X - this.X));

        return (FloatMath.TinyToZero(pointRef.X - this.X) < 0.0) ? Math.PI : 0.0;
    }

    return 0.0;
}

/// <summary>
/// Returns a new 2D point that represents the midpoint between this point and the
/// specified point.
/// </summary>
/// <param name="r">2D point</param>
/// <returns>Midpoint</returns>
public Point2D GetMidpoint(Point2D r)
{
    // The arithmetic is done in float. For example, (0, 0) and (4, 6) give (2, 3).
    if (null != r)
        return (new Point2D(0.5f * (this.X + r.X), 0.5f * (this.Y + r.Y)));

    return null;
}

public override int GetHashCode()
{
    // This value is fixed at construction, so Move and Rotate do not change it.
    return (this.myHashCode);
}

/// <summary>
/// Parses a 2D point from the specified point string, if the input string has the
/// proper format.
/// </summary>
/// <param name="point2DString">2D point string</param>
/// <returns>2D point</returns>
public static Point2D FromString(string point2DString)
{
    if (null == point2DString)
        return null;

    // The number text must use the decimal separator of NumericalSerializer.Culture.
    double[] v = NumericalParser.ParseAllFloatingPointValues(point2DString,
      NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator, ",");

    // Only the first two values are used and any extra are ignored. Fewer than two give null.
    if (v.Length >= 2)
        return (new Point2D((float)v[0], (float)v[1]));

    return null;
}

#endregion // PUBLIC METHODS

#region OPERATORS

/// <summary>
/// Translates a point by a displacement vector.
/// </summary>
/// <param name="l">2D point</param>
/// <param name="r">2D vector</param>
/// <returns>Translated 2D point</returns>
public static Point2D operator +(Point2D l, Vector2D r)
{
    // A null vector counts as zero displacement. A new point is returned and l is not changed.
    return (new Point2D(l.X + ((null == r) ? 0.0f : r.X),
                        l.Y + ((null == r) ? 0.0f : r.Y)));
}

/// <summary>
/// Translates a point in the opposite direction to the input displacement vector.
/// </summary>
/// <param name="l">2D point</param>
/// <param name="r">2D vector</param>
/// <returns>Translated 2D point</returns>
public static Point2D operator -(Point2D l, Vector2D r)
{
    return (new Point2D(l.X - ((null == r) ? 0.0f : r.X),
                        l.Y - ((null == r) ? 0.0f : r.Y)));
}

#endregion // OPERATORS
}

} // RaltaTor namespace
