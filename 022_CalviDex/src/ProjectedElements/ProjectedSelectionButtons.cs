/*
 * Projects a row of round selection buttons with icons and turns hand pokes seen by the scanner
 * into selection events. With one to three icons, each icon gets its own fixed Current button.
 * With four or more, a single Current0 button shows the icon at SelectedIndex, and Left and Right
 * arrow buttons step through the rest as a carousel. A ProjectedButtonMonitor per button feeds
 * activation and click events to the handlers below, which change m_animation and
 * m_selectionButtonAboutToBeClicked; Update advances arrow animations over time and commits the
 * new SelectedIndex. AddToProjectionFrame snapshots that state under m_animationLock and writes
 * keyed render configs that use the quads CreateOpenGLDataCore builds, StartMonitoring turns input
 * on, and Dispose releases the monitors and OpenGL data.
 */
using ActivityControl;
using SharpGL;
using SO.Logging;
using SO.ScannerInfo;
using SO.StereoSensorFacade.EventArgs;
using CalviDex.ProjectedElements.Renderables;
using CalviDex.RegionMonitoring;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using UnitsNet;

namespace CalviDex.ProjectedElements
{
    /// <summary>
    /// Monitor callbacks, Update and AddToProjectionFrame all touch the same selection state, so
    /// three lock objects split it: m_animationLock guards m_animation and SelectedIndex changes,
    /// m_singleButtonPressedOnlyLock guards m_lastButtonPressedAt, and
    /// m_selectionButtonAboutToBeClickedLock guards the pending modal click.
    /// </summary>
    internal sealed class ProjectedSelectionButtons : ProjectedElement, IAnimation, IDisposable
    {
        /// <summary>
        /// Index into m_projectedIcons of the icon drawn on Current0; the two- and three-button
        /// layouts draw SelectedIndex + 1 and + 2 on the other Current buttons. Update changes it
        /// under m_animationLock when an arrow animation finishes.
        /// </summary>
        public int SelectedIndex;
        private readonly Scanner Scanner;
        private readonly CabinMonitor CabinInteriorMonitor;
        /// <summary>
        /// Coverage fraction of the cabin monitor's OutsideRegion above which button input is
        /// discarded, if that region's last update carries a TimeSpan under 500 ms.
        /// </summary>
        public float MaxOutsideCoverage = 0.12f;
        /// <summary>
        /// Duration of an arrow animation; Update divides each tick's deltaTime by it, so with 16
        /// ms ticks progress grows by 0.08 per tick.
        /// </summary>
        public TimeSpan ButtonSelectionChangeAnimationTime = TimeSpan.FromMilliseconds(200);
        /// <summary>
        /// When false, MaybeCircularIndex returns -1 past either end of the icon list, which hides
        /// the arrow on that side and blocks presses that would step past the end.
        /// </summary>
        public bool WrapAround = true;
        /// <summary>
        /// These sizes, angles and radial positions (through LeftRightButtonRadialPosition) are
        /// read only by SetInitialPositions, which the constructor calls before the monitors are
        /// made. Changing them afterwards moves neither the drawn buttons nor the monitored
        /// regions.
        /// </summary>
        public Length SelectedButtonSize = Length.FromCentimeters(2.7);
        public Length LeftRightIconSize = Length.FromCentimeters(2.7);
        public Length LeftRightButtonSize = Length.FromCentimeters(1);
        public Angle SelectedButtonAngularPosition = Angle.FromDegrees(0);
        public Angle LeftRightIconAngleOffset = Angle.FromDegrees(30);
        public Angle LeftRightButtonAngleOffset = Angle.FromDegrees(50);
        private readonly Angle LeftRightButtonAdditionalRotation = Angle.FromDegrees(10);
        /// <summary>
        /// Extra width added to the Current button border and to its icon border; the icon-border
        /// share is scaled by how much the icon has shrunk.
        /// </summary>
        public Length SelectedButtonBorderOffset = Length.FromMillimeters(3);
        public Length LeftRightIconBorderOffset = Length.FromMillimeters(3);
        public double SelectedButtonRadialPosition = 0.7;
        public double LeftRightIconRadialPosition = 0.7;
        public double LeftRightButtonRadialPosition = 0.7;
        /// <summary>
        /// ZOffset values in millimeters that fix the stacking of overlapping quads: fading side
        /// icons 0, icon moving to the center 0.1, center icon 0.2, selection border 0.3. Each icon
        /// border sits 0.05 higher than its icon.
        /// </summary>
        private const double IconBorderLayerOffset = 0.05;
        private const double LeftRightFadeInOutIconLayer = 0;
        private const double LeftRightMovingToCenterIconLayer = 0.1;
        private const double CenterIconLayer = 0.2;
        private const double SelectionButtonBorderLayer = 0.3;
        /// <summary>
        /// One monitor per button in the chosen layout; its key set decides what
        /// AddToProjectionFrame draws and how the Current handlers map a button to an index.
        /// </summary>
        private readonly Dictionary<SelectionButtonType, ProjectedButtonMonitor> m_projectedButtonRegions = new Dictionary<SelectionButtonType, ProjectedButtonMonitor>();
        /// <summary>
        /// Guards m_lastButtonPressedAt; presses on a different monitor within 100 ms of the
        /// recorded one are ignored, so only one button reacts to a single poke.
        /// </summary>
        public readonly object m_singleButtonPressedOnlyLock = new object();
        /// <summary>
        /// Monitor that last registered a press, plus a stopwatch restarted at that press; the null
        /// monitor means none yet.
        /// </summary>
        public (object Monitor, Stopwatch SinceLastPress) m_lastButtonPressedAt = (null, Stopwatch.StartNew());
        private readonly object m_selectionButtonAboutToBeClickedLock = new object();
        /// <summary>
        /// Current button whose click is pending until the outside region is free; while set, input
        /// on the other buttons is reset and ignored.
        /// </summary>
        private SelectionButtonType? m_selectionButtonAboutToBeClicked;
        /// <summary>
        /// Button placements per button type, made by SetInitialPositions. Icon positions equal
        /// button positions except in the carousel layout, where side icons sit at
        /// LeftRightIconAngleOffset while the arrows sit at LeftRightButtonAngleOffset.
        /// </summary>
        private IDictionary<SelectionButtonType, ImageProjectionSettings> ProjectedButtonInitialPositions;
        private IDictionary<SelectionButtonType, ImageProjectionSettings> ProjectedIconInitialPositions;
        /// <summary>
        /// Bitmap and quad for every button type, including unused ones; quads stay null until
        /// CreateOpenGLDataCore fills them.
        /// </summary>
        private readonly IDictionary<SelectionButtonType, (Bitmap Image, TexturedQuad QuadRenderer)> m_projectedButtons;
        /// <summary>
        /// Pressed border image plus its animation image; both go into one quad that
        /// DrawSelectionButton fades with an alpha value.
        /// </summary>
        private (Bitmap Image, Bitmap ImageAnimation, TexturedQuad QuadRenderer) m_projectedSelectedButtonBorderAnimation;
        private (Bitmap Image, TexturedQuad QuadRenderer) m_projectedLeftRightIconBorder;
        /// <summary>
        /// Icons in selection order; the second item is null until CreateOpenGLDataCore replaces it
        /// with the icon's quad.
        /// </summary>
        private readonly List<(Bitmap Image, IOpenGLObject QuadData)> m_projectedIcons = new List<(Bitmap Image, IOpenGLObject QuadData)>();
        private readonly object m_animationLock = new object();
        /// <summary>
        /// Running press or arrow animation, or null; AddToProjectionFrame draws from a clone so
        /// the handlers can keep changing the original.
        /// </summary>
        private Animation m_animation;
        private readonly Logger log = Logger.GetLogger("ProjectedSelectionButtons");

