/*
 * Three handlers share one status LED mask: each flips its own colour bit and sends the whole mask
 * to the scanner as a raw byte.
 */
using SO_CardControl;

using System.Windows;
using System.Windows.Controls;

namespace ActivityKalibration
{
    /// <summary>
    /// Interaction logic for LedTestTool.xaml
    /// </summary>
    internal sealed partial class LedTestTool : UserControl
    {
        /// <summary>
        /// Every handler calls this, so it must be set at initialization before any colour control
        /// changes.
        /// </summary>
        public ActivityControl.Scanner Scanner { get; init; }

        /// <summary>
        /// Starts at the enum default of 0.
        /// </summary>
        SO_Card.ESOC_STATUS_LED m_state;

        public LedTestTool()
        {
            InitializeComponent();
        }

        private void WedgeRed_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // XOR flips only the red bit, so two changes restore the earlier mask while green and
            // blue bits stay as they were.
            m_state = m_state ^ SO_Card.ESOC_STATUS_LED.SOCSL_RED;
            Scanner.SetStatusLEDRaw((byte)m_state);
        }

        private void WedgeGreen_CheckedChanged(object sender, RoutedEventArgs e)
        {
            m_state = m_state ^ SO_Card.ESOC_STATUS_LED.SOCSL_GREEN;
            Scanner.SetStatusLEDRaw((byte)m_state);
        }

        private void WedgeBlue_CheckedChanged(object sender, RoutedEventArgs e)
        {
            m_state = m_state ^ SO_Card.ESOC_STATUS_LED.SOCSL_BLUE;
            Scanner.SetStatusLEDRaw((byte)m_state);
        }
    }
}
