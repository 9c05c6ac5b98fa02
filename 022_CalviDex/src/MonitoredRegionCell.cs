using System.Drawing;
using System.Windows.Forms;

namespace CalviDex {

    /// <summary>
    /// One row of the monitored regions window: the region's id in its colour, its latest values,
    /// and the switches that show the region and its test grid over the combined image.
    /// </summary>
    public sealed class MonitoredRegionCell : UserControl {
        private static readonly Color[] s_regionColors = { Color.Red, Color.Lime, Color.Blue, Color.Yellow, Color.Magenta, Color.Cyan, Color.Orange };
        private int m_id;

        public MonitoredRegionCell() {
            InitializeComponent();
        }

        public int Id {
            get { return m_id; }
            set {
                m_id = value;
                lblId.Text = "Region " + value;
                lblId.ForeColor = RegionColor;
            }
        }

        /// <summary>
        /// The colour the region is painted in; each id keeps its colour.
        /// </summary>
        public Color RegionColor => s_regionColors[(m_id % s_regionColors.Length + s_regionColors.Length) % s_regionColors.Length];

        public void SetData(float coverage, double averageZShiftMillimeters, double averageZMillimeters) {
            lblData.Text = string.Format("coverage {0:0.000}, z shift {1:0.00} mm, z {2:0.00} mm", coverage, averageZShiftMillimeters, averageZMillimeters);
        }

        private void InitializeComponent() {
            lblId = new Label();
            lblData = new Label();
            cbShow = new CheckBox();
            cbShowTestGrid = new CheckBox();
            SuspendLayout();
            lblId.Location = new Point(3, 3);
            lblId.Size = new Size(80, 17);
            cbShow.Location = new Point(90, 0);
            cbShow.Size = new Size(60, 20);
            cbShow.Text = "Show";
            cbShowTestGrid.Location = new Point(155, 0);
            cbShowTestGrid.Size = new Size(110, 20);
            cbShowTestGrid.Text = "Test grid";
            lblData.Location = new Point(3, 22);
            lblData.Size = new Size(264, 17);
            Controls.Add(lblId);
            Controls.Add(cbShow);
            Controls.Add(cbShowTestGrid);
            Controls.Add(lblData);
            Name = "MonitoredRegionCell";
            Size = new Size(270, 42);
            ResumeLayout(false);
        }

        private Label lblId;
        private Label lblData;
        public CheckBox cbShow;
        public CheckBox cbShowTestGrid;
    }
}
