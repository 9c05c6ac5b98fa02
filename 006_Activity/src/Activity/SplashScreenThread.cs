/*
 * Shows a splash form on its own thread while the application starts. Start launches the thread,
 * which builds the form and blocks in ShowDialog. The form's Shown event, or a failure while
 * building it, sets a manual-reset event. TerminateSafely must follow Start: it waits for that
 * event, closes the form on the splash thread and then joins the thread.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using SO.Resources;
using Font = System.Drawing.Font;
using Label = System.Windows.Forms.Label;


namespace Activity
{
    internal sealed class SplashScreenThread : IDisposable
    {
        private Thread _startThread;
        private Form m_StartUpScreen;
        private readonly ManualResetEvent _dialogShownEvent;
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        public SplashScreenThread()
        {
            _dialogShownEvent = new ManualResetEvent(false);
        }

        public void Start()
        {
            _startThread = new Thread(CreateAndShowSplashscreen)
            {
                Name = "SplashScreenThread"
            };
            _startThread.Start();
        }

        public void TerminateSafely()
        {
            // Without this wait, the form might not exist yet, the close would be skipped, and
            // Join would block while the thread stays in ShowDialog.
            _dialogShownEvent.WaitOne();

            if (m_StartUpScreen != null && m_StartUpScreen.IsHandleCreated)
            {
                // The form belongs to the splash thread, so Close must run there. Invoke waits
                // until it has run, after which ShowDialog returns and the thread ends.
                m_StartUpScreen.Invoke((MethodInvoker)delegate
                {
                    m_StartUpScreen.Close();
                });
            }

            _startThread.Join();
            _startThread = null;
        }

        private void DialogIsShown(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            _dialogShownEvent.Set();
        }

        private void CreateAndShowSplashscreen()
        {
            try
            {
                // ReadAllBytes closes the file at once, and the image is decoded from the
                // in-memory copy.
                var backgroundImage = Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(Customization.CurrentTheme.GetFile("SplashScreen.png").Path)));
                var fontBold = new Font("Tahoma", 9, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                var fontNormal = new Font("Tahoma", 10, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                var foreColor = Color.FromArgb(125, 125, 125);
                var labelOffset = 0;
                
                // These assignments replace the values above, so the label uses a white 10-point
                // bold font and moves 23 pixels up.
                fontBold = new Font("Arial Unicode MS", 10, System.Drawing.FontStyle.Bold);
                foreColor = Color.White;
                labelOffset = -23;
                
                m_StartUpScreen = new Form
                {
                    BackgroundImage = backgroundImage
                };

                var pageUnit = GraphicsUnit.Pixel;
                var backgroundImageBounds = backgroundImage.GetBounds(ref pageUnit);

                if (0 == backgroundImageBounds.X && 0 == backgroundImageBounds.Y)
                {
                    backgroundImageBounds.X = backgroundImage.Width;
                    backgroundImageBounds.Y = backgroundImage.Height;
                }

                m_StartUpScreen.Size = new Size((int)backgroundImageBounds.Width + 1, (int)backgroundImageBounds.Height + 1);
                m_StartUpScreen.FormBorderStyle = FormBorderStyle.FixedSingle;
                m_StartUpScreen.ControlBox = false;
                m_StartUpScreen.StartPosition = FormStartPosition.Manual;
                m_StartUpScreen.Icon = Icon.ExtractAssociatedIcon(Assembly.GetExecutingAssembly().Location);

                // The label spans the image width and sits at half the form height plus 12 (35
                // plus labelOffset). For example, a form 401 pixels high puts it at 200 + 12 =
                // 212.
                var versionLabel = new Label()
                {
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = fontBold,
                    ForeColor = foreColor,
                    BackColor = Color.Transparent,
                    Top = 1,
                    Size = new Size((int)backgroundImageBounds.Width, 30),
                    Location = new Point(0, m_StartUpScreen.Size.Height / 2 + 35 + labelOffset)
                };

                m_StartUpScreen.Controls.Add(versionLabel);

                // Centers the form on the primary monitor, then raises it by a tenth of the
                // monitor height. On a monitor 1080 pixels high, an image 400 pixels high gets Y =
                // 540 - 200 - 108 = 232.
                m_StartUpScreen.Location = new Point(SystemInformation.PrimaryMonitorSize.Width/2 - ((int) backgroundImageBounds.Width / 2),
                    SystemInformation.PrimaryMonitorSize.Height/2 - ((int) backgroundImageBounds.Height / 2) - (int)( 0.1 * SystemInformation.PrimaryMonitorSize.Height));

                m_StartUpScreen.Shown += DialogIsShown;
                m_StartUpScreen.ShowDialog();
            }
            catch (Exception e)
            {
                // Setting the event here keeps TerminateSafely from waiting forever when the form
                // could not be shown.
                _dialogShownEvent.Set();
                MessageBox.Show(string.Format(s_resources.ErrorDisplayingStartupLogo, e.Message),
                    s_resources.ErrorDisplayingStartupLogoTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        public void Dispose()
        {
            // Only the event is released here; the thread and the form are ended by
            // TerminateSafely.
            _dialogShownEvent.Dispose();
        }
    }
}
