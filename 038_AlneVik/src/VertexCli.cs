/*
 * An immutable 3D vector: every operator and Normalize build a new VertexCli from the readonly
 * components instead of changing one, so instances can be shared. FromFloats turns a flat x, y, z
 * array into a list of them.
 */
using System;
using System.Collections.Generic;

namespace AlneVik
{
    /// <summary>
    /// A point or normal of a MeshCli.
    /// </summary>
    public class VertexCli
    {
        private readonly float myX, myY, myZ;

        public VertexCli() : this(0f, 0f, 0f) { }

        public VertexCli(float x, float y, float z)
        {
            myX = x;
            myY = y;
            myZ = z;
        }

        public float GetX() { return myX; }
        public float GetY() { return myY; }
        public float GetZ() { return myZ; }

        public static VertexCli operator +(VertexCli a, VertexCli b)
        {
            return new VertexCli(a.myX + b.myX, a.myY + b.myY, a.myZ + b.myZ);
        }

        public static VertexCli operator -(VertexCli a, VertexCli b)
        {
            return new VertexCli(a.myX - b.myX, a.myY - b.myY, a.myZ - b.myZ);
        }

        public static VertexCli operator *(VertexCli a, float factor)
        {
            return new VertexCli(a.myX * factor, a.myY * factor, a.myZ * factor);
        }

        public float GetLength()
        {
            return (float)Math.Sqrt(myX * myX + myY * myY + myZ * myZ);
        }

        /// <summary>
        /// The divisor is not checked, so dividing by 0 gives infinite or NaN components, as float
        /// division does not throw.
        /// </summary>
        public static VertexCli operator /(VertexCli a, float divisor)
        {
            return new VertexCli(a.myX / divisor, a.myY / divisor, a.myZ / divisor);
        }

        /// <summary>
        /// A vector of zero length is returned as it is.
        /// </summary>
        public static VertexCli Normalize(VertexCli v)
        {
            // The squares are summed in float and only widened to double for Math.Sqrt. The
            // divisions below run in double and are cast back, e.g. (3, 4, 0) has length 5 and
            // becomes (0.6, 0.8, 0).
            double length = Math.Sqrt(v.myX * v.myX + v.myY * v.myY + v.myZ * v.myZ);
            if (length == 0)
                return new VertexCli(v.myX, v.myY, v.myZ);
            return new VertexCli((float)(v.myX / length), (float)(v.myY / length), (float)(v.myZ / length));
        }

        /// <summary>
        /// Turns interleaved xyz values into vertices; null gives null.
        /// </summary>
        public static List<VertexCli> FromFloats(float[] xyz)
        {
            if (xyz == null)
                return null;
            var result = new List<VertexCli>(xyz.Length / 3);
            // Only complete triples are read. With 7 floats the loop runs for i = 0 and 3, so two
            // vertices are made and the seventh value is dropped, matching the capacity 7 / 3 = 2.
            for (int i = 0; i + 2 < xyz.Length; i += 3)
                result.Add(new VertexCli(xyz[i], xyz[i + 1], xyz[i + 2]));
            return result;
        }
    }
}
