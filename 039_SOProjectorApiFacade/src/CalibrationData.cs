/*
 * Plain holder for image width and height, camera matrix, distortion coefficients and rotation and
 * translation vectors; the private constructor means only this class can create instances.
 */
using System.Drawing.Imaging;
using RaltaTor;

namespace SO_ProjectorApiFacade
{
    public class CalibrationData
    {
        public int Width;
        public int Height;
        public float[] CameraMatrix;
        public float[] DistortionCoeffs;
        public Vector3D RVec;
        public Vector3D TVec;

        private CalibrationData()
        {
        }
    }
}
