using System;
using System.Windows.Forms;

namespace ActivityControl
{
    /// <summary>
    /// Shown when access to the software is denied: names the sensor and lets the user enter an
    /// activation code for it. UserReply holds the entered code, empty when none was entered or the
    /// dialog was cancelled.
    /// </summary>
    public class SoftwareAccessDeniedDialog : Form
    {
        private readonly Label m_sensorLabel = new Label { Dock = DockStyle.Top, AutoSize = false, Height = 40 };
        private readonly TextBox m_codeBox = new TextBox { Dock = DockStyle.Top };

        public SoftwareAccessDeniedDialog()
        {
            Text = "Access denied";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(360, 110);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(ok);
            Controls.Add(m_codeBox);
            Controls.Add(m_sensorLabel);
            AcceptButton = ok;
        }

        public string SensorId
        {
            get => m_sensorLabel.Text;
            set => m_sensorLabel.Text = value;
        }

        public string UserReply => DialogResult == DialogResult.OK ? m_codeBox.Text.Trim() : string.Empty;
    }
}
