/*
 * A tab button that keeps its toggled look in step with a tab view model and draws a small icon
 * for the current measurement state near its bottom-right corner. A click on an enabled button
 * raises SelectedChanged and selects the view model, and SetSelected updates both sides only where
 * they differ. State updates arrive either as the view's state, which is mapped onto State, or
 * directly as State, and they enable or disable the button and repaint it. The icons are rendered
 * once per State from the ScanTabButtonTemplate customization and are shared by all instances.
 * Painting recolors temporary copies and disposes them, leaving the cached icons intact.
 */
using SO.Resources;
using SO_Drawing;
using System;
using System.Collections.Generic;
using System.Drawing;
using Activity.ViewModels;
using ActivityGUIElements.FlatGUI.ImageRendering;
using System.Windows.Forms;
using Tools;
using MelbeRix;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using ActivityGUIElements.FlatGUI;

namespace Activity.Views
{
    internal sealed class TabButton : FlatImageButton, ISignalingSelected
    {
        public event Action<bool> SelectedChanged;

        public TabButton(ITabVm tabVm, String displayName)
        {
            m_tabVm = tabVm;
            Text = displayName;
            // Disabled buttons ignore clicks, for example while the state is Calculating. This
            // path raises the event even when the button is already toggled.
            Click += (object a, EventArgs b) =>
            {
                if (Enabled)
                {
                    SelectedChanged?.Invoke(true);
                    m_tabVm.SetSelected(true);
                }
            };

            DrawingFlags = DrawEffects.DarkenMouseOver;
            Invalidate();
        }

        /// <summary>
        /// A toggled tab that is disabled keeps its toggled color, so the selected tab still looks
        /// selected while it is calculating.
        /// </summary>
        public override Color BackColorDisabled => Toggled ? BackColorToggled : base.BackColorDisabled;

        public ITabVm TabVm => m_tabVm;

        public string SelectableName() => m_tabVm.SelectableName();

        public void SetSelected(bool selected)
        {
            // The event fires only when Toggled really changes. The view model is written only
            // when it differs, which avoids redundant calls that could come back here.
            if(Toggled != selected)
            {
                Toggled = selected;
                SelectedChanged?.Invoke(selected);
            }
            if(m_tabVm.IsSelected() != selected)
            {
                m_tabVm.SetSelected(selected);
            }
        }

        /// <summary>
        /// The new scan workflow reports the state of its view: nothing yet, point clouds, a mesh,
        /// a mesh with rescan point clouds, or another mix.
        /// </summary>
        public void HandleMeasurementStateChange(SO.ViewUI.State state)
        {
            // Any view state not listed here, such as another mix of clouds and meshes, falls back
            // to PMT.
            switch (state)
            {
                case SO.ViewUI.State.Unprocessed: HandleMeasurementStateChange(State.Empty); break;
                case SO.ViewUI.State.Scanned: HandleMeasurementStateChange(State.PCM); break;
                case SO.ViewUI.State.Meshed: HandleMeasurementStateChange(State.MSH); break;
                case SO.ViewUI.State.MeshedWithRescan: HandleMeasurementStateChange(State.PCM_MESH); break;
                default: HandleMeasurementStateChange(State.PMT); break;
            }
        }