        /// <summary>
        /// Picks the layout from the icon count, creates one monitor per button, then stores
        /// bitmaps whose quads are built later in CreateOpenGLDataCore.
        /// </summary>
        public ProjectedSelectionButtons(string uniquePrefix, Scanner scanner, CabinMonitor cabinInteriorMonitor, Dictionary<CachedImageType, Bitmap> buttonImages, List<Bitmap> icons, IDictionary<int, float> axesPosition = null) : base(uniquePrefix)
        {
            Enabled = true;

            Scanner = scanner;
            CabinInteriorMonitor = cabinInteriorMonitor;

            // Must run before the monitors are created, because CreateSelectionButtonMonitor
            // derives each monitored region from ProjectedButtonInitialPositions.
            SetInitialPositions(icons.Count);

            Bitmap borderedImage;

            switch (icons.Count)
            {
                case 0:
                    // Zero icons is not a supported layout; no monitor is created for it.
                    Trace.Assert(false);
                    break;
                case 1:
                    m_projectedButtonRegions[SelectionButtonType.Current0] = CreateSelectionButtonMonitor(SelectionButtonType.Current0, cabinInteriorMonitor, axesPosition);
                    break;
                case 2:
                    m_projectedButtonRegions[SelectionButtonType.Current0] = CreateSelectionButtonMonitor(SelectionButtonType.Current0, cabinInteriorMonitor, axesPosition);
                    m_projectedButtonRegions[SelectionButtonType.Current1] = CreateSelectionButtonMonitor(SelectionButtonType.Current1, cabinInteriorMonitor, axesPosition);
                    break;
                case 3:
                    m_projectedButtonRegions[SelectionButtonType.Current0] = CreateSelectionButtonMonitor(SelectionButtonType.Current0, cabinInteriorMonitor, axesPosition);
                    m_projectedButtonRegions[SelectionButtonType.Current1] = CreateSelectionButtonMonitor(SelectionButtonType.Current1, cabinInteriorMonitor, axesPosition);
                    m_projectedButtonRegions[SelectionButtonType.Current2] = CreateSelectionButtonMonitor(SelectionButtonType.Current2, cabinInteriorMonitor, axesPosition);
                    break;
                // Four or more icons use the carousel: one Current0 button plus Left and Right
                // arrows.
                default:
                    m_projectedButtonRegions[SelectionButtonType.Left] = CreateSelectionButtonMonitor(SelectionButtonType.Left, cabinInteriorMonitor, axesPosition);
                    m_projectedButtonRegions[SelectionButtonType.Current0] = CreateSelectionButtonMonitor(SelectionButtonType.Current0, cabinInteriorMonitor, axesPosition);
                    m_projectedButtonRegions[SelectionButtonType.Right] = CreateSelectionButtonMonitor(SelectionButtonType.Right, cabinInteriorMonitor, axesPosition);
                    break;
            }

            // Quads are null here and are filled by CreateOpenGLDataCore once an OpenGL context
            // exists.
            foreach (var icon in icons)
            {
                m_projectedIcons.Add((icon, null));
            }

            // The Left arrow is a horizontally mirrored copy of the Right arrow image; cloning
            // first keeps the shared RightButton bitmap unmirrored.
            borderedImage = (Bitmap)buttonImages[CachedImageType.RightButton].Clone();
            borderedImage.RotateFlip(RotateFlipType.RotateNoneFlipX);
            // All five button types get an entry whatever the layout, so CreateOpenGLDataCore
            // builds a quad for each, and the three Current buttons share one border bitmap.
            m_projectedButtons = new Dictionary<SelectionButtonType, (Bitmap, TexturedQuad)>
            {
                { SelectionButtonType.Current0, (buttonImages[CachedImageType.CurrentButtonBorder], null) },
                { SelectionButtonType.Current1, (buttonImages[CachedImageType.CurrentButtonBorder], null) },
                { SelectionButtonType.Current2, (buttonImages[CachedImageType.CurrentButtonBorder], null) },
                { SelectionButtonType.Left, (borderedImage, null) },
                { SelectionButtonType.Right, (buttonImages[CachedImageType.RightButton], null) },
            };
            m_projectedSelectedButtonBorderAnimation = (
                buttonImages[CachedImageType.CurrentButtonBorderPressed],
                buttonImages[CachedImageType.CurrentButtonBorderAnimation],
                null
            );
            m_projectedLeftRightIconBorder = (buttonImages[CachedImageType.LeftRightIconBorder], null);
        }

        /// <summary>
        /// Starts every monitor created by the constructor; no hand input reaches the handlers
        /// before this call.
        /// </summary>
        public void StartMonitoring()
        {
            foreach (var buttonMonto in m_projectedButtonRegions)
            {
                buttonMonto.Value.StartMonitoring();
            }
        }

        /// <summary>
        /// Raised with the selected index when a Current button click is confirmed; see the index
        /// mapping in the click handler.
        /// </summary>
        public EventHandler<int> SelectionButtonClick { get; set; }

        /// <summary>
        /// Raised with the same index mapping as SelectionButtonClick when a Current button's click
        /// is deferred until the outside region is free.
        /// </summary>
        public EventHandler<int> WillClickSelectionButtonOnceOutsideBecomesFree { get; set; }

        /// <summary>
        /// When false, every handler resets its monitor and ignores the input, while drawing
        /// continues.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Raised whenever animation state changes, so the host redraws the frame.
        /// </summary>
        public event EventHandler RequestRedraw;

        #region Projected UI

