using System;
using System.Drawing;
using System.Windows.Forms;
using SO_CardControl;
using ActivityControl;

namespace ActivityKalibration
{
    internal sealed class Lightshow : Form
    {
        private readonly Scanner m_scanner;

        private RadioButton LightOff;
        private RadioButton Light2D;
        private RadioButton Light3D;

        private HScrollBar scrollbar2DBrightness;
        private Label label2DBrightness;
        private Label label3DBrightness;
        private HScrollBar scrollbar3DBrightness;

        private void setLight()
        {
            SO_Card.ESOC_LICHT Lichtschalter = SO_Card.ESOC_LICHT.SOCL_OFF;
            if (Light2D.Checked)
                Lichtschalter = SO_Card.ESOC_LICHT.SOCL_LED2D;
            if (Light3D.Checked)
                Lichtschalter = SO_Card.ESOC_LICHT.SOCL_LED3D;
            // Helligkeit
            Int32 Helligkeit2D = scrollbar2DBrightness.Value;
            Int32 Helligkeit3D = scrollbar3DBrightness.Value;
            m_scanner.UseLED(Lichtschalter);
            switch (Lichtschalter)
            {
                case SO_Card.ESOC_LICHT.SOCL_OFF:
                    scrollbar2DBrightness.Enabled = false;
                    scrollbar3DBrightness.Enabled = false;
                    label2DBrightness.Text = @"2D Helligkeit";
                    label3DBrightness.Text = @"3D Helligkeit";
                    break;

                case SO_Card.ESOC_LICHT.SOCL_LED2D:
                    m_scanner.Set2DBrightness(Helligkeit2D);
                    scrollbar2DBrightness.Enabled = true;
                    scrollbar3DBrightness.Enabled = false;
                    label2DBrightness.Text = @"2D Helligkeit: " + Convert.ToString(Helligkeit2D);
                    label3DBrightness.Text = @"3D Helligkeit";
                    break;

                case SO_Card.ESOC_LICHT.SOCL_LED3D:
                    m_scanner.Set3DBrightness(Helligkeit3D);
                    scrollbar2DBrightness.Enabled = false;
                    scrollbar3DBrightness.Enabled = true;
                    label2DBrightness.Text = @"2D Helligkeit";
                    label3DBrightness.Text = @"3D Helligkeit: " + Convert.ToString(Helligkeit3D);
                    break;
            }
            Update();
        }

        public Lightshow(Scanner Scanner)
        {
            m_scanner = Scanner;
            InitializeComponent();
            setLight();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            m_scanner.UseLED (SO_Card.ESOC_LICHT.SOCL_OFF);
        }

