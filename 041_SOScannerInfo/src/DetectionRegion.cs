/*
 * Describes a detection volume as a flat XY polygon, stored as interleaved x,y floats, that spans
 * Height upward from ZMin. Static helpers build such polygons as a closed circle or an annular
 * segment, map them through a SimpleTrafo at a fixed z, and cut a hole by appending an exclusion
 * polygon. Circle coordinates come from Length.Micrometers, so those boundaries are in
 * micrometers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using RaltaTor;
using UnitsNet;

namespace SO.ScannerInfo
{
    public sealed class DetectionRegion
    {
        public float[] XYBoundary
        {
            get; set;
        }
        public Length ZMin
        {
            get; set;
        }
        public Length Height
        {
            get; set;
        }
        public bool SelfIntersecting
        {
            get; init;
        }
        /// <summary>
        /// create new XY boundary with given vertices transformed to new z-coordinate (assumption: same z for all vertices)
        /// </summary>
        public static float[] GetTransformedBoundary(float[] boundary, SimpleTrafo trafo, float z)
        {
            // The output keeps the input length and receives only transformed x,y; each
            // transformed z is written into a scratch variable and dropped. For example, 6 floats
            // (3 vertices) yield 6 floats.
            float[] transformed = new float[boundary.Length];
            for (int i = 0; i < transformed.Length / 2; i++)
            {
                float newZ = 0;
                trafo.getTransformedVector(boundary[2 * i + 0], boundary[2 * i + 1], z, ref transformed[2 * i + 0], ref transformed[2 * i + 1], ref newZ);
            }
            return transformed;
        }

        /// <summary>
        /// create new XYZ boundary with given vertices transformed to new z-coordinate (assumption: same z for all vertices)
        /// </summary>
        public static float[] GetTransformedBoundaryXyz(float[] boundary, SimpleTrafo trafo, float z)
        {
            // Each input vertex (2 floats) becomes 3 output floats, so an input of 4 floats yields
            // 6 holding x,y,z for both vertices.
            float[] transformed = new float[(3 * boundary.Length / 2)];
            for (int i = 0; i < boundary.Length / 2; i++)
            {
                trafo.getTransformedVector(boundary[2 * i + 0], boundary[2 * i + 1], z, ref transformed[3 * i + 0], ref transformed[3 * i + 1], ref transformed[3 * i + 2]);
            }
            return transformed;
        }
        public static float[] CircleAround(PointF center, Length radius, int numVertices)
        {
            float[] boundary = new float[2 * numVertices];
            for (int i = 0; i < numVertices; i++)
            {
                // Dividing by numVertices-1 makes the last index wrap to angle 0, so the final
                // vertex repeats the first and closes the loop. With numVertices 5, the angles are
                // 0, 90, 180, 270 and 0 degrees.
                var angle = 2 * (float)Math.PI * (i % (numVertices-1)) / (numVertices-1); // same vertex at 0 and 2pi otherwise there is a wdith=0 segment at 0 deg
                boundary[2 * i + 0] = center.X + (float)radius.Micrometers * (float)Math.Cos(angle);
                boundary[2 * i + 1] = center.Y + (float)radius.Micrometers * (float)Math.Sin(angle);
            }
            return boundary;
        }

        public static float[] CircleSegment(PointF center, Length innerRadius, Length outerRadius, Angle start, Angle stop, int numVertices)
        {
            float[] boundary = new float[2 * numVertices];
            // The first half runs along the outer radius from start to stop. The second half
            // returns along the inner radius from stop to start, giving one closed outline. With
            // numVertices 6, the outer steps are 0, 0.5 and 1, then the inner steps are 1, 0.5 and
            // 0.
            for (int i = 0; i < numVertices / 2; i++)
            {
                float step = i / (float)(numVertices / 2 - 1);
                var angle = start + (stop - start) * step;
                boundary[2 * i + 0] = center.X + (float)outerRadius.Micrometers * (float)Math.Cos(angle.Radians);
                boundary[2 * i + 1] = center.Y + (float)outerRadius.Micrometers * (float)Math.Sin(angle.Radians);
            }
            for (int i = numVertices / 2; i < numVertices; i++)
            {
                float step = 1.0f - (i - numVertices / 2) / (float)(numVertices / 2 - 1);
                var angle = start + (stop - start) * step;
                boundary[2 * i + 0] = center.X + (float)innerRadius.Micrometers * (float)Math.Cos(angle.Radians);
                boundary[2 * i + 1] = center.Y + (float)innerRadius.Micrometers * (float)Math.Sin(angle.Radians);
            }
            return boundary;
        }

        /// <summary>
        /// Returns a new region holding copies of the scalar properties in a fresh boundary array,
        /// so the input region's array is left unchanged.
        /// </summary>
        public static DetectionRegion CreateExcluding(DetectionRegion region, float[] exclude)
        {
            var result = new DetectionRegion()
            {
                ZMin = region.ZMin,
                Height = region.Height,
                SelfIntersecting = region.SelfIntersecting,
                XYBoundary = new float[region.XYBoundary.Length + exclude.Length + 2],
            };
            region.XYBoundary.CopyTo(result.XYBoundary, 0);
            exclude.CopyTo(result.XYBoundary, region.XYBoundary.Length);
            // close loop
            result.XYBoundary[result.XYBoundary.Length - 2] = region.XYBoundary[region.XYBoundary.Length - 2];
            result.XYBoundary[result.XYBoundary.Length - 1] = region.XYBoundary[region.XYBoundary.Length - 1];
            return result;
        }
    }
}
