using System;
using System.Drawing;

using UnitsNet;
using UnitsNet.Units;

using Enumerations = SO.ApplicationSettings.Enumerations;

namespace CalviDex
{
    /// <summary>
    /// Settings for image projection that, in addition to locally specified target image size, incorporate
    /// system-wide settings for alignment, units of distance and angle, as well as a method to retrieve
    /// the right angle for the current state of the system where relevant.
    /// </summary>
    public struct ImageProjectionSettings
    {
        /// <summary>
        /// Unpacks the constructor arguments and does a deep-copy including the SI units internally.
        /// </summary>
        public ImageProjectionSettings ( Length width,
                                         Angle rotationAngle,
                                         Angle unalignedAngle,
                                         Single normedRadial = 0.0f,
                                         Boolean alignWithEdge = false,
                                         Boolean relativeToScannerFront = true,
                                         Boolean subjectToAlignmentSettings = false,
                                         PointF? rotationCenter = null)
        {
            // Arguments are assigned field by field. Because this is a struct, callers always get
            // a copy.
            this.Width = width;
            this.RotationAngle = rotationAngle;
            this.UnalignedAngle = unalignedAngle;
            // SubjectToAlignment is assigned twice with the same value. ZOffset always starts at
            // zero, since there is no parameter for it.
            this.SubjectToAlignment = subjectToAlignmentSettings;

            this.NormedRadial = normedRadial;
            this.AlignWithEdge = alignWithEdge;
            this.ZOffset = Length.Zero;

            this.RelativeToScannerFront = relativeToScannerFront;
            this.SubjectToAlignment = subjectToAlignmentSettings;
            this.RotationCenter = rotationCenter;
        }

        public Length Width { get; set; }
        public Angle RotationAngle { get; set; }
        public Angle UnalignedAngle { get; set; }
        public Boolean RelativeToScannerFront { get; set; }
        public Boolean SubjectToAlignment { get; set; }

        public Single NormedRadial { get; set; }
        public Boolean AlignWithEdge { get; set; }
        public Length ZOffset { get; set; }
        public PointF? RotationCenter { get; set; }

        /// <summary>
        /// Linearly interpolates all properties.  Settings "AlignWithEdge" and "RelativeToScannerFront" must not differ.
        /// </summary>
        public static ImageProjectionSettings InterpolateLinearly ( ImageProjectionSettings from, ImageProjectionSettings to, Double t )
        {
            // Trace.Assert also checks this in release builds. Both boolean switches are taken
            // from 'from'.
            System.Diagnostics.Trace.Assert ( (from.AlignWithEdge == to.AlignWithEdge) && (from.RelativeToScannerFront == to.RelativeToScannerFront) );

            // Returning early at t == 0 keeps every property of 'from'. For any other t,
            // RotationAngle, ZOffset and RotationCenter are interpolated too and
            // SubjectToAlignment is taken from 'from'.
            if (t == 0.0)
            {
                return from;
            }
            // Width 10 mm to 30 mm at t = 0.25 gives 15 mm. A t outside 0 to 1 extrapolates.
            return new ImageProjectionSettings { Width = from.Width + t * (to.Width - from.Width),
                                                 UnalignedAngle = from.UnalignedAngle + t * (to.UnalignedAngle - from.UnalignedAngle),
                                                 RotationAngle = from.RotationAngle + t * (to.RotationAngle - from.RotationAngle),
                                                 ZOffset = from.ZOffset + t * (to.ZOffset - from.ZOffset),
                                                 RotationCenter = (from.RotationCenter.HasValue && to.RotationCenter.HasValue)
                                                     ? new PointF ( from.RotationCenter.Value.X + (Single) t * (to.RotationCenter.Value.X - from.RotationCenter.Value.X),
                                                                    from.RotationCenter.Value.Y + (Single) t * (to.RotationCenter.Value.Y - from.RotationCenter.Value.Y) )
                                                     : from.RotationCenter,
                                                 NormedRadial = from.NormedRadial + (Single) t * (to.NormedRadial - from.NormedRadial),
                                                 AlignWithEdge = from.AlignWithEdge,
                                                 RelativeToScannerFront = from.RelativeToScannerFront,
                                                 SubjectToAlignment = from.SubjectToAlignment
            };
        }


        /// <summary>
        /// Returns the angle to use for alignment, taking the individual separate settings and switches into consideration.
        /// </summary>
        public Angle AngleForAlignment (Enumerations.ProjectedButtonAlignmentTypes alignment)
        {
            if (!SubjectToAlignment)
                return UnalignedAngle;
            // Right alignment mirrors the angle: 30 degrees becomes -30 degrees. Every other
            // alignment keeps the sign.
            return alignment == Enumerations.ProjectedButtonAlignmentTypes.Right ? -UnalignedAngle : UnalignedAngle;
        }
    }
}
