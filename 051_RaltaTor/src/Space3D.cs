using System;
using SO_Math;
using SO_Text;

namespace RaltaTor
{
    /// <summary>
    /// A point in 3D space with float coordinates. Equality uses a tolerance on each coordinate,
    /// and a null copy source gives the origin.
    /// </summary>
    public abstract class Space3D
    {
        #region Static definitions

        /// <summary>
        /// Coordinate index values 
        /// </summary>
        public enum CoordIdx
        {
            X = 0,
            Y = 1,
            Z = 2,
            /// <summary>
            /// Count is the number of coordinates, not a coordinate. GetCoordinateChar,
            /// GetCoordinateValue and SetCoordinateValue all throw for it.
            /// </summary>
            Count = 3
        }

        /// <summary>
        /// Provides a 3D coordinate character corresponding with a given index value
        /// </summary>
        /// <param name="coordIdx">Index value</param>
        /// <returns>Coordinate character</returns>
        public static char GetCoordinateChar(CoordIdx coordIdx)
        {
            char coordinateChar;
            switch (coordIdx)
            {
                case CoordIdx.X:
                    coordinateChar = 'X';
                    break;
                case CoordIdx.Y:
                    coordinateChar = 'Y';
                    break;
                case CoordIdx.Z:
                    coordinateChar = 'Z';
                    break;
                default:
                    throw new ArgumentException(String.Format("The 3D coordinate index value \"{0}\" is invalid", coordIdx), "coordIdx");
            }
            return coordinateChar;
        }

        /// <summary>
        /// Returns an enum describing a 3D coordinate for a given index value
        /// </summary>
        /// <param name="coordinateIndex"></param>
        /// <returns></returns>
        public static CoordIdx ToCoordinate(int coordinateIndex)
        {
            // Only 0, 1 and 2 are mapped, so ToCoordinate(3) throws rather than returning Count.
            CoordIdx coordinate;
            switch (coordinateIndex)
            {
                case 0:
                    coordinate = CoordIdx.X;
                    break;
                case 1:
                    coordinate = CoordIdx.Y;
                    break;
                case 2:
                    coordinate = CoordIdx.Z;
                    break;
                default:
                    throw new ArgumentException(String.Format("The index value \"{0}\" does not correspond with a 3D coordinate index", coordinateIndex), "coordinateIndex");
            }
            return coordinate;
        }

        /// <summary>
        /// Calculates a hash code from X, Y and Z coordinate values
        /// </summary>
        internal static int get3DHashCode(float x, float y, float z)
        {
            try
            {
                // The weighted sum's float bits are read as an int, so points with the same
                // coordinates in a different order, such as (1, 2, 0) and (2, 1, 0), usually give
                // different hashes.
                return BitConverter.ToInt32(BitConverter.GetBytes(123.4f * x + 345.6f * y + 567.8f * z), 0);
            }
            catch
            {
                // Each fallback uses other weights, and the last one outside the try blocks hashes
                // the plain sum x + y + z.
                try
                {
                    return BitConverter.ToInt32(BitConverter.GetBytes(12.69f * x + 34.47f * y + 56.13f * z), 0);
                }
                catch
                {
                    try
                    {
                        return BitConverter.ToInt32(BitConverter.GetBytes(1.259f * x + 1.157f * y + 1.128f * z), 0);
                    }
                    catch
                    {
                    }
                }
            }
            return BitConverter.ToInt32(BitConverter.GetBytes(x + y + z), 0);
        }

        #endregion Static definitions

        #region Construction

        /// <summary>
        /// Creates a space from values corresponding with its X, Y and Z coordinates
        /// </summary>
        /// <param name="x">Value corresponding with an X coordinate</param>
        /// <param name="y">Value corresponding with a Y coordinate</param>
        /// <param name="z">Value corresponding with a Z coordinate</param>
        protected Space3D(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }

