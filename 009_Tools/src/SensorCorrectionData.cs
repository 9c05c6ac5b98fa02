/*
 * Holds one camera's correction values: X, Y and Z scale factors, a Z offset, and alignment
 * transforms keyed by the camera being aligned to. The transforms are copied on every get and set,
 * so callers never hold the stored instances.
 */
using MelbeRix;
using System;
using System.Collections.Generic;

namespace Tools {

  public class SensorCorrectionData {

    /// <summary>
    /// The defaults are a scale factor of 1.0 and a Z offset of 100.0, the same values the XML
    /// loader uses for missing entries.
    /// </summary>
    public SensorCorrectionData(int index) {
      Index = index;
      ScaleFactorX = 1.0;
      ScaleFactorY = 1.0;
      ScaleFactorZ = 1.0;
      TranslationOffsetZ = 100.0;
    }

    public double ScaleFactorX  { get; set; }
    public double ScaleFactorY { get; set; }
    public double ScaleFactorZ { get; set; }
    public double TranslationOffsetZ { get; set; }


    /// <summary>
    /// This is the position of the camera in the array of cameras. starts at 0. 
    /// </summary>
    public int Index { get; set; }

    // the index in the dictionary is the camera we are aligning to    
    private Dictionary<int, SimpleTrafo> m_cameraAlignmentMatrices = new Dictionary<int, SimpleTrafo>();
    /// <summary>
    /// Builds a new dictionary of copied matrices, so changes to the result do not reach this
    /// sensor.
    /// </summary>
    public Dictionary<int, SimpleTrafo> GetCameraAlignmentMatrices () {
      var clone = new Dictionary<int, SimpleTrafo>();
      foreach (var camMatrix in m_cameraAlignmentMatrices)
        clone[camMatrix.Key] = GetCameraAlignmentMatrix(camMatrix.Key);
      return clone;
    }

    /// <summary>
    /// Returns null when no transform to that camera has been stored.
    /// </summary>
    public SimpleTrafo GetCameraAlignmentMatrix(int to)
    {
      if (!m_cameraAlignmentMatrices.ContainsKey(to))
        return null;

      return new SimpleTrafo(m_cameraAlignmentMatrices[to]);
    }

    /// <summary>
    /// Replaces every stored transform rather than merging, so keys missing from the argument are
    /// dropped.
    /// </summary>
    public void SetCameraAlignmentMatrices(Dictionary<int, SimpleTrafo> matrices) {
      m_cameraAlignmentMatrices = new Dictionary<int, SimpleTrafo>();
      foreach (var matrix in matrices) {
        SetCameraAlignmentMatrix(matrix.Key, matrix.Value);
      }
    }

    public void SetCameraAlignmentMatrix(int to, SimpleTrafo matrix) {
      m_cameraAlignmentMatrices[to] = new SimpleTrafo(matrix);
    }
  }
}
