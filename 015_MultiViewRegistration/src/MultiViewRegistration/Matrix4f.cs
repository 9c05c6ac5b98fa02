/*
 * A 4x4 float matrix stored row-major, with element (row, col) at index row*4+col. It is used as
 * an affine transform whose translation sits in column 3, at indices 3, 7 and 11. Each product and
 * sum is computed in double and rounded back to float for every element or step. The in-place
 * operations LeftMult, RightMult, Transpose and Assign build a product or a copy first and then
 * write it over this matrix, so no value is overwritten while it is still needed. Inverse and the
 * static operators return new matrices.
 */
namespace MultiViewRegistration
{
    using RaltaTor;
    using System;

    public class Matrix4f : ICloneable
    {
        private float[] m_elements = new float[0x10];

        /// <summary>
        /// Copies the first 16 values of m and does not keep a reference to the caller's array. An
        /// array shorter than 16 throws IndexOutOfRangeException.
        /// </summary>
        public Matrix4f(float[] m)
        {
            for (int i = 0; i < 0x10; i++)
            {
                this.m_elements[i] = m[i];
            }
        }

        public Matrix4f()
        {
            for (int i = 0; i < 0x10; i++)
            {
                this.m_elements[i] = 0f;
            }
        }

        /// <summary>
        /// Copies the element array value by value. A memberwise clone would share m_elements, so
        /// changes to the copy would show up in the original.
        /// </summary>
        public virtual object Clone()
        {
            Matrix4f copy = new Matrix4f();
            for (int i = 0; i < 0x10; i++)
            {
                copy.m_elements[i] = this.m_elements[i];
            }
            return copy;
        }

        /// <summary>
        /// Replaces this matrix with m times this. For column vectors, the existing transform is
        /// applied first and m after it.
        /// </summary>
        public void LeftMult(Matrix4f m)
        {
            Matrix4f product = Multiply(m, this);
            this.Assign(product);
        }

        public void Assign(Matrix4f other)
        {
            for (int i = 0; i < 0x10; i++)
            {
                this.m_elements[i] = other.m_elements[i];
            }
        }

        public static Matrix4f Add(Matrix4f m1, Matrix4f m2)
        {
            Matrix4f result = new Matrix4f();
            for (int i = 0; i < 0x10; i++)
            {
                result.m_elements[i] = (float) (((double) m1.m_elements[i]) + ((double) m2.m_elements[i]));
            }
            return result;
        }

