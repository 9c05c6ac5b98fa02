using System.Collections.Generic;
using ActivityControl;
using SO.ScannerInfo;
using RaltaTor;
using UnitsNet;

namespace CalviDex.ProjectedElements.Renderables
{
    /// <summary>
    /// Allows you to create a IProjectedRenderConfig describing a rectangular object
    /// at a given position with a given scale in (x, y).
    /// </summary>
    internal class Position3DRenderConfig : IProjectedRenderConfig
    {
        public Position3DRenderConfig(IOpenGLObject obj, Vector3D position, Length scale)
        {
            OpenGLObject = obj;
            Position = position;
            Scale = scale;            
        }

        public Vector3D Position { get; set; }
        public Length Scale { get; set; }

        public override SimpleTrafo ModelMatrixForScannerPosition(IDictionary<int, float> axesPosition, Scanner scanner)
        {
            {
                // In the following section, paths are always to be interpreted
                // right to left, like in matrix multiplication
                double scalingC = Scale.Meters;
                // Scales x and y only; z stays 1, so the object keeps its height while its
                // footprint grows to Scale in meters.
                var scale = new SimpleTrafo(new double[] {
                                        scalingC, 0, 0, 0,
                                        0, scalingC, 0, 0,
                                        0, 0, 1, 0,
                                        0, 0, 0, 1 });

                // The translation is applied after scaling, so Position is not multiplied by the
                // scale factor.
                scale.translate(Position);

                // A null axesPosition falls back to the scanner's current position.
                SimpleTrafo projTransform = scanner.MountingPlateRelativeToInteriorProjectorCoordinateSystem(DeviceInfo.Current,
                    axesPosition ?? scanner.GetCurrentPosition());
                // The projector transform's translation is scaled by 1E-06 so that it matches the
                // meter units used for scale and position.
                projTransform.scaleTranslation(1E-06f);

                SimpleTrafo model = scale.getTransformed(projTransform);
                return model;
            }
        }
    }
}
