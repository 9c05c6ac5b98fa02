/*
 * Shows a window with a top-down column of buttons, one for each service tool. All the tools share
 * the single scanner that the constructor creates and initializes. Each button runs its own open
 * action when clicked, and the scanner is disposed when this window closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ActivityControl;

namespace ActivityKalibration
{
    /// <summary>
    /// The service tool's main window: connects to the scanner (the virtual one where
    /// VirtualScanner.xml enables it) and opens each tool on it.
    /// </summary>
    internal sealed class MainWindow : Form
    {
        private readonly Scanner m_scanner;
        private readonly FlowLayoutPanel m_tools = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public MainWindow()
        {
            Text = "ActivityKalibration";
            ClientSize = new Size(260, 250);
            Controls.Add(m_tools);

            m_scanner = new Scanner(true);
            InitializationReport report = m_scanner.InitializeAll(new string[0]);
            // The error box appears only when initialization fails and no virtual scanner is
            // enabled. Either way, the tool buttons are still added.
            if (report.State != InitializationReport.InitializationState.Success && !m_scanner.VirtualScannerEnabled)
                MessageBox.Show(report.State.ToString(), Text, MessageBoxButtons.OK, MessageBoxIcon.Error);

            AddTool("Axes", () => new AchsenTestToolForm(m_scanner).Show());
            AddTool("Lightshow", () => new Lightshow(m_scanner).Show());
            // The LED test is a WPF control hosted through an ElementHost inside a plain form
            // built on the spot.
            AddTool("LED test", () => new Form { Text = "LED test", Controls = { new ElementHost { Dock = DockStyle.Fill, Child = new LedTestTool { Scanner = m_scanner } } } }.Show());
            // Unlike the other tools, the touchscreen tool is not given the scanner.
            AddTool("Touchscreen", () => new TouchscreenTool { Model = new TouchscreenToolViewModel() }.Show());
            // This dialog is modal and owned by this window; the other tools open modeless.
            AddTool("Save scanner details", () => new SaveScannerDetailsDialog(m_scanner).ShowDialog(this));
            AddTool("2D image", ShowView2D);
            FormClosed += (s, e) => m_scanner.Dispose();
        }

        private void AddTool(string text, Action open)
        {
            var button = new Button { Text = text, Width = 240 };
            button.Click += (s, e) => open();
            m_tools.Controls.Add(button);
        }

        /// <summary>Shows one frame of the scanner's first camera.</summary>
        private void ShowView2D()
        {
            bool capture = true;
            Image image = null;
            // Capture is passed by ref, and both callbacks clear it. Only the first callback keeps
            // the event's image, and it casts the args to ImageEventArgs.
            m_scanner.gatherFreerunImages(ref capture, (s, e) => { image = ((ImageEventArgs)e).Image; capture = false; }, (s, e) => capture = false);
            // If no image arrived, nothing is shown.
            if (image != null)
                new View2D(image).Show();
        }
    }
}
