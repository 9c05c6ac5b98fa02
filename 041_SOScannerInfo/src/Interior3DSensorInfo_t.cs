/*
 * Gives the 3D sensor a sensor-specific name for the combined calibration and fine transform
 * inherited from LinearTransformedCoordinateSystem, and defines the CalibrationZ value that
 * InteriorProjectorData also reuses.
 */
using BelvoVex;
using RaltaTor;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using UnitsNet;
using SO.Resources;
using SO_Text;
using MelbeRix;
using static SO_Text.SO_XML;

namespace SO.ScannerInfo
{
    /// <summary>
    /// Captures all relevant information related to the 3D sensor module of the scanner.
    /// </summary>
    public sealed class Interior3DSensorInfo_t : LinearTransformedCoordinateSystem
    {
        #region Constructors

        public Interior3DSensorInfo_t()
        {
        }
        #endregion Constructors

        #region Properties
        /// <summary>
        /// CalibrationTrafo must be assigned before reading, since the base getter takes its
        /// inverse.
        /// </summary>
        public SimpleTrafo AxisMovementCorrectedAtCalibrationPositionToInterior3DSensorCoordinateSystem
        {
            get { return this.AxisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem; }
        }

        /// <summary>
        /// InteriorProjectorData.CalibrationZ is initialised from this field, so both classes share
        /// one value.
        /// </summary>
        public static readonly float CalibrationZ = 30;

        #endregion Properties
    }
}
