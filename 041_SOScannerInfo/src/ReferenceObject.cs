using System;
using UnitsNet;

namespace SO.ScannerInfo
{
    /// <summary>
    /// Describes the reference-object used for calibrating the scanner.
    /// </summary>
    public sealed class ReferenceObject
    {
        #region Static readonly fields

        /// <summary>
        /// The tolerances allow a sphere distance of 51.8 to 53.2 mm and a cylinder height of 9.8
        /// to 10.1 mm.
        /// </summary>
        private static readonly Length HalfSpheresDistanceFromCAD = Length.FromMicrometers(52500);
        private static readonly Length HalfSpheresDistanceAllowedDeviation = Length.FromMicrometers(700);
        private static readonly Length CylinderHeightFromCAD = Length.FromMicrometers(9950);
        private static readonly Length CylinderHeightAllowedDeviation = Length.FromMicrometers(150);

        #endregion Static readonly fields

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="ReferenceObject"/>, given the sphere-distance and the cylinder
        /// height. If they don't fall within the specified range throws a <see cref="ArgumentException"/>.
        /// </summary>
        public ReferenceObject(Length sphereDistance, Length cylinderHeight)
        {
            // Each check is wrapped so the exception names the failing parameter, with the range
            // message kept as the inner exception.
            try
            {
                Validate(sphereDistance, HalfSpheresDistanceFromCAD, HalfSpheresDistanceAllowedDeviation);
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format("The specified value {0} for the half-sphere distance of the calibration object is not within the allowed range. ", sphereDistance),
                    "sphereDistance", e);
            }
            try
            {
                Validate(cylinderHeight, CylinderHeightFromCAD, CylinderHeightAllowedDeviation);
            }
            catch (Exception e)
            {
                throw new ArgumentException(string.Format("The specified value {0} for the cylinder-height of the calibration object is not within the allowed range. ", cylinderHeight),
                    "cylinderHeight", e);
            }

            // Values are assigned only after both checks pass, so an existing instance is always
            // within tolerance.
            HalfSpheresDistance = sphereDistance;
            CylinderHeight = cylinderHeight;

        }
        #endregion Constructors

        #region Public Static methods

        /// <summary>
        /// Compares the given <see cref="Length"/> with the reference value, and allowedDeviation.
        /// If it is not within the specified <see cref="Length"/> range, then throws an argument exception.
        /// </summary>
        public static bool Validate(Length valueToCheck, Length referenceValue, Length allowedDeviation)
        {
            if (valueToCheck < referenceValue - allowedDeviation)
            {
                throw new ArgumentException(string.Format("The given value {0}is smaller the allowed minimum of {1}", valueToCheck, referenceValue - allowedDeviation));
            }
            if (valueToCheck > referenceValue + allowedDeviation)
            {
                throw new ArgumentException(string.Format("The given value {0}is bigger the allowed maximum of {1}", valueToCheck, referenceValue + allowedDeviation));
            }
            return true;
        }

        /// <summary>
        /// Returns the boundaries of the reference object in millimeters:
        /// MinSphereDistance
        /// MaxSphereDistance
        /// MinCylinderHeight
        /// MaxCylinderHeight
        /// respectively index 0,1,2,3 of the result.
        /// </summary>
        public static string[] GetBounds()
        {
            // Bounds are formatted with the current culture, so the decimal separator depends on
            // the locale. For example, "51.8" and "53.2" are the sphere-distance limits.
            return new[] {(HalfSpheresDistanceFromCAD - HalfSpheresDistanceAllowedDeviation).Millimeters.ToString(),
                        (HalfSpheresDistanceFromCAD + HalfSpheresDistanceAllowedDeviation).Millimeters.ToString(),
                        (CylinderHeightFromCAD - CylinderHeightAllowedDeviation).Millimeters.ToString(),
                        (CylinderHeightFromCAD + CylinderHeightAllowedDeviation).Millimeters.ToString()};
        }

        #endregion Public Static methods


        #region Public properties
        /// <summary>
        /// Gets the distance between two half-spheres of the reference-object.
        /// </summary>
        /// <value>The half spheres distance.</value>
        public Length HalfSpheresDistance { get; }

        /// <summary>
        /// Gets the height of the cylinder of the reference-object.
        /// </summary>
        /// <value>The height of the cylinder.</value>
        public Length CylinderHeight { get; }
        #endregion Public properties
    }
}