        /// <summary>
        /// Creates a space from values corresponding with its X, Y and Z coordinates
        /// </summary>
        /// <param name="coordinates">Values corresponding with its X, Y and Z coordinates</param>
        protected Space3D(float[] coordinates)
        {
            initiateFromCoordinates(coordinates);
        }
        private void initiateFromCoordinates(float[] coordinates)
        {
            // This check must come first, because the length check below would fail on a null
            // array.
            if (null == coordinates)
                throwNoCoordinatesProvidedError();

            // Empty arrays, and arrays with two or four values, are all rejected. Only exactly
            // three values are accepted.
            if ((int)CoordIdx.Count != coordinates.Length)
                throw new ArgumentException(
                    String.Format("Exactly three coordinate values, as opposed to {0}, must be provided in order to describe a 3D space", coordinates.Length),
                    nameof(coordinates));

            // Coordinates are set in X, Y, Z order through SetCoordinateValue. This relies on the
            // enum values 0 to 2 matching the array positions.
            for (var coordIdx = 0U;
                (int)coordIdx < (int)CoordIdx.Count;
                ++coordIdx)
                this.SetCoordinateValue((CoordIdx)coordIdx, coordinates[(int)coordIdx]);
        }
        private static void throwNoCoordinatesProvidedError()
        {
            throw new ArgumentNullException("coordinates", "Coordinate values must be provided in order to describe a 3D space");
        }

        /// <summary>
        /// Creates a space that is a copy of a specified space
        /// </summary>
        /// <param name="r">Space to be copied, can be null in which case the origin is created</param>
        protected Space3D(Space3D r)
        {
            // Copy should contain all the fields that were in the previous object too
            if (null == (object)r)
            {
                // Space given is null so supply the default values
                this.X = 0;
                this.Y = 0;
                this.Z = 0;
                return;
            }

            this.X = r.X;
            this.Y = r.Y;
            this.Z = r.Z;
        }

        /// <summary>
        /// Creates array of coefficients from a given string.
        /// null, when the string is non-parsable.
        /// </summary>
        /// <param name="s">String to parse</param>
        /// <returns>Array of coefficients</returns>
        protected static double[] CoeffsFromString(string s)
        {
            // Null text gives null instead of an exception.
            if (null == s)
                return null;

            var coefficientedValues = NumericalParser.ParseAllFloatingPointValues(s, NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator, ",");
            // Any count other than three, including zero, gives null rather than a partial array.
            if ((int)CoordIdx.Count == coefficientedValues.Length)
                return coefficientedValues;

            return null;
        }

        #endregion Construction

        #region Public Functions

        /// <summary>
        /// Provides a value belonging to a specific coordinate
        /// </summary>
        /// <param name="coord">Coordinate index value</param>
        /// <returns>Value that belongs to a specific coordinate</returns>
        public float GetCoordinateValue(CoordIdx coord)
        {
            float value;
            switch (coord)
            {
                case CoordIdx.X:
                    value = this.X;
                    break;
                case CoordIdx.Y:
                    value = this.Y;
                    break;
                case CoordIdx.Z:
                    value = this.Z;
                    break;
                default:
                    throw new ArgumentException(String.Format("The 3D coordinate index value \"{0}\" is invalid", coord), "coord");
            }
            return value;
        }
        public void SetCoordinateValue(CoordIdx coord, float value)
        {
            switch (coord)
            {
                case CoordIdx.X:
                    this.X = value;
                    break;
                case CoordIdx.Y:
                    this.Y = value;
                    break;
                case CoordIdx.Z:
                    this.Z = value;
                    break;
                default:
                    // This message leaves out the parameter name, unlike the getter.
                    throw new ArgumentException(String.Format("The 3D coordinate index value \"{0}\" is invalid", coord));
            }
        }

