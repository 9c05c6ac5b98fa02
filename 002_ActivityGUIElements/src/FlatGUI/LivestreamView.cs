using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The live camera picture of the scanner in a dialog.
    /// </summary>
    public class LivestreamView : UserControl
    {
        /// <summary>
        /// What the view needs from the scanner: its camera pictures while capturing and a command
        /// that switches the light on.
        /// </summary>
        public abstract class ScannerControlModel
        {
            public abstract IAsyncEnumerable<Image> CaptureLoop(CancellationToken cancel);

            public abstract System.Windows.Input.ICommand ActivateLED { get; }
        }

        private static readonly Tools.Logger s_log = Tools.Logger.GetLogger("LivestreamView");
        private readonly PictureBox m_pictureBox;
        private readonly System.Windows.Forms.Timer m_ledAutoDisableTimer;
        private CancellationTokenSource m_cancel;
        private Task m_captureTask;

        public LivestreamView()
        {
            m_pictureBox = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.StretchImage, Margin = new Padding(0) };
            m_pictureBox.MouseMove += (s, e) => OnMouseMove(e);
            m_pictureBox.MouseClick += (s, e) => OnMouseClick(e);
            Controls.Add(m_pictureBox);
            m_ledAutoDisableTimer = new System.Windows.Forms.Timer();
            m_ledAutoDisableTimer.Tick += (s, e) =>
            {
                // The light goes off with the capture that needs it.
                StopLEDAutoDisableTimer();
                RequestCaptureAbort();
            };
        }

        public ScannerControlModel ScannerModel { get; set; }

        /// <summary>
        /// When set the picture keeps the control's height and takes the width its aspect ratio gives.
        /// </summary>
        public bool AspectRatioFixedHeight { get; set; }

        /// <summary>
        /// Size of the camera picture in pixels; it gives the aspect ratio of the view.
        /// </summary>
        public Size CameraImageSize { get; set; }

        public TimeSpan LedAutoShutoffTimeout { get; set; }

        /// <summary>
        /// A mouse move over the view starts the capture (and the light) when set.
        /// </summary>
        public bool StartCaptureOnMouseMoveOver { get; set; }

        public bool IsCapturing => m_captureTask != null;

        /// <summary>
        /// Takes the height (or the width) of the given size and the other side from the camera
        /// picture's aspect ratio.
        /// </summary>
        public void GrowToAspectRatio(Size size)
        {
            if (CameraImageSize.Width <= 0 || CameraImageSize.Height <= 0)
            {
                return;
            }

            double aspect = (double)CameraImageSize.Width / CameraImageSize.Height;
            Size = AspectRatioFixedHeight
                ? new Size((int)Math.Round(size.Height * aspect), size.Height)
                : new Size(size.Width, (int)Math.Round(size.Width / aspect));
        }

        public void StartCapture()
        {
            if (IsCapturing || ScannerModel == null)
            {
                return;
            }

            m_cancel = new CancellationTokenSource();
            m_captureTask = ShowPictures(m_cancel.Token);
        }

        public void RequestCaptureAbort()
        {
            m_cancel?.Cancel();
        }

        /// <summary>
        /// Stops the capture, waits for its loop to end and blanks the picture.
        /// </summary>
        public async Task EndCapture()
        {
            RequestCaptureAbort();
            var task = m_captureTask;
            if (task != null)
            {
                try
                {
                    await task;
                }
                catch (OperationCanceledException)
                {
                }
            }

            m_captureTask = null;
            m_pictureBox.Image = null;
        }

        public void EnableLEDAndStartAutoDisableTimer()
        {
            ScannerModel?.ActivateLED?.Execute(null);
            m_ledAutoDisableTimer.Stop();
            if (LedAutoShutoffTimeout > TimeSpan.Zero)
            {
                m_ledAutoDisableTimer.Interval = (int)Math.Min(int.MaxValue, LedAutoShutoffTimeout.TotalMilliseconds);
                m_ledAutoDisableTimer.Start();
            }
        }

        public void StopLEDAutoDisableTimer()
        {
            m_ledAutoDisableTimer.Stop();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (StartCaptureOnMouseMoveOver && !IsCapturing)
            {
                StartCapture();
                EnableLEDAndStartAutoDisableTimer();
            }
        }

        /// <summary>
        /// Shows each picture of the scanner's capture loop until it ends or is cancelled; a
        /// failing loop is logged and ends the capture like a cancel.
        /// </summary>
        private async Task ShowPictures(CancellationToken cancel)
        {
            try
            {
                await ShowPicturesOf(ScannerModel.CaptureLoop(cancel).GetAsyncEnumerator(cancel), cancel);
            }
            catch (Exception e) when (!(e is OperationCanceledException))
            {
                s_log.Error(e, "The live view's capture loop failed.");
            }
        }

        private async Task ShowPicturesOf(IAsyncEnumerator<Image> enumerator, CancellationToken cancel)
        {
            try
            {
                while (!cancel.IsCancellationRequested && await enumerator.MoveNextAsync())
                {
                    var image = enumerator.Current;
                    if (IsDisposed)
                    {
                        return;
                    }

                    if (InvokeRequired)
                    {
                        BeginInvoke(new Action(() => m_pictureBox.Image = image));
                    }
                    else
                    {
                        m_pictureBox.Image = image;
                    }
                }
            }
            finally
            {
                await enumerator.DisposeAsync();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                RequestCaptureAbort();
                m_ledAutoDisableTimer.Dispose();
            }

            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The control with which the user picks the scan height in the live picture: it shows the
    /// live view, a line at the picked height and buttons that move the elevator and spin the
    /// object. A click in the picture moves the elevator by the clicked distance from the line.
    /// </summary>
    public class HeightSelectionControl : Control
    {
        private readonly LivestreamView m_liveView;
        private readonly FlowLayoutPanel m_toolBar;
        private (float?, HeightSource) m_selectedHeight;
        private CancellationTokenSource m_startCancel = new CancellationTokenSource();
        private int m_asyncActionsRunning;

        public HeightSelectionControl()
            : this(string.Empty, new LivestreamView())
        {
        }

        public HeightSelectionControl(string styleGroupName, LivestreamView liveView)
        {
            m_liveView = liveView;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            m_toolBar = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, Name = styleGroupName + "ToolBar" };
            m_toolBar.Controls.Add(ToolButton("▲", () => MoveRelative(1.0)));
            m_toolBar.Controls.Add(ToolButton("▼", () => MoveRelative(-1.0)));
            m_toolBar.Controls.Add(ToolButton("⟲", () => RunAsync(MoveSpinLeftFunc)));
            m_toolBar.Controls.Add(ToolButton("⟳", () => RunAsync(MoveSpinRightFunc)));
            Controls.Add(m_toolBar);
            m_liveView.MouseClick += OnLiveViewClick;
        }

        public System.Drawing.Color SymbolMouseDownColor { get; set; }
        public System.Drawing.Color SymbolMouseUpColor { get; set; }
        public System.Drawing.Color SymbolMouseHoverColor { get; set; }
        public System.Drawing.Color HeightLineColor { get; set; }
        public System.Drawing.Color InvalidHeightLineColor { get; set; }
        public System.Drawing.Color DisabledColor { get; set; }
        public bool DrawDisabledMask { get; set; }
        public bool ShowActivationHint { get; set; }

        /// <summary>
        /// Millimetres per camera pixel; a click's distance from the height line is converted
        /// with it.
        /// </summary>
        public double LateralResolution { get; set; }

        public float? DefaultSelectedHeight { get; set; }

        public (float?, HeightSource) SelectedHeight
        {
            get => m_selectedHeight;
            set
            {
                m_selectedHeight = value;
                Invalidate();
            }
        }

        public HeightSelectionState State { get; private set; }

        public event Action<HeightSelectionState> OnActivationChanged;

        public bool IsAsyncActionRunning => m_asyncActionsRunning > 0;

        /// <summary>
        /// Prepares the scanner for the visual height adjustment (token, preselected height) and
        /// returns the tasks for entering that state and for reaching the start position.
        /// </summary>
        public Func<CancellationToken, float?, (Task, Task)> PrepareLiveViewFunc { get; set; }

        public Func<double, Task<float>> MoveElevatorAbsoluteFunc { get; set; }
        public Func<double, Task<float>> MoveElevatorRelativeFunc { get; set; }
        public Func<double, double> MoveRangeRemainingFunc { get; set; }
        public Func<Task> MoveSpinLeftFunc { get; set; }
        public Func<Task> MoveSpinRightFunc { get; set; }

        /// <summary>
        /// Shows the live view inside this control (connect) or gives it back.
        /// </summary>
        public void ConnectToLiveView(bool connect)
        {
            if (connect && m_liveView.Parent != this)
            {
                m_liveView.Dock = DockStyle.Fill;
                Controls.Add(m_liveView);
                m_liveView.BringToFront();
            }
            else if (!connect && m_liveView.Parent == this)
            {
                Controls.Remove(m_liveView);
            }
        }

        public void ShowToolBarButtons(bool visible)
        {
            m_toolBar.Visible = visible;
        }

        /// <summary>
        /// Prepares the scanner, then starts the live picture; an abort request made meanwhile
        /// leaves the control off.
        /// </summary>
        public async Task EnableHeightSelectionMode()
        {
            if (State != HeightSelectionState.Off)
            {
                return;
            }

            m_startCancel = new CancellationTokenSource();
            var cancel = m_startCancel.Token;
            SetState(HeightSelectionState.Starting);
            m_asyncActionsRunning++;
            try
            {
                if (PrepareLiveViewFunc != null)
                {
                    var (entered, moved) = PrepareLiveViewFunc(cancel, SelectedHeight.Item1 ?? DefaultSelectedHeight);
                    await Task.WhenAll(entered ?? Task.CompletedTask, moved ?? Task.CompletedTask);
                }

                if (cancel.IsCancellationRequested)
                {
                    SetState(HeightSelectionState.Off);
                    return;
                }

                m_liveView.StartCapture();
                m_liveView.EnableLEDAndStartAutoDisableTimer();
                SetState(HeightSelectionState.Running);
            }
            finally
            {
                m_asyncActionsRunning--;
            }
        }

        public void RequestAbortAsyncStart()
        {
            m_startCancel.Cancel();
        }

        public void ResetState()
        {
            SetState(HeightSelectionState.Off);
            ShowToolBarButtons(true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int y = Height / 2;
            var lineColor = SelectedHeight.Item1 == null ? InvalidHeightLineColor : HeightLineColor;
            using (var pen = new Pen(lineColor, 2))
            {
                e.Graphics.DrawLine(pen, 0, y, Width, y);
            }

            if (!Enabled && DrawDisabledMask)
            {
                using (var brush = new SolidBrush(DisabledColor))
                {
                    e.Graphics.FillRectangle(brush, ClientRectangle);
                }
            }
        }

        private void SetState(HeightSelectionState state)
        {
            if (State == state)
            {
                return;
            }

            State = state;
            OnActivationChanged?.Invoke(state);
            Invalidate();
        }

        private Button ToolButton(string text, Action click)
        {
            var button = new Button { Text = text, AutoSize = true, FlatStyle = FlatStyle.Flat };
            button.Click += (s, e) => click();
            return button;
        }

        /// <summary>
        /// A click above the middle of the picture moves the elevator up by the clicked distance.
        /// </summary>
        private void OnLiveViewClick(object sender, MouseEventArgs e)
        {
            if (State != HeightSelectionState.Running || LateralResolution <= 0 || m_liveView.Height <= 0)
            {
                return;
            }

            double pixelsPerControlPixel = m_liveView.CameraImageSize.Height > 0
                ? (double)m_liveView.CameraImageSize.Height / m_liveView.Height
                : 1.0;
            MoveRelative((m_liveView.Height / 2 - e.Y) * pixelsPerControlPixel * LateralResolution);
        }

        private void MoveRelative(double deltaMM)
        {
            if (MoveElevatorRelativeFunc == null)
            {
                return;
            }

            if (MoveRangeRemainingFunc != null)
            {
                double remaining = MoveRangeRemainingFunc(deltaMM);
                if (Math.Abs(deltaMM) > Math.Abs(remaining))
                {
                    deltaMM = remaining;
                }
            }

            RunAsync(async () => SelectedHeight = (await MoveElevatorRelativeFunc(deltaMM), HeightSource.Manual));
        }

        private async void RunAsync(Func<Task> action)
        {
            if (action == null)
            {
                return;
            }

            m_asyncActionsRunning++;
            try
            {
                await action();
            }
            finally
            {
                m_asyncActionsRunning--;
            }
        }
    }
}
