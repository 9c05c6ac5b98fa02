/*
 * Shows messages in a monospace text box and also writes each one to the log file through the
 * InfoTextDat it is given. PrintMsg feeds both outputs. The constructor stores the newest instance
 * in a static field so other code can reach it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Tools;


namespace Tools
{
	/// <summary>
	/// Summary description for TextInfoView.
	/// </summary>
	public class TextInfoView : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.TextBox textBox1;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private int ant;
		private System.Drawing.Size hwSize;
		public static TextInfoView ourInfoTextView;

		private InfoTextDat InfoDat;

		/// <summary>
		/// If the appended text would exceed the box's MaxLength, all earlier text is cleared first
		/// rather than trimming the oldest lines.
		/// </summary>
		public void TextInfoAdd(string s) 
		{	if (this.textBox1.Text.Length + s.Length > this.textBox1.MaxLength)
			{
				this.textBox1.Clear();
			}
			textBox1.AppendText(s + Environment.NewLine);
			textBox1.ScrollToCaret();
		}
		
		public void TextInfoClear() {textBox1.Clear();}

		public TextInfoView(InfoTextDat dat)
		{
			this.InfoDat = dat;

			this.ant = 20;
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			ourInfoTextView = this;
		}

		public void PrintMsg(string str)
		{
		    this.TextInfoAdd(str);
		    InfoDat.Log(str);
		}

		public void ShowOutput(bool p)
		{
			if (p) this.Show();
			else this.Hide();
		}

		private void SetSize(Size hws)
		{
			Point loc= new Point();
			hwSize = hws;
			Size size = hws;
			// ant is a percentage of the host height: with height 600 and ant 20, the control is
			// 120 high at Y 480, then shrunk to a client height of 85.
			size.Height= hws.Height * ant/100;
			loc.Y = hws.Height-size.Height;
			size.Height = size.Height-35;
			size.Width  = size.Width-30;
			this.Location = loc;
			this.ClientSize = size;
		}

        /// <summary>
        /// pass trough to set the Scrollbar property on our internal TextBox Control.
        /// </summary>
        /// <param name="scrollbars"></param>
        /// <see cref="System.Windows.Forms.ScrollBars"/>
        public void SetScollbars(ScrollBars scrollbars)
        {
            textBox1.ScrollBars = scrollbars;
        }

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextInfoView));
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox1.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, this.textBox1.Font.Size);
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.AcceptsReturn = true;
			this.textBox1.BackColor = System.Drawing.SystemColors.Window;
			resources.ApplyResources(this.textBox1, "textBox1");
			this.textBox1.Name = "textBox1";
			this.Controls.Add(this.textBox1);
			// 
			// control
			// 
			resources.ApplyResources(this, "$this");
			this.Name = "TextInfoView";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
