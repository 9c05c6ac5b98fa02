/*
 * Represents a mutable point in space. Move, Rotate and the coordinate setters change the point in
 * place, while GetDifference, GetMidpoint and the + and - operators return new objects. The hash
 * code is taken from Space3D at construction and is not recomputed when the coordinates later
 * change.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;
using SO_Math;

namespace RaltaTor
{
	public sealed class Point3D : Space3D
	{
		private int myHashCode;

		public Point3D() : base(0, 0, 0)
		{
			// The origin constructor stores 0 instead of asking Space3D for a hash.
			myHashCode = 0;
		}

		public Point3D(float x, float y, float z) : base(x, y, z)
		{
			updateHashCode();
		}

		public Point3D(Point3D r) : base(r)
		{
			myHashCode = (null == (object)r ? 0 : r.myHashCode);
		}

		public static Point3D FromString(string s)
		{
			var coeffs = CoeffsFromString(s);
			if (null == coeffs)
			{
				return null;
			}
			return new Point3D((float)coeffs[0], (float)coeffs[1], (float)coeffs[2]);
		}

		/// <summary>
		/// Origin is one shared instance, so moving or rotating it changes it for every caller.
		/// </summary>
		public static Point3D Origin { get; } = new Point3D(0, 0, 0);

		public Vector3D GetDifference(Point3D r)
		{
			if (null == r)
			{
				return null;
			}
			return new Vector3D(X - r.X, Y - r.Y, Z - r.Z);
		}

		public void Move(Vector3D displacement)
		{
			if (null == displacement)
			{
				return;
			}

			X += displacement.X;
			Y += displacement.Y;
			Z += displacement.Z;
		}

		public void Rotate(Point3D pointToRotateAbout, RotationMatrix3D rotationMatrix)
		{
			if (null == pointToRotateAbout || null == rotationMatrix)
			{
				return;
			}
			// Rotates about a pivot by taking the offset from it, rotating that offset and adding
			// it back: (2,0,0) about (1,0,0) by 90° around Z gives (1,1,0).
			var v = GetDifference(pointToRotateAbout);
			v.Rotate(rotationMatrix);
			X = pointToRotateAbout.X;
			Y = pointToRotateAbout.Y;
			Z = pointToRotateAbout.Z;
			Move(v);
		}

		public double DistanceTo(Point3D r)
		{
			if (null == r)
			{
				return 0.0;
			}
			return GetDifference(r).Length;
		}

		public double SquaredDistanceTo(Point3D r)
		{
			if (null == r)
			{
				return 0.0;
			}

			return GetDifference(r).SquaredLength;
		}

		public Point3D GetMidpoint(Point3D r)
		{
			if (null == r)
			{
				return null;
			}

			return new Point3D(0.5f * (X + r.X), 0.5f * (Y + r.Y), 0.5f * (Z + r.Z));
		}

		public override int GetHashCode()
		{
			return myHashCode;
		}

		public static Point3D operator +(Point3D l, Vector3D r)
		{
			// A null vector is treated as zero, giving a copy of l.
			return new Point3D(l.X + (null == r ? 0 : r.X), l.Y + (null == r ? 0 : r.Y), l.Z + (null == r ? 0 : r.Z));
		}

		public static Point3D operator -(Point3D l, Vector3D r)
		{
			return new Point3D(l.X - (null == r ? 0 : r.X), l.Y - (null == r ? 0 : r.Y), l.Z - (null == r ? 0 : r.Z));
		}

		private void updateHashCode()
		{
			myHashCode = base.GetHashCode();
		}
	}
}
