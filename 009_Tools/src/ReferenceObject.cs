/*
 * Holds the measured dimensions of the calibration object, the half-sphere distance and the
 * cylinder height. Each value must lie within a fixed tolerance around its CAD value, or
 * construction fails. GetBounds gives the same limits as millimetre strings.
 */
using System;
using UnitsNet;
using BelvoVex;


namespace Tools {
  /// <summary>
  /// contains the data of the reference. This is intended to be readonly
  /// </summary>
  public class ReferenceObject {
    /// <summary>
    /// The half-sphere distance is checked first, so a call with both values out of range reports
    /// only the sphere distance. Each failure is rethrown with the original exception as inner
    /// exception, naming which value failed.
    /// </summary>
    public ReferenceObject(Length sphereDistance, Length cylinderHeight) {
      try {
        Validate(sphereDistance, HalfSpheresDistanceFromCAD, HalfSpheresDistanceAllowedDeviation);
      } catch(Exception e) {
        throw new Exception("The specified value " + sphereDistance + " for the half-sphere distance of the calibration object is not within the allowed range. ", e);
      }
      try {
        Validate(cylinderHeight, CylinderHeightFromCAD, CylinderHeightAllowedDeviation);
      } catch (Exception e) {
        throw new Exception("The specified value " + cylinderHeight + " for the cylinder-height of the calibration object is not within the allowed range. ", e);
      }
      HalfSpheresDistance = sphereDistance;
      CylinderHeight = cylinderHeight;
    }


    public Length HalfSpheresDistance { get; }
    public Length CylinderHeight { get; }


    /// <summary>
    /// The accepted range is CAD value ± deviation: 52500 ± 700 µm gives 51800 to 53200 µm here,
    /// and 9950 ± 150 µm gives 9800 to 10100 µm for the cylinder height.
    /// </summary>
    private static Length HalfSpheresDistanceFromCAD = Length.FromMicrometers(52500);
    private static Length HalfSpheresDistanceAllowedDeviation = Length.FromMicrometers(700);

    private static Length CylinderHeightFromCAD = Length.FromMicrometers(9950);
    private static Length CylinderHeightAllowedDeviation = Length.FromMicrometers(150);

    /// <summary>
    /// Both bounds are inclusive; a value exactly at reference minus deviation passes. The method
    /// throws rather than returning false, so true is its only return value.
    /// </summary>
    public static bool Validate(Length valueToCheck, Length referenceValue, Length allowedDeviation) {
      if (valueToCheck < (referenceValue - allowedDeviation)) {
        throw new Exception("The given value " + valueToCheck + "is smaller the allowed minimum of " + (referenceValue - allowedDeviation));
      }
      if (valueToCheck > (referenceValue + allowedDeviation)) {
        throw new Exception("The given value " + valueToCheck + "is bigger the allowed maximum of " + (referenceValue + allowedDeviation));
      }
      return true;
    }

    /// <summary>
    /// intermediary for QAndA only. 
    /// </summary>
    public static string[] GetBounds() {
      // The order is sphere minimum, sphere maximum, cylinder minimum, cylinder maximum, e.g.
      // 51.8, 53.2, 9.8, 10.1 mm before formatting with the current culture.
      return new string[] {
        (HalfSpheresDistanceFromCAD - HalfSpheresDistanceAllowedDeviation).Millimeters.ToString(),
        (HalfSpheresDistanceFromCAD + HalfSpheresDistanceAllowedDeviation).Millimeters.ToString(),
        (CylinderHeightFromCAD - CylinderHeightAllowedDeviation).Millimeters.ToString(),
        (CylinderHeightFromCAD + CylinderHeightAllowedDeviation).Millimeters.ToString()
      };
    }
  }
}
