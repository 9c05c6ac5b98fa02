/*
 * Draws a selectable flat button with a small icon near its bottom-right corner that shows the
 * current measurement state. The constructor reads the icon size, offset and recoloring settings
 * from customization, then loads one icon file per state. Each file gets an ImageRenderer stored
 * per state, which is rasterized at the icon size and optionally recolored into a cached image.
 * HandleMeasurementStateChange records the new state from any thread and repaints. OnPaint draws
 * the base button, then the cached image for the last state, then the darken effect, and changing
 * StateIconSize rebuilds the cached images from the stored renderers.
 */
using ActivityGUIElements.FlatGUI;
using ActivityGUIElements.FlatGUI.ImageRendering;
using SO.ViewUI;
using SO_Drawing;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Tools;
namespace FlatGUIFramework
{
    public class MeasurementStatusFlatImageButton : SelectFlatImageButton
    {
        /// <summary>
        /// Starts at INITIAL and selects which cached image is painted; each state change is
        /// compared against it so that a repaint happens only when the state actually differs.
        /// </summary>
        protected SO.ViewUI.State m_lastMeasurementState = SO.ViewUI.State.INITIAL;

        /// <summary>
        /// Size of measurement status image (e.g. images representing a scanned mesh model)
        /// </summary>
        private Size m_stateIconSize;

        /// <summary>
        /// Offset from the bottom right corner. X-offset is negative (right-aligned) and Y-offset is negative (bottom-aligned)
        /// </summary>
        private Point m_stateIconBottomRightOffset;

        /// <summary>
        /// Do state icons need to be re-colored?
        /// </summary>
        private bool m_stateIconRecoloring;

        /// <summary>
        /// Color with which the state icon of Scanned state will be multiplied with
        /// </summary>
        private Color m_stateIconScannedMultiplyColor;

        /// <summary>
        /// Color that will be replaced in the state icon of Meshed state
        /// </summary>
        private Color m_stateIconMeshedReplaceColor;

        /// <summary>
        /// Color with which the state icon of Meshed state will be multiplied with
        /// 
        /// Multiplication is done after color replacement 
        /// </summary>
        private Color m_stateIconMeshedMultiplyColor;

        /// <summary>
        /// ImageRenderer container
        /// </summary>
        private IDictionary<State, ImageRenderer> m_rendererForStateImages = new Dictionary<State, ImageRenderer>();

        /// <summary>
        /// Container for state images
        /// </summary>
        private IDictionary<State, Image> m_imageForState = new Dictionary<State, Image>();

        /// <summary>
        /// Without customization the icon is 16x16, offset (-26,-26), not recolored, and all colors
        /// are White. For each state the property "IconFor" plus the enum name is looked up, e.g.
        /// "IconForSCANNED". A state with no configured or existing file gets no icon.
        /// </summary>
        public MeasurementStatusFlatImageButton(string customizationName, INamedSelectable selectable, string displayName) : base(selectable, displayName)
        {
            this.DrawingFlags = DrawFlags.PaintBackColor;

            IList<State> states = Tools.EnumUtils.AllTypedEnumValues<State>();

            m_stateIconSize = Customization.GetSize(customizationName, "StateIconSize", new Size(16, 16));
            m_stateIconBottomRightOffset = Customization.GetPoint(customizationName, "StateIconBottomRightOffset", new Point(-26, -26));

            m_stateIconRecoloring = Customization.GetBoolean(customizationName, "StateIconRecoloring", false);
            m_stateIconScannedMultiplyColor = Customization.GetColorOrDefault(customizationName, "StateIconScannedMultiplyColor", Color.White);
            m_stateIconMeshedReplaceColor = Customization.GetColorOrDefault(customizationName, "StateIconMeshedReplaceColor", Color.White);
            m_stateIconMeshedMultiplyColor = Customization.GetColorOrDefault(customizationName, "StateIconMeshedMultiplyColor", Color.White);

            for (int i = 0; i < states.Count; i++)
            {
                State state = states[i];
                string propertyName = "IconFor" + state.ToString();
                // The cast to FilePath selects the path overload, which builds and stores a
                // renderer before caching the image.
                SetIconForState(state, Customization.GetButtonIconFilename(customizationName, propertyName, (FilePath)null));
            }

            this.Invalidate();
        }

        public void HandleMeasurementStateChange(State state)
        {
            // Invoke runs this method again on the UI thread and waits for it, because Enabled and
            // Invalidate must be used from the thread that owns the control.
            if (this.InvokeRequired)
            {
                this.Invoke(new Action<State>(this.HandleMeasurementStateChange), state);
            }
            else
            {
                // Disabled only during IN_INTERCEPTION_PHASE; Enabled is reassigned on every call,
                // even when the state is unchanged.
                this.Enabled = (state != State.IN_INTERCEPTION_PHASE);

                bool stateChanged = (m_lastMeasurementState != state);
                m_lastMeasurementState = state;

                if (stateChanged)
                {
                    this.Invalidate();
                }
            }
        }

        /// <summary>
        /// A null image removes the cached image, so nothing is drawn for that state. Any stored
        /// renderer is kept, so RecreateIconImages will bring the image back.
        /// </summary>
        public void SetIconForState(State state, Image image)
        {
            if (image == null)
            {
                m_imageForState.Remove(state);
                return;
            }

            m_imageForState[state] = image;
        }

