/*
 * Shows a live camera feed in a picture box. Start launches a background thread that hands a ref
 * flag and two callbacks to the scanner's free-run loop. Each frame is copied, overlaid with a
 * crosshair target and marshalled to the UI thread. There it is swapped into the picture box and
 * scaled to keep its aspect ratio, and the frame rate is written into Text and the attached form's
 * title. Stop clears the flag and waits for the thread while pumping messages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tools;

namespace ActivityControl
{
	/// <summary>
	/// Summary description for FreeRunControl.
	/// </summary>
	public class FreeRunControl : UserControl, IDisposable
	{
		/// <summary>
		/// Set by Start and cleared only by Dispose, so getCurrent may return a control that has
		/// been stopped.
		/// </summary>
		static FreeRunControl myCurrentControl = null;

		private System.Drawing.Image	m_Image;
		private Scanner				m_Scanner;
		private System.Drawing.Size		m_RecommendedSize;
		private System.Drawing.Size		m_RecommendedLocation;
		private bool					m_bFreeRunning;
		/// <summary>
		/// Passed by ref to the scanner's gathering loop; setting it false is how Stop asks that
		/// loop to end.
		/// </summary>
		private bool					m_CaptureImages;
		private System.Windows.Forms.PictureBox pictureBoxViewer;
		private System.Diagnostics.Stopwatch frameTiming	= new System.Diagnostics.Stopwatch();
		private string					text;
		/// <summary>
		/// Static handoff slot between the gathering thread and ApplyNewImage, shared across all
		/// instances; while EventImgInUse is set a frame is being processed and newer frames are
		/// dropped.
		/// </summary>
		private static System.Drawing.Image	EventImg;
		private static bool					EventImgInUse;
		private System.Threading.Thread m_imageGathering = null;

		private System.Windows.Forms.Form myView = null;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public void Init (Scanner scanner) 
		{
			myView = null;
			m_Scanner = scanner;
			m_Image = null;
			m_bFreeRunning = false;
			m_CaptureImages = true;
			this.Text = this.ControlName;
			pictureBoxViewer.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;

			m_imageGathering = null;

		}

		public FreeRunControl()
		{
			InitializeComponent();

			Init(Scanner.Instance);
		}

		public FreeRunControl( Scanner scanner)
		{
			InitializeComponent();
			Init(scanner);
		}

		public void setView(System.Windows.Forms.Form freeRunView)
		{
			myView = freeRunView;
		}


		public static FreeRunControl getCurrent()
		{
			return myCurrentControl;
		}

		virtual public string ControlName
		{
			get
			{
				return ActivityRegKey.sCameraName;
			}
		}

		virtual public bool bRunning
		{
			get
			{
				return m_bFreeRunning;
			}
		}
		virtual public System.Drawing.Size RecommendedSize
		{
			get
			{
				return this.m_RecommendedSize;
			}
		}

		virtual public System.Drawing.Size RecommendedLocation
		{
			get
			{
				return this.m_RecommendedLocation;
			}
		}

		/// <summary>
		/// Clears the static current control before stopping, so getCurrent no longer returns this
		/// instance.
		/// </summary>
		void System.IDisposable.Dispose()
		{
			myCurrentControl = null;
			Stop();
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.pictureBoxViewer = new System.Windows.Forms.PictureBox();
			this.SuspendLayout();
			// 
			// pictureBoxViewer
			// 
			this.pictureBoxViewer.Dock = System.Windows.Forms.DockStyle.None;
			this.pictureBoxViewer.Location = new System.Drawing.Point(0, 0);
			this.pictureBoxViewer.Name = "pictureBoxViewer";
			this.pictureBoxViewer.Size = new System.Drawing.Size(400, 300);
			this.pictureBoxViewer.TabIndex = 0;
			this.pictureBoxViewer.TabStop = false;
			// 
			// FreeRunControl
			// 
			this.BackColor = System.Drawing.Color.Black;
			this.Controls.Add(this.pictureBoxViewer);
			this.Name = "FreeRunControl";
			this.Size = new System.Drawing.Size(400, 300);
			this.Resize += new System.EventHandler(this.FreeRunControl_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		void GatherFreerunImages()
		{
			m_Scanner.gatherFreerunImages(ref m_CaptureImages, new EventHandler(this.OnNewImage), new EventHandler(this.OnFailedImage));
		}


		/// <summary>
		/// Draws onto the given image itself: circles of radius 10, 30, 80 and 160 pixels around
		/// the centre, plus four axis segments running from radius 10 out to 80. For a 640x480
		/// frame the centre is (320, 240).
		/// </summary>
		void ShowTarget (Image img)
		{
			if (!Settings.AreCrosshairsToBeShownInLiveCamView)
				return;

			if (null == img)
				return;

			Graphics	gfx	= Graphics.FromImage(img);

			int	w		= img.Size.Width;
			int	h		= img.Size.Height;
			Pen	pen		= new Pen(Color.White);
			SolidBrush brush	= new SolidBrush (Color.White);

			pen.Width	= 2;
			
			Point	c		= new Point (w/2, h/2);

			int		r1		=  10; 
			int		r2		=  30; 
			int		r3		=  80; 
			int		r4		= 160; 

			// draw circles: 
			gfx.DrawEllipse(pen, c.X-r1, c.Y-r1, 2*r1, 2*r1);
			gfx.DrawEllipse(pen, c.X-r2, c.Y-r2, 2*r2, 2*r2);
			gfx.DrawEllipse(pen, c.X-r3, c.Y-r3, 2*r3, 2*r3);
			gfx.DrawEllipse(pen, c.X-r4, c.Y-r4, 2*r4, 2*r4);

			// lines through center: 
			gfx.DrawLine(pen, new Point (c.X-r3, c.Y), new Point (c.X-r1, c.Y));
			gfx.DrawLine(pen, new Point (c.X+r3, c.Y), new Point (c.X+r1, c.Y));
			gfx.DrawLine(pen, new Point (c.X, c.Y-r3), new Point (c.X, c.Y-r1));
			gfx.DrawLine(pen, new Point (c.X, c.Y+r3), new Point (c.X, c.Y+r1));

		}

		private void OnFailedImage(object sender, System.EventArgs e)
		{
			if ( InvokeRequired)
			{
				object[] args = { sender, e };
				this.Invoke(new EventHandler(OnFailedImage), args);
			}
			else
			{
				IntEventArgs intArg = (IntEventArgs)e;
				if (intArg == null)
					return;
				string errText = "Unknown error";
				// Codes 1 to 3 map to specific messages; any other value keeps the unknown-error
				// text.
				switch (intArg.wert)
				{
					case 1:
						errText = "No connected camera found!";
						break;
					case 2:
						errText = "Camera could not switch to capture mode!";
						break;
					case 3:
						errText = "Camera did not provide a picture!";
						break;
				}

				this.Text = "ERROR: " + errText;
				if (myView != null)
				{
					myView.Text = this.Text;
				}
			}
		}



		private void OnNewImage(object sender, 
			System.EventArgs e)
		{
			if (EventImgInUse == true)
				return;

			EventImgInUse = true;
			Image img = ((ImageEventArgs)e).Image;
			if (img != null)
			{
				// The frame is copied so the crosshair is drawn on this control's own bitmap, not
				// on the one the scanner supplied.
				EventImg = new Bitmap(img);
			}
			else {
				EventImg = null;
				SO.Logging.Logger
					.GetLogger("FreeRun")
					.Error("in OnNewImage: image is null -> leaving function");
				EventImgInUse = false;
				return;
			}

			ShowTarget (EventImg);

			if (InvokeRequired)
			{
				// Invoke blocks the gathering thread until the UI thread has applied the frame, so
				// the in-use flag stays set for that whole time.
				this.Invoke(new EventHandler(this.ApplyNewImage));
			}
			else
			{
				ApplyNewImage (this, new System.EventArgs ());
			}
			EventImgInUse = false;
		}

		private void ApplyNewImage (object sender, System.EventArgs e)
		{

			// The previous frame is detached from the picture box before it is disposed, and
			// ownership of EventImg moves to m_Image.
			if (m_Image != null)
			{
				pictureBoxViewer.Image = null;
				m_Image.Dispose();
				m_Image = null;
			}
			m_Image = EventImg;
			EventImg = null;
			pictureBoxViewer.Image = m_Image;
			this.DoResize();

			double s = frameTiming != null ? frameTiming.Elapsed.TotalSeconds : 0;
			// Frame rate is the inverse of the time since the last applied frame, or since Start
			// for the first one; for example 0.04 s gives 25/s.
			float fps = s == 0 ? 0 : (float)(1 / s);
			this.Text = string.Format("{0} - {1}/s", text, fps);
			frameTiming.Restart();
			this.Invalidate();

			if (myView != null)
			{
				myView.Text = this.Text;
			}
		}

		private void DoResize()
		{
			// With no frame yet, the picture box simply fills the client area, because the
			// aspect-ratio calculation needs an image.
			if (null == m_Image)
			{
				pictureBoxViewer.Size = this.ClientSize;
				return;
			}

			CalcRecommendedSizeAndLocation(this.ClientSize, 
											ref this.m_RecommendedSize,
											ref this.m_RecommendedLocation);
			pictureBoxViewer.Size = this.m_RecommendedSize;
			pictureBoxViewer.Location = new Point (0,0);
		}

		private void FreeRunControl_Resize(object sender, System.EventArgs e)
		{
			DoResize();
		}

		#region iFreerunControlProtocol Members

		virtual public void Start()
		{
			if (!m_bFreeRunning)
			{
				// Idle state stays disabled while streaming and is enabled again at the end of
				// Stop; calling Start while already running does nothing.
				IdleStateGuard.disableIdleState();
				// and start the retreival of the frames:
				myCurrentControl = this;
				frameTiming.Restart();
				this.text = string.Format ("{0}  -  Live...", ControlName);
				this.Text = text;				
				m_CaptureImages = true;
				m_bFreeRunning = true;

				m_imageGathering = new System.Threading.Thread(new
					System.Threading.ThreadStart(this.GatherFreerunImages));

				m_imageGathering.Name = "FreeRunControl - ImageGathering";
				m_imageGathering.Priority = System.Threading.ThreadPriority.BelowNormal;

				m_imageGathering.Start();
			}
		}

		virtual public void Stop()
		{
			if (m_bFreeRunning)
			{
				// This is a signal to the gathering loop, which receives the flag by ref. The
				// sleep and DoEvents let pending Invoke calls from that thread complete, and the
				// Join keeps pumping messages so the UI thread those calls wait on is not blocked.
				m_CaptureImages = false;
				System.Threading.Thread.Sleep(300);
				System.Windows.Forms.Application.DoEvents();
				// Draw once again after having made the thread termination:
				Refresh();
				while (!m_imageGathering.Join(50))
					System.Windows.Forms.Application.DoEvents();
				m_imageGathering = null;
				this.Text = this.ControlName;
				m_bFreeRunning = false;
				IdleStateGuard.enableIdleState();
			}
		}

		/// <summary>
		/// Fits the image into s while keeping its aspect ratio: if s is relatively taller than the
		/// image, the width is kept, otherwise the height. Example: a 640x480 image (ratio 0.75) in
		/// 800x400 gives 400/800 = 0.5, which is not above 0.75. So width is 400/0.75 = 533, size
		/// is 533x400 and location x is (800-533)/2 = 133. Requires m_Image to be set.
		/// </summary>
		virtual public void CalcRecommendedSizeAndLocation(System.Drawing.Size s,
											                ref System.Drawing.Size size,
											                ref System.Drawing.Size location
															)
		{
			// Berechnen des Seitenverhältnisses des Bildes
			int iW = m_Image.Width;
			double dRatio = (double)m_Image.Height/(double)iW;

			int iNewW = s.Width;
			int iNewH = s.Height;

			if ((double)iNewH / (double)iNewW > dRatio)
			{
				int iNewIH = (int)(dRatio * iNewW);
				size = new Size(iNewW, iNewIH);
				location = new Size(0, (iNewH-iNewIH)/2);
			}
			else
			{
				int iNewIW = (int)(iNewH / dRatio);
				size = new Size(iNewIW, iNewH);
				location = new Size((iNewW - iNewIW)/2, 0);
			}
		}

		#endregion

	}
}
