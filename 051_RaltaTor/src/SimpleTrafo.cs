/*
 * Holds a 4x4 transformation matrix of doubles, stored row-major in a 16-element array where
 * element (row, column) sits at index 4*row+column and the translation occupies indices 3, 7 and
 * 11. Instances come from static factories, from double or float arrays, from a float pointer,
 * from text read by a custom double parser, or from an axis and an angle. Multiplication,
 * getTransformed, getInversed, getTransposed and getSum return new instances. translate,
 * scaleTranslation, the indexer and the array returned by getRawTrafo change the instance itself.
 * Vectors are mapped either through the full 4x4 matrix or through its upper three rows with an
 * implied w of 1, and several of these paths narrow results to float.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SO;
using SO.Logging;
using SO_Text;

namespace RaltaTor
{
    public sealed class SimpleTrafo
    {
        /// <summary>
        /// Used in this class only by the double[] constructor, which logs a non-finite value
        /// before it throws.
        /// </summary>
        private static readonly Logger logger = Logger.GetClassLogger();
        /// <summary>
        /// Gets the identity transformation matrix.
        /// </summary>
        /// <returns></returns>
        public static SimpleTrafo getIdentityTransformationMatrix()
        {
            double[] tmp = new double[16];
            for (int i = 0; i < 16; i++)
            {
                // In a row-major 4x4 layout each diagonal step moves one row (4) and one column
                // (1), so i % 5 == 0 selects indices 0, 5, 10 and 15. The float literals widen
                // exactly to 1.0 and 0.0.
                tmp[i] = ((i % 5) == 0) ? 1.0f : 0.0f;
            }
            // Each call returns a fresh instance, so callers such as FromTranslation may change it
            // with translate without affecting other matrices.
            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Constructs a transformation from a translation
        /// </summary>
        /// <param name="x">translation along x-axis</param>
        /// <param name="y">translation along y-axis</param>
        /// <param name="z">translation along z-axis</param>
        /// <returns>a SimpleTrafo representing the given translation</returns>
        public static SimpleTrafo FromTranslation(double x, double y, double z)
        {
            // The double arguments are narrowed to float before they are added to the translation
            // column. A value such as 0.1 therefore arrives as the float nearest to it, not the
            // double.
            return getIdentityTransformationMatrix().translate((float)x, (float)y, (float)z);
        }

        /// <summary>
        /// Construtes a transformation from a scaling (relative to the origin)
        /// </summary>
        /// <param name="sx">scaling along the x-axis</param>
        /// <param name="sy">scaling along the y-axis</param>
        /// <param name="sz">scaling along the z-axis</param>
        /// <returns>the transformation</returns>
        public static SimpleTrafo FromScaling(double sx, double sy, double sz)
        {
            // Only the diagonal entries 0, 5 and 10 are set, so the result scales about the origin
            // and has no translation. To combine it with other steps, use operator*.
            var result = getIdentityTransformationMatrix();
            result.myRawTrafo[0 * 4 + 0] = sx;
            result.myRawTrafo[1 * 4 + 1] = sy;
            result.myRawTrafo[2 * 4 + 2] = sz;

            return result;
        }

        /// <summary>
        /// Gets transformation matrix to rotate 180 degree around x axis.
        /// </summary>
        /// <returns></returns>
        public static SimpleTrafo getRotationMatrix180DegreeX()
        {
            // The diagonal is (1, -1, -1), so flipsZ returns true for this matrix and also for the
            // Y variant, whose entry 10 is -1 as well.
            return new SimpleTrafo(new double[] { 1, 0, 0, 0,
                                                  0, -1, -0, 0,
                                                  0, 0, -1, 0,
                                                  0, 0, 0, 1 });
        }

        /// <summary>
        /// Gets transformation matrix to rotate 180 degree around y axis.
        /// </summary>
        /// <returns></returns>
        public static SimpleTrafo getRotationMatrix180DegreeY()
        {
            return new SimpleTrafo(new double[] { -1, 0, 0, 0,
                                                  0, 1, 0, 0,
                                                  -0, 0, -1, 0,
                                                  0, 0, 0, 1 });
        }

        /// <summary>
        /// Gets transformation matrix to rotate 180 degree around z axis.
        /// </summary>
        /// <returns></returns>
        public static SimpleTrafo getRotationMatrix180DegreeZ()
        {
            // Entry 10 stays 1 here, so flipsZ returns false for this matrix.
            return new SimpleTrafo(new double[] { -1, -0, 0, 0,
                                                  0, -1, 0, 0,
                                                  0, 0, 1, 0,
                                                  0, 0, 0, 1 });
        }

        public static SimpleTrafo getAllZeroTransformationMatrix()
        {
            // Used as a zero accumulator by operator* and getSum, which add into its entries.
            double[] tmp = new double[16];
            for (int i = 0; i < 16; i++)
            {
                tmp[i] = 0;
            }

            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Always 16 elements in row-major order. Every constructor allocates its own array, but
        /// getRawTrafo and the indexer expose it for writing.
        /// </summary>
        private readonly double[] myRawTrafo;

        /// <summary>
        /// Reads only the first 16 elements. A shorter array throws IndexOutOfRangeException, and
        /// extra elements are ignored. The values are copied, so later changes to the caller's
        /// array do not reach this instance.
        /// </summary>
        public SimpleTrafo(double[] doubleTrafo)
        {
            if(doubleTrafo == null)
            {
                throw new ArgumentNullException("doubleTrafo", "Input parameter is null. Failed to create an instance of SimpleTrafo.");
            }

            myRawTrafo = new double[16];
            for (int i = 0; i < 16; i++)
	        {
                // Both asserts run before the check below, so a NaN or infinite value first raises
                // a Trace assertion, then is logged, then throws NotFiniteNumberException.
                Trace.Assert(!Double.IsInfinity(doubleTrafo[i]), "Trafo is infinity at index " + i.ToString() + ": " + doubleTrafo[i]);
                Trace.Assert(!Double.IsNaN(doubleTrafo[i]), "Trafo is NaN at index " + i.ToString() + ": " + doubleTrafo[i]);
                if(Double.IsInfinity(doubleTrafo[i]) || Double.IsNaN(doubleTrafo[i]))
                {
                    string message = "Constructing a SimpleTrafo from a double array failed because of non-finite number: " + doubleTrafo[i];
                    logger.Error(message);
                    throw new NotFiniteNumberException(message, doubleTrafo[i]);
                }
                myRawTrafo[i] = doubleTrafo[i];
	        }
        }

        /// <summary>
        /// Unlike the double[] constructor, this one does not check for NaN or infinity. Float to
        /// double widening is exact. At least 16 elements are required.
        /// </summary>
        public SimpleTrafo(float[] floatTrafo)
        {
            if (floatTrafo == null)
            {
                throw new ArgumentNullException("floatTrafo", "No float values were provided to create a simple transformation matrix");
            }
            myRawTrafo = new double[16];
            for (int i = 0; i < 16; i++)
            {
                myRawTrafo[i] = floatTrafo[i];
            }
        }
        /// <summary>
        /// Reads exactly 16 consecutive floats starting at the pointer. The caller must guarantee
        /// that they are readable, since only null is checked. No finiteness check is done.
        /// </summary>
        public unsafe SimpleTrafo(float* floatTrafo)
        {
            if (floatTrafo == null)
            {
                throw new ArgumentNullException("floatTrafo", "No float values were provided to create a simple transformation matrix");
            }
            myRawTrafo = new double[16];
            for (int i = 0; i < 16; i++)
            {
                myRawTrafo[i] = floatTrafo[i];
            }
        }

        /// <summary>
        /// The parser compares characters against the en-US symbols, whatever the thread culture
        /// is.
        /// </summary>
        private static readonly CultureInfo ci = new CultureInfo("en-US");
        private static readonly NumberFormatInfo numberFormat = ci.NumberFormat;
        private static readonly char CharPositive = numberFormat.PositiveSign[0]; //this could be different with different cultures
        private static readonly char CharNegative = numberFormat.NegativeSign[0]; //this could be different with different cultures
        private static readonly char CharDecimalSeparator = numberFormat.NumberDecimalSeparator[0]; //this could be different with different cultures
        /// <summary>
        /// 308 is the largest decimal exponent for which a power of ten is still finite as a
        /// double.
        /// </summary>
        private const int MaxDoubleExponent = 308;

        /// <summary>
        /// Index k holds 10^(k - 308). Indices 0 to 307 hold 10^-308 up to 10^-1, because the
        /// negative powers are generated from 1 to 308 and then reversed, and indices 308 to 616
        /// hold 10^0 up to 10^308. So Pow10[308 - 2] is 0.01.
        /// </summary>
        private static readonly double[] Pow10 =
            Enumerable.Range(1, MaxDoubleExponent).Select(i => Math.Pow(10, -i)).Reverse()
                .Concat(Enumerable.Range(0, MaxDoubleExponent + 1).Select(i => Math.Pow(10, i))).ToArray();

        /// <summary>
        /// Equals the 308 negative powers plus the 309 non-negative ones, which is 617, the length
        /// of Pow10.
        /// </summary>
        private const int Pow10Length = 2 * MaxDoubleExponent + 1;

        /// <summary>
        /// Try to parse a double rapidly.
        /// The following input formats are supported: [+-]\d+(\.\d+)?(e[+-]?\d+)?
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="result">On success, the converted value.</param>
        /// <returns>Success.</returns>
        public static unsafe bool FastTryParseDouble(string input, out double result)
        {
            // Returns false with result 0 for null, before pinning the string.
            if (input == null)
            {
                result = 0;
                return false;
            }

            // A string pinned with fixed is followed by a '\0' terminator. Every scan below stops
            // on that character, and the code relies on it as the end-of-input marker.
            fixed (char* pNumberArray = input)
            {
                double value;
                double sign = 1.0;

                var pChar = pNumberArray;

                // A leading non-digit must be a minus sign, a positive sign or a decimal
                // separator. Any other first character, including the '\0' of an empty string,
                // sends the whole input to the special-symbol check.
                if (*pChar < '0' || *pChar > '9')
                {
                    if ((*pChar) == CharNegative)
                    {
                        sign = -1.0;
                    }
                    else if ((*pChar) == CharDecimalSeparator)
                    {
                        value = 0;
                        goto TryParseFractionalPart;
                    }
                    else if ((*pChar) != CharPositive)
                    {
                        // Lets words such as the en-US infinity or NaN symbols, or "unlimited", be
                        // parsed even though they do not start with a digit.
                        return CheckForSpecialCaseDoubleStrings(input, out result);
                    }

                    // After a sign the next character must be a digit or a separator. So "-" alone
                    // reaches the special-symbol check, which maps it to 0.0, and "-.5" continues
                    // as a fraction.
                    if (*++pChar < '0' || *pChar > '9')
                    {
                        if ((*pChar) != CharDecimalSeparator)
                        {
                            return CheckForSpecialCaseDoubleStrings(input, out result);
                        }
                        value = 0;
                        goto TryParseFractionalPart;
                    }
                }

                // Digits are accumulated into a double, so a long integer part loses precision
                // instead of overflowing an integer.
                value = *pChar++ - '0';
                while (true)
                {
                    if (*pChar < '0' || *pChar > '9')
                    {
                        break; // and try parse float part
                    }
                    value = value * 10 + (*pChar++ - '0');
                }

                TryParseFractionalPart:
                int fracLen;
                // The fractional digits are appended to the same integer value, and their count is
                // kept. For "-12.5" this gives value 125 and fracLen 1.
                if ((*pChar) == CharDecimalSeparator)
                {
                    var pFracStart = ++pChar;
                    while (true)
                    {
                        if ((*pChar) > '9' || (*pChar) < '0')
                        {
                            break;
                        }
                        value = (value * 10) + (*pChar++ - '0');
                    }

                    // Counts trailing zeros too: "2.50" gives value 250 and fracLen 2, and 250 *
                    // 0.01 is 2.5.
                    fracLen = (int)(pChar - pFracStart);
                }
                else
                {
                    fracLen = 0;
                }

                //at this point we have the value string (including the fractional part after the '.')
                //as one big integer value and the number of digits after the '.' in fracLen

                if ((*pChar) == '\0') // Normal termination (without exponent part) --> Precalculated multiplication
                {
                    // Pow10[308 - fracLen] is 10^-fracLen. For "-12.5" this is -1 * 125 *
                    // Pow10[307] = -12.5.
                    result = (sign * value * Pow10[MaxDoubleExponent - fracLen]);
                    return true;
                }
                else if ((*pChar != 'e' && *pChar != 'E') || ((*++pChar) == '\0'))
                {
                    // The pointer moves past 'e' or 'E' only when one is present, because of the
                    // short-circuit. Any other trailing character, or an 'e' at the very end,
                    // fails with 0.
                    result = 0; // Error: Unrecognized exponent part OR Fail
                    return false;
                }

                // The exponent accepts an optional sign but needs at least one digit, so "1e+" and
                // "1e-x" fail.
                var isNegative = false;

                if (*pChar < '0' || *pChar > '9')
                {
                    if ((*pChar) == CharNegative)
                    {
                        isNegative = true;
                    }
                    else if ((*pChar) != CharPositive)
                    {
                        result = 0; // Error: Unrecognized exponent part
                        return false;
                    }

                    if (*++pChar < '0' || *pChar > '9')
                    {
                        result = 0; // Error: Unrecognized exponent part
                        return false;
                    }
                }

                // The exponent is gathered as an int, digit by digit.
                var exp = *pChar++ - '0';
                while (true)
                {
                    if ((*pChar) > '9' || (*pChar) < '0')
                    {
                        break; // exp is ready now
                    }
                    exp = (exp * 10) + *pChar++ - '0';
                }

                // Anything after the exponent digits, such as spaces or a second 'e', makes the
                // whole parse fail.
                if ((*pChar) != '\0')
                {
                    result = 0; // Error: characters after number end
                    return false;
                }

                // Folds the fraction length and the signed exponent into one table index. For
                // "1.5e3": value 15, fracLen 1, exp 3, so expTotal = 308 - 1 + 3 = 310 and
                // Pow10[310] = 100, which gives 1500.
                var expTotal = isNegative ? (MaxDoubleExponent - fracLen - exp) : (MaxDoubleExponent - fracLen + exp);

                // Outside the table, Math.Pow of the same offset is used. For "1e400", expTotal is
                // 708 and Math.Pow(10, 400) is infinity.
                result = expTotal >= 0 && expTotal < Pow10Length ?
                    (sign * value * Pow10[expTotal])
                    : (sign * value * Math.Pow(10.0, expTotal - MaxDoubleExponent));
                // An infinite result is still written to result, but the call reports failure.
                // Only the exponent path reaches this check.
                return !double.IsInfinity(result);
            }
        }

        /// <summary>
        /// Compares the whole input exactly against the en-US infinity, NaN and negative-sign
        /// strings, then against "unlimited" ignoring case. On no match it sets NaN and returns
        /// false. input must not be null, because the Equals call would throw
        /// NullReferenceException.
        /// </summary>
        public static bool CheckForSpecialCaseDoubleStrings(string input, out double result)
        {
            if (input == numberFormat.PositiveInfinitySymbol)
            {
                result = double.PositiveInfinity;
            }
            else if (input == numberFormat.NegativeInfinitySymbol)
            {
                result = double.NegativeInfinity;
            }
            else if (input == numberFormat.NaNSymbol)
            {
                result = double.NaN;
            }
            else if (input == numberFormat.NegativeSign)
            {
                // A lone negative sign counts as zero. FastTryParseDouble sends "-" here.
                result = 0.0;
            }
            else if (input.Equals("unlimited", StringComparison.OrdinalIgnoreCase))
            {
                // "unlimited" maps to the largest finite double, not to infinity.
                result = double.MaxValue;
            }
            else
            {
                result = double.NaN;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike FromString, this does not go through the double[] constructor. Infinity and NaN
        /// values are stored without the finiteness check, and a null string throws
        /// NullReferenceException at Replace.
        /// </summary>
        public SimpleTrafo(string stringTrafo)
        {
            myRawTrafo = new double[16];
            // Commas become dots, so values must be split by ';' only. Trailing ';', as ToString
            // writes, are dropped; split stops at 16 parts, and the 16th part keeps any remaining text.
            string[] s = stringTrafo.Replace(",", ".").TrimEnd(';').Split(new Char[] { ';' }, 16, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < 16; i++)
            {
                // A value that is no number throws FormatException; the infinity and NaN symbols
                // are taken as they are. Fewer than 16 parts throws IndexOutOfRangeException.
                if (!FastTryParseDouble(s[i], out myRawTrafo[i]))
                    throw new FormatException("Trafo value " + i + " is no number: " + s[i]);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the text does not hold exactly 16 parseable parts.
        /// Text that parses to NaN or infinity, such as the NaN symbol, is passed to the double[]
        /// constructor, which then asserts and throws.
        /// </summary>
        public static SimpleTrafo FromString(string stringTrafo)
        {
            double[] values = new double[16];
            string input = stringTrafo.Replace(",", ".");
            // ToString ends every value with ';'. Only one trailing ';' is removed here, and any
            // empty entries left behind are dropped by RemoveEmptyEntries.
            if (input.EndsWith(";"))
            {
                input = input.Remove(input.Length - 1);
            }
            string[] s = input.Split(new Char[] { ';' }, 16, StringSplitOptions.RemoveEmptyEntries);
            // With a limit of 16, a 17th value stays joined inside the 16th part. The length test
            // then passes, but parsing that part fails and the method returns null.
            if (s.Length != 16) return null;
            for (int i = 0; i < 16; i++)
            {
                if (!FastTryParseDouble(s[i], out values[i]))
                    return null;
            }
            return new SimpleTrafo(values);
        }

        /// <summary>
        /// Constructs a SimpleTrafo representing a rotation around an arbitrary axis.
        /// </summary>
        /// <param name="v1">The x-component of that axis.</param>
        /// <param name="v2">The y-component of that axis.</param>
        /// <param name="v3">The z-component of that axis.</param>
        /// <param name="angleInDeg">The rotation angle in degree.</param>
        public SimpleTrafo(float v1, float v2, float v3, float angleInDeg)
        {
            // Builds the standard axis-angle rotation matrix. It is a pure rotation only when (v1,
            // v2, v3) has length 1, because the axis is not normalized here.
            myRawTrafo = new double[16];
            double angleInRad = angleInDeg * Math.PI / 180;
            double kos = Math.Cos(angleInRad);
            double sin = Math.Sin(angleInRad);
            // Example: axis (0, 0, 1) at 90 degrees gives kos ≈ 0 and sin = 1. Entry 1 becomes -1,
            // entry 4 becomes 1 and entry 10 becomes 1, so getRotatedVector maps (1, 0, 0) to
            // approximately (0, 1, 0).
            myRawTrafo[0] = kos + (((1 - kos) * v1) * v1);
            myRawTrafo[1] = ((v1 * v2) * (1 - kos)) - (sin * v3);
            myRawTrafo[2] = ((v3 * v1) * (1 - kos)) + (sin * v2);

            myRawTrafo[4] = ((v2 * v1) * (1 - kos)) + (sin * v3);
            myRawTrafo[5] = kos + ((v2 * v2) * (1 - kos));
            myRawTrafo[6] = (v2 * v3 * (1 - kos)) - (sin * v1);

            myRawTrafo[8] = ((v3 * v1) * (1 - kos)) - (sin * v2);
            myRawTrafo[9] = (v3 * v2 * (1 - kos)) + (sin * v1);
            myRawTrafo[10] = kos + ((v3 * v3) * (1 - kos));

            myRawTrafo[3] = 0;
            myRawTrafo[7] = 0;
            myRawTrafo[11] = 0;
            myRawTrafo[12] = 0;
            myRawTrafo[13] = 0;
            myRawTrafo[14] = 0;
            myRawTrafo[15] = 1;
        }

        /// <summary>
        /// Computes the row-major product A·B over all 16 entries, including the last row. For a
        /// column vector, the result applies B first and then A. Neither operand is changed, and a
        /// null operand throws NullReferenceException.
        /// </summary>
        public static SimpleTrafo operator *(SimpleTrafo A, SimpleTrafo B)
        {
            SimpleTrafo tmp = getAllZeroTransformationMatrix();

            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        // Entry (i, j) accumulates row i of A times column j of B, starting from
                        // the zero matrix.
                        tmp.myRawTrafo[(4 * i) + j] += A.myRawTrafo[(4 * i) + k] * B.myRawTrafo[(4 * k) + j];
                    }
                }
            }

            return tmp;
        }

        /// <summary>
        /// Returns transformer · this on the assumption that both last rows are (0, 0, 0, 1): the
        /// 3x3 parts are multiplied, and this translation is rotated by transformer and then offset
        /// by transformer's translation. Example: this translates by (1, 0, 0), and transformer is
        /// a 90-degree z rotation plus (0, 0, 5); the result translates by (0, 1, 5).
        /// </summary>
        public SimpleTrafo getTransformed(SimpleTrafo transformer)
        {
            // Starting from identity supplies the last row (0, 0, 0, 1), whatever the operands
            // hold there.
            double[] tmp = getIdentityTransformationMatrix().toDoubleArray();

            //first rotation part
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    tmp[4 * i + j] = 0;

                    for (int k = 0; k < 3; k++)
                    {
                        // Only the first three rows and columns take part, so this loop never
                        // touches the translation column.
                        tmp[4 * i + j] += transformer.myRawTrafo[4 * i + k] * myRawTrafo[4 * k + j];
                    }
                }
            }

            //and translation part...
            Vector3D _translationByDirest = transformer.getRotatedVector(new Vector3D((float)myRawTrafo[4 * 0 + 3], (float)myRawTrafo[4 * 1 + 3], (float)myRawTrafo[4 * 2 + 3]));
            // The rotated translation passes through a float Vector3D, so the result's translation
            // has float precision.
            tmp[4 * 0 + 3] = _translationByDirest.X + transformer.myRawTrafo[4 * 0 + 3];
            tmp[4 * 1 + 3] = _translationByDirest.Y + transformer.myRawTrafo[4 * 1 + 3];
            tmp[4 * 2 + 3] = _translationByDirest.Z + transformer.myRawTrafo[4 * 2 + 3];

            //the last row remains the same

            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Returns a shifted copy and leaves this instance unchanged, unlike translate, which
        /// modifies this.
        /// </summary>
        public SimpleTrafo getTranslated(Vector3D translationVector)
        {
            double[] tmp = toDoubleArray();
            tmp[4 * 0 + 3] += translationVector.X;
            tmp[4 * 1 + 3] += translationVector.Y;
            tmp[4 * 2 + 3] += translationVector.Z;

            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Uses only the upper-left 3x3 block, so translation has no effect. Sums are computed in
        /// double and narrowed to float per component.
        /// </summary>
        public Vector3D getRotatedVector(Vector3D vectorToBeRotated)
        {
            return new Vector3D()
                       {
                           X = (float)(myRawTrafo[4 * 0 + 0] * vectorToBeRotated.X
                                       + myRawTrafo[4 * 0 + 1] * vectorToBeRotated.Y
                                       + myRawTrafo[4 * 0 + 2] * vectorToBeRotated.Z),
                           Y = (float)(myRawTrafo[4 * 1 + 0] * vectorToBeRotated.X
                                       + myRawTrafo[4 * 1 + 1] * vectorToBeRotated.Y
                                       + myRawTrafo[4 * 1 + 2] * vectorToBeRotated.Z),
                           Z = (float)(myRawTrafo[4 * 2 + 0] * vectorToBeRotated.X
                                       + myRawTrafo[4 * 2 + 1] * vectorToBeRotated.Y
                                       + myRawTrafo[4 * 2 + 2] * vectorToBeRotated.Z)
                       };
        }

        /// <summary>
        /// Applies the upper three rows with an implied w of 1: the 3x3 block, then the translation
        /// column. The last row is never read and there is no division by w.
        /// </summary>
        public Vector3D getTransformedVector(Vector3D vectorToBeRotated)
        {
            Vector3D result = new Vector3D()
            {
                X = (float)(myRawTrafo[4 * 0 + 0] * vectorToBeRotated.X
                            + myRawTrafo[4 * 0 + 1] * vectorToBeRotated.Y
                            + myRawTrafo[4 * 0 + 2] * vectorToBeRotated.Z),
                Y = (float)(myRawTrafo[4 * 1 + 0] * vectorToBeRotated.X
                            + myRawTrafo[4 * 1 + 1] * vectorToBeRotated.Y
                            + myRawTrafo[4 * 1 + 2] * vectorToBeRotated.Z),
                Z = (float)(myRawTrafo[4 * 2 + 0] * vectorToBeRotated.X
                            + myRawTrafo[4 * 2 + 1] * vectorToBeRotated.Y
                            + myRawTrafo[4 * 2 + 2] * vectorToBeRotated.Z)
            };

            // The translation is added in float after the rotated sums have been narrowed, so two
            // roundings occur per component.
            result.X += (float)myRawTrafo[4 * 0 + 3];
            result.Y += (float)myRawTrafo[4 * 1 + 3];
            result.Z += (float)myRawTrafo[4 * 2 + 3];

            return result;
        }

        /// <summary>
        /// Gets the transformed vector.
        /// This is the same as writing transformation * [x; y; z; w] in mathematical notation.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="z">The z.</param>
        /// <param name="w">The w.</param>
        /// <returns></returns>
        public float[] getTransformedVector(float x, float y, float z, float w)
        {
            // The matrix entries are cast to float before multiplying, so this overload runs in
            // float precision, and all four rows including the last are used. Passing w = 0
            // transforms a direction, which ignores translation.
            float[] result = new float[4] { x, y, z, w };
            // The inputs are kept in a separate array because result[i] is zeroed and rebuilt
            // while later rows still need the original x, y, z and w.
            float[] inputTmp = new float[4] { x, y, z, w };

            for (int i = 0; i < 4; i++)
            {
                result[i] = 0;
                for (int j = 0; j < 4; j++)
                {
                    result[i] += (float)myRawTrafo[4 * i + j] * inputTmp[j];
                }
            }

            return result;
        }

        public void getTransformedVector(float x, float y, float z, ref float _x, ref float _y, ref float _z)
        {
            // Does the same arithmetic as the Vector3D overload, but in double with a single
            // narrowing per component, and without allocating. The transformInPlace methods use
            // it.
            _x = (float)(myRawTrafo[4 * 0 + 0] * x
                        + myRawTrafo[4 * 0 + 1] * y
                        + myRawTrafo[4 * 0 + 2] * z
                        + myRawTrafo[4 * 0 + 3]);
            _y = (float)(myRawTrafo[4 * 1 + 0] * x
                        + myRawTrafo[4 * 1 + 1] * y
                        + myRawTrafo[4 * 1 + 2] * z
                        + myRawTrafo[4 * 1 + 3]);
            _z = (float)(myRawTrafo[4 * 2 + 0] * x
                        + myRawTrafo[4 * 2 + 1] * y
                        + myRawTrafo[4 * 2 + 2] * z
                        + myRawTrafo[4 * 2 + 3]);
        }

        /// <summary>
        /// Transforms the passed vertex coordinates in-place.
        /// </summary>
        /// <param name="xyz">The array containig interleaved xyz vertex coordinates.</param>
        public void transformInPlace(float[] xyz)
        {
            // Processes Length / 3 whole triples. One or two leftover elements at the end are left
            // unchanged. An empty array does nothing and a null one throws.
            for (int i = 0; i < xyz.Length / 3; i++)
            {
                float x = 0;
                float y = 0;
                float z = 0;
                this.getTransformedVector(xyz[i*3 + 0], xyz[i*3 + 1], xyz[i*3 + 2], ref x, ref y, ref z);
                xyz[i*3 + 0] = x;
                xyz[i*3 + 1] = y;
                xyz[i*3 + 2] = z;
            }
        }

        /// <summary>
        /// Transforms the passed vertex coordinates in-place.
        /// </summary>
        /// <param name="xyz">The list containig interleaved xyz vertex coordinates.</param>
        public void transformInPlace(List<float> xyz)
        {
            // Same per-triple rule as the array overload. The list's Count is not changed.
            for (int i = 0; i < xyz.Count/3; i++)
            {
                float x = 0;
                float y = 0;
                float z = 0;
                this.getTransformedVector(xyz[i*3 + 0], xyz[i*3 + 1], xyz[i*3 + 2], ref x, ref y, ref z);
                xyz[i*3 + 0] = x;
                xyz[i*3 + 1] = y;
                xyz[i*3 + 2] = z;
            }
        }

        /// <summary>
        /// Transforms the passed vertex coordinates in-place, preserving invalid values.
        /// </summary>
        /// <param name="xyz">The array containig interleaved xyz vertex coordinates.</param>
        public void transformInPlaceExceptInvalid(float[] xyz)
        {
            // Same traversal as transformInPlace(float[]), with one sentinel value skipped.
            for (int i = 0; i < xyz.Length / 3; i++)
            {
                float x = xyz[i*3 + 0];
                float y = xyz[i*3 + 1];
                float z = xyz[i*3 + 2];
                // A triple that is exactly (-1, -1, -1) is left as it is. Any other triple,
                // including one with only some components equal to -1, is transformed.
                if (x == -1 && y == -1 && z == -1) continue;
                
                float newX = 0;
                float newY = 0;
                float newZ = 0;
                this.getTransformedVector(x, y, z, ref newX, ref newY, ref newZ);
                xyz[3 * i + 0] = newX;
                xyz[3 * i + 1] = newY;
                xyz[3 * i + 2] = newZ;
            }
        }

        /// <summary>
        /// Inverts a rigid transform: the 3x3 block is transposed, and the translation becomes
        /// -Rᵀt. This equals the true inverse only when the 3x3 block is orthonormal. Scaling is
        /// not undone, and the last row is reset to (0, 0, 0, 1).
        /// </summary>
        public SimpleTrafo getInversed()
        {
            double[] tmp = getIdentityTransformationMatrix().toDoubleArray();

            //first rotation part
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    // Entry (i, j) takes (j, i), so tmp holds Rᵀ.
                    tmp[4 * i + j] = this.myRawTrafo[4 * j + i];
                }
            }

            //and translation part (which still has to be rotated to get the correct directions
            tmp[4 * 0 + 3] = -this.myRawTrafo[4 * 0 + 3];
            tmp[4 * 1 + 3] = -this.myRawTrafo[4 * 1 + 3];
            tmp[4 * 2 + 3] = -this.myRawTrafo[4 * 2 + 3];

            // At this point the matrix holds Rᵀ and -t. It is used only to rotate -t by Rᵀ.
            SimpleTrafo dirtyTmpATrafo = new SimpleTrafo(tmp);

            // Example: R is a 90-degree z rotation and t = (0, 1, 5). Then Rᵀ(0, -1, -5) = (-1, 0,
            // -5). The original maps (1, 0, 0) to (0, 2, 5), and the inverse maps that back to (2,
            // 0, 5) + (-1, 0, -5) = (1, 0, 0). The values pass through float.
            Vector3D _translationByDirest = dirtyTmpATrafo.getRotatedVector(new Vector3D((float)tmp[4 * 0 + 3], (float)tmp[4 * 1 + 3], (float)tmp[4 * 2 + 3]));
            tmp[4 * 0 + 3] = _translationByDirest.X;
            tmp[4 * 1 + 3] = _translationByDirest.Y;
            tmp[4 * 2 + 3] = _translationByDirest.Z;

            //the last row remains the same

            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Gets the transposed.
        /// </summary>
        /// <returns></returns>
        public SimpleTrafo getTransposed()
        {
            double[] tmp = new double[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Swaps every row and column across the full 4x4, so translation ends up in
                    // the last row. The result goes through the double[] constructor and its
                    // finiteness check.
                    tmp[i + (4 * j)] = myRawTrafo[j + (4 * i)];
                }
            }

            return new SimpleTrafo(tmp);
        }

        /// <summary>
        /// Adds entry by entry into a fresh matrix. Neither operand changes, and a null summand
        /// throws NullReferenceException.
        /// </summary>
        public SimpleTrafo getSum(SimpleTrafo summand)
        {
            SimpleTrafo result = getAllZeroTransformationMatrix();

            for (int i = 0; i < 16; i++)
            {
                // getRawTrafo returns the summand's own array, so nothing is copied here.
                result.myRawTrafo[i] = myRawTrafo[i] + summand.getRawTrafo()[i];
            }

            return result;
        }

        /// <summary>
        /// Maps the eight corners of the cube with ±10000 on each axis by this matrix and by other,
        /// or compares each corner with its own image when other is null. It sums one Length per
        /// corner and averages them. Because the corners are far out, a small rotation difference
        /// weighs far more than an equally small translation difference. Example, when Subtract
        /// leaves the difference in the vector: with other null and this a translation by (3, 4,
        /// 0), every corner gives 5, so the result is 5.
        /// </summary>
        public double calculateDistanceToIdentityTransformation(SimpleTrafo other)
        {
            Vector3D v;

            double maxDistance = 0;

            if (other != null)
            {
                // Each corner goes through getTransformedVector, which applies the translation and
                // works in float.
                v = new Vector3D(10000, 10000, 10000);
                Vector3D _v1 = this.getTransformedVector(v);
                Vector3D _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(10000, 10000, -10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(10000, -10000, 10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(10000, -10000, -10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;

                v = new Vector3D(-10000, 10000, 10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(-10000, 10000, -10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(-10000, -10000, 10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
                v = new Vector3D(-10000, -10000, -10000);
                _v1 = this.getTransformedVector(v);
                _v2 = other.getTransformedVector(v);
                _v1.Subtract(_v2);
                maxDistance += _v1.Length;
            }
            else
            {
                // getTransformedVector(v) is evaluated as the argument before Subtract runs on v,
                // so the corner is read before it changes.
                v = new Vector3D(10000, 10000, 10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(10000, 10000, -10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(10000, -10000, 10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(10000, -10000, -10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;

                v = new Vector3D(-10000, 10000, 10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(-10000, 10000, -10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(-10000, -10000, 10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
                v = new Vector3D(-10000, -10000, -10000);
                v.Subtract(this.getTransformedVector(v));
                maxDistance += v.Length;
            }

            // Divides the summed Lengths by the eight corners to give a mean.
            maxDistance /= 8;

            return maxDistance;
        }

        /// <summary>
        /// Changes this instance and returns it for chaining. Every holder of this reference sees
        /// the shifted translation; use getTranslated for a copy.
        /// </summary>
        public SimpleTrafo translate(float tx, float ty, float tz)
        {
            myRawTrafo[4 * 0 + 3] += tx;
            myRawTrafo[4 * 1 + 3] += ty;
            myRawTrafo[4 * 2 + 3] += tz;

            return this;
        }

        /// <summary>
        /// Delegates to the float overload, so the same in-place change applies.
        /// </summary>
        public SimpleTrafo translate(Vector3D translationVector)
        {
            return this.translate(translationVector.X, translationVector.Y, translationVector.Z);
        }

        /// <summary>
        /// Scales only the translation column in place. The 3x3 block and the last row are
        /// unchanged.
        /// </summary>
        public void scaleTranslation(float f)
        {
            myRawTrafo[4 * 0 + 3] *= f;
            myRawTrafo[4 * 1 + 3] *= f;
            myRawTrafo[4 * 2 + 3] *= f;
        }

        /// <summary>
        /// Narrows each entry to float into a new array, in the same row-major order. Produces the
        /// same values as ToFloatArray.
        /// </summary>
        public float[] getAsFloatArray()
        {
            float[] result = new float[16];
            for (int i = 0; i < 16; i++)
            {
                result[i] = (float)myRawTrafo[i];
            }

            return result;
        }

        /// <summary>
        /// Returns a separate copy, which is why getTransformed and getInversed may overwrite the
        /// array they get from it.
        /// </summary>
        public double[] toDoubleArray()
        {
            double[] result = new double[16];
            for (int i = 0; i < 16; i++)
            {
                result[i] = myRawTrafo[i];
            }

            return result;
        }

        /// <summary>
        /// Gets the contents of this SimpleTrafo as array of single precision floating numbers.
        /// </summary>
        public float[] ToFloatArray()
        {
            // Produces the same values as getAsFloatArray.
            float[] result = new float[16];
            for (int i = 0; i < 16; i++)
            {
                result[i] = (float)myRawTrafo[i];
            }

            return result;
        }

        /// <summary>
        /// Writes all 16 values in row-major order, each followed by ';', including the last. The
        /// string constructor and FromString drop that trailing ';'.
        /// </summary>
        public override string ToString()
        {
            if (null == myRawTrafo)
            {
                return "";
            }

            string rawTrafo = "";
            for (int i = 0; i < 16; i++)
            {
                // Building by repeated concatenation allocates a new string for each of the 16
                // values.
                rawTrafo += Convert.ToString(myRawTrafo[i],NumericalSerializer.Culture) + ";";
            }

            return rawTrafo;
        }

        /// <summary>
        /// Groups the values by row, for example "{a; b; c; d}, {…}, {…}, {…}", with numbers
        /// formatted by NumericalSerializer.Culture.
        /// </summary>
        public string ToLegibleString()
        {
            if (null == myRawTrafo)
            {
                return "";
            }

            string result = "{";
            for (int i = 0; i < 16; i++)
            {
                result += Convert.ToString(myRawTrafo[i],NumericalSerializer.Culture);
                // After index 3, 7 and 11 a row is closed with "}, {". Other indices below 15 add
                // "; ", and index 15 closes with "}".
                result = (i < 15) ? (((3 == i % 4) ? result + "}, {" : result + "; ")) : result + "}";
            }

            return result;
        }

        /// <summary>
        /// Returns the live internal array, not a copy. Writes through it change this matrix and
        /// skip the finiteness check.
        /// </summary>
        public double[] getRawTrafo()
        {
            return myRawTrafo;
        }

        public bool flipsZ()
        {
            Vector3D zVectorToBeRotated = new Vector3D(0, 0, 1);

            // The Z component of the rotated unit z vector is entry 10, so this is true exactly
            // when entry 10, narrowed to float, is negative. Example: getRotationMatrix180DegreeX
            // gives true and getRotationMatrix180DegreeZ gives false.
            return ((getRotatedVector(zVectorToBeRotated).Z < 0) ? true : false);
        }

        /// <summary>
        /// Determines whether this matrix is the identity matrix.
        /// </summary>
        /// <returns>
        /// Returns true if this is the identity matrix and false otherwise. It can also return
        /// false if there are numerical inaccuracies, since the values are compared for exact equality.
        /// </returns>
        public bool isIdentity()
        {
            // The exact diagonal written by getIdentityTransformationMatrix passes this test.
            // Results of arithmetic such as a 360-degree rotation may not.
            return myRawTrafo[0] == 1.0 && myRawTrafo[1] == 0.0 && myRawTrafo[2] == 0.0 && myRawTrafo[3] == 0.0
                && myRawTrafo[4] == 0.0 && myRawTrafo[5] == 1.0 && myRawTrafo[6] == 0.0 && myRawTrafo[7] == 0.0
                && myRawTrafo[8] == 0.0 && myRawTrafo[9] == 0.0 && myRawTrafo[10] == 1.0 && myRawTrafo[11] == 0.0
                && myRawTrafo[12] == 0.0 && myRawTrafo[13] == 0.0 && myRawTrafo[14] == 0.0 && myRawTrafo[15] == 1.0;
        }

        /// <summary>
        /// Indexes the row-major array directly, so entry (row, column) is this[4 * row + column].
        /// An index outside 0 to 15 throws IndexOutOfRangeException, and the setter does no
        /// finiteness check.
        /// </summary>
        public double this[int i]
        {
            get
            {
                return myRawTrafo[i];
            }
            set
            {
                myRawTrafo[i] = value;
            }
        }

        /// <summary>
        /// Copies the 16 values into a new array, so the two instances change independently. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public SimpleTrafo(SimpleTrafo trafo)
        {
            myRawTrafo = new double[16];
            Array.Copy(trafo.myRawTrafo, myRawTrafo, 16);
        }
    }
}
