/*
 * Spins a projected image. Each Update advances an angle using the elapsed time, the frequency and
 * the direction, stores it as the rotation in ProjectionSettings and raises RequestRedraw.
 */
using System;
using System.Drawing;
using UnitsNet;
using UnitsNet.Units;

namespace CalviDex.ProjectedElements
{
    internal sealed class ProjectedRotatingImage : ProjectedImage, IAnimation
    {
        public enum RotationDirection
        {
            Clockwise = -1,
            CounterClockWise = +1
        }

        public RotationDirection Direction { get; set; } = RotationDirection.Clockwise;

        public Frequency Frequency { get; set; } = Frequency.FromHertz(1);

        private Angle m_currentRotationAngle = Angle.Zero;

        public ProjectedRotatingImage(string uniquePrefix, Bitmap image, ImageProjectionSettings projectionSettings) 
            : base(uniquePrefix, image, projectionSettings)
        {

        }

        public event EventHandler RequestRedraw;

        public void Update(TimeSpan deltaTime)
        {
            // One full turn per cycle: 16 ms at 1 Hz adds 360 × 0.016 × 1 = 5.76 degrees, and the
            // result is negated for Clockwise because its value is -1.
            m_currentRotationAngle += (int)Direction * Angle.FromDegrees(360) * (deltaTime.TotalMilliseconds / 1000.0) * Frequency.PerSecond;
            while (m_currentRotationAngle > Angle.FromDegrees(360))
            {
                m_currentRotationAngle -= Angle.FromDegrees(360);
            }
            var settings = ProjectionSettings;
            // Copying the settings out, setting the angle and assigning them back is what stores
            // the change when ImageProjectionSettings is a value type.
            settings.RotationAngle = m_currentRotationAngle;
            ProjectionSettings = settings;
            RequestRedraw?.Invoke(this, EventArgs.Empty);
        }
    }
}
