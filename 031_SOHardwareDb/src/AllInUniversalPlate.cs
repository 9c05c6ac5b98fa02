/*
 * Holds one universal plate as three index-aligned lists (bounding volume, segment name, flip
 * flag) plus one separate vestibular bounding volume.
 */
using System.Collections.Generic;
using RaltaTor;

namespace SO.HardwareDb
{
    public sealed class AllInUniversalPlate
    {
        public List<BoundingVolume> AllInBoundingVolumesList { get; set; }

        public List<string> SegmentNames { get; set; }

        public List<bool> SegmentFlipFlags { get; set; }

        public BoundingVolume VestibularBoundingVolume { get; set; }
    }
}
