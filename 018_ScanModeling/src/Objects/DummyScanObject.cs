/*
 * A scan object with no container, identifier or description, placed at the origin, that only
 * carries a base file name.
 */
using RaltaTor;
using AlneVik;
using Tools;
using BelvoVex;

namespace ScanModeling.Objects
{
    public class DummyScanObject : ScanObject
    {
        public readonly string BaseFileName;

        public DummyScanObject(string filename)
            : base(null, null, null, new Point3D(0, 0, 0))
        {
            BaseFileName = filename;
        }
    }
}
