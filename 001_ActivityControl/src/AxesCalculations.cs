using System;
using AxesModul;
using MathNet.Spatial.Euclidean;
using SO.ScannerInfo;

namespace ActivityControl
{
    /// <summary>
    /// Coordinate system of the axes movement: origin on the spin axis at the base, z along the
    /// spin axis (towards the camera), x along the wedge axis made orthogonal to it.
    /// </summary>
    public static class AxesCalculations
    {
        /// <summary>Maps scanner coordinates into axis coordinates.</summary>
        public static RaltaTor.SimpleTrafo CalculateTransformationToAxisCoordinates()
        {
            AxesFuncs.GetSpinAxis(out var spx, out var spy, out var spz, out var sdx, out var sdy, out var sdz);
            AxesFuncs.GetWedgeAxis(out var wpx, out var wpy, out var wpz, out var wdx, out var wdy, out var wdz);
            var spinPoint = new Vector3D(spx, spy, spz);
            var spinDirection = new Vector3D(sdx, sdy, sdz);
            // A positive turn about the spin axis is to the left, so its direction points into the camera.
            if (spinDirection.Z < 0)
                spinDirection = -spinDirection;
            var wedgePoint = new Vector3D(wpx, wpy, wpz);
            var wedgeDirection = new Vector3D(wdx, wdy, wdz);

            // Where the axis lines meet, or come closest.
            var w0 = spinPoint - wedgePoint;
            double b = spinDirection.DotProduct(wedgeDirection);
            double d = spinDirection.DotProduct(w0), e = wedgeDirection.DotProduct(w0);
            double denominator = 1.0 - b * b;
            double s = denominator == 0.0 ? 0.0 : (b * e - d) / denominator;
            double t = denominator == 0.0 ? e : (e - b * d) / denominator;
            var intersectionPoint = 0.5 * (spinPoint + s * spinDirection + wedgePoint + t * wedgeDirection);

            wedgeDirection = (wedgeDirection - wedgeDirection.DotProduct(spinDirection) * spinDirection).Normalize().ToVector3D();
            var thirdDirection = spinDirection.CrossProduct(wedgeDirection);

            var matrix = new RaltaTor.SimpleTrafo(new[] {
                wedgeDirection.X, thirdDirection.X, spinDirection.X, intersectionPoint.X,
                wedgeDirection.Y, thirdDirection.Y, spinDirection.Y, intersectionPoint.Y,
                wedgeDirection.Z, thirdDirection.Z, spinDirection.Z, intersectionPoint.Z,
                0, 0, 0, 1 });
            // The base lies down the spin axis from the axis intersection point.
            var distance = -DeviceInfo.Current.getDistanceFromAxisIntersectionPointToBase() * spinDirection;
            matrix.translate((float)distance.X, (float)distance.Y, (float)distance.Z);
            return matrix.getInversed();
        }
    }
}
