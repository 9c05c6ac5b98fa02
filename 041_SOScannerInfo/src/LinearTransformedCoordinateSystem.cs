/*
 * Holds a calibration transform and an optional fine transform, each wrapped in a new SimpleTrafo
 * on get and set. It combines them on demand into the inverse of the calibration transform,
 * transformed by the fine one when it is present.
 */
using BelvoVex;
using RaltaTor;

namespace SO.ScannerInfo
{
    /// <summary>
    /// Captures all common information among 3D sensor and interior projector.
    /// </summary>
    public class LinearTransformedCoordinateSystem
    {
        private SimpleTrafo m_calibrationTrafo;
        private SimpleTrafo m_fineTrafo;
        public LinearTransformedCoordinateSystem() { }

        public SimpleTrafo AxisMovementCorrectedAtCalibrationPositionToNewCoordinateSystem
        {
            get
            {
                // Nothing is cached, so every read reflects the latest setter calls.
                var calibrationInv = this.m_calibrationTrafo.getInversed();
                // This reads through the property, so a fresh instance is passed to
                // getTransformed; with no fine transform, the plain inverse is returned.
                if (this.FineTrafo != null)
                    return calibrationInv.getTransformed(this.FineTrafo);
                return calibrationInv;
            }
        }
        public SimpleTrafo CalibrationTrafo
        {
            get
            {
                if (this.m_calibrationTrafo != null)
                    return new SimpleTrafo(this.m_calibrationTrafo);
                return null;
            }
            set
            {
                this.m_calibrationTrafo = new SimpleTrafo(value);
            }
        }

        public SimpleTrafo FineTrafo
        {
            get
            {
                if (this.m_fineTrafo == null)
                    return null;
                return new SimpleTrafo(this.m_fineTrafo);
            }
            set
            {
                // Assigning null clears the fine transform, so the combined transform becomes just
                // the calibration inverse.
                this.m_fineTrafo = value != null ? new SimpleTrafo(value) : null;
            }
        }
    }
}
