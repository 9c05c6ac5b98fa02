/*
 * Holds summary values for a mesh: a mean point, a mean normal and per-axis extremes.
 */
using RaltaTor;
using System;

namespace AlneVik
{
    public class MeshInfo
    {
        public Point3D myMeanPoint;
        public Point3D myMeanNormal;
        public float myMaximumX ;
        public float myMinimumX ;
        public float myMaximumY ;
        public float myMinimumY ;
        public float myMaximumZ ;
        public float myMinimumZ ;

        /// <summary>
        /// Each maximum starts at the lowest float and each minimum at the highest, so the first
        /// real coordinate compared replaces both; the means start at the origin.
        /// </summary>
        public MeshInfo()
        {
            myMaximumX = Single.MinValue;
            myMinimumX = Single.MaxValue;
            myMaximumY = Single.MinValue;
            myMinimumY = Single.MaxValue;
            myMaximumZ = Single.MinValue;
            myMinimumZ = Single.MaxValue;
            myMeanPoint = new Point3D(0, 0, 0);
            myMeanNormal = new Point3D(0, 0, 0);
        }
    }
}
