/*
 * Collects the parsed accessory definitions in two dictionaries keyed by each entry's
 * TypeDescription text; both start empty until Reader fills them.
 */
using System;
using System.Collections.Generic;

namespace SO.HardwareDb
{
    public sealed class Accessories
    {
        public Dictionary<String, TripleTrayHolder> TripleTrayHolders { get; set; } = new Dictionary<String, TripleTrayHolder>();
        public Dictionary<String, AllInUniversalPlate> AllInUniversalPlates { get; set; } = new Dictionary<String, AllInUniversalPlate>();
    }
}
