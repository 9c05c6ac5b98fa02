/*
 * Stores a dense float matrix as one array per row, with the column count fixed at construction,
 * and multiplies it by a column vector. Sizes are checked once in the constructor, which casts the
 * unsigned counts to int, so zero and any count above int.MaxValue are both rejected as too small.
 * Subclasses fill Values directly.
 */
using SO_Text;
using System;

namespace RaltaTor
{
    public class Matrix
    {
        protected float[][] Values { get; set; }

        public Matrix(uint numRows, uint numColumns)
        {
            enforceNumberOfRowsAndColumns((int)numRows, (int)numColumns);
            Values = new float[numRows][];
            ColumnCount = numColumns;
            for (uint row = 0; row < Values.Length; ++row)
            {
                Values[row] = new float[numColumns];
            }
        }

        public uint RowCount { get { return (uint)Values.Length; } }
        public uint ColumnCount { get; }

        public float[] CalculateProduct(float[] multiplicandColumn)
        {
            // The vector's length must equal the column count, so a 2×3 matrix takes three values
            // and returns two.
            if (ColumnCount != multiplicandColumn.Length)
            {
                throw new ArgumentException(string.Format(
                    "Can not calculate the product of this {0} x {1} matrix with the {2}-row column provided",
                    Values.Length, ColumnCount, multiplicandColumn.Length), "multiplicandColumn");
            }

            var product = new float[Values.Length];
            for (uint row = 0; row < Values.Length; ++row)
            {
                var productValue = 0f;
                for (uint column = 0; column < ColumnCount; ++column)
                {
                    // Each output entry is the dot product of that row with the vector: row {1, 2,
                    // 3} times [1, 1, 1] gives 6.
                    productValue += Values[row][column] * multiplicandColumn[column];
                }
                product[row] = productValue;
            }
            return product;
        }

        public override string ToString()
        {
            // Produces text shaped like "{ {a, b},  {c, d} }", with each entry written by
            // NumericalWriter.DoubleToString.
            string returnValue = "{";
            for (uint row = 0; row < Values.Length; ++row)
            {
                if (0 != row)
                {
                    returnValue += ", ";
                }

                returnValue += " {";
                for (uint column = 0; column < ColumnCount; ++column)
                {
                    if (0 != column)
                    {
                        returnValue += ", ";
                    }

                    returnValue += NumericalWriter.DoubleToString(Values[row][column]);
                }
                returnValue += "}";
            }

            return returnValue + " }";
        }

        /// <summary>
        /// Rows are checked before columns, so a 0×0 request reports the row error.
        /// </summary>
        private static void enforceNumberOfRowsAndColumns(int numRows, int numColumns)
        {
            enforceNumberOfRows(numRows);
            enforceNumberOfColumns(numColumns);
        }

        private static void enforceNumberOfRows(int numRows)
        {
            if (numRows < 1)
            {
                throw new ArgumentException("A matrix must consist of at least one row", "numRows");
            }
        }

        private static void enforceNumberOfColumns(int numColumns)
        {
            if (numColumns < 1)
            {
                throw new ArgumentException("A matrix must consist of at least one column", "numColumns");
            }
        }
    }
}
