/*
 * Defines the two contexts a measurement can be taken in: a rescan or an automated 3D scan.
 */
namespace ScanModeling
{
    public enum MeasurementContext { Rescan, Automated3DScan }
}
