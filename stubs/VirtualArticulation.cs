// Stand-in for the native VirtualArticulation library, which computes where the scanned jaws
// stand in a virtual articulator. It is a plain geometric replacement: the articulator's frame is
// the scanner's spin axis (its point moved by the articulator's offset along the axis, the axis
// as the frame's x direction). Transforms are 4x4 row-major double arrays.
using System;

namespace VirtualArticulation
{
    public static class VirtualArticulation
    {
        /// <summary>
        /// Item1: the transform from scanner space into the articulator's frame; Item2: the
        /// intercuspidation transform followed by Item1.
        /// </summary>
        public static Tuple<double[], double[]> getVirtualArticulatorTransformation(double[] intercuspMatrix, double offset,
            double dx, double dy, double dz, double px, double py, double pz)
        {
            double length = Math.Sqrt(dx * dx + dy * dy + dz * dz);
            double[] x = { dx / length, dy / length, dz / length };
            // Any direction not parallel to the axis completes the frame.
            double[] helper = Math.Abs(x[2]) < 0.9 ? new double[] { 0, 0, 1 } : new double[] { 0, 1, 0 };
            double[] y = Normalize(Cross(helper, x));
            double[] z = Cross(x, y);
            double[] origin = { px + x[0] * offset, py + x[1] * offset, pz + x[2] * offset };
            double[] toFrame =
            {
                x[0], x[1], x[2], -Dot(x, origin),
                y[0], y[1], y[2], -Dot(y, origin),
                z[0], z[1], z[2], -Dot(z, origin),
                0, 0, 0, 1
            };
            return Tuple.Create(toFrame, Multiply(toFrame, intercuspMatrix));
        }

        /// <summary>
        /// The pair moved into the articulator type's own space; the stand-in knows no type's
        /// offsets, so the pair stays as it is.
        /// </summary>
        public static Tuple<double[], double[]> getWelnodorSpecificArticulatorTransformation(int articulatorType, double[] first, double[] second)
        {
            return Tuple.Create(first, second);
        }

        private static double[] Multiply(double[] a, double[] b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += a[i * 4 + k] * b[k * 4 + j];
            return r;
        }

        private static double[] Cross(double[] a, double[] b)
        {
            return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
        }

        private static double Dot(double[] a, double[] b)
        {
            return a[0] * b[0] + a[1] * b[1] + a[2] * b[2];
        }

        private static double[] Normalize(double[] v)
        {
            double l = Math.Sqrt(Dot(v, v));
            return new[] { v[0] / l, v[1] / l, v[2] / l };
        }
    }
}
