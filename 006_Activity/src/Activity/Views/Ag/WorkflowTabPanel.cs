/*
 * Provides a vertically scrolling strip of workflow tab buttons that keeps its own list of buttons
 * alongside the WinForms child collection. Buttons enter through AddTabButton, which adds each one
 * to both places once and wires its selection event so that a newly selected button is scrolled
 * into view. Buttons leave either through RemoveTabButton or when the tab list view model raises
 * TabVmRemoved, which finds the button by its view model and takes the same removal path.
 * UpdateMaximumSize caps the panel's height against a container below it. The rest of the class
 * explicitly implements IControl by forwarding every member to the inherited Control behaviour.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;

namespace Activity.Views.Ag
{
    /// <summary>
    /// The class keeps m_tabButtons and the inherited Controls collection in step: every add and
    /// remove touches both, so lookups by name or by view model see the same buttons that are on
    /// screen.
    /// </summary>
    internal sealed class WorkflowTabPanel : FlatTopDownLayoutPanel, IWorkflowSelectionControl
    {
        /// <summary>
        /// Holds buttons in the order they were first added, not their display order; SetChildIndex
        /// reorders Controls only, so this list and TabButtons can list the same buttons in
        /// different orders.
        /// </summary>
        private readonly List<TabButton> m_tabButtons = new List<TabButton>();

        /// <summary>
        /// The view model is used only to subscribe here and is not stored, so removals are driven
        /// by its TabVmRemoved event rather than by polling it.
        /// </summary>
        public WorkflowTabPanel(TabListVm tabListVm)
            : base(true)
        {
            tabListVm.TabVmRemoved += OnTabVmRemoved;
            // The panel starts with zero width and height until buttons are added to it.
            Size = Size.Empty;
        }

        /// <summary>
        /// Builds a new list on each call from the child controls in display order, so callers may
        /// modify the result without affecting the panel. Because it reads Controls rather than
        /// m_tabButtons, it also includes any TabButton placed in Controls by other means, for
        /// example through IControl.Controls.
        /// </summary>
        public List<TabButton> TabButtons => Controls.OfType<TabButton>().ToList();

        /// <summary>
        /// A null index leaves the button at the end of the child collection; a value moves it to
        /// that child index after it is added.
        /// </summary>
        public void AddTabButton(TabButton tabButton, int? index = null)
        {
            // Guards against adding the same button twice, which would otherwise add a second list
            // entry and attach a second SelectedChanged handler that scrolls twice.
            if (!m_tabButtons.Contains(tabButton))
            {
                m_tabButtons.Add(tabButton);
                // Adding to Controls first is required, because SetChildIndex below works only on
                // a control that is already a child.
                Controls.Add(tabButton);

                if (index.HasValue)
                {
                    // With three buttons already present and index 0, the new button moves from
                    // position 3 to position 0 and the others shift to positions 1 to 3;
                    // m_tabButtons still has it last.
                    Controls.SetChildIndex(tabButton, index.Value);
                }

                // The handler captures this particular button, so each button scrolls the panel to
                // itself and not to whichever button was added last.
                tabButton.SelectedChanged += selected =>
                {
                    if (selected)
                    {
                        // Only a change to selected scrolls; a change to deselected leaves the
                        // scroll position where it is.
                        ScrollTo(tabButton);
                    }
                };
            }
        }

        /// <summary>
        /// Removes the button from both collections so that GetTabButtonByName and OnTabVmRemoved
        /// no longer find it. List.Remove simply returns false for a button that was never added.
        /// </summary>
        public void RemoveTabButton(TabButton tabButton)
        {
            m_tabButtons.Remove(tabButton);
            Controls.Remove(tabButton);
        }

        /// <summary>
        /// Searches m_tabButtons in insertion order and returns the first button whose
        /// SelectableName() equals name exactly, using case-sensitive ordinal comparison. It
        /// returns null when no button matches, so callers must check the result.
        /// </summary>
        public TabButton GetTabButtonByName(string name)
        {
            return m_tabButtons.FirstOrDefault(tabButton => tabButton.SelectableName().Equals(name));
        }

        /// <summary>
        /// Delegates to the inherited vertical scrollbar. The selection handler in AddTabButton
        /// calls it, so selecting a tab below the visible area brings it into view.
        /// </summary>
        public void ScrollTo(Control control)
        {
            VerticalScrollbar.ScrollTo(control);
        }

        /// <summary>
        /// Keeps the current maximum width and limits the height so that the panel's bottom edge
        /// stays 50 pixels above the given top position. For example, with
        /// scanPanelContainerTopLocation 600 and Top 120, the maximum height becomes 600 - 120 - 50
        /// = 430. Top is read at call time, so after the panel moves, the method must be called
        /// again for the cap to stay correct.
        /// </summary>
        public void UpdateMaximumSize(int scanPanelContainerTopLocation)
        {
            const int offset = 50;
            MaximumSize = new Size(MaximumSize.Width, scanPanelContainerTopLocation - Top - offset);
        }

        private void OnTabVmRemoved(TabVm tabVm)
        {
            // Matches by the TabVm each button carries, compared with ==, and takes the first
            // match in insertion order.
            var tabButton = m_tabButtons.FirstOrDefault(x => x.TabVm == tabVm);
            // A view model with no button in this panel is ignored, so removals of tabs that were
            // never shown here are harmless.
            if (tabButton != null)
            {
                RemoveTabButton(tabButton);
            }
        }

        #region IControl implementation

        /// <summary>
        /// Every IControl member below is an explicit implementation, reachable only through an
        /// IControl reference. Each one forwards to the inherited Control member of the same name,
        /// so interface callers and direct callers see the same state.
        /// </summary>
        AccessibleObject IControl.AccessibilityObject => base.AccessibilityObject;
        string IControl.AccessibleDefaultActionDescription
        {
            get { return base.AccessibleDefaultActionDescription; }
            set { base.AccessibleDefaultActionDescription = value; }
        }
        string IControl.AccessibleDescription
        {
            get { return base.AccessibleDescription; }
            set { base.AccessibleDescription = value; }
        }
        string IControl.AccessibleName
        {
            get { return base.AccessibleName; }
            set { base.AccessibleName = value; }
        }
        AccessibleRole IControl.AccessibleRole
        {
            get { return base.AccessibleRole; }
            set { base.AccessibleRole = value; }
        }
        int IControl.Bottom => base.Bottom;
        /// <summary>
        /// The interface exposes Bounds as write-only. Callers that need the current bounds read
        /// Location, Size, or the edge properties instead.
        /// </summary>
        Rectangle IControl.Bounds { set { base.Bounds = value; } }
        bool IControl.CanFocus => base.CanFocus;
        bool IControl.CanSelect => base.CanSelect;
        bool IControl.Capture
        {
            get { return base.Capture; }
            set { base.Capture = value; }
        }
        bool IControl.CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }
        /// <summary>
        /// ClientRectangle is read-only here, while ClientSize below can also be set; setting it
        /// changes the outer Size by the border and scrollbar difference that Control applies.
        /// </summary>
        Rectangle IControl.ClientRectangle => base.ClientRectangle;
        Size IControl.ClientSize
        {
            get { return base.ClientSize; }
            set { base.ClientSize = value; }
        }
        string IControl.CompanyName => base.CompanyName;
        bool IControl.ContainsFocus => base.ContainsFocus;
        /// <summary>
        /// Returns the raw child collection, not TabButtons. Controls added or removed through it
        /// bypass m_tabButtons, so GetTabButtonByName and OnTabVmRemoved will not see buttons added
        /// this way.
        /// </summary>
        Control.ControlCollection IControl.Controls => base.Controls;
        bool IControl.Created => base.Created;
        bool IControl.Disposing => base.Disposing;
        bool IControl.Enabled
        {
            get { return base.Enabled; }
            set { base.Enabled = value; }
        }
        bool IControl.HasChildren => base.HasChildren;
        int IControl.Height
        {
            get { return base.Height; }
            set { base.Height = value; }
        }
        ImeMode IControl.ImeMode
        {
            get { return base.ImeMode; }
            set { base.ImeMode = value; }
        }
        bool IControl.IsAccessible
        {
            get { return base.IsAccessible; }
            set { base.IsAccessible = value; }
        }
        /// <summary>
        /// The read-only state flags, such as IsDisposed, IsHandleCreated and RecreatingHandle,
        /// report live Control state; each read reflects the current moment and is not cached.
        /// </summary>
        bool IControl.IsDisposed => base.IsDisposed;
        bool IControl.IsHandleCreated => base.IsHandleCreated;
        bool IControl.IsMirrored => base.IsMirrored;
        int IControl.Left
        {
            get { return base.Left; }
            set { base.Left = value; }
        }
        Point IControl.Location
        {
            get { return base.Location; }
            set { base.Location = value; }
        }
        Padding IControl.Margin
        {
            get { return base.Margin; }
            set { base.Margin = value; }
        }
        string IControl.Name
        {
            get { return base.Name; }
            set { base.Name = value; }
        }
        Padding IControl.Padding
        {
            get { return base.Padding; }
            set { base.Padding = value; }
        }
        /// <summary>
        /// Setting Parent through the interface moves the panel to a different container, just as
        /// setting it directly would.
        /// </summary>
        Control IControl.Parent
        {
            get { return base.Parent; }
            set { base.Parent = value; }
        }
        Size IControl.PreferredSize => base.PreferredSize;
        string IControl.ProductName => base.ProductName;
        string IControl.ProductVersion => base.ProductVersion;
        bool IControl.RecreatingHandle => base.RecreatingHandle;
        Region IControl.Region
        {
            get { return base.Region; }
            set { base.Region = value; }
        }
        int IControl.Right => base.Right;
        /// <summary>
        /// Setting Size here is bounded by MaximumSize. A height larger than the cap set by
        /// UpdateMaximumSize is reduced to that cap.
        /// </summary>
        Size IControl.Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }
        int IControl.TabIndex
        {
            get { return base.TabIndex; }
            set { base.TabIndex = value; }
        }
        bool IControl.TabStop
        {
            get { return base.TabStop; }
            set { base.TabStop = value; }
        }
        object IControl.Tag
        {
            get { return base.Tag; }
            set { base.Tag = value; }
        }
        /// <summary>
        /// Top feeds the cap computed by UpdateMaximumSize. Changing it through the interface does
        /// not recompute that cap by itself.
        /// </summary>
        int IControl.Top
        {
            get { return base.Top; }
            set { base.Top = value; }
        }
        Control IControl.TopLevelControl => base.TopLevelControl;
        bool IControl.UseWaitCursor
        {
            get { return base.UseWaitCursor; }
            set { base.UseWaitCursor = value; }
        }
        bool IControl.Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }
        int IControl.Width
        {
            get { return base.Width; }
            set { base.Width = value; }
        }
        IWindowTarget IControl.WindowTarget
        {
            get { return base.WindowTarget; }
            set { base.WindowTarget = value; }
        }

        /// <summary>
        /// Each event below forwards add and remove to the inherited event of the same name. A
        /// handler attached through IControl is therefore the same subscription as one attached
        /// directly, and must be removed through either path with the same delegate.
        /// </summary>
        event EventHandler IControl.AutoSizeChanged
        {
            add { this.AutoSizeChanged += value; }
            remove { this.AutoSizeChanged -= value; }
        }
        event EventHandler IControl.BackColorChanged
        {
            add { this.BackColorChanged += value; }
            remove { this.BackColorChanged -= value; }
        }
        event EventHandler IControl.BackgroundImageChanged
        {
            add { this.BackgroundImageChanged += value; }
            remove { this.BackgroundImageChanged -= value; }
        }
        event EventHandler IControl.BackgroundImageLayoutChanged
        {
            add { this.BackgroundImageLayoutChanged += value; }
            remove { this.BackgroundImageLayoutChanged -= value; }
        }
        event EventHandler IControl.BindingContextChanged
        {
            add { this.BindingContextChanged += value; }
            remove { this.BindingContextChanged -= value; }
        }
        event EventHandler IControl.CausesValidationChanged
        {
            add { this.CausesValidationChanged += value; }
            remove { this.CausesValidationChanged -= value; }
        }
        event UICuesEventHandler IControl.ChangeUICues
        {
            add { this.ChangeUICues += value; }
            remove { this.ChangeUICues -= value; }
        }
        event EventHandler IControl.Click
        {
            add { this.Click += value; }
            remove { this.Click -= value; }
        }
        event EventHandler IControl.ClientSizeChanged
        {
            add { this.ClientSizeChanged += value; }
            remove { this.ClientSizeChanged -= value; }
        }
        event EventHandler IControl.ContextMenuChanged
        {
            add { this.ContextMenuChanged += value; }
            remove { this.ContextMenuChanged -= value; }
        }
        event EventHandler IControl.ContextMenuStripChanged
        {
            add { this.ContextMenuStripChanged += value; }
            remove { this.ContextMenuStripChanged -= value; }
        }
        /// <summary>
        /// ControlAdded and ControlRemoved fire for every child change, including the Controls.Add
        /// and Controls.Remove calls made by AddTabButton and RemoveTabButton.
        /// </summary>
        event ControlEventHandler IControl.ControlAdded
        {
            add { this.ControlAdded += value; }
            remove { this.ControlAdded -= value; }
        }
        event ControlEventHandler IControl.ControlRemoved
        {
            add { this.ControlRemoved += value; }
            remove { this.ControlRemoved -= value; }
        }
        event EventHandler IControl.CursorChanged
        {
            add { this.CursorChanged += value; }
            remove { this.CursorChanged -= value; }
        }
        event EventHandler IControl.DockChanged
        {
            add { this.DockChanged += value; }
            remove { this.DockChanged -= value; }
        }
        event EventHandler IControl.DoubleClick
        {
            add { this.DoubleClick += value; }
            remove { this.DoubleClick -= value; }
        }
        event DragEventHandler IControl.DragDrop
        {
            add { this.DragDrop += value; }
            remove { this.DragDrop -= value; }
        }
        event DragEventHandler IControl.DragEnter
        {
            add { this.DragEnter += value; }
            remove { this.DragEnter -= value; }
        }
        event EventHandler IControl.DragLeave
        {
            add { this.DragLeave += value; }
            remove { this.DragLeave -= value; }
        }
        event DragEventHandler IControl.DragOver
        {
            add { this.DragOver += value; }
            remove { this.DragOver -= value; }
        }
        event EventHandler IControl.EnabledChanged
        {
            add { this.EnabledChanged += value; }
            remove { this.EnabledChanged -= value; }
        }
        event EventHandler IControl.Enter
        {
            add { this.Enter += value; }
            remove { this.Enter -= value; }
        }
        event EventHandler IControl.FontChanged
        {
            add { this.FontChanged += value; }
            remove { this.FontChanged -= value; }
        }
        event EventHandler IControl.ForeColorChanged
        {
            add { this.ForeColorChanged += value; }
            remove { this.ForeColorChanged -= value; }
        }
        event GiveFeedbackEventHandler IControl.GiveFeedback
        {
            add { this.GiveFeedback += value; }
            remove { this.GiveFeedback -= value; }
        }
        event EventHandler IControl.GotFocus
        {
            add { this.GotFocus += value; }
            remove { this.GotFocus -= value; }
        }
        event EventHandler IControl.HandleCreated
        {
            add { this.HandleCreated += value; }
            remove { this.HandleCreated -= value; }
        }
        event EventHandler IControl.HandleDestroyed
        {
            add { this.HandleDestroyed += value; }
            remove { this.HandleDestroyed -= value; }
        }
        event HelpEventHandler IControl.HelpRequested
        {
            add { this.HelpRequested += value; }
            remove { this.HelpRequested -= value; }
        }
        event EventHandler IControl.ImeModeChanged
        {
            add { this.ImeModeChanged += value; }
            remove { this.ImeModeChanged -= value; }
        }
        event InvalidateEventHandler IControl.Invalidated
        {
            add { this.Invalidated += value; }
            remove { this.Invalidated -= value; }
        }
        event KeyEventHandler IControl.KeyDown
        {
            add { this.KeyDown += value; }
            remove { this.KeyDown -= value; }
        }
        event KeyPressEventHandler IControl.KeyPress
        {
            add { this.KeyPress += value; }
            remove { this.KeyPress -= value; }
        }
        event KeyEventHandler IControl.KeyUp
        {
            add { this.KeyUp += value; }
            remove { this.KeyUp -= value; }
        }
        event LayoutEventHandler IControl.Layout
        {
            add { this.Layout += value; }
            remove { this.Layout -= value; }
        }
        event EventHandler IControl.Leave
        {
            add { this.Leave += value; }
            remove { this.Leave -= value; }
        }
        event EventHandler IControl.LocationChanged
        {
            add { this.LocationChanged += value; }
            remove { this.LocationChanged -= value; }
        }
        event EventHandler IControl.LostFocus
        {
            add { this.LostFocus += value; }
            remove { this.LostFocus -= value; }
        }
        event EventHandler IControl.MarginChanged
        {
            add { this.MarginChanged += value; }
            remove { this.MarginChanged -= value; }
        }
        event EventHandler IControl.MouseCaptureChanged
        {
            add { this.MouseCaptureChanged += value; }
            remove { this.MouseCaptureChanged -= value; }
        }
        event MouseEventHandler IControl.MouseClick
        {
            add { this.MouseClick += value; }
            remove { this.MouseClick -= value; }
        }
        event MouseEventHandler IControl.MouseDoubleClick
        {
            add { this.MouseDoubleClick += value; }
            remove { this.MouseDoubleClick -= value; }
        }
        event MouseEventHandler IControl.MouseDown
        {
            add { this.MouseDown += value; }
            remove { this.MouseDown -= value; }
        }
        event EventHandler IControl.MouseEnter
        {
            add { this.MouseEnter += value; }
            remove { this.MouseEnter -= value; }
        }
        event EventHandler IControl.MouseHover
        {
            add { this.MouseHover += value; }
            remove { this.MouseHover -= value; }
        }
        event EventHandler IControl.MouseLeave
        {
            add { this.MouseLeave += value; }
            remove { this.MouseLeave -= value; }
        }
        event MouseEventHandler IControl.MouseMove
        {
            add { this.MouseMove += value; }
            remove { this.MouseMove -= value; }
        }
        event MouseEventHandler IControl.MouseUp
        {
            add { this.MouseUp += value; }
            remove { this.MouseUp -= value; }
        }
        event MouseEventHandler IControl.MouseWheel
        {
            add { this.MouseWheel += value; }
            remove { this.MouseWheel -= value; }
        }
        event EventHandler IControl.Move
        {
            add { this.Move += value; }
            remove { this.Move -= value; }
        }
        event EventHandler IControl.PaddingChanged
        {
            add { this.PaddingChanged += value; }
            remove { this.PaddingChanged -= value; }
        }
        event PaintEventHandler IControl.Paint
        {
            add { this.Paint += value; }
            remove { this.Paint -= value; }
        }
        event EventHandler IControl.ParentChanged
        {
            add { this.ParentChanged += value; }
            remove { this.ParentChanged -= value; }
        }
        event PreviewKeyDownEventHandler IControl.PreviewKeyDown
        {
            add { this.PreviewKeyDown += value; }
            remove { this.PreviewKeyDown -= value; }
        }
        event QueryAccessibilityHelpEventHandler IControl.QueryAccessibilityHelp
        {
            add { this.QueryAccessibilityHelp += value; }
            remove { this.QueryAccessibilityHelp -= value; }
        }
        event QueryContinueDragEventHandler IControl.QueryContinueDrag
        {
            add { this.QueryContinueDrag += value; }
            remove { this.QueryContinueDrag -= value; }
        }
        event EventHandler IControl.RegionChanged
        {
            add { this.RegionChanged += value; }
            remove { this.RegionChanged -= value; }
        }
        /// <summary>
        /// Resize and SizeChanged fire when the panel's size changes, including when the panel is
        /// reduced to fit a new MaximumSize.
        /// </summary>
        event EventHandler IControl.Resize
        {
            add { this.Resize += value; }
            remove { this.Resize -= value; }
        }
        event EventHandler IControl.RightToLeftChanged
        {
            add { this.RightToLeftChanged += value; }
            remove { this.RightToLeftChanged -= value; }
        }
        event EventHandler IControl.SizeChanged
        {
            add { this.SizeChanged += value; }
            remove { this.SizeChanged -= value; }
        }
        event EventHandler IControl.StyleChanged
        {
            add { this.StyleChanged += value; }
            remove { this.StyleChanged -= value; }
        }
        event EventHandler IControl.SystemColorsChanged
        {
            add { this.SystemColorsChanged += value; }
            remove { this.SystemColorsChanged -= value; }
        }
        event EventHandler IControl.TabIndexChanged
        {
            add { this.TabIndexChanged += value; }
            remove { this.TabIndexChanged -= value; }
        }
        event EventHandler IControl.TabStopChanged
        {
            add { this.TabStopChanged += value; }
            remove { this.TabStopChanged -= value; }
        }
        event EventHandler IControl.TextChanged
        {
            add { this.TextChanged += value; }
            remove { this.TextChanged -= value; }
        }
        event EventHandler IControl.Validated
        {
            add { this.Validated += value; }
            remove { this.Validated -= value; }
        }
        event System.ComponentModel.CancelEventHandler IControl.Validating
        {
            add { this.Validating += value; }
            remove { this.Validating -= value; }
        }
        event EventHandler IControl.VisibleChanged
        {
            add { this.VisibleChanged += value; }
            remove { this.VisibleChanged -= value; }
        }

        /// <summary>
        /// The methods below forward each call, with all its arguments, unchanged to the inherited
        /// Control method of the same name and return its result.
        /// </summary>
        void IControl.BringToFront()
        {
            base.BringToFront();
        }
        bool IControl.Contains(Control ctl)
        {
            return base.Contains(ctl);
        }
        void IControl.CreateControl()
        {
            base.CreateControl();
        }
        Graphics IControl.CreateGraphics()
        {
            return base.CreateGraphics();
        }
        DragDropEffects IControl.DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            return base.DoDragDrop(data, allowedEffects);
        }
        void IControl.DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
        {
            base.DrawToBitmap(bitmap, targetBounds);
        }
        Form IControl.FindForm()
        {
            return base.FindForm();
        }
        bool IControl.Focus()
        {
            return base.Focus();
        }
        Control IControl.GetChildAtPoint(Point pt)
        {
            return base.GetChildAtPoint(pt);
        }
        /// <summary>
        /// The skipValue overload lets callers ignore hidden, disabled, or transparent children
        /// when hit-testing, whereas the single-argument overload above considers every child.
        /// </summary>
        Control IControl.GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue)
        {
            return base.GetChildAtPoint(pt, skipValue);
        }
        IContainerControl IControl.GetContainerControl()
        {
            return base.GetContainerControl();
        }
        Control IControl.GetNextControl(Control ctl, bool forward)
        {
            return base.GetNextControl(ctl, forward);
        }
        void IControl.Hide()
        {
            base.Hide();
        }
        /// <summary>
        /// All six Invalidate overloads only mark areas for repainting; painting happens later, or
        /// at once when Update is called.
        /// </summary>
        void IControl.Invalidate()
        {
            base.Invalidate();
        }
        void IControl.Invalidate(bool invalidateChildren)
        {
            base.Invalidate(invalidateChildren);
        }
        void IControl.Invalidate(Rectangle rc)
        {
            base.Invalidate(rc);
        }
        void IControl.Invalidate(Region region)
        {
            base.Invalidate(region);
        }
        void IControl.Invalidate(Rectangle rc, bool invalidateChildren)
        {
            base.Invalidate(rc, invalidateChildren);
        }
        void IControl.Invalidate(Region region, bool invalidateChildren)
        {
            base.Invalidate(region, invalidateChildren);
        }
        void IControl.PerformLayout()
        {
            base.PerformLayout();
        }
        void IControl.PerformLayout(Control affectedControl, string affectedProperty)
        {
            base.PerformLayout(affectedControl, affectedProperty);
        }
        Point IControl.PointToClient(Point p)
        {
            return base.PointToClient(p);
        }
        Point IControl.PointToScreen(Point p)
        {
            return base.PointToScreen(p);
        }
        /// <summary>
        /// The message is passed by reference, so any change the base preprocessing makes to it is
        /// seen by the caller.
        /// </summary>
        PreProcessControlState IControl.PreProcessControlMessage(ref Message msg)
        {
            return base.PreProcessControlMessage(ref msg);
        }
        Rectangle IControl.RectangleToClient(Rectangle r)
        {
            return base.RectangleToClient(r);
        }
        Rectangle IControl.RectangleToScreen(Rectangle r)
        {
            return base.RectangleToScreen(r);
        }
        void IControl.ResetBindings()
        {
            base.ResetBindings();
        }
        void IControl.ResetImeMode()
        {
            base.ResetImeMode();
        }
        /// <summary>
        /// The parameterless ResumeLayout runs any pending layout at once, while
        /// ResumeLayout(false) leaves it for the next layout pass. Each call should pair with an
        /// earlier SuspendLayout.
        /// </summary>
        void IControl.ResumeLayout()
        {
            base.ResumeLayout();
        }
        void IControl.ResumeLayout(bool performLayout)
        {
            base.ResumeLayout(performLayout);
        }
        /// <summary>
        /// The three Scale overloads resize the panel and its children. A single ratio scales both
        /// axes equally, while SizeF or dx and dy scale the axes separately.
        /// </summary>
        void IControl.Scale(float ratio)
        {
            base.Scale(ratio);
        }
        void IControl.Scale(SizeF factor)
        {
            base.Scale(factor);
        }
        void IControl.Scale(float dx, float dy)
        {
            base.Scale(dx, dy);
        }
        void IControl.Select()
        {
            base.Select();
        }
        bool IControl.SelectNextControl(Control ctl, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            return base.SelectNextControl(ctl, forward, tabStopOnly, nested, wrap);
        }
        void IControl.SendToBack()
        {
            base.SendToBack();
        }
        /// <summary>
        /// The overload taking BoundsSpecified changes only the named parts of the bounds and
        /// leaves the others at their current values.
        /// </summary>
        void IControl.SetBounds(int x, int y, int width, int height)
        {
            base.SetBounds(x, y, width, height);
        }
        void IControl.SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            base.SetBounds(x, y, width, height, specified);
        }
        void IControl.Show()
        {
            base.Show();
        }
        void IControl.SuspendLayout()
        {
            base.SuspendLayout();
        }
        /// <summary>
        /// Forces an immediate repaint of areas already invalidated, instead of waiting for the
        /// message loop.
        /// </summary>
        void IControl.Update()
        {
            base.Update();
        }

        #endregion IControl implementation
    }
}