        public void SetIconForState(State state, FilePath path)
        {
            // A null or missing path returns early and leaves any earlier renderer and image for
            // the state in place.
            if (path == null || !path.FileExists())
            {
                return;
            }

            ImageRenderer renderer = ImageRendererFactory.RendererForFullPath(path);

            // Removing first lets a new renderer replace an old one; Add alone throws on a
            // duplicate key.
            m_rendererForStateImages.Remove(state);
            m_rendererForStateImages.Add(state, renderer);

            Image image = CreateStateImageFromRenderer(state, renderer);

            SetIconForState(state, image);
        }

        public Image CreateStateImageFromRenderer(State state, ImageRenderer renderer)
        {
            // Recoloring here is baked into the cached image once. The ForeColor recoloring in
            // RenderMeasurementStateIcon is applied again at each paint.
            Image image = renderer.DrawImage(this.StateIconSize, true);

            if (m_stateIconRecoloring)
            {
                // States other than EXECUTING_SCAN, SCANNED and MESHED keep the rendered colors.
                switch (state)
                {
                    case State.EXECUTING_SCAN:
                    case State.SCANNED:
                        {
                            image = Image2D.ColorMultiply(image, m_stateIconScannedMultiplyColor);
                            break;
                        }
                    case State.MESHED:
                        {
                            // Tolerance 0u replaces only the configured color to White before the
                            // multiply step.
                            image = Image2D.ReplaceOneColor(image, m_stateIconMeshedReplaceColor, 0u, false, Color.White, true);
                            image = Image2D.ColorMultiply(image, m_stateIconMeshedMultiplyColor);
                            break;
                        }
                }
            }

            return image;
        }

        public Size StateIconBottomRightOffset
        {
            set
            {
                // The Size is copied into a Point, e.g. Size(-26,-26) places the icon's top-left
                // 26 pixels left of and above the display rectangle's bottom-right corner. There
                // is no getter.
                m_stateIconBottomRightOffset = new Point(value);
                this.Invalidate();
            }
        }

        public Size StateIconSize
        {
            get
            {
                return m_stateIconSize;
            }
            set
            {
                // Setting an equal size skips the rebuild and repaint.
                if (value != m_stateIconSize)
                {
                    m_stateIconSize = value;
                    RecreateIconImages();
                    this.Invalidate();
                }
            }
        }

        public override Color BackColorDisabled
        {
            get
            {
                // A selected button that is disabled, for example during the interception phase,
                // keeps the toggled color, so it still looks selected.
                if (this.IsSelected())
                {
                    return this.BackColorToggled;
                }
                else
                {
                    return base.BackColorDisabled;
                }
            }
        }

        public override Size GetPreferredSize(Size size)
        {
            Size preferredSize = base.GetPreferredSize(size);

            // Only AutoSize buttons reserve room for the icon.
            if (!this.AutoSize)
            {
                return preferredSize;
            }

            Point absoluteOffset = new Point(Math.Abs(m_stateIconBottomRightOffset.X), Math.Abs(m_stateIconBottomRightOffset.Y));
            // The room is the absolute offset plus the icon size. With the defaults that is
            // 26+16=42 added to both width and height.
            Size offsetSize = new Size(absoluteOffset.X + this.StateIconSize.Width, absoluteOffset.Y + this.StateIconSize.Height);

            return Size.Add(preferredSize, offsetSize);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // Order matters: the icon is drawn over the base button, and the darken effect is
            // drawn last so it also covers the icon.
            base.OnPaint(pevent);

            RenderMeasurementStateIcon(pevent);
            this.DrawDarkenEffect(pevent);
        }

        protected void RenderMeasurementStateIcon(PaintEventArgs pevent)
        {
            Image image = null;
            // A state without a cached image draws no icon.
            if (m_imageForState.TryGetValue(m_lastMeasurementState, out image))
            {
                Point location = GetMeasurementStateIconLocation();

                Image iconImage = image;

                // The same ForeColor recoloring as the button's main icon is applied on top of any
                // recoloring baked in at creation.
                if (this.IconRecoloring)
                {
                    if (this.Effects.HasFlag(Effects.IconRecoloringUsingForeColorMultiply))
                    {
                        iconImage = Image2D.ColorMultiply(iconImage, this.ForeColor);
                    }
                    else
                    {
                        iconImage = Image2D.ReplaceOneColor(iconImage, this.IconColorToBeReplaced, this.IconRecoloringTolerance, true, this.ForeColor, true);
                    }

                    if (this.IsMouseOver && this.Effects.HasFlag(Effects.IconRecoloringMouseOverUsingForeColorAdd))
                    {
                        iconImage = Image2D.AddColor(iconImage, this.ForeColor);
                    }
                }

                pevent.Graphics.DrawImage(iconImage, location);
            }
        }

        protected Point GetMeasurementStateIconLocation()
        {
            // E.g. a display rectangle with Right 100 and Bottom 60 and offset (-26,-26) gives
            // (74,34); a 16x16 icon then ends at (90,50), inside the rectangle.
            return new Point(DisplayRectangle.Right + m_stateIconBottomRightOffset.X,
                DisplayRectangle.Bottom + m_stateIconBottomRightOffset.Y);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
        }

        private void RecreateIconImages()
        {
            // Clearing first means an image set through the Image overload without a renderer is
            // dropped and not rebuilt; only states with a stored renderer get new images.
            m_imageForState.Clear();

            IList<State> states = Tools.EnumUtils.AllTypedEnumValues<State>();

            for (int i = 0; i < states.Count; i++)
            {
                State state = states[i];
                ImageRenderer renderer = null;

                if (m_rendererForStateImages.TryGetValue(state, out renderer))
                {
                    SetIconForState(state, CreateStateImageFromRenderer(state, renderer));
                }
            }
        }
    }
}
