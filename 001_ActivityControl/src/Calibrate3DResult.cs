/*
 * Result records for a 3D calibration of one camera. An abstract base carries the camera index.
 * One subclass holds separate x and y sphere distances plus cylinder height, and the other holds a
 * single sphere distance plus cylinder height, each stored as a Mean.
 */
using Tools;

namespace ActivityControl
{
    public abstract class Calibrate3DResult
    {
        public int CameraIndex;
        protected Calibrate3DResult(int cameraIndex)
        {
            this.CameraIndex = cameraIndex;
        }
    }
    public class PointCloudBased3DCalibrationResult : Calibrate3DResult
    {
        public Mean SphereXDistance;
        public Mean SphereYDistance;
        public Mean CylinderHeight;
        public PointCloudBased3DCalibrationResult(
            int cameraIndex,
            Mean sphereXDistance,
            Mean sphereYDistance,
            Mean cylinderHeight
        ) : base(cameraIndex)
        {
            this.SphereXDistance = sphereXDistance;
            this.SphereYDistance = sphereYDistance;
            this.CylinderHeight = cylinderHeight;
        }
    }
    /// <summary>
    /// Keeps one combined sphere distance, where the point-cloud variant keeps x and y apart.
    /// </summary>
    public class MeshBased3CalibrationResult : Calibrate3DResult
    {
        public Mean SphereDistance;
        public Mean CylinderHeight;
        public MeshBased3CalibrationResult(
            int cameraIndex,
            Mean sphereDistance,
            Mean cylinderHeight
        ) : base(cameraIndex)
        {
            this.SphereDistance = sphereDistance;
            this.CylinderHeight = cylinderHeight;
        }
    }
}