        /// <summary>
        /// Standard product m1 times m2: element (row, col) is the sum over k of m1[row,k] times
        /// m2[k,col]. The running sum is rounded to float after each term. Example: if m1 is the
        /// identity, each element keeps only the k equal to row term, so the result equals m2.
        /// </summary>
        public static Matrix4f Multiply(Matrix4f m1, Matrix4f m2)
        {
            Matrix4f result = new Matrix4f();
            float[] left = m1.m_elements;
            float[] right = m2.m_elements;
            float[] target = result.m_elements;
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    int index = (row * 4) + col;
                    target[index] = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        target[index] = (float) ((((double) right[(k * 4) + col]) * ((double) left[(row * 4) + k])) + target[index]);
                    }
                }
            }
            return result;
        }

        public static Matrix4f Subtract(Matrix4f m1, Matrix4f m2)
        {
            Matrix4f result = new Matrix4f();
            for (int i = 0; i < 0x10; i++)
            {
                result.m_elements[i] = (float) (((double) m1.m_elements[i]) - ((double) m2.m_elements[i]));
            }
            return result;
        }

        /// <summary>
        /// Replaces this matrix with this times m. For column vectors, m is applied first and the
        /// existing transform after it.
        /// </summary>
        public void RightMult(Matrix4f m)
        {
            Matrix4f product = Multiply(this, m);
            this.Assign(product);
        }

        public void ScaleTranslation(float s)
        {
            // The loop visits indices 3, 7 and 11 and stops before 15. Only the translation column
            // is scaled; the bottom-right element and the 3x3 part are left as they are.
            for (int index = 3; index < 15; index += 4)
            {
                this.m_elements[index] = (float) (((double) this.m_elements[index]) * ((double) s));
            }
        }

        public void SetIdentity()
        {
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    this.m_elements[(row * 4) + col] = (row == col) ? 1f : 0f;
                }
            }
        }

        /// <summary>
        /// Starts again from the identity, so any rotation or scale held before is lost. Example:
        /// SetTranslation(1, 2, 3) leaves the identity with 1, 2 and 3 at indices 3, 7 and 11.
        /// </summary>
        public void SetTranslation(float tx, float ty, float tz)
        {
            this.SetIdentity();
            this.m_elements[3] = tx;
            this.m_elements[7] = ty;
            this.m_elements[11] = tz;
        }

        public static SimpleTrafo toSimpleTrafo(Matrix4f m)
        {
            // The clone's array is handed to SimpleTrafo, so nothing SimpleTrafo does with that
            // array can reach the caller's matrix. The factor 1000 is then applied through
            // SimpleTrafo's scaleTranslation.
            m = (Matrix4f) m.Clone();
            SimpleTrafo trafo = new SimpleTrafo(m.m_elements);
            trafo.scaleTranslation(1000f);
            return trafo;
        }

        public void Transpose()
        {
            // Values are read from the copy, because an in-place swap loop would overwrite
            // elements that have not yet been read.
            Matrix4f copy = (Matrix4f) this.Clone();
            float[] source = copy.m_elements;
            for (int row = 0; row < 4; row++)
            {
                for (int col = 0; col < 4; col++)
                {
                    this.m_elements[(row * 4) + col] = source[(col * 4) + row];
                }
            }
        }

        /// <summary>
        /// Treats the vector as a point with w = 1 and applies the top three rows, including
        /// translation. Row 3 is ignored and no perspective divide is done. The inputs are stored
        /// as doubles before any output is written, so the result does not depend on the order of
        /// assignment. Example: a matrix set with SetTranslation(1, 2, 3) maps (0, 0, 0) to (1, 2,
        /// 3).
        /// </summary>
        public void TransformV3D(ref float vx, ref float vy, ref float vz)
        {
            float[] e = this.m_elements;
            double x = vx;
            double y = vy;
            double z = vz;
            float newY = (float) ((((y * e[5]) + (x * e[4])) + (z * e[6])) + e[7]);
            float newZ = (float) ((((y * e[9]) + (x * e[8])) + (z * e[10])) + e[11]);
            vx = (float) ((((y * e[1]) + (x * e[0])) + (z * e[2])) + e[3]);
            vy = newY;
            vz = newZ;
        }

        /// <summary>
        /// The inverse of this matrix (Gauss-Jordan with partial pivoting); a singular matrix
        /// throws.
        /// </summary>
        public Matrix4f Inverse()
        {
            // Builds the augmented matrix [this | I]. Once elimination turns the left half into
            // the identity, the right half holds the inverse.
            double[,] a = new double[4, 8];
            for (int r = 0; r < 4; r++)
            {
                for (int c = 0; c < 4; c++)
                    a[r, c] = this.m_elements[4 * r + c];
                a[r, 4 + r] = 1.0;
            }
            for (int c = 0; c < 4; c++)
            {
                // Partial pivoting picks the row with the largest absolute value in column c, at
                // or below the diagonal. This limits round-off when the diagonal entry is small.
                int pivot = c;
                for (int r = c + 1; r < 4; r++)
                    if (Math.Abs(a[r, c]) > Math.Abs(a[pivot, c]))
                        pivot = r;
                // The tolerance is absolute. A matrix whose entries are all very small can throw
                // here even though it is mathematically invertible.
                if (Math.Abs(a[pivot, c]) < 1e-12)
                    throw new InvalidOperationException("Matrix4f is singular.");
                for (int k = 0; k < 8; k++)
                {
                    double t = a[c, k];
                    a[c, k] = a[pivot, k];
                    a[pivot, k] = t;
                }
                // The pivot row is divided by its diagonal entry so that entry becomes 1.
                double d = a[c, c];
                for (int k = 0; k < 8; k++)
                    a[c, k] /= d;
                // Eliminates column c from every other row, above as well as below, so no
                // back-substitution pass is needed.
                for (int r = 0; r < 4; r++)
                {
                    if (r == c)
                        continue;
                    double f = a[r, c];
                    for (int k = 0; k < 8; k++)
                        a[r, k] -= f * a[c, k];
                }
            }
            float[] inv = new float[16];
            for (int r = 0; r < 4; r++)
                for (int c = 0; c < 4; c++)
                    inv[4 * r + c] = (float)a[r, 4 + c];
            return new Matrix4f(inv);
        }

        /// <summary>
        /// Four rows separated by newlines, with the values formatted in the current culture.
        /// </summary>
        public override string ToString() => 
            $"{this.m_elements[0]}, {this.m_elements[1]}, {this.m_elements[2]}, {this.m_elements[3]}\n{this.m_elements[4]}, {this.m_elements[5]}, {this.m_elements[6]}, {this.m_elements[7]}\n{this.m_elements[8]}, {this.m_elements[9]}, {this.m_elements[10]}, {this.m_elements[11]}\n{this.m_elements[12]}, {this.m_elements[13]}, {this.m_elements[14]}, {this.m_elements[15]}";

        public float this[int row, int col]
        {
            // Only the flat index is bounds-checked. A col outside 0 to 3 reaches into another
            // row; for example, [0, 5] reads the same element as [1, 1].
            get => 
                this.m_elements[(row * 4) + col];
            set => 
                this.m_elements[(row * 4) + col] = value;
        }

        /// <summary>
        /// Returns the live array, not a copy, so writing to it changes this matrix.
        /// </summary>
        public float[] Data() =>
            this.m_elements;

        /// <summary>
        /// Returns the sum of the squares of all 16 elements without taking a square root, so the
        /// identity gives 4.
        /// </summary>
        public float Norm
        {
            get
            {
                float sum = 0f;
                for (int i = 0; i < 0x10; i++)
                {
                    float value = this.m_elements[i];
                    sum = (float) ((((double) value) * ((double) value)) + sum);
                }
                return sum;
            }
        }
    }
}