        public void Rotate(RotationMatrix3D rotationMatrix)
        {
            // A null matrix leaves the point unchanged and does not throw.
            if (rotationMatrix == null)
                return;
            // Values builds a new array, so the product reads the old coordinates. All three are
            // assigned only after the whole result exists.
            var valuesAfterRotation = rotationMatrix.CalculateProduct(this.Values);
            X = valuesAfterRotation[(int)CoordIdx.X];
            Y = valuesAfterRotation[(int)CoordIdx.Y];
            Z = valuesAfterRotation[(int)CoordIdx.Z];
        }

        #region Overriding

        /// <summary>
        /// Converts the value of this instance to System.String 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Writes the coordinates in braces, separated by a comma and a space, in X, Y, Z
            // order.
            return "{" + NumericalWriter.DoubleToString(X) + ", " + NumericalWriter.DoubleToString(Y) + ", " + NumericalWriter.DoubleToString(Z) + "}";
        }

        /// <summary>
        /// Returns the hash code for this instance 
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Equals tolerates tiny coordinate differences, so the hash cannot depend on the
            // coordinates; 0 also matches the hash Point3D keeps for its default point.
            return 0;
        }

        /// <summary>
        /// Indicates whether this instance and a specified object are equal 
        /// </summary>
        /// <param name="obj">Another objectt to compare to</param>
        /// <returns>true if obj and this instance are the same type and represent the same value; otherwise, false</returns>
        public override bool Equals(object obj)
        {
            if (object.ReferenceEquals(this, obj)) return true;

            // If parameter is null or object is not of the same type then return false
            if (null == obj || this.GetType() != obj.GetType())
                return false;

            var v = (Space3D)obj;
            // Each coordinate difference that FloatMath.TinyToZero turns into zero counts as
            // equal, so this is not exact float equality.
            return (0 == FloatMath.TinyToZero(X - v.X)
                 && 0 == FloatMath.TinyToZero(Y - v.Y)
                 && 0 == FloatMath.TinyToZero(Z - v.Z));
        }

        #endregion Overriding 

        #endregion Public Functions

        #region Properties 

        /// <summary>
        /// X coordinate of the 3D space-point
        /// </summary>
        public float X { get; set; }

        /// <summary>
        /// Y coordinate of the 3D space-point
        /// </summary>
        public float Y { get; set; }

        /// <summary>
        /// Z coordinate of the 3D space-point
        /// </summary>
        public float Z { get; set; }

        /// <summary>
        /// Array of X, Y and Z coordinate values packed in a value array
        /// </summary>
        public float[] Values { get => new float[] { X, Y, Z }; }

        #endregion Properties 

        #region Operators

        /// <summary>
        /// Determines whether 2 specified objects are equal 
        /// </summary>
        /// <param name="l">Left hand side object to compare to</param>
        /// <param name="r">Right hand side object to compare to</param>
        /// <returns>trufe if the left hand side object is equal to the right hand side object, otherwise false</returns>
        public static bool operator ==(Space3D l, Space3D r)
        {
            // This also returns true when both sides are null. The casts to object below keep the
            // null checks from calling this operator again.
            if (Object.ReferenceEquals(l, r)) return true;
            if (null == (object)l || null == (object)r)
                return false;

            // Unlike Equals, this operator does not compare runtime types, so two different
            // derived types with the same coordinates are equal here.
            return (0 == FloatMath.TinyToZero(l.X - r.X)
                 && 0 == FloatMath.TinyToZero(l.Y - r.Y)
                 && 0 == FloatMath.TinyToZero(l.Z - r.Z));
        }

        /// <summary>
        /// Determines whether 2 specified objects are not equal 
        /// </summary>
        /// <param name="l">Left hand side object to compare to</param>
        /// <param name="r">Right hand side object to compare to</param>
        /// <returns>trufe if the left hand side object is not equal to the right hand side object, otherwise false</returns>
        public static bool operator !=(Space3D l, Space3D r)
        {
            // Defined through ==, so the two operators can never disagree, including for nulls.
            return !(l == r);
        }

        #endregion Operators

    }
}
