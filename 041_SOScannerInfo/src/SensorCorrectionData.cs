using RaltaTor;
using System.Collections.Generic;

namespace SO.ScannerInfo
{
    /// <summary>
    /// Captures all relevant information about a single camera sensor.
    /// </summary>
    public sealed class SensorCorrectionData
    {
        /// <summary>
        /// Keys are target camera indices. Each value transforms from this camera to that target.
        /// </summary>
        private Dictionary<int, SimpleTrafo> m_cameraAlignmentMatrices = new Dictionary<int, SimpleTrafo>();

        #region Constructors

        /// <summary>
        /// Initializes a new <see cref="SensorCorrectionData"/> instance, with the given camera index.
        /// </summary>
        public SensorCorrectionData(int index)
        {
            this.Index = index;
            this.ScaleFactorX = 1;
            this.ScaleFactorY = 1;
            this.ScaleFactorZ = 1;
            this.TranslationOffsetZ = 100;
        }
        #endregion Constructors

        #region Public methods

        /// <summary> Return the camera-alignment-matrices as dictionary, keys are camera-indices of the target camera, transformation is from actual 
        /// camera to the target camera. </summary>
        public Dictionary<int, SimpleTrafo> GetCameraAlignmentMatrices()
        {
            // Returns copies, so changes made by the caller do not reach the stored matrices.
            Dictionary<int, SimpleTrafo> trafos = new Dictionary<int, SimpleTrafo>();
            foreach (var pair in m_cameraAlignmentMatrices)
            {
                trafos[pair.Key] = this.GetCameraAlignmentMatrix(pair.Key);
            }
            return trafos;
        }

        public SimpleTrafo GetCameraAlignmentMatrix(int to)
        {
            if (!m_cameraAlignmentMatrices.ContainsKey(to))
                return null;

            return new SimpleTrafo(m_cameraAlignmentMatrices[to]);
        }

        /// <summary>
        /// Replaces every existing entry rather than merging, and copies each matrix.
        /// </summary>
        public void SetCameraAlignmentMatrices(Dictionary<int, SimpleTrafo> matrices)
        {
            m_cameraAlignmentMatrices = new Dictionary<int, SimpleTrafo>();

            foreach (var pair in matrices)
            {
                this.SetCameraAlignmentMatrix(pair.Key, pair.Value);
            }
        }

        public void SetCameraAlignmentMatrix(int to, SimpleTrafo matrix)
        {
            this.m_cameraAlignmentMatrices[to] = new SimpleTrafo(matrix);
        }
        #endregion Public methods

        #region Public properties

        /// <summary>
        /// Gets or sets the scale factor in x-direction.
        /// </summary>
        /// <value>The scale factor x.</value>
        public double ScaleFactorX { get; set; }
        /// <summary>
        /// Gets or sets the scale factor in y-direction.
        /// </summary>
        /// <value>The scale factor y.</value>
        public double ScaleFactorY { get; set; }
        /// <summary>
        /// Gets or sets the scale factor in z-direction.
        /// </summary>
        /// <value>The scale factor z.</value>
        public double ScaleFactorZ { get; set; }
        /// <summary>
        /// Gets or sets the translation offset in z-direction.
        /// </summary>
        /// <value>The translation offset z.</value>
        public double TranslationOffsetZ { get; set; }
        /// <summary>
        /// Gets or sets the camera index.
        /// </summary>
        /// <value>The index.</value>
        public int Index
        {
            get;
            set;
        }

        #endregion Public properties
    }
}
