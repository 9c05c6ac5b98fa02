using ActivityGUIElements.FlatGUI.Layout.Utils;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The FlatBox class is a custom form class that provides a customizable dialog box with flat design and optional overlay.
    /// </summary>
    public abstract partial class FlatBox : Form
    {
        /// <summary>
        /// Sets the parameters and initializes the dialog box.
        /// </summary>
        public FlatBox()
        {
            SuspendLayout();
            InitializeComponent();
            Initialize();
            ResumeLayout();
        }
        /// <summary>
        /// Gets or sets the center location of the dialog box.
        /// </summary>
        /// <value>
        /// The center location of the dialog box.
        /// </value>
        public Centering CenterLocation { get; set; }

        /// <summary>
        /// Gets or sets the ratio of the left border to the width of the dialog box.
        /// </summary>
        /// <value>
        /// The ratio of the left border to the width of the dialog box.
        /// </value>
        public float LeftBorderRatio { get; set; }

        /// <summary>
        /// Gets or sets the ratio of the right border to the width of the dialog box.
        /// </summary>
        /// <value>
        /// The ratio of the right border to the width of the dialog box.
        /// </value>
        public float RightBorderRatio { get; set; }

        /// <summary>
        /// Gets or sets the ratio of the width of the dialog box to the width of its owner window.
        /// </summary>
        /// <value>
        /// The ratio of the width of the dialog box to the width of its owner window.
        /// </value>
        public float WidthRatio { get; set; }

        /// <summary>
        /// Gets or sets the fixed width of the dialog box.
        /// </summary>
        /// <value>
        /// The fixed width of the dialog box.
        /// </value>
        public int FixedWidth { get; set; }

        /// <summary>
        /// Gets or sets the fixed height of the dialog box.
        /// </summary>
        /// <value>
        /// The fixed height of the dialog box.
        /// </value>
        public int FixedHeight { get; set; }


        /// <summary>
        /// Overlay form that is shown when dialog box is shown
        /// </summary>
        protected Form myOverlayForm { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the layout is locked and prevents changes made.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the layout is locked; otherwise, <c>false</c>.
        /// </value>
        protected bool LayoutLock { get; set; }

        /// <summary>
        /// Shows the modal dialog box with the specified owner.
        /// </summary>
        /// <param name="owner">The owner window of the dialog box.</param>
        public void ShowModal(Form owner)
        {
            // Owner must be set first, because the width and centring below read it.
            Owner = owner;
            ResumeLayout(true);
            SetInitialLocation();
            // ShowDialog blocks until the dialog closes, so the overlay has to be shown before it
            // and is closed after it returns. Every call creates a new overlay.
            myOverlayForm = new FlatOverlay(owner);
            myOverlayForm.Show(owner);
            ShowDialog(owner);
            myOverlayForm.Close();
        }

        /// <summary>
        /// Handles the Layout event of the dialog box.
        /// </summary>
        /// <param name="levent">The <see cref="LayoutEventArgs"/> instance containing the event data.</param>
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Runs on every layout pass, after the base layout, so subclasses see the final
            // bounds.
            UpdateLayout();
        }

        /// <summary>
        /// Initializes the dialog box with default values.
        /// </summary>
        protected void Initialize()
        {
            FormBorderStyle = FormBorderStyle.None;
            // Manual start position stops Windows from overriding the position worked out in
            // SetBoundsCore.
            StartPosition = FormStartPosition.Manual;
            Padding = new Padding(0, 50, 0, 60);
            Margin = new Padding(0, 0, 0, 0);
            ShowInTaskbar = false;

            CenterLocation = Centering.Horizontal | Centering.Vertical;
            LeftBorderRatio = 0.25f;
            RightBorderRatio = 0.25f;
            WidthRatio = 1f;
            // A value of -1, or anything up to 0, means no fixed size.
            FixedWidth = -1;
            FixedHeight = -1;
        }

        /// <summary>
        /// Updates the layout of the dialog box.
        /// </summary>
        protected virtual void UpdateLayout() { }

        /// <summary>
        /// Sets the initial location of the dialog box.
        /// </summary>
        protected void SetInitialLocation()
        {
            // Auto-sized dialogs keep their own width and side padding.
            if (AutoSize)
            {
                return;
            }

            int width = Width;
            if (FixedWidth > 0)
            {
                width = FixedWidth;
            }
            else
            {
                if (Owner != null)
                    width = (int)(Owner.Size.Width * WidthRatio);
            }

            // Setting Width goes through SetBoundsCore, which also recentres the dialog.
            Width = width;

            ResumeLayout(true);

            // Example: a width of 800 with both ratios at 0.25 gives 200 of padding on each side,
            // leaving 400 for content. The casts truncate.
            int left = (int)(Width * LeftBorderRatio);
            int right = (int)(Width * RightBorderRatio);
            Padding = new Padding(left, Padding.Top, right, Padding.Bottom);
        }

        /// <summary>
        /// Handles the setting of bounds of the dialog box.
        /// </summary>
        /// <param name="x">The X-coordinate of the dialog box.</param>
        /// <param name="y">The Y-coordinate of the dialog box.</param>
        /// <param name="width">The width of the dialog box.</param>
        /// <param name="height">The height of the dialog box.</param>
        /// <param name="specified">The bounds specified.</param>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            int newX = 0;
            int newY = 0;

            // Calculate the position and size based on the owner window
            if (Owner != null && !CenterLocation.HasFlag(Centering.None))
            {
                Point p = Owner.PointToScreen(Point.Empty);
                newX = p.X;
                newY = p.Y;

                // Sizes not named in specified keep the current values, so a pure move still
                // recentres using the real size.
                int newWidth = Width;
                int newHeight = Height;

                if (specified.HasFlag(BoundsSpecified.Width) || specified.HasFlag(BoundsSpecified.All) || specified.HasFlag(BoundsSpecified.Size))
                {
                    newWidth = width;
                }

                if (specified.HasFlag(BoundsSpecified.Height) || specified.HasFlag(BoundsSpecified.All) || specified.HasFlag(BoundsSpecified.Size))
                {
                    newHeight = height;
                }

                if (FixedWidth > 0)
                {
                    newWidth = FixedWidth;
                }
                if (FixedHeight > 0)
                {
                    newHeight = FixedHeight;
                }

                if (CenterLocation.HasFlag(Centering.Horizontal))
                {
                    // Example: an owner at screen X 100 and 1000 wide, with a dialog 400 wide,
                    // gives 100 + 500 - 200 = 400.
                    newX = p.X + Owner.Width / 2 - newWidth / 2;
                }

                if (CenterLocation.HasFlag(Centering.Vertical))
                {
                    newY = p.Y + Owner.Height / 2 - newHeight / 2;
                }

                height = newHeight;
                width = newWidth;
            }

            // Fixed sizes also apply when there is no owner, so they win in every case.
            if (FixedWidth > 0)
            {
                width = FixedWidth;
            }

            if (FixedHeight > 0)
            {
                height = FixedHeight;
            }

            // Location is added because this method always supplies its own X and Y, whatever the
            // caller asked for.
            base.SetBoundsCore(newX, newY, width, height, specified | BoundsSpecified.Location);
        }

        /// <summary>
        /// The event is invoked before the dialog box is closed.
        /// </summary>
        /// <param name="e">The <see cref="FormClosingEventArgs"/> instance containing the event data.</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // If a handler cancelled the close, the dialog stays open.
            if (e.Cancel)
            {
                return;
            }

            // This returns focus to the parent window.
            Owner?.Activate();
        }
    }
}
