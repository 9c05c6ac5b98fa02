using System;
using SO_Text;

namespace RaltaTor {
	public abstract class Space2D {
		public enum CoordIdx {
			/// <summary>
			/// Count is the number of coordinates, not a coordinate, so the lookups reject it.
			/// </summary>
			X, Y, Count
		}
		/// <summary>
        /// Gets the character associated with the provided coordinate index.
        /// </summary>
		public static char GetCoordinateChar(CoordIdx coordIdx) {
			switch(coordIdx) {
				case CoordIdx.X:
					return 'X';
				case CoordIdx.Y:
					return 'Y';
				default:
					throw new NotSupportedException(string.Format("The 2D coordinate index value \"{0}\" is invalid.", coordIdx));
			}
		}
		/// <summary>
		/// Returns the coordinate index type corresponding with the index value integer.
		/// </summary>
		public static CoordIdx ToCoordinate(int coordinateIndex) {
			switch(coordinateIndex) {
				case (int)CoordIdx.X:
					return CoordIdx.X;
				case (int)CoordIdx.Y:
					return CoordIdx.Y;
			}
			throw new NotSupportedException(string.Format("The index value \"{0}\" does not correspond with a 2D coordinate index", coordinateIndex));
		}
		public float X { get; protected set; }
		public float Y { get; protected set; }

		protected Space2D(float x, float y) {
			X = x;
			Y = y;
		}
		/// <exception cref="ArgumentNullException"><paramref name="coordinates"/> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException"><paramref name="coordinates"/> contains fewer or more than two elements.</exception>
		protected Space2D(float[] coordinates) {
			if(coordinates == null) {
				throw new ArgumentNullException("coordinates");
			}
			if(2 != coordinates.Length) {
				throw new ArgumentException(string.Format("Exactly two coordinate values, as opposed to {0}, must be provided in order to describe a 2D space", coordinates.Length), "coordinates");
			}
			X = coordinates[0];
			Y = coordinates[1];
		}
		protected Space2D(Space2D r) {
			// A null source yields the origin instead of throwing.
			if(r is null) { X = 0f; Y = 0f; }
			else { X = r.X; Y = r.Y; }
		}
		/// <summary>
		/// Gets the specified coordinate value.
		/// </summary>
		/// <exception cref="NotSupportedException">
		/// The provided coordinate index value is not a valid index.
		/// </exception>
		public float GetCoordinateValue(CoordIdx coord) {
			switch(coord) {
				case CoordIdx.X:
					return X;
				case CoordIdx.Y:
					return Y;
				default:
					throw new NotSupportedException(string.Format("The 2D coordinate index value \"{0}\" is invalid", coord));
			}
		}
		public override bool Equals(object obj) {
			if(object.ReferenceEquals(this, obj)) { return true; }
			if(null == obj) { return false; }
			// Instances of different derived types are never equal, even with the same
			// coordinates. Each coordinate difference must reduce to zero through TinyToZero.
			if(GetType() != obj.GetType()) { return false; }
			return 0 == SO_Math.FloatMath.TinyToZero(X - ((Space2D)obj).X)
				&& 0 == SO_Math.FloatMath.TinyToZero(Y - ((Space2D)obj).Y);
		}
		public override int GetHashCode() {
			try {
				// Equals tolerates tiny coordinate differences, so the hash depends only on the
				// runtime type to stay consistent with it.
				return GetType().GetHashCode();
			} catch {
			}
			try {
				return BitConverter.ToInt32(BitConverter.GetBytes(12.69f * X + 34.47f * Y), 0);
			} catch {
			}
			try {
				return BitConverter.ToInt32(BitConverter.GetBytes(1.163f * X + 1.217f * Y), 0);
			} catch {
			}
			return BitConverter.ToInt32(BitConverter.GetBytes(X + Y), 0);
		}
		public override string ToString() {
			return "{"+NumericalWriter.DoubleToString(X) + ", " + NumericalWriter.DoubleToString(Y)+"}";
		}
		/// <summary>
		/// Builds a new array, widened to double, on every read.
		/// </summary>
		public double[] Values { get { return new double[] { X, Y }; } }

		/// <summary>
		/// Unlike Equals, this does not compare runtime types, so two different derived types with
		/// matching coordinates compare equal here. Two nulls are equal; one null is not.
		/// </summary>
		public static bool operator ==(Space2D l, Space2D r) { return object.ReferenceEquals(l, r) || !(l is null) && !(r is null) && 0 == SO_Math.FloatMath.TinyToZero(l.X - r.X) && 0 == SO_Math.FloatMath.TinyToZero(l.Y - r.Y); }
		public static bool operator !=(Space2D l, Space2D r) { return !(l==r); }
	}
}
