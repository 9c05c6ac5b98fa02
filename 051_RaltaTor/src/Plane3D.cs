/*
 * Holds a plane as normal components and an offset D, which AnyPointOnPlane reads as NormalX·x +
 * NormalY·y + NormalZ·z + D = 0.
 */
using System;
using System.Xml.Serialization;

namespace RaltaTor
{
    [XmlRoot("Plane3D")]
    public readonly struct Plane3D
    {
        public Plane3D(float cx, float cy, float cz, float d)
        {
            NormalX = cx;
            NormalY = cy;
            NormalZ = cz;
            D = d;
        }

        [XmlElement(ElementName = "NormalX")]
        public float NormalX { get; }

        [XmlElement(ElementName = "NormalY")]
        public float NormalY { get; }

        [XmlElement(ElementName = "NormalZ")]
        public float NormalZ { get; }

        [XmlElement(ElementName = "D")]
        public float D { get; }

        public override string ToString()
        {
            return string.Format("[Plane3D N=({0}, {1}, {2}), D={3}]",
                NormalX, NormalY, NormalZ, D);
        }

        public Vector3D AnyPointOnPlane()
        {
            // Solves along the axis with the largest normal component to avoid dividing by a small
            // one, with ties going to X and then Y; for N = (0, 0, 2) and D = -4 it returns (0, 0,
            // 2).
            if (Math.Abs(NormalX) >= Math.Max(Math.Abs(NormalY), Math.Abs(NormalZ)))
            {
                return new Vector3D(-D / NormalX, 0, 0);
            }

            if (Math.Abs(NormalY) >= Math.Max(Math.Abs(NormalX), Math.Abs(NormalZ)))
            {
                return new Vector3D(0, -D / NormalY, 0);
            }

            if (Math.Abs(NormalZ) >= Math.Max(Math.Abs(NormalX), Math.Abs(NormalY)))
            {
                return new Vector3D(0, 0, -D / NormalZ);
            }

            // Reached when any normal component is NaN, since every comparison involving NaN is
            // false.
            return new Vector3D();
        }
    }
}
