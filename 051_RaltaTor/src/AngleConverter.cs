/*
 * Converts angles between radians and degrees by multiplying by fixed factors; for example, π
 * radians times DegreesPerRadian gives 180.
 */
namespace RaltaTor
{
    public static class AngleConverter
    {
        public const double DegreesPerRadian = 180d / System.Math.PI;
        public const double RadiansPerDegree = System.Math.PI / 180d;

        public static double RadiansToDegrees(double angleInRadians)
        {
            return angleInRadians * DegreesPerRadian;
        }

        public static double DegreesToRadians(double angleInDegrees)
        {
            return angleInDegrees * RadiansPerDegree;
        }
    }
}
