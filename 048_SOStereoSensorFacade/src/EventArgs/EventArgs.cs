using System;
using System.Drawing;
using UnitsNet;

namespace SO.StereoSensorFacade.EventArgs
{
    /// <summary>
    /// <see cref="EventArgs"/> for the depth image created event.
    /// </summary>
    /// <remarks>
    /// Creates a new instance form the depth image response..
    /// </remarks>
    /// <param name="rect">The part of the original camera frame captured by this image</param>
    /// <param name="data">Type float micrometers</param>
    public sealed class RegionDepthImageEventArgs(Rectangle rect, IntPtr data, float scale) : System.EventArgs
    {
        /// <summary>
        /// The part of the original camera frame captured by this image
        /// </summary>
        public Rectangle Rect { get; private set; } = rect;

        /// <summary>
        /// Data array in float pixels
        /// </summary>
        public IntPtr Data { get; private set; } = data;

        /// <summary>
        /// Set only from the constructor argument, like Rect and Data. It pairs with the raw
        /// pointer, which is stored as given, so these args neither own nor copy the pixel memory
        /// behind Data.
        /// </summary>
        public float Scale { get; private set; } = scale;
    }
    /// <summary>
    /// <see cref="EventArgs"/> for the region update event.
    /// </summary>
    /// <remarks>
    /// Creates a new instance form the region update response..
    /// </remarks>
    /// <param name="coverage">Coverage 0-1</param>
    /// <param name="averageZShift">Average Z Difference</param>
    public sealed class RegionUpdateEventArgs(float coverage, Length averageZShift, Length averageZ) : System.EventArgs
    {
        /// <summary>
        /// Fill factor of the whole frame with valid values [0..1]
        /// </summary>
        public float Coverage { get; private set; } = coverage;

        /// <summary>
        /// Average Z Difference
        /// </summary>
        public Length AverageZShift { get; private set; } = averageZShift;
        /// <summary>
        /// Set only from the constructor argument. Being a UnitsNet Length, it carries its own
        /// unit, so readers should convert explicitly rather than assume micrometres as in the
        /// older AverageMicrometres wording.
        /// </summary>
        public Length AverageZ { get; private set; } = averageZ;
    }
}
