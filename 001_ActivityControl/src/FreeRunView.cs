/*
 * Wraps a FreeRunControl in a form that it fills, starting the stream when the form loads and
 * stopping it when the form closes. After each step the form copies the control's title into its
 * own. Get creates one shared instance on first use and returns that same instance afterwards.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActivityControl
{
	/// <summary>
	/// Summary description for FreeRunView.
	/// </summary>
	public class FreeRunView : System.Windows.Forms.Form, IDisposable
	{
		
		public FreeRunControl		myControl;
		private static FreeRunView	m_theForm = null;
		public static FreeRunView Get()
		{
			return Get (Scanner.Instance);
		}

		public static FreeRunView Get(Scanner scanner )
		{
			if (m_theForm == null)
			{
				m_theForm = new FreeRunView(scanner);
			}
			return m_theForm;
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// This constructor does not call setView, so the control will not push its frame rate or
		/// error text into this form's title.
		/// </summary>
		public FreeRunView()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			myControl = new FreeRunControl ();

			myControl.Dock = DockStyle.Fill;
			this.Controls.Add(myControl);
		}

		public FreeRunView( Scanner scanner )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			myControl = new FreeRunControl (scanner);

			myControl.setView (this);
			myControl.Dock = DockStyle.Fill;
			this.Controls.Add(myControl);

		}

		/// <summary>
		/// Stops streaming and detaches the form, so the control no longer writes to its title.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			myControl.Stop();
			myControl.setView(null);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(866, 642);
			this.Name = "FreeRunView";
			this.Text = "FreeRunView";
			this.Resize += new System.EventHandler(this.FreeRunView_Resize);
			this.Load += new System.EventHandler(this.FreeRunView_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.FreeRunView_Close);

		}
		#endregion

		private void FreeRunView_Load(object sender, System.EventArgs e)
		{
			Start ();
		}

		private void FreeRunView_Close(object sender, CancelEventArgs e)
		{
			Stop ();
		}

		public void Start ()
		{
			myControl.Start();
			this.Text = myControl.Text;
		}

		public void Stop ()
		{
			myControl.Stop();
			this.Text = myControl.Text;
		}

		/// <summary>
		/// Keeps the control sized to the client area in addition to its Fill docking.
		/// </summary>
		private void FreeRunView_Resize(object sender, System.EventArgs e)
		{
			// Control an Fenstergröße anpassen:
			this.myControl.Size = this.ClientSize;
		}


		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged (e);
		}
	}
}
