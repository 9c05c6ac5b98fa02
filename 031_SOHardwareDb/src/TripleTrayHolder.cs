/*
 * Holds one triple tray holder as filled by Reader: flip axis position and direction, flip angle,
 * auto-flip flag, scan strategy suffix and bounding volume.
 */
using RaltaTor;

namespace SO.HardwareDb
{
    public sealed class TripleTrayHolder
    {
        public Point3D HolderFlipAxisPositionInMicroMeters { get; set; }

        public Vector3D HolderFlipAxis { get; set; }

        public BoundingVolume BoundingVolume { get; set; }

        public double HolderFlipAngleInDegrees { get; set; }

        public bool AutoFlip { get; set; }

        public string ScanStrategySuffix { get; set; }
    }
}
