/*
 * Holds a view setup: right and up direction vectors, a viewpoint and a zoom factor, starting with
 * the x and y axes, a point on the z axis and a zoom of 1.
 */
using System;
using RaltaTor;

namespace SO
{
    public class Camera
    {
        private Vector3D m_right;
        private Vector3D m_up;

        public Camera()
        {
            Right = new Vector3D(1, 0, 0);
            Up = new Vector3D(0, 1, 0);
            ViewPoint = new Vector3D(0, 0, 200000);
            Zoom = 1.0f;
        }

        public Vector3D Right
        {
            get { return m_right; }
            // Every assignment is normalized, including the constructor's, so Right and Up stay
            // unit length.
            set { m_right = new Vector3D(((IVector3D)value).Normalize()); }
        }

        public Vector3D Up
        {
            get { return m_up; }
            set { m_up = new Vector3D(((IVector3D)value).Normalize()); }
        }

        public Vector3D ViewPoint
        {
            get;
            set;
        }

        public float Zoom
        {
            get;
            set;
        }
    }
}
