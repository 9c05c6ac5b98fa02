/*
 * Builds the model matrix that places a projected image. A local transform from
 * ImageProjectionSettings, covering rotation, z offset, width scaling and radial placement at the
 * button angle, is combined with the scanner's mounting-plate-to-projector transform.
 * ModelMatrixForScannerPosition settles the axis positions, calls the private helper, then applies
 * that projector transform.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ActivityControl;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using RaltaTor;
using UnitsNet;

namespace CalviDex.ProjectedElements.Renderables
{
    /// <summary>
    /// Allows you to create a IProjectedRenderConfig describing the position and size of a certain RenderImage.
    /// </summary>
    internal class RenderedImageConfig : IProjectedRenderConfig
    {
        public RenderedImageConfig(IOpenGLObject image, ImageProjectionSettings projectionSettings)
        {
            OpenGLObject = image;
            ProjectionSettings = projectionSettings;
        }

        public ImageProjectionSettings ProjectionSettings { get; set; }

        public override SimpleTrafo ModelMatrixForScannerPosition(IDictionary<int, float> axesPosition, Scanner scanner)
        {
            // A null dictionary falls back to the scanner's current axis positions.
            axesPosition = axesPosition ?? scanner.GetCurrentPosition();

            if (ProjectionSettings.RelativeToScannerFront)
            {
                // Copies the positions so the caller's dictionary is left unchanged, replacing
                // only axis 2 with its service-position value.
                axesPosition = new Dictionary<int, float>(axesPosition)
                {
                    [2] = scanner.GetServicePositionDict()[2]
                };
            }
            var projectionSettings = ProjectionSettings;
            SimpleTrafo model = ModelMatrixFromProjectionSettings(projectionSettings);
            SimpleTrafo projTransform = scanner.MountingPlateRelativeToInteriorProjectorCoordinateSystem(DeviceInfo.Current, axesPosition);
            // 1E-06 is the micrometer-to-meter ratio, the same conversion the helper applies to
            // radPos.
            projTransform.scaleTranslation(1E-06f);
            model = model.getTransformed(projTransform);
            return model;
        }

        /// <summary>
        /// Applies, in order, an optional rotation, an optional z offset, uniform x/y scaling by
        /// width and a translation to the polar position.
        /// </summary>
        private static SimpleTrafo ModelMatrixFromProjectionSettings(ImageProjectionSettings settings)
        {
            // In the following section, paths are always to be interpreted
            // right to left, like in matrix multiplication

            var buttonAngle = (float)settings.AngleForAlignment(
                Settings.Default.ProjectedButtonAlignmentType).Degrees;

            
            var model = SimpleTrafo.getIdentityTransformationMatrix();

            // The angle sums the button angle, only when AlignWithEdge is set, and RotationAngle;
            // e.g. a 30° button angle with -30° rotation gives 0, so no rotation is added.
            if ((settings.AlignWithEdge ? buttonAngle : 0) + (float)settings.RotationAngle.Degrees != 0)
            {
                var rotation = new SimpleTrafo(0f, 0f, 1f, (settings.AlignWithEdge ? buttonAngle : 0) + (float)settings.RotationAngle.Degrees);
                if (!settings.RotationCenter.HasValue)
                {
                    model = model.getTransformed(rotation);
                }
                else
                {
                    // The rotation center is negated and halved, e.g. (0.4, 0.2) gives (-0.2,
                    // -0.1); that offset is then rotated and used as positioning2.
                    float rotX = -settings.RotationCenter.Value.X / 2.0f;
                    float rotY = -settings.RotationCenter.Value.Y / 2.0f;
                    var centerTranslation = SimpleTrafo.FromTranslation(rotX, rotY, 0);
                    float newRotX = 0;
                    float newRotY = 0;
                    float newRotZ = 0;

                    rotation.getTransformedVector(rotX, rotY, 0, ref newRotX, ref newRotY, ref newRotZ);
                    var positioning2 = SimpleTrafo.FromTranslation(newRotX, newRotY, newRotZ);

                    model = model.getTransformed(centerTranslation.getTransformed(rotation).getTransformed(positioning2));
                }
            }
            
            // Equals with zero tolerance means any nonzero offset adds a z translation in meters.
            if (!settings.ZOffset.Equals(UnitsNet.Length.Zero, UnitsNet.Length.Zero))
            {
                model.translate(0, 0, (float)settings.ZOffset.Meters);
            }

            // Width in meters scales x and y alike while z stays 1, e.g. 0.05 m gives 0.05 on both
            // axes.
            double scalingC = settings.Width.Meters;
            var scaleT = new SimpleTrafo(new double[] {
                scalingC, 0, 0, 0,
                0, scalingC, 0, 0,
                0, 0, 1, 0,
                0, 0, 0, 1 });

            model = model.getTransformed(scaleT);
            

            // +y = "to the right when looking at the front of the device", radial distance to the scanner's x
            PointF radPos = DeviceInfo.Current.PolarToMountingPlateRelative(Angle.FromDegrees(buttonAngle), settings.NormedRadial);
            // The button angle is used here whether or not AlignWithEdge is set; radPos is read as
            // micrometers, e.g. 120000 becomes 0.12 m.
            model.translate((float)Length.FromMicrometers(radPos.X).Meters,
                            (float)Length.FromMicrometers(radPos.Y).Meters, 0);
            
            return model;
        }
    }
}
