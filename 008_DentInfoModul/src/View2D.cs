/*
 * Draws a prescan image scaled to fit the control, with a numbered dot for each tooth, and lets
 * the user drag the dots. Positions stay in image pixels in m_teeth. They are turned into screen
 * coordinates through ImageRect's uniform scale for drawing and hit-testing, and back again while
 * dragging. TeethPositionChanged fires once per drag, on mouse up.
 * CreateVisualizationFromDentalArch must be called first, because painting and dragging do nothing
 * without prescan data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tools;

namespace DentInfoModul
{
    /// <summary>
    /// The 2D prescan image of a dental arch with a marker on each tooth to be scanned; the user
    /// drags the markers onto the teeth. The positions (pixels of the image) are kept per tooth index.
    /// </summary>
    public class View2D : UserControl
    {
        /// <summary>A tooth's marker: where it stands and in which colour it is shown (and projected).</summary>
        public class ToothVisualization
        {
            public View2DSingleInfo ToothInfo { get; set; }
            public Color Color { get; set; }
        }

        private const double DefaultIlluminationRadius_mm = 3.0;
        private readonly Dictionary<int, ToothVisualization> m_teeth = new Dictionary<int, ToothVisualization>();
        private PrescanInfo m_scan2DData;
        /// <summary>
        /// Key of the tooth being dragged, or -1 when no drag is running.
        /// </summary>
        private int m_dragged = -1;

        public event EventHandler TeethPositionChanged;

        public View2D()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// Shows the arch's prescan with a marker per tooth that isn't empty: at the position kept
        /// with the arch, else spread along the arch's curve.
        /// </summary>
        public void CreateVisualizationFromDentalArch(DentalArch dentalArch, PrescanInfo scan2DData)
        {
            m_scan2DData = scan2DData;
            m_teeth.Clear();
            int width = scan2DData.getPxWidth(), height = scan2DData.getPxHeight();
            // An arch has at most 16 teeth, indexed 0 to 15; teeth of type emt_EMPTY get no
            // marker.
            for (int i = 0; i < 16; i++)
            {
                if (dentalArch.GetSingleTooth(i).Type == eMType.emt_EMPTY)
                    continue;
                View2DSingleInfo info;
                // A copy of the kept position is used, so dragging changes this view's info, not
                // the arch's stored object.
                if (dentalArch.Scan2DPositionInfo?.Positions2D != null && dentalArch.Scan2DPositionInfo.Positions2D.TryGetValue(i, out View2DSingleInfo kept))
                    info = new View2DSingleInfo { Position = kept.Position, IlluminationRadius_mm = kept.IlluminationRadius_mm };
                else
                {
                    // The default spreads the teeth over a half ellipse. For a 1000 by 500 image,
                    // tooth 0 (angle about 0.098 rad) lands at (151, 370), and tooth 15 lands
                    // mirrored at about x 848.
                    double angle = Math.PI * (i + 0.5) / 16;
                    info = new View2DSingleInfo
                    {
                        Position = new Point((int)(width / 2 - Math.Cos(angle) * width * 0.35), (int)(height * 0.8 - Math.Sin(angle) * height * 0.6)),
                        IlluminationRadius_mm = DefaultIlluminationRadius_mm
                    };
                }
                // Red rises and green falls by 10 per tooth, so tooth 0 is (80, 255, 0) and tooth
                // 15 is (230, 105, 0), all within 0 to 255.
                m_teeth[i] = new ToothVisualization { ToothInfo = info, Color = Color.FromArgb(255, 80 + 10 * i, 255 - 10 * i, 0) };
            }
            Invalidate();
        }

        public PrescanInfo GetScan2DData()
        {
            return m_scan2DData;
        }

        public Dictionary<int, ToothVisualization> GetToothVisualization()
        {
            // Returns the live dictionary, so a caller's changes show up at the next paint.
            return m_teeth;
        }

        public Dictionary<int, View2DSingleInfo> GetTooth2DInfo()
        {
            // The dictionary is new but the View2DSingleInfo objects are shared, so later drags
            // also move the returned positions.
            return m_teeth.ToDictionary(t => t.Key, t => t.Value.ToothInfo);
        }

        private RectangleF ImageRect()
        {
            // One uniform scale keeps the image's aspect ratio, anchored at the top left. For a
            // 400 by 300 control and an 800 by 400 image the scale is min(0.5, 0.75) = 0.5, giving
            // 400 by 200. Math.Max(1, ...) avoids dividing by a zero image size.
            float scale = Math.Min(Width / (float)Math.Max(1, m_scan2DData.getPxWidth()), Height / (float)Math.Max(1, m_scan2DData.getPxHeight()));
            return new RectangleF(0, 0, m_scan2DData.getPxWidth() * scale, m_scan2DData.getPxHeight() * scale);
        }

        private PointF ToScreen(Point p)
        {
            RectangleF r = ImageRect();
            return new PointF(p.X * r.Width / Math.Max(1, m_scan2DData.getPxWidth()), p.Y * r.Height / Math.Max(1, m_scan2DData.getPxHeight()));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (m_scan2DData == null)
                return;
            if (m_scan2DData.getPrescanImage() != null)
                e.Graphics.DrawImage(m_scan2DData.getPrescanImage(), ImageRect());
            foreach (KeyValuePair<int, ToothVisualization> tooth in m_teeth)
            {
                PointF p = ToScreen(tooth.Value.ToothInfo.Position);
                using (var brush = new SolidBrush(tooth.Value.Color))
                    e.Graphics.FillEllipse(brush, p.X - 6, p.Y - 6, 12, 12);
                // Labels are 1-based, so tooth index 0 is shown as "1".
                e.Graphics.DrawString((tooth.Key + 1).ToString(), Font, Brushes.White, p.X + 7, p.Y - 7);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (m_scan2DData == null)
                return;
            m_dragged = m_teeth.Where(t =>
            {
                PointF p = ToScreen(t.Value.ToothInfo.Position);
                // A press hits a dot within an 8-pixel square around its centre; on overlap the
                // first tooth in dictionary order is taken.
                return Math.Abs(p.X - e.X) <= 8 && Math.Abs(p.Y - e.Y) <= 8;
            }).Select(t => t.Key).DefaultIfEmpty(-1).First();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_dragged < 0)
                return;
            RectangleF r = ImageRect();
            // Inverse of ToScreen: with the image drawn 400 wide from 800 pixels, a pointer at x =
            // 100 gives image x = 200.
            m_teeth[m_dragged].ToothInfo.Position = new Point((int)(e.X * m_scan2DData.getPxWidth() / Math.Max(1, r.Width)), (int)(e.Y * m_scan2DData.getPxHeight() / Math.Max(1, r.Height)));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (m_dragged < 0)
                return;
            m_dragged = -1;
            // Fires only when a drag started on a dot, not for every mouse release.
            TeethPositionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
