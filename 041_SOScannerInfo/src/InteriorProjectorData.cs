using BelvoVex;
using System.Drawing;
using RaltaTor;


namespace SO.ScannerInfo
{
    /// <summary>
    /// Captures all relevant information related to the Interior Projector of the scanner.
    /// </summary>
    public sealed class InteriorProjectorData : LinearTransformedCoordinateSystem
    {
        #region Constructors
        public InteriorProjectorData() { }
        #endregion Constructors

        
        /// <summary>
        /// Same base transform as the 3D sensor uses, under a projector-specific name.
        /// </summary>
        public SimpleTrafo AxisMovementCorrectedAtCalibrationPositionToInteriorProjectorCoordinateSystem
        {
            get { return this.AxisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem; }
        }

        /// <summary>
        /// Gets or sets the resolution of the projector.
        /// </summary>
        /// <value>The resolution of the projector.</value>
        public Size Resolution { get; set; }
        /// <summary>
        /// Gets or sets the minimum pixel per millimeter capacity of the projector.
        /// </summary>
        /// <value>The mimum pixel per millimeter.</value>
        public float MinimumPixelPerMillimeter { get; set; }
        /// <summary>
        /// Taken from the sensor so the two calibration heights cannot drift apart.
        /// </summary>
        public static readonly float CalibrationZ = Interior3DSensorInfo_t.CalibrationZ;
    }
}