        /// <summary>
        /// Adds the render configs for all buttons, icons and borders of the current layout to the
        /// frame. It works from a snapshot of m_animation and SelectedIndex, so one frame never
        /// mixes two states.
        /// </summary>
        public override void AddToProjectionFrame(Dictionary<string, IProjectedRenderConfig> frame)
        {
            int selectedIndex = 0;
            Animation animation = null;

            // Always draw current icons
            lock (m_animationLock)
            {
                // Cloning under the lock lets Update and the handlers keep changing m_animation
                // while this frame is built.
                animation = m_animation?.Clone();
                selectedIndex = SelectedIndex;
            }

            // Signed progress of a carousel step: Left animations give 0 to 1, Right animations 0
            // to -1, and Current presses 0. For example, a Right animation at progress 0.4 gives
            // -0.4, and progress past 1 is capped at 1.
            double fractionalOffset = 0.0;
            if (animation != null)
            {
                fractionalOffset = IndexChangeOf(animation.DirectionButton) * Math.Min(animation.Progress.GetValueOrDefault(), 1.0);
            }

            DrawSelectionButton(SelectionButtonType.Current0, frame, animation);
            // The settings returned for Current0 give the center icon's present position and size,
            // which DrawLeftRightIcons uses to shrink the side icons as the center icon moves
            // toward them.
            ImageProjectionSettings currentButtonSettingsCurrent0 = DrawCurrentIcon(SelectionButtonType.Current0, frame, animation, selectedIndex, fractionalOffset);

            // Current1 and Current2 exist only in the two- and three-icon layouts, where their
            // icons are at SelectedIndex + 1 and + 2.
            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Current1))
            {
                DrawSelectionButton(SelectionButtonType.Current1, frame, animation);
                DrawCurrentIcon(SelectionButtonType.Current1, frame, animation, selectedIndex + 1, fractionalOffset);
            }

            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Current2))
            {
                DrawSelectionButton(SelectionButtonType.Current2, frame, animation);
                DrawCurrentIcon(SelectionButtonType.Current2, frame, animation, selectedIndex + 2, fractionalOffset);
            }

            // Draw left-right buttons and icons
            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Left))
            {
                // Arrows exist only in the carousel layout, where Current0 is the only Current
                // button, so its settings are the center icon the side icons move relative to.
                DrawLeftRightButton(SelectionButtonType.Left, frame, selectedIndex, fractionalOffset);
                DrawLeftRightIcons(SelectionButtonType.Left, frame, currentButtonSettingsCurrent0, selectedIndex, fractionalOffset);
            }

            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Right))
            {
                DrawLeftRightButton(SelectionButtonType.Right, frame, selectedIndex, fractionalOffset);
                DrawLeftRightIcons(SelectionButtonType.Right, frame, currentButtonSettingsCurrent0, selectedIndex, fractionalOffset);
            }
        }

        /// <summary>
        /// Builds a textured quad for every icon, every button type, the two-image pressed border
        /// and the side icon border, and stores each back into its tuple so the drawing methods can
        /// find it. It returns all quads so the base class can manage them.
        /// </summary>
        protected override IList<IOpenGLObject> CreateOpenGLDataCore(OpenGL gl)
        {
            List<IOpenGLObject> ret = new List<IOpenGLObject>();

            for (int i = 0; i < m_projectedIcons.Count; i++)
            {
                // The tuple in the list is replaced, not changed in place, because list items of
                // value-tuple type cannot be assigned field by field.
                TexturedQuad quad = TexturedQuad.FromBitmap(gl, m_projectedIcons[i].Image, 10, true);
                m_projectedIcons[i] = (m_projectedIcons[i].Image, quad);
                ret.Add(quad);
            }

            // ToArray copies the keys first, because assigning dictionary values while enumerating
            // its key collection would invalidate the enumerator.
            foreach (SelectionButtonType button in m_projectedButtons.Keys.ToArray())
            {
                TexturedQuad quad = TexturedQuad.FromBitmap(gl, m_projectedButtons[button].Image, 10, true);
                m_projectedButtons[button] = (m_projectedButtons[button].Image, quad);
                ret.Add(quad);
            }

            // The pressed border is the full image and the animation image is marked as not full;
            // DrawSelectionButton then drives their blend with an alpha value.
            var animationButtons = new List<(Bitmap Image, bool IsFullImage)>
            {
                (m_projectedSelectedButtonBorderAnimation.Image, true),
                (m_projectedSelectedButtonBorderAnimation.ImageAnimation, false)
            };
            m_projectedSelectedButtonBorderAnimation.QuadRenderer = TexturedQuad.FromBitmaps(gl, animationButtons, 10);
            ret.Add(m_projectedSelectedButtonBorderAnimation.QuadRenderer);

            m_projectedLeftRightIconBorder = (m_projectedLeftRightIconBorder.Image, TexturedQuad.FromBitmap(gl, m_projectedLeftRightIconBorder.Image, 10, true));
            ret.Add(m_projectedLeftRightIconBorder.QuadRenderer);

            return ret;
        }

        /// <summary>
        /// Advances only Left and Right animations, by elapsed time. Current button animations get
        /// their progress from monitor activation frames instead, so they are skipped here.
        /// </summary>
        public void Update(TimeSpan deltaTime)
        {
            lock (m_animationLock)
            {
                if (m_animation != null && m_animation.DirectionButton != SelectionButtonType.Current0 && m_animation.DirectionButton != SelectionButtonType.Current1 && m_animation.DirectionButton != SelectionButtonType.Current2)
                {
                    // Update animation
                    if (m_animation.Progress == null)
                    {
                        // A new arrow animation starts with null progress; the first tick sets it
                        // to 0 without adding time, so the first frame shows the unmoved state.
                        m_animation.Progress = 0;
                    }
                    else if (m_animation.Progress > 1)
                    {
                        // Progress has passed 1, so the step is committed: Left adds 1 and Right
                        // subtracts 1 from SelectedIndex, wrapped or checked by
                        // MaybeCircularIndex. For example, with five icons, wrapping on and
                        // SelectedIndex 0, a Right step gives 4.
                        SelectedIndex = MaybeCircularIndex(SelectedIndex + IndexChangeOf(m_animation.DirectionButton));
                        m_projectedButtonRegions[m_animation.DirectionButton].Reset(false);
                        // Re-subscribes the click handler that
                        // HandleProjectedSelectionLeftRightButtonClicked removed when it started
                        // this animation, so the arrow accepts presses again only once the step is
                        // finished.
                        m_projectedButtonRegions[m_animation.DirectionButton].Click += HandleProjectedSelectionLeftRightButtonClicked;
                        m_animation = null;
                    }
                    else
                    {
                        // For example, a 16 ms tick with the 200 ms animation time adds 0.08; the
                        // commit happens on the first tick after progress exceeds 1.
                        m_animation.Progress += deltaTime.TotalMilliseconds / ButtonSelectionChangeAnimationTime.TotalMilliseconds;
                    }

                    // Raised on every tick of an arrow animation, including the one that ends it,
                    // so the final position gets drawn.
                    RequestRedraw?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Index step that pressing a button causes: Left is +1, Right is -1, and Current buttons
        /// and anything else are 0.
        /// </summary>
        private static int IndexChangeOf(SelectionButtonType button)
        {
            switch (button)
            {
                case SelectionButtonType.Current0:
                case SelectionButtonType.Current1:
                case SelectionButtonType.Current2:
                    return 0;
                case SelectionButtonType.Left:
                    return 1;
                case SelectionButtonType.Right:
                    return -1;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Maps an index into the icon list. With WrapAround it adds the icon count until the index
        /// is non-negative and then takes the remainder, so with 5 icons -1 gives 4 and 5 gives 0.
        /// Without WrapAround, an index outside 0 to count - 1 gives -1, which callers treat as "no
        /// icon".
        /// </summary>
        private int MaybeCircularIndex(int idx)
        {
            if (!WrapAround)
            {
                if (idx < 0 || idx >= m_projectedIcons.Count)
                {
                    return -1;
                }
                else
                {
                    return idx;
                }
            }

            while (idx < 0)
            {
                idx += m_projectedIcons.Count;
            }
            return idx % m_projectedIcons.Count;
        }


        /// <summary>
        /// Fills the button and icon placements for the layout chosen by icon count. Counts of two
        /// and three spread the Current buttons symmetrically around SelectedButtonAngularPosition;
        /// four or more place arrows and side icons on both sides of Current0.
        /// </summary>
        private void SetInitialPositions(int numButtons)
        {
            switch (numButtons)
            {
                case 1:
                    {
                        ProjectedButtonInitialPositions = new Dictionary<SelectionButtonType, ImageProjectionSettings>
                        {
                            { SelectionButtonType.Current0, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition, (float)this.SelectedButtonRadialPosition) }
                        };
                        // Icons sit exactly on their buttons in the one- to three-button layouts,
                        // so the same dictionary serves both.
                        ProjectedIconInitialPositions = ProjectedButtonInitialPositions;
                        break;
                    }
                case 2:
                    {
                        // Two buttons each sit half of LeftRightIconAngleOffset from the center;
                        // with the default 30 degrees they are at -15 and +15 degrees.
                        Angle halfIconAngle = this.LeftRightIconAngleOffset / 2.0;
                        ProjectedButtonInitialPositions = new Dictionary<SelectionButtonType, ImageProjectionSettings>
                        {
                            { SelectionButtonType.Current0, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition-halfIconAngle, (float)this.SelectedButtonRadialPosition) },
                            { SelectionButtonType.Current1, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition+halfIconAngle, (float)this.SelectedButtonRadialPosition) }
                        };
                        ProjectedIconInitialPositions = ProjectedButtonInitialPositions;
                        break;
                    }
                case 3:
                    {
                        ProjectedButtonInitialPositions = new Dictionary<SelectionButtonType, ImageProjectionSettings>
                        {
                            { SelectionButtonType.Current0, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition-this.LeftRightIconAngleOffset, (float)this.SelectedButtonRadialPosition) },
                            { SelectionButtonType.Current1, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition, (float)this.SelectedButtonRadialPosition) },
                            { SelectionButtonType.Current2, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition+this.LeftRightIconAngleOffset, (float)this.SelectedButtonRadialPosition) }
                        };
                        ProjectedIconInitialPositions = ProjectedButtonInitialPositions;
                        break;
                    }
                // Arrows sit at LeftRightButtonAngleOffset (default 50 degrees) and are tilted by
                // LeftRightButtonAdditionalRotation in opposite directions. Side icons sit closer
                // in, at LeftRightIconAngleOffset (default 30 degrees), and all the button entries
                // use alignWithEdge.
                default:
                    {
                        ProjectedButtonInitialPositions = new Dictionary<SelectionButtonType, ImageProjectionSettings>
                        {
                            { SelectionButtonType.Left, new ImageProjectionSettings(this.LeftRightButtonSize, this.LeftRightButtonAdditionalRotation, this.SelectedButtonAngularPosition-this.LeftRightButtonAngleOffset, (float)this.LeftRightButtonRadialPosition, alignWithEdge: true) },
                            { SelectionButtonType.Current0, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition, (float)this.SelectedButtonRadialPosition, alignWithEdge: true) },
                            { SelectionButtonType.Right, new ImageProjectionSettings(this.LeftRightButtonSize, -this.LeftRightButtonAdditionalRotation, this.SelectedButtonAngularPosition+this.LeftRightButtonAngleOffset, (float)this.LeftRightButtonRadialPosition, alignWithEdge: true) }
                        };
                        ProjectedIconInitialPositions = new Dictionary<SelectionButtonType, ImageProjectionSettings>
                        {
                            { SelectionButtonType.Left, new ImageProjectionSettings(this.LeftRightIconSize, Angle.Zero, this.SelectedButtonAngularPosition-this.LeftRightIconAngleOffset, (float)this.LeftRightIconRadialPosition) },
                            { SelectionButtonType.Current0, new ImageProjectionSettings(this.SelectedButtonSize, Angle.Zero, this.SelectedButtonAngularPosition, (float)this.SelectedButtonRadialPosition) },
                            { SelectionButtonType.Right, new ImageProjectionSettings(this.LeftRightIconSize, Angle.Zero, this.SelectedButtonAngularPosition+this.LeftRightIconAngleOffset, (float)this.LeftRightIconRadialPosition) }
                        };
                        break;
                    }
            }
        }

        /// <summary>
        /// Draws the border of a Current button. The button being pressed gets the pressed-border
        /// quad, faded as its press progresses.
        /// </summary>
        private void DrawSelectionButton(SelectionButtonType type, Dictionary<string, IProjectedRenderConfig> frame, Animation animation)
        {
            // ImageProjectionSettings is a value type (the code uses it as a Nullable), so the
            // edits below change this local copy and not the stored initial position.
            var imageSettings = ProjectedButtonInitialPositions[type];

            imageSettings.ZOffset = Length.FromMillimeters(SelectionButtonBorderLayer);
            imageSettings.AlignWithEdge = true;
            imageSettings.Width += SelectedButtonBorderOffset;

            if (animation != null && animation.DirectionButton == type)
            {
                // Alpha falls linearly from 255 to 0 as progress goes from 0 to 1, clamped at both
                // ends. For example, progress 0.4 gives 255 - 102 = 153.
                byte alpha = (byte)Math.Min(255.0, Math.Max(0.0, 255.0 - (255.0 * animation.Progress.GetValueOrDefault())));
                frame[UniquePrefix + "IconBorder_" + type.ToString() + "_anim"] = new MaskableImageConfig(
                    m_projectedSelectedButtonBorderAnimation.QuadRenderer,
                    imageSettings,
                    alpha);
            }
            else
            {
                // The key differs from the animated one, so a button has either its plain border
                // or its pressed border under one name per state.
                frame[UniquePrefix + "IconBorder_" + type.ToString()] = new RenderedImageConfig(m_projectedButtons[type].QuadRenderer, imageSettings);
            }
        }

        /// <summary>
        /// Draws the icon on a Current button and returns the settings it used. A pressed button's
        /// icon shrinks, and during a carousel step the center icon moves toward the side it is
        /// leaving for, with its own border.
        /// </summary>
        private ImageProjectionSettings DrawCurrentIcon(SelectionButtonType type, Dictionary<string, IProjectedRenderConfig> frame, Animation animation, int selectedIndex, double fractionalOffset)
        {
            var imageSettings = ProjectedButtonInitialPositions[type];

            if (animation != null && animation.DirectionButton == type)
            {
                // The pressed icon's width scales by 1 - progress, so at progress 0.25 it is drawn
                // at 75% width and at 1 it vanishes.
                imageSettings.Width *= (1.0 - Math.Min(animation.Progress.GetValueOrDefault(), 1.0));
            }
            else if (animation?.DirectionButton == SelectionButtonType.Left || animation?.DirectionButton == SelectionButtonType.Right)
            {
                if (fractionalOffset > 0)
                {
                    // A positive offset is a Left step, so the center icon moves toward the Left
                    // icon position; a negative offset moves it toward the Right position by the
                    // offset's size.
                    imageSettings = ImageProjectionSettings.InterpolateLinearly(ProjectedIconInitialPositions[SelectionButtonType.Current0], ProjectedIconInitialPositions[SelectionButtonType.Left], fractionalOffset);
                }
                else
                {
                    imageSettings = ImageProjectionSettings.InterpolateLinearly(ProjectedIconInitialPositions[SelectionButtonType.Current0], ProjectedIconInitialPositions[SelectionButtonType.Right], Math.Abs(fractionalOffset));
                }

                ImageProjectionSettings borderSettings = imageSettings;
                // The border margin shrinks in proportion to the icon. For example, an icon at
                // half its center width gets 1.5 mm of the 3 mm SelectedButtonBorderOffset.
                borderSettings.Width += SelectedButtonBorderOffset * imageSettings.Width / ProjectedIconInitialPositions[SelectionButtonType.Current0].Width;
                borderSettings.ZOffset = Length.FromMillimeters(CenterIconLayer) + Length.FromMillimeters(IconBorderLayerOffset);
                frame[UniquePrefix + "IconBorder" + type.ToString() + "_idx_" + selectedIndex.ToString()] = new RenderedImageConfig(m_projectedLeftRightIconBorder.QuadRenderer, borderSettings);
            }

            log.Trace($"{UniquePrefix + type.ToString()} icon size: {imageSettings.Width.Millimeters}({ProjectedButtonInitialPositions[type].Width.Millimeters})");

            imageSettings.ZOffset = Length.FromMillimeters(CenterIconLayer);
            // The key carries the icon index, so when SelectedIndex changes the icon is written
            // under a new name.
            frame[UniquePrefix + "Icon" + type.ToString() + "_idx_" + selectedIndex.ToString()] = new RenderedImageConfig(m_projectedIcons[selectedIndex].QuadData, imageSettings);

            // AddToProjectionFrame uses only the Current0 return value, as the reference position
            // for the side icons.
            return imageSettings;
        }

        /// <summary>
        /// Draws an arrow's background only if the icon it would lead to exists. The index checked
        /// is SelectedIndex plus the sign of any running step plus the arrow's own step. For
        /// example, without wrapping, five icons, SelectedIndex 4 and no animation, the Left arrow
        /// checks 5, gets -1 and is hidden.
        /// </summary>
        private void DrawLeftRightButton(SelectionButtonType type, Dictionary<string, IProjectedRenderConfig> frame, int selectedIndex, double fractionalOffset)
        {
            // With WrapAround on, MaybeCircularIndex never returns -1, so both arrows are always
            // drawn.
            if (MaybeCircularIndex(selectedIndex + Math.Sign(fractionalOffset) + IndexChangeOf(type)) != -1)
            {
                var imageSettings = ProjectedButtonInitialPositions[type];
                frame[UniquePrefix + "Button_" + type.ToString() + "_bg"] = new RenderedImageConfig(m_projectedButtons[type].QuadRenderer, imageSettings);
            }
        }

        /// <summary>
        /// Draws the neighbour icon on one side of the center and, when the carousel moves toward
        /// this side, also the icon beyond it. The Right side shows SelectedIndex + 1 and the Left
        /// side shows SelectedIndex - 1, both wrapped or checked by MaybeCircularIndex.
        /// </summary>
        private void DrawLeftRightIcons(SelectionButtonType type, Dictionary<string, IProjectedRenderConfig> frame, ImageProjectionSettings currentButtonSettings, int selectedIndex, double fractionalOffset)
        {
            ImageProjectionSettings? constructedSettings = null;
            // With five icons, wrapping on and SelectedIndex 0, the Right side shows icon 1 and
            // the Left side icon 4.
            int newOffset = type == SelectionButtonType.Right ? 1 : -1; // Offset multiplier of currentButtonSettings

            int nextNewIconIdx = MaybeCircularIndex(selectedIndex + newOffset);

            if (nextNewIconIdx != -1)
            {
                // In this branch the center icon moves onto this side's icon slot, so the side
                // icon shrinks to the space left between them rather than moving.
                if ((type == SelectionButtonType.Right && fractionalOffset <= 0) || (type == SelectionButtonType.Left && fractionalOffset > 0))             // Selection follows movement direction 
                {
                    constructedSettings = FadeByDisplacement(ProjectedIconInitialPositions[type], currentButtonSettings, fractionalOffset);
                }
                else
                {
                    // In this branch the side icon slides toward the center slot as the step
                    // progresses.
                    constructedSettings = ImageProjectionSettings.InterpolateLinearly(ProjectedIconInitialPositions[type], ProjectedIconInitialPositions[SelectionButtonType.Current0], Math.Abs(fractionalOffset));

                    // The icon two places away fades in at the side slot; without wrapping it is
                    // skipped when that index does not exist.
                    int secondNewIconIdx = MaybeCircularIndex(nextNewIconIdx + newOffset);
                    if (secondNewIconIdx != -1)
                    {
                        // Need to draw second button to make this one appear as also decreasing size
                        var secondSettings = FadeByDisplacement(ProjectedIconInitialPositions[type], constructedSettings.Value, fractionalOffset);
                        // A null result means the sliding icon already covers the side slot, so
                        // the icon two places away is not drawn yet.
                        if (secondSettings != null)
                        {
                            ImageProjectionSettings secondButton = secondSettings.Value;
                            secondButton.ZOffset = Length.FromMillimeters(LeftRightFadeInOutIconLayer);
                            frame[UniquePrefix + "Icon_" + type.ToString() + "idx_" + secondNewIconIdx.ToString()] = new RenderedImageConfig(m_projectedIcons[secondNewIconIdx].QuadData, secondButton);

                            // Add icon border
                            secondButton.Width += LeftRightIconBorderOffset * secondButton.Width / ProjectedIconInitialPositions[type].Width;
                            // The border is drawn just above its icon, with its margin scaled by
                            // how much the icon has shrunk relative to the side slot's full size.
                            secondButton.ZOffset += Length.FromMillimeters(IconBorderLayerOffset);
                            frame[UniquePrefix + "IconBorder_" + type.ToString() + "_idx_" + secondNewIconIdx.ToString()] = new RenderedImageConfig(m_projectedLeftRightIconBorder.QuadRenderer, secondButton);
                        }
                    }
                }
            }

            // Draw current button in forefront
            if (constructedSettings != null)
            {
                // The neighbour is drawn on the layer for icons moving to the center, which is
                // above the fading icon, so it covers the one fading in behind it.
                ImageProjectionSettings placed = constructedSettings.Value;
                placed.ZOffset = Length.FromMillimeters(LeftRightMovingToCenterIconLayer);
                frame[UniquePrefix + "Icon_" + type.ToString() + "_idx_" + nextNewIconIdx.ToString()] = new RenderedImageConfig(m_projectedIcons[nextNewIconIdx].QuadData, placed);

                // Add icon border
                placed.Width += LeftRightIconBorderOffset * placed.Width / ProjectedIconInitialPositions[type].Width;
                placed.ZOffset += Length.FromMillimeters(IconBorderLayerOffset);
                frame[UniquePrefix + "IconBorder_" + type.ToString() + "_idx_" + nextNewIconIdx.ToString()] = new RenderedImageConfig(m_projectedLeftRightIconBorder.QuadRenderer, placed);
            }
        }

        /// <summary>
        /// Shrinks the icon at originalButton so it does not overlap a second icon at displacedBy.
        /// Both polar positions are turned into mounting-plate points, and their distance (taken as
        /// micrometers) minus how far the other icon has advanced becomes the new width, capped at
        /// the original width.
        /// </summary>
        private static ImageProjectionSettings? FadeByDisplacement(ImageProjectionSettings originalButton, ImageProjectionSettings displacedBy, double animationPercent)
        {
            // DeviceInfo.Current supplies the device geometry used for the polar-to-plate
            // conversion of both positions.
            PointF originalPosition = DeviceInfo.Current.PolarToMountingPlateRelative(originalButton.UnalignedAngle, originalButton.NormedRadial);
            PointF displacementTarget = DeviceInfo.Current.PolarToMountingPlateRelative(displacedBy.UnalignedAngle, displacedBy.NormedRadial);

            Length icnonDistance = Length.FromMicrometers(Math.Sqrt(Math.Pow(displacementTarget.X - originalPosition.X, 2) + Math.Pow(displacementTarget.Y - originalPosition.Y, 2)));
            // animationPercent is divided by CenterIconLayer (0.2) and clamped to 0..1, then
            // scaled by half the other icon's width. For example, 0.1 gives half of half the
            // width: 6.75 mm for a 27 mm icon. Negative percents give 0.
            Length distanceMoveToward = Math.Max(Math.Min(animationPercent / CenterIconLayer, 1.0), 0.0) * displacedBy.Width / 2;
            Length distanceToGo = icnonDistance - distanceMoveToward;
            // For example, a 20 mm distance minus 6.75 mm leaves 13.25 mm, which becomes the
            // width; once the advance exceeds the distance, null tells the caller not to draw this
            // icon.
            if (distanceToGo < Length.Zero)
            {
                // Icon is completely over the button that it will end up 
                return null;
            }
            else
            {
                ImageProjectionSettings ret = originalButton;
                ret.Width = originalButton.Width < distanceToGo ? originalButton.Width : distanceToGo;
                return ret;
            }
        }

        #endregion

        #region Selection Button Monitoring

        #region Types

        /// <summary>
        /// Keys of the buttonImages dictionary the constructor requires; every one of them is read,
        /// so a missing entry throws during construction.
        /// </summary>
        public enum CachedImageType
        {
            CurrentButtonBorder,
            CurrentButtonBorderPressed,
            CurrentButtonBorderAnimation,
            RightButton,
            LeftRightIconBorder
        }

        /// <summary>
        /// Left and Right are carousel arrows; Current0 to Current2 are the selectable buttons, of
        /// which only Current0 exists in the one-icon and carousel layouts.
        /// </summary>
        private enum SelectionButtonType
        {
            Left,
            Current0,
            Current1,
            Current2,
            Right
        }

        /// <summary>
        /// Creates the monitor that watches one button's projected region and subscribes the
        /// handlers for its button type. Any exception is logged and null is returned in place of a
        /// monitor.
        /// </summary>
        private ProjectedButtonMonitor CreateSelectionButtonMonitor(SelectionButtonType type, CabinMonitor cabinInteriorMonitor, IDictionary<int, float> axesPosition = null)
        {
            // Detects button poke with hand
            string monitorName = UniquePrefix + "SelectionButtonRegion" + type.ToString();
            try
            {
                // Left and right buttons must register from greater distance since we look orthogonal at them, which are greater distance
                double zOffsetLeftRight = LeftRightMovingToCenterIconLayer;
                // Both tracker configurations below use the same thresholds; only the region depth
                // offset and the background monitor differ by button type.
                IActivityTracker tracker = null;
                CabinMonitor backgroundMonitor = null;
                (int PixelMinimum, int PixelMaximum)? pixelThreshold = null;
                // Current buttons use the cabin interior monitor as background. Arrows have no
                // background monitor.
                switch (type)
                {
                    case SelectionButtonType.Current0:
                    case SelectionButtonType.Current1:
                    case SelectionButtonType.Current2:
                        tracker = new IntegratedActivityTracker(monitorName,
                            minCoverage: 0.10f,
                            maxCoverageChangeBetweenFrames: 0.20f,
                            maxAverageZShift: Length.FromMillimeters(3),
                            integratedMax: 15);
                        // The cabin interior monitor is used as background for the Current buttons
                        // only.
                        backgroundMonitor = cabinInteriorMonitor;
                        break;
                    case SelectionButtonType.Left:
                    case SelectionButtonType.Right:
                        // Arrows use a z offset of -0.1 in place of
                        // LeftRightMovingToCenterIconLayer, which the Current buttons keep.
                        zOffsetLeftRight = -0.1;
                        tracker = new IntegratedActivityTracker(monitorName,
                            minCoverage: 0.10f,
                            maxCoverageChangeBetweenFrames: 0.20f,
                            maxAverageZShift: Length.FromMillimeters(3),
                            integratedMax: 15);
                        pixelThreshold = (4, 8);
                        break;
                }
                // The monitored region comes from the button's initial placement, so it does not
                // follow later changes to the size or angle fields.
                var regionSettings = ProjectedButtonMonitor.MonitoredRegionSettings.RegionFromRoundProjectedButton(ProjectedButtonInitialPositions[type], Scanner, axesPosition, zOffsetLeftRight);
                ProjectedButtonMonitor monitor = new ProjectedButtonMonitor(monitorName,
                    new ProjectedButtonMonitor.MonitoredRegionSettings(regionSettings.region, regionSettings.farPlane, tracker),
                    Scanner,
                    backgroundMonitor
                );

                // Animation of icons only
                switch (type)
                {
                    case SelectionButtonType.Current0:
                    case SelectionButtonType.Current1:
                    case SelectionButtonType.Current2:
                        // Current buttons report gradual activation to drive the press animation,
                        // a deferred click while the outside is occupied, and the final click.
                        monitor.ActivationUpdate += HandleProjectedSelectionCurrentButtonActivationUpdate;
                        monitor.WillClick += HandleWillClickProjectedSelectionCurrentButtonOnceOutsideBecomesFree;
                        monitor.Click += HandleProjectedSelectionCurrentButtonClick;
                        break;
                    case SelectionButtonType.Left:
                    case SelectionButtonType.Right:
                        // Arrows get no WillClick subscription; their Click handler is removed
                        // while a step animates and re-added by Update.
                        monitor.ActivationUpdate += HandleProjectedSelectionLeftRightButtonActivationUpdate;
                        monitor.Click += HandleProjectedSelectionLeftRightButtonClicked;
                        break;
                }

                return monitor;
            }
            catch (Exception exc)
            {
                // Failure is only logged; the null result is still stored in
                // m_projectedButtonRegions by the constructor.
                log.Error(exc, $"While creating projected '{monitorName}' button");
            }

            return null;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Filters arrow activity. It resets the monitor when the element is disabled, the outside
        /// region was recently over MaxOutsideCoverage, or a Current click is pending. Otherwise it
        /// refreshes the press timestamp while the same arrow stays active.
        /// </summary>
        private void HandleProjectedSelectionLeftRightButtonActivationUpdate(object sender, ActivityReport activation)
        {
            ProjectedButtonMonitor buttonMonitor = sender as ProjectedButtonMonitor;
            log.Trace($"Projected {buttonMonitor.DebugName} button activation update: {activation}, current selected index {SelectedIndex}.");

            if (!Enabled)
            {
                buttonMonitor.Reset();
                return;
            }

            // LastUpdate is a tuple: Item1 carries the Coverage and Item2 a TimeSpan, which must
            // be under 500 ms for the coverage to count.
            var outsideUpdate = CabinInteriorMonitor.OutsideRegion.LastUpdate;
            if (outsideUpdate.HasValue && outsideUpdate.Value.Item2 < TimeSpan.FromMilliseconds(500) && outsideUpdate.Value.Item1.Coverage > MaxOutsideCoverage)
            {
                buttonMonitor.Reset();
                return;
            }

            lock (m_selectionButtonAboutToBeClickedLock)
            {
                if (m_selectionButtonAboutToBeClicked != null)
                {
                    // The projected element belongs to a a modal interaction that is currently about to be confirmed.
                    // Ignore input on any other buttons.
                    buttonMonitor.Reset();
                    return;
                }
            }

            // The timestamp is only refreshed if this arrow already holds m_lastButtonPressedAt;
            // this method never claims it for a new monitor.
            if (activation.SuccessiveActiveFrames > 0)
            {
                lock (m_singleButtonPressedOnlyLock)
                {
                    if (m_lastButtonPressedAt.Monitor != null && m_lastButtonPressedAt.Monitor == buttonMonitor)
                    {
                        m_lastButtonPressedAt = (buttonMonitor, Stopwatch.StartNew());
                    }
                }
            }
        }

        /// <summary>
        /// Starts a carousel step when an arrow click passes all filters. The click handler is
        /// removed until Update finishes the step, and RequestRedraw is raised outside the lock.
        /// </summary>
        private void HandleProjectedSelectionLeftRightButtonClicked(object sender, EventArgs args)
        {
            ProjectedButtonMonitor buttonMonitor = sender as ProjectedButtonMonitor;
            log.Debug($"Projected {buttonMonitor.DebugName} button clicked with current selected index {SelectedIndex}.");

            if (!Enabled)
            {
                buttonMonitor.Reset();
                return;
            }

            lock (m_selectionButtonAboutToBeClickedLock)
            {
                if (m_selectionButtonAboutToBeClicked != null)
                {
                    // The projected element belongs to a a modal interaction that is currently about to be confirmed.
                    // Ignore input on any other buttons.
                    buttonMonitor.Reset();
                    return;
                }
            }

            lock (m_animationLock)
            {
                // The Left monitor is found by reference; any other arrow sender is treated as
                // Right.
                SelectionButtonType directionButton = buttonMonitor == m_projectedButtonRegions[SelectionButtonType.Left] ? SelectionButtonType.Left : SelectionButtonType.Right;
                if (m_animation != null)
                {
                    // An arrow click is dropped while another animation runs, unless it is a
                    // Current0 press with progress below 0.3 (the value of
                    // SelectionButtonBorderLayer), which the new step replaces.
                    if (!(m_animation.DirectionButton == SelectionButtonType.Current0 && m_animation.Progress.GetValueOrDefault() < SelectionButtonBorderLayer))
                    {
                        return;
                    }
                }

                // Return early if animation would reset to previous
                int newSelectionOffset = IndexChangeOf(directionButton);
                // Without wrapping, a step past either end gives -1 and the click is ignored, so
                // no animation starts toward a missing icon.
                if (MaybeCircularIndex(SelectedIndex + newSelectionOffset) == -1)
                {
                    return;
                }

                lock (m_singleButtonPressedOnlyLock)
                {
                    // A different button pressed within the last 100 ms keeps the press; this
                    // arrow then claims it for itself.
                    if (m_lastButtonPressedAt.Monitor != null && m_lastButtonPressedAt.Monitor != buttonMonitor && m_lastButtonPressedAt.SinceLastPress.Elapsed < TimeSpan.FromMilliseconds(100))
                    {
                        // Detect only a single press
                        return;
                    }

                    m_lastButtonPressedAt = (buttonMonitor, Stopwatch.StartNew());
                }

                // Unsubscribing here stops repeated clicks from stacking steps; Update
                // re-subscribes once progress passes 1.
                buttonMonitor.Click -= HandleProjectedSelectionLeftRightButtonClicked;
                // Progress starts as null, which Update treats as a step that has not started
                // moving.
                m_animation = new Animation(directionButton);
            }

            RequestRedraw?.Invoke(this, EventArgs.Empty);

            return;
        }

        /// <summary>
        /// Turns a Current button's activation frames into press-animation progress, after
        /// filtering input that is disabled, blocked by a pending click on another button, blocked
        /// by outside activity, or colliding with another running animation.
        /// </summary>
        private void HandleProjectedSelectionCurrentButtonActivationUpdate(object sender, ActivityReport activation)
        {
            ProjectedButtonMonitor buttonMonitor = sender as ProjectedButtonMonitor;
            log.Trace($"Projected 'Current' button activation update: {activation}, current selected index {SelectedIndex}.");

            if (!Enabled)
            {
                buttonMonitor.Reset();
                return;
            }

            // Found by reference comparison against the stored monitors; see
            // CurrentButtonTypeFromButtonMonitor.
            SelectionButtonType newButtonType = CurrentButtonTypeFromButtonMonitor(buttonMonitor);

            // Modal window hides current buttons unless it follows opening and closing patterns
            bool allowCurrentButtonInteraction = true;
            lock (m_selectionButtonAboutToBeClickedLock)
            {
                if (m_selectionButtonAboutToBeClicked != null)
                {
                    // While this same button's click is pending, the outside coverage check is
                    // skipped, so the pending press keeps animating.
                    allowCurrentButtonInteraction = false;
                    if (m_selectionButtonAboutToBeClicked != newButtonType)
                    {
                        // The projected element belongs to a a modal interaction that is currently about to be confirmed.
                        // Ignore input on any other buttons.
                        buttonMonitor.Reset();
                        return;
                    }
                }
            }

            if (allowCurrentButtonInteraction)
            {
                // Same outside-region rule as for the arrows: a TimeSpan under 500 ms together
                // with coverage above MaxOutsideCoverage discards the activity.
                var outsideUpdate = CabinInteriorMonitor.OutsideRegion.LastUpdate;
                if (outsideUpdate.HasValue && outsideUpdate.Value.Item2 < TimeSpan.FromMilliseconds(500) && outsideUpdate.Value.Item1.Coverage > MaxOutsideCoverage)
                {
                    buttonMonitor.Reset();
                    return;
                }
            }

            lock (m_animationLock)
            {
                // Any animation on another button, whether an arrow step or another Current press,
                // makes this activity reset and be ignored.
                if (m_animation != null && m_animation.DirectionButton != newButtonType)
                {
                    // A button is still animating
                    buttonMonitor.Reset();
                    return;
                }

                lock (m_singleButtonPressedOnlyLock)
                {
                    // With no stable active frames left, the press animation is cleared and a
                    // redraw requested, even if the animation belonged to this button.
                    if (activation.StableTotalActiveFrames <= 0)
                    {
                        m_animation = null;
                        RequestRedraw?.Invoke(this, EventArgs.Empty);
                        return;
                    }

                    // Detect only a single press
                    if (activation.SuccessiveActiveFrames > 0)
                    {
                        // Only a new successive activation competes for the single-press slot; a
                        // different monitor pressed within 100 ms wins and this one is reset.
                        if (m_lastButtonPressedAt.Monitor != null && m_lastButtonPressedAt.Monitor != buttonMonitor && m_lastButtonPressedAt.SinceLastPress.Elapsed < TimeSpan.FromMilliseconds(100))
                        {
                            buttonMonitor.Reset();
                            return;
                        }

                        m_lastButtonPressedAt = (buttonMonitor, Stopwatch.StartNew());
                    }
                }

                // Update animation
                if (m_animation == null)
                {
                    // An existing animation on this same button is reused, so its progress only
                    // gets a new value here.
                    m_animation = new Animation(newButtonType);
                }
                // Progress is the share of the maximum activation reached. For example, 6 stable
                // frames of a MaxActivation of 15 gives 0.4, which DrawSelectionButton turns into
                // alpha 153 and DrawCurrentIcon into 60% icon width.
                m_animation.Progress = ((double)activation.StableTotalActiveFrames / (double)activation.MaxActivation);
            }

            RequestRedraw?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Claims the pending-click slot for this Current button, unless another button holds it,
        /// and announces the index that will be selected once the outside region is free.
        /// </summary>
        private void HandleWillClickProjectedSelectionCurrentButtonOnceOutsideBecomesFree(object sender, EventArgs args)
        {
            ProjectedButtonMonitor buttonMonitor = sender as ProjectedButtonMonitor;
            log.Debug($"Projected '{buttonMonitor.DebugName}' button will be clicked once outside becomes free.");

            if (!Enabled)
            {
                buttonMonitor.Reset();
                return;
            }

            SelectionButtonType newButtonType = CurrentButtonTypeFromButtonMonitor(buttonMonitor);

            lock (m_selectionButtonAboutToBeClickedLock)
            {
                // The same button may renew its claim; a different button is reset and ignored.
                if (m_selectionButtonAboutToBeClicked != null && m_selectionButtonAboutToBeClicked.Value != newButtonType)
                {
                    buttonMonitor.Reset();
                    return;
                }
                // From here on the arrows and the other Current buttons ignore input until
                // HandleProjectedSelectionCurrentButtonClick clears the slot.
                m_selectionButtonAboutToBeClicked = newButtonType;
            }

            // In the two- and three-button layouts the index is the button's position, 0 to 2.
            // With only Current0 (the one-icon and carousel layouts) it is SelectedIndex.
            int idx = SelectedIndex;
            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Current1))
            {
                switch (newButtonType)
                {
                    case SelectionButtonType.Current0: idx = 0; break;
                    case SelectionButtonType.Current1: idx = 1; break;
                    case SelectionButtonType.Current2: idx = 2; break;
                }
            }
            // Raised outside the lock so subscribers run without holding
            // m_selectionButtonAboutToBeClickedLock.
            WillClickSelectionButtonOnceOutsideBecomesFree?.Invoke(this, idx);
        }

        /// <summary>
        /// Confirms a Current button click. It uses the same index mapping as the will-click
        /// handler, raises SelectionButtonClick, and then clears the pending-click slot.
        /// </summary>
        private void HandleProjectedSelectionCurrentButtonClick(object sender, EventArgs args)
        {
            ProjectedButtonMonitor buttonMonitor = sender as ProjectedButtonMonitor;
            log.Debug("Projected 'Current0/Current1' button clicked!");

            if (!Enabled)
            {
                buttonMonitor.Reset();
                return;
            }

            SelectionButtonType newButtonType = CurrentButtonTypeFromButtonMonitor(buttonMonitor);

            lock (m_selectionButtonAboutToBeClickedLock)
            {
                if (m_selectionButtonAboutToBeClicked != null && m_selectionButtonAboutToBeClicked.Value != newButtonType)
                {
                    buttonMonitor.Reset();
                    return;
                }
            }

            // Two- and three-button layouts report the button position 0 to 2; the single-button
            // and carousel layouts report SelectedIndex.
            int idx = SelectedIndex;
            if (m_projectedButtonRegions.ContainsKey(SelectionButtonType.Current1))
            {
                switch (newButtonType)
                {
                    case SelectionButtonType.Current0: idx = 0; break;
                    case SelectionButtonType.Current1: idx = 1; break;
                    case SelectionButtonType.Current2: idx = 2; break;
                }
            }
            SelectionButtonClick?.Invoke(this, idx);

            // Cleared after the event, so the other buttons stay blocked while the subscribers
            // run; the clear happens without taking m_selectionButtonAboutToBeClickedLock.
            m_selectionButtonAboutToBeClicked = null;
        }

        /// <summary>
        /// Only Current monitors subscribe the handlers that call this, and Current1 and Current2
        /// exist only in the two- and three-button layouts. So the Current1 lookup runs only where
        /// that key exists, and any other monitor is taken to be Current2.
        /// </summary>
        private SelectionButtonType CurrentButtonTypeFromButtonMonitor(ProjectedButtonMonitor monitor)
        {
            if (monitor == m_projectedButtonRegions[SelectionButtonType.Current0])      return SelectionButtonType.Current0;
            else if (monitor == m_projectedButtonRegions[SelectionButtonType.Current1]) return SelectionButtonType.Current1;
            else                                                                        return SelectionButtonType.Current2;
        }

        #endregion
        #endregion

        /// <summary>
        /// State of one animation: the button it belongs to and its progress. Arrow animations are
        /// advanced by Update from time; Current animations take progress from activation frames.
        /// </summary>
        private sealed class Animation
        {
            public readonly SelectionButtonType DirectionButton;
            /// <summary>
            /// Progress runs from 0 upward; Update commits an arrow step once it exceeds 1, and the
            /// drawing code caps it at 1.
            /// </summary>
            public double? Progress = null; // Null = WillMove
            public Animation(SelectionButtonType directionButton)
            {
                this.DirectionButton = directionButton;
            }
            /// <summary>
            /// Copy used by AddToProjectionFrame so rendering sees a fixed progress value outside
            /// the lock.
            /// </summary>
            public Animation Clone()
            {
                return new Animation(this.DirectionButton) { Progress = this.Progress };
            }
        }

        #region IDisposable Support
        private bool m_disposed = false;

        /// <summary>
        /// Disposes the monitors only when called from Dispose(); OpenGL data is marked for
        /// deletion in either case, and m_disposed makes repeated calls do nothing.
        /// </summary>
        void Dispose(bool disposing)
        {
            if (!m_disposed)
            {
                if (disposing)
                {
                    foreach (var monitor in m_projectedButtonRegions)
                    {
                        monitor.Value.Dispose();
                    }
                }
                // Marks the quads built by CreateOpenGLDataCore for deletion.
                MarkOpenGLDataForDeletion();

                m_disposed = true;
            }
        }

        /// <summary>
        /// Public dispose: releases monitors and GL data and suppresses finalization, since the
        /// cleanup has already run.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