        private void InitializeComponent()
        {
            this.LightOff = new RadioButton();
            this.Light2D = new RadioButton();
            this.Light3D = new RadioButton();
            this.scrollbar2DBrightness = new HScrollBar();
            this.label2DBrightness = new Label();
            this.label3DBrightness = new Label();
            this.scrollbar3DBrightness = new HScrollBar();
            this.SuspendLayout();
            // 
            // LichtAus
            // 
            this.LightOff.AccessibleDescription = @"LichtAus";
            this.LightOff.AccessibleName = @"LichtAus";
            this.LightOff.AutoSize = true;
            this.LightOff.Location = new Point(25, 13);
            this.LightOff.Name = @"Lichtschalter1";
            this.LightOff.Size = new Size(75, 21);
            this.LightOff.TabIndex = 0;
            this.LightOff.Text = @"Licht aus";
            this.LightOff.UseVisualStyleBackColor = true;
            this.LightOff.Checked = true;
            this.LightOff.CheckedChanged += new EventHandler(this.ChangeLight);
            // 
            // LichtEin2D
            // 
            this.Light2D.AccessibleDescription = @"LichtEin2D";
            this.Light2D.AccessibleName = @"LichtEin2D";
            this.Light2D.AutoSize = true;
            this.Light2D.Location = new Point(120, 13);
            this.Light2D.Name = @"Lichtschalter2";
            this.Light2D.Size = new Size(75, 21);
            this.Light2D.TabIndex = 1;
            this.Light2D.Text = @"2D ein";
            this.Light2D.UseVisualStyleBackColor = true;
            this.Light2D.CheckedChanged += new EventHandler(this.ChangeLight);
            // 
            // LichtEin3D
            // 
            this.Light3D.AccessibleDescription = @"LichtEin3D";
            this.Light3D.AccessibleName = @"LichtEin3D";
            this.Light3D.AutoSize = true;
            this.Light3D.Location = new Point(205, 13);
            this.Light3D.Name = @"Lichtschalter3";
            this.Light3D.Size = new Size(75, 21);
            this.Light3D.TabIndex = 2;
            this.Light3D.Text = @"3D ein";
            this.Light3D.UseVisualStyleBackColor = true;
            this.Light3D.CheckedChanged += new EventHandler(this.ChangeLight);
            // 
            // scrollbar2DHelligkeit
            // 
            this.scrollbar2DBrightness.LargeChange = 32;
            this.scrollbar2DBrightness.Location = new Point(28, 71);
            this.scrollbar2DBrightness.Maximum = 255;
            this.scrollbar2DBrightness.Name = @"scrollbar2DHelligkeit";
            this.scrollbar2DBrightness.Size = new Size(283, 21);
            this.scrollbar2DBrightness.TabIndex = 4;
            this.scrollbar2DBrightness.Value = 128;
            this.scrollbar2DBrightness.Scroll += new ScrollEventHandler(this.scrollLight);
            // 
            // label2DHelligkeit
            // 
            this.label2DBrightness.AutoSize = true;
            this.label2DBrightness.Location = new Point(25, 54);
            this.label2DBrightness.Name = @"label2DHelligkeit";
            this.label2DBrightness.Size = new Size(87, 17);
            this.label2DBrightness.TabIndex = 3;
            this.label2DBrightness.Text = @"2D Helligkeit";
            // 
            // label3DHelligkeit
            // 
            this.label3DBrightness.AutoSize = true;
            this.label3DBrightness.Location = new Point(25, 113);
            this.label3DBrightness.Name = @"label3DHelligkeit";
            this.label3DBrightness.Size = new Size(87, 17);
            this.label3DBrightness.TabIndex = 5;
            this.label3DBrightness.Text = @"3D Helligkeit";
            // 
            // scrollbar3DHelligkeit
            // 
            this.scrollbar3DBrightness.LargeChange = 32;
            this.scrollbar3DBrightness.Location = new Point(28, 130);
            this.scrollbar3DBrightness.Maximum = 255;
            this.scrollbar3DBrightness.Name = @"scrollbar3DHelligkeit";
            this.scrollbar3DBrightness.Size = new Size(283, 21);
            this.scrollbar3DBrightness.TabIndex = 6;
            this.scrollbar3DBrightness.Value = 128;
            this.scrollbar3DBrightness.Scroll += new ScrollEventHandler(this.scrollLight);
            // 
            // Lightshow
            // 
            this.ClientSize = new Size(334, 179);
            this.Controls.Add(this.LightOff);
            this.Controls.Add(this.Light2D);
            this.Controls.Add(this.Light3D);
            this.Controls.Add(this.label2DBrightness);
            this.Controls.Add(this.scrollbar2DBrightness );
            this.Controls.Add(this.label3DBrightness);
            this.Controls.Add(this.scrollbar3DBrightness);
            this.Location = new Point(200, 200);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = @"Lightshow";
            this.Text = @"Lightshow";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ChangeLight(object sender, EventArgs e)
        {
            setLight();
        }

        private void scrollLight(object sender, ScrollEventArgs e)
        {
            setLight();
        }
    }
}
