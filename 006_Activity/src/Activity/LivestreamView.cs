using System;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ActivityControl;
using ActivityGUIElements;

namespace Activity {

		/// <summary>
		/// Control for displaying livestream images.
		/// </summary>
		public class LivestreamView : UserControl, ActivityGUIElements.FlatGUI.ILivestreamView, IDisposable {

				public virtual Control ImageBox { get { return m_pictureBox; } }
				
				private static readonly Tools.Logger log = Tools.Logger.GetLogger("LivestreamView");
				/// <summary>
				/// Raised from the capture thread with the image and the loop id that produced it.
				/// </summary>
				public EventHandler<Tuple<Image, int>> ImageInput; //!< event, that is raised when a new image was captured
				private Task m_captureTask; //!< task, that is performing the capture loop
				private CancellationTokenSource m_cancelToken; //!< token for cancelletion of the capture loop
				private TaskFactory m_factory; //!< factory for the capture loop task
				private PictureBox m_pictureBox; //!< imagebox for displaying the scans
				/// <summary>
				/// Incremented on start, abort and end, so images tagged with an older id are
				/// dropped in OnNewImage.
				/// </summary>
				private int m_captureLoopId; //!< id of the current capture loop, increments each time the capture is stopped! (needed to process images, when the capture request has been cancelled)

				public LivestreamView() {
						SetStyle(ControlStyles.AllPaintingInWmPaint, true);
						SetStyle(ControlStyles.UserPaint, true);
						SetStyle(ControlStyles.SupportsTransparentBackColor, true);
						BackColor = Color.Transparent;

						m_cancelToken = new CancellationTokenSource();
						m_factory = new TaskFactory();
						m_pictureBox = new PictureBox();
						Dock = DockStyle.Fill;
						Margin = new Padding(0);
						Padding = new Padding(0);
						m_pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
						m_pictureBox.Margin = new Padding(0);
						m_pictureBox.Padding = new Padding(0);
						m_pictureBox.Dock = DockStyle.Fill;
						Controls.Add(m_pictureBox);

						ImageInput += OnNewImage;
				}

				/// <returns>whether the capture task was started</returns>
				public virtual bool isCapturing() {
						return m_captureTask != null;
				}
				/// <summary>
				/// Starts the capture loop, if its not already running.
				/// </summary>
				public virtual void startCapture() {
						// Only one loop at a time. After RequestCaptureAbort the task stays set,
						// so a restart needs endCapture first.
						if (m_captureTask != null) return;
						m_captureLoopId++;
						log.Debug($"startCapture() starting new capture loop with id {m_captureLoopId}");
						// The id is read when the lambda runs, not when it is created.
						m_captureTask = m_factory.StartNew(() => {
								ActivityControl.TalreTor.CaptureLoop(m_cancelToken.Token, ImageInput, m_captureLoopId);
						}, m_cancelToken.Token);
				}
				/// <summary>
				/// Sends a cancel request to the capture task.
				/// </summary>
				public void RequestCaptureAbort()
				{
						if (m_captureTask == null) return;
						m_captureLoopId++;
						log.Debug($"RequestCaptureAbort(): new capture id is {m_captureLoopId}");
						// request stop
						m_cancelToken.Cancel();
				}
				/// <summary>
				/// Clears the latest image.
				/// </summary>
				private void ClearLastImage()
				{
						// Overwrites the shown bitmap with black in place instead of replacing it.
						if (m_pictureBox.Image != null)
						{
								using (Graphics myGraphics = Graphics.FromImage(m_pictureBox.Image))
								{
										myGraphics.FillRectangle(new SolidBrush(Color.Black), new Rectangle(new Point(0, 0), m_pictureBox.Image.Size));
								}
								Invalidate();
						}
				}
				/// <summary>
				/// Sends a cancel request to the capture task, waits for it to finish calls ClearLastImage().
				/// </summary>
				public virtual void endCapture() {
						// The id is bumped before cancelling, so frames still arriving while
						// waiting are ignored.
						m_captureLoopId++;
						log.Debug($"endCapture(): new capture id is {m_captureLoopId}");
						// request stop
						m_cancelToken.Cancel();
						if (m_captureTask != null) {
								log.Debug($"endCapture(): waiting for capture task.");
								// wait for capturetask to finish
								try {
										m_captureTask.Wait();
								} catch (AggregateException ex) when (ex.InnerException is TaskCanceledException) {
										// the task was cancelled before it started running
								}
								m_captureTask = null;
						}
						// prepare for new cancellation
						m_cancelToken = new CancellationTokenSource();

						ClearLastImage();
				}

				/// <summary>
				/// Activates the LED depending on the hardware.
				/// </summary>
				public virtual void activateLED() {
						// The GC reseller uses only one LED group, and all others use every LED.
						if (Tools.Settings.isResellerGC)
						{
								TalreTor.Scanner.UseLED(SO_CardControl.SO_Card.ESOC_LICHT.ESOC_LICHT_WEIB66);
						}
						else
						{
								TalreTor.Scanner.UseLED(SO_CardControl.SO_Card.ESOC_LICHT.ESOC_LICHT_ALL);
						}
				}

				/// <summary>
				/// Handler for ImageInput event. Sets the new image to the pictureBox.
				/// </summary>
				private void OnNewImage(object a, Tuple<Image, int> arg) {
						var (image, id) = arg;
						// Null frames and frames from a stale loop are discarded on either thread.
						if (image == null || id != m_captureLoopId) return; // ignore images that don't belong to the current capture loop
						// check for proper thread
						if (InvokeRequired) {
								// Re-raises the whole event on the UI thread with the same
								// argument, so this handler runs again there and checks the id a
								// second time.
								BeginInvoke(ImageInput, null, arg);
								return;
						} else { 
								m_pictureBox.Image = image;
								m_pictureBox.Invalidate();
						}
				}
				/// <summary>
				/// Cancels the capturetask if needed.
				/// </summary>
				void IDisposable.Dispose() {
						Dispose();
				}

				protected override void Dispose(bool disposing) {
						if (disposing) {
								endCapture();
						}
						base.Dispose(disposing);
				}
		}

}
