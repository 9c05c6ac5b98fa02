using System;
using System.Drawing;
using System.Linq;
using UnitsNet.Units;

namespace Tools
{
    public class DetectionRegion
    {
        /// <summary>
        /// Flat x,y pairs, so the length is twice the vertex count.
        /// </summary>
        public float[] xyBoundary; 
        // x and y in microns, vertex at index 0 shall be repeated at the end,
        // even if not strictly necessary.
        public UnitsNet.Length zMin;
        public UnitsNet.Length height;
        public bool selfIntersecting;


        // Return a region, that is like the given one, but with the given boundary appended to the
        // original boundary, followed by the last vertex of the original boundary.
        static public DetectionRegion CreateExcluding(DetectionRegion region, float[] exclude)
        {
            DetectionRegion retVal = new DetectionRegion();
            retVal.zMin = region.zMin;
            retVal.height = region.height;
            retVal.selfIntersecting = region.selfIntersecting;
            retVal.xyBoundary = new float[region.xyBoundary.Length + exclude.Length + 2];
            region.xyBoundary.CopyTo(retVal.xyBoundary, 0);
            exclude.CopyTo(retVal.xyBoundary, region.xyBoundary.Length);
            // The last original pair equals the first by the closing rule above, so this returns
            // the outline to its start.
            retVal.xyBoundary[retVal.xyBoundary.Length - 2] = region.xyBoundary[region.xyBoundary.Length - 2];
            retVal.xyBoundary[retVal.xyBoundary.Length - 1] = region.xyBoundary[region.xyBoundary.Length - 1];
            return retVal;
        }


        static public float[] GetTransformedBoundary(float[] boundary, SimpleTrafo trafo, float z)
        { // Transform all vertices of the
            // given boundary into the global coordinate system by means of
            // the given transform, where 'z' is the given hardware z axis position.
            float[] retVal = new float[boundary.Length];
            // The z output is discarded; only the transformed x and y are kept. Every vertex is
            // transformed with the same z.
            for (int i = 0; i < retVal.Length / 2; i++)
            {
                float dummy = 0;
                trafo.getTransformedVector(boundary[i * 2], boundary[i * 2 + 1], z,
                    ref retVal[i * 2], ref retVal[i * 2 + 1], ref dummy);
            }
            return retVal;
        }

        // Like GetTransformedBoundary, but with x,y, and z coordinates per vertex rather than just 
        // x and y per vertex.
        static public float[] GetTransformedBoundaryXyz(float[] boundary, SimpleTrafo trafo, float z)
        {   // Transfom all vertices of the
        // given boundary into the global coordinate system by means of
        // the given transform, where 'z' is the given hardware z axis position.
        float[] retVal = new float[boundary.Length * 3 / 2];
            for (int i = 0; i < boundary.Length / 2; i++)
            {
                trafo.getTransformedVector(boundary[i * 2], boundary[i * 2 + 1], z,
                    ref retVal[i * 3], ref retVal[i * 3 + 1], ref retVal[i * 3 + 2]);
            }
            return retVal;
        }

        static public float[] CircleAround(PointF center, UnitsNet.Length radius, int numVertices) 
        {
            float[] retVal = new float[numVertices * 2];
            for (int i = 0; i < numVertices; i++)
            {
                // Angles use numVertices - 1 steps and the last vertex wraps to phi = 0, so the
                // ring is closed as xyBoundary requires. Example: 5 vertices give 0, 90, 180, 270
                // and 0 degrees. numVertices must be at least 2, since 1 divides by zero through
                // the modulo.
                float phi = 2 * (float)Math.PI * (i % (numVertices - 1)) /
                    (numVertices - 1);
                retVal[i * 2] = center.X + (float)radius.Micrometers * (float)Math.Cos(phi);
                retVal[i * 2 + 1] = center.Y + (float)radius.Micrometers * (float)Math.Sin(phi);
            }
            return retVal;
        }

        static public float[] CircleSegment(PointF center, UnitsNet.Length innerRadius,
            UnitsNet.Length outerRadius, UnitsNet.Angle start, UnitsNet.Angle stop, 
            int /*even, must be at least 4*/numVertices)
        {
            float[] retVal = new float[numVertices * 2];
            // Half the vertices trace the outer arc from start to stop, and half the inner arc
            // back, so the outline runs once around the segment. With numVertices 4 each arc is
            // just its two end points. Fewer than 4 divides by zero in the ratio, and an odd count
            // leaves its last pair at zero.
            for (int i = 0; i < numVertices / 2; i++)
            {
                // First Outer radius from start towards stop
                float ratio = i / (float)((numVertices / 2) - 1);
                UnitsNet.Angle phi = start + (stop - start) * ratio;
                retVal[i * 2] = center.X + (float)outerRadius.Micrometers * (float)Math.Cos(phi.Radians);
                retVal[i * 2 + 1] = center.Y + (float)outerRadius.Micrometers * (float)Math.Sin(phi.Radians);
            }

            for (int i = numVertices / 2; i < numVertices; i++)
            {
                // Then inner radius from stop back towards start
                float ratio = 1 - ((i - numVertices / 2) / (float)((numVertices / 2) - 1));
                UnitsNet.Angle phi = start + (stop - start) * ratio;
                retVal[i * 2] = center.X + (float)innerRadius.Micrometers * (float)Math.Cos(phi.Radians);
                retVal[i * 2 + 1] = center.Y + (float)innerRadius.Micrometers * (float)Math.Sin(phi.Radians);
            }
            return retVal;
        }
    }
}
