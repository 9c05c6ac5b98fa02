/*
 * Copies points and normals from managed arrays into zero-filled unmanaged blocks from
 * AllocHGlobal. The blocks are freed in Dispose or, if Dispose was not called, in the finalizer.
 * Callers read and write the raw pointers directly, so the pointers are valid only until Dispose.
 */
using System;
using System.Runtime.InteropServices;

namespace AlneVik
{
    /// <summary>
    /// Points, normals and confidences of a point cloud in unmanaged memory, three floats per
    /// point and normal, one per confidence.
    /// </summary>
    public unsafe class SO_PointCloud : IDisposable
    {
        public int myNumberOfPoints;
        public float* myPoints;
        public float* myNormals;
        public float* myConfidence;

        public SO_PointCloud(float[] points, float[] normals)
        {
            // Integer division drops trailing floats, so 10 floats give 3 points. normals, when
            // given, must hold at least 3 floats per point or Marshal.Copy throws.
            myNumberOfPoints = points.Length / 3;
            myPoints = allocate(3 * myNumberOfPoints);
            myNormals = allocate(3 * myNumberOfPoints);
            myConfidence = allocate(myNumberOfPoints);
            Marshal.Copy(points, 0, (IntPtr)myPoints, 3 * myNumberOfPoints);
            if (normals != null)
                Marshal.Copy(normals, 0, (IntPtr)myNormals, 3 * myNumberOfPoints);
            for (int i = 0; i < myNumberOfPoints; i++)
                myConfidence[i] = 1f;
        }

        /// <summary>Bounds of the points, set by CalculateValues.</summary>
        public float minX, maxX, minY, maxY, minZ, maxZ;

        public void CalculateValues()
        {
            // With zero points the bounds stay at MaxValue and MinValue, so each minimum exceeds
            // its maximum.
            minX = minY = minZ = float.MaxValue;
            maxX = maxY = maxZ = float.MinValue;
            for (int i = 0; i < myNumberOfPoints; i++)
            {
                minX = Math.Min(minX, myPoints[3 * i]); maxX = Math.Max(maxX, myPoints[3 * i]);
                minY = Math.Min(minY, myPoints[3 * i + 1]); maxY = Math.Max(maxY, myPoints[3 * i + 1]);
                minZ = Math.Min(minZ, myPoints[3 * i + 2]); maxZ = Math.Max(maxZ, myPoints[3 * i + 2]);
            }
        }

        public void Scale(float factor)
        {
            // Only positions are scaled, so normals keep their direction. The bounds stay
            // unchanged until CalculateValues runs again.
            for (int i = 0; i < 3 * myNumberOfPoints; i++)
                myPoints[i] *= factor;
        }

        public void Dispose()
        {
            Marshal.FreeHGlobal((IntPtr)myPoints);
            Marshal.FreeHGlobal((IntPtr)myNormals);
            Marshal.FreeHGlobal((IntPtr)myConfidence);
            myPoints = myNormals = myConfidence = null;
            myNumberOfPoints = 0;
        }

        ~SO_PointCloud()
        {
            // A null myPoints marks an already disposed cloud, so the memory is not freed twice.
            if (myPoints != null)
                Dispose();
        }

        private static float* allocate(int count)
        {
            // At least one float is allocated, so a cloud of zero points still gets non-null
            // pointers.
            float* p = (float*)Marshal.AllocHGlobal(sizeof(float) * Math.Max(1, count));
            for (int i = 0; i < count; i++)
                p[i] = 0f;
            return p;
        }
    }
}
