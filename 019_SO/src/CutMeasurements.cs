/*
 * Cuts one measurement to a bounding volume, either modifying and returning the given object in
 * place or returning a new cut Measurement built from it.
 */
using SO_Data3D;
using RaltaTor;

namespace SO
{
    public class CutMeasurements
    {
        public static Measurement CutOneMeasurement(Measurement measurement, BoundingVolume boundingVolume, bool inPlace)
        {
            if (inPlace)
            {
                measurement.cutToBoundingVolume(boundingVolume);
                return measurement;
            }
            return new Measurement(measurement, boundingVolume);
        }
    }
}