        public void HandleMeasurementStateChange(State state) {
            // When this call returns true, the method returns at once, so the rest runs only in
            // the invocation it makes itself.
            if (EventHandling.InvokeOnlyIfRequired<State>(this, HandleMeasurementStateChange, state)) { return; }
            Enabled = (state != State.Calculating);

            // A repaint is requested only when the state actually changes.
            bool stateHasChanged = !m_lastMeasurementState.Equals(state);
            m_lastMeasurementState = state;
            if (stateHasChanged) {
                Invalidate();
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
           Size size = base.GetPreferredSize(proposedSize);
            if (!AutoSize)
            {
                return size;
            }

            // With the default offset (-26,-26) and size 16x16, auto-sizing adds 42x42 pixels to
            // the base preferred size.
            Point extraPadding   = new Point(Math.Abs(m_stateIconBottomRightOffset.X), 
                                             Math.Abs(m_stateIconBottomRightOffset.Y));

            Size extraSpaceForIcon = new Size(extraPadding.X + m_stateIconSize.Width, 
                                              extraPadding.Y + m_stateIconSize.Height);

            return Size.Add(size, extraSpaceForIcon);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            RenderMeasurementStateIcon(pevent);
            DrawDarkenEffect(pevent);
        }

        protected void RenderMeasurementStateIcon(PaintEventArgs pevent)
        {
            if (!m_imagesForState.TryGetValue(m_lastMeasurementState, out var stateIcon)) { return; }

            // The icon's top-left corner is placed here. For a 100x40 display rectangle at the
            // origin and the default offset, this is (74,14).
            Point bottomRight = new Point(DisplayRectangle.Right  + m_stateIconBottomRightOffset.X, 
                                          DisplayRectangle.Bottom + m_stateIconBottomRightOffset.Y);

            var iconToRender = stateIcon;

            // With AddForegroundColor the icon is multiplied by ForeColor. Otherwise pixels close
            // to IconColorToBeReplaced, within the tolerance, are replaced by ForeColor.
            if (IconRecoloring)
            {
                if (Effects.HasFlag(Effects.AddForegroundColor))
                {
                    iconToRender = SO_Drawing.Image2D.ColorMultiply(iconToRender, ForeColor);
                }
                else
                {
                    iconToRender = SO_Drawing.Image2D.ReplaceOneColor(iconToRender, IconColorToBeReplaced, IconRecoloringTolerance, true,
                                                                      ForeColor, true);
                }

                if (IsMouseOver && Effects.HasFlag(Effects.AddMouseOverColor))
                {
                    var recoloredIcon = iconToRender;
                    iconToRender = Image2D.AddColor(iconToRender, ForeColor);
                    // The intermediate copy is disposed only if AddColor returned a new image and
                    // the copy is not the cached icon.
                    if (!ReferenceEquals(recoloredIcon, iconToRender) && !ReferenceEquals(recoloredIcon, stateIcon))
                    {
                        recoloredIcon.Dispose();
                    }
                }
            }

            pevent.Graphics.DrawImage(iconToRender, bottomRight);
            // Cached icons belong to the static dictionary and are shared by all buttons, so only
            // derived copies may be disposed.
            if (!ReferenceEquals(iconToRender, stateIcon))
            {
                iconToRender.Dispose();
            }
        }

        private static Dictionary<State, Image> CreateImagesForStates(IList<State> states, Size stateIconSize)
        {
            var result = new Dictionary<State, Image>();

            foreach (var state in states)
            {
                // The lookup key is "IconFor" plus the enum name, for example IconForPCM. A state
                // without a file gets no entry and is drawn without an icon.
                var stateIconInfo = Customization.GetButtonIconFilename(CustomizationTemplate, $"IconFor{state}", null);
                if (stateIconInfo == null) { continue; }

                Image stateIcon = ImageRendererFactory.RendererForFullPath(stateIconInfo).DrawImage(stateIconSize);

                if (Customization.GetBoolean(CustomizationTemplate, "StateIconRecoloring", false))
                {
                    // Empty and RequiresApproval are only multiplied by a color, while PCM first
                    // has one color replaced by white at zero tolerance and is then multiplied.
                    if(state == State.Empty || state == State.RequiresApproval)
                    {
                        Color multiplyColor = Customization.GetColorOrDefault(CustomizationTemplate, "StateIconScannedMultiplyColor", Color.White);

                        stateIcon = SO_Drawing.Image2D.ColorMultiply(stateIcon,                 multiplyColor);
                    }
                    if (state == State.PCM) {
                        Color replaceColor  = Customization.GetColorOrDefault(CustomizationTemplate, "StateIconMeshedReplaceColor",  Color.White);
                        Color multiplyColor = Customization.GetColorOrDefault(CustomizationTemplate, "StateIconMeshedMultiplyColor", Color.White);

                        stateIcon = SO_Drawing.Image2D.ReplaceOneColor(stateIcon, replaceColor, 0, false, Color.White, true);
                        stateIcon = SO_Drawing.Image2D.ColorMultiply(stateIcon,                 multiplyColor);
                    }
                }

                result.Add(state, stateIcon);
            }

            return result;
        }

        private static readonly Size  m_stateIconSize               = Customization.GetSize(         CustomizationTemplate, "StateIconSize", new Size(16, 16));
        private static readonly Point m_stateIconBottomRightOffset  = Customization.GetPoint(        CustomizationTemplate, "StateIconBottomRightOffset", new Point(-26, -26));

        /// <summary>
        /// Static initializers run in textual order, so m_stateIconSize must stay declared above
        /// this line. Otherwise an empty Size would be passed in.
        /// </summary>
        private static readonly Dictionary<State, Image> m_imagesForState = CreateImagesForStates(Tools.EnumUtils.AllTypedEnumValues<State>(), m_stateIconSize);

        /// <summary>
        /// Until the first state update, this holds State's zero value.
        /// </summary>
        private State m_lastMeasurementState;
        private const string CustomizationTemplate = "ScanTabButtonTemplate";
        private readonly ITabVm m_tabVm;
    }
}
