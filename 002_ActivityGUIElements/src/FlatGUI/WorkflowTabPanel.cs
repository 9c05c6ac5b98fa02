/*
 * Hosts a tab strip of selectable controls inside a flat panel and keeps a private list of those
 * controls so they can be looked up or removed by name. Each add puts the control into both the
 * list and the tab control's buttons, and each non-null removal takes it out of both. The
 * constructor names the panel and its embedded tab control, styles the tab control, and only then
 * adds it as a child. The large region at the end exposes the panel through the IControl interface
 * by forwarding every member and event to the inherited Control member of the same name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// T must be a Control that can also report its name and signal selection, so one object serves
    /// both as a tab button and as a named, selectable item.
    /// </summary>
    public class WorkflowTabPanel<T> : FlatPanel, IWorkflowSelectionControl<T>, IControl
        where T : Control, ISignalingSelected, INamedSelectable
    {
        /// <summary>
        /// Created by InitializeComponent during construction and disposed in Dispose; it stays
        /// null until InitializeComponent runs.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Holds the selectables in insertion order and may hold duplicates; the name lookups
        /// search this list rather than the tab control.
        /// </summary>
        private readonly IList<T> mySelectables = new List<T>();

        /// <summary>
        /// Built by a field initializer, so it already exists when the constructor body names,
        /// styles and adds it.
        /// </summary>
        private readonly FlatTabControl<T> myTabControl = new FlatTabControl<T>();
        
        /// <summary>
        /// Returns a new list on every read, so callers can change the returned list without
        /// affecting the panel's own list.
        /// </summary>
        public List<T> Selectors => new List<T>(mySelectables);

        /// <summary>
        /// The item is appended to the list and to the tab buttons without checking for duplicates;
        /// adding the same control twice leaves two entries in the list.
        /// </summary>
        public void AddNamedSelectableControl(T selectable, T referenceSelectable = null)
        {
            mySelectables.Add(selectable);
            myTabControl.TabButtons.Add(selectable);
        }

        /// <summary>
        /// The matches are copied with ToList first because RemoveNamedSelectable changes
        /// mySelectables, and changing a List while enumerating it throws
        /// InvalidOperationException. Every entry whose name equals the argument is removed, not
        /// just the first. The comparison is string.Equals, so it is case-sensitive, and a null
        /// name matches nothing.
        /// </summary>
        public void RemoveNamedSelectableByName(string name)
        {
            foreach (var selectable in mySelectables.Where(selectable => selectable.SelectableName().Equals(name)).ToList())
            {
                RemoveNamedSelectable(selectable);
            }
        }

        /// <summary>
        /// Returns the earliest-added entry whose name matches, or null when none does, since T is
        /// a reference type.
        /// </summary>
        public T GetNamedSelectableByName(string name)
        {
            return mySelectables.FirstOrDefault(selectable => selectable.SelectableName().Equals(name));
        }

        /// <summary>
        /// List.Remove takes out only the first occurrence and simply returns false when the item
        /// is absent. The null check means a null argument changes neither collection unless a null
        /// was stored in the list.
        /// </summary>
        public void RemoveNamedSelectable(T selectable)
        {
            mySelectables.Remove(selectable);
            if (selectable != null)
            {
                myTabControl.RemoveButton(selectable);
            }
        }

        /// <summary>
        /// Passing null sends construction down the default-naming branch of the other constructor.
        /// </summary>
        public WorkflowTabPanel() : this(null)
        {
            
        }


        /// <summary>
        /// The panel's Name is assigned first because the tab control's name is built from it.
        /// Styling is applied before the tab control is added to Controls.
        /// </summary>
        public WorkflowTabPanel([CanBeNull] string name) : base()
        {
            if (!string.IsNullOrEmpty(name))
            {
                Name = name;
            }
            else
            {
                // When no usable name is given, the panel is named after its own closed generic
                // type, with the text returned by GUIUtils.GetNameWithoutGenericArity.
                Name = GUIUtils.GetNameWithoutGenericArity(typeof(WorkflowTabPanel<T>));
            }



            // The child's name is the panel name followed by a name derived from
            // FlatTabControl<T>. It is composed once here, so renaming the panel later does not
            // rename the tab control.
            myTabControl.Name = Name + GUIUtils.GetNameWithoutGenericArity(typeof(FlatTabControl<T>));

            Customization.Apply(myTabControl);

            // Creates the components container that Dispose releases.
            InitializeComponent();

            // Adding the tab control last makes it a child of the panel once it is already named
            // and styled.
            Controls.Add(myTabControl);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is released only during an explicit dispose and only if it was created;
            // when called from a finalizer, disposing is false and managed objects are left alone.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base call always runs, so the panel and its child controls are disposed even
            // when components is null.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region IControl implementation
        /// <summary>
        /// Every member in this region is an explicit interface implementation, so it is reachable
        /// only through an IControl reference. Each one calls the inherited Control member of the
        /// same name, so the interface and the control always share one state.
        /// </summary>
        AccessibleObject IControl.AccessibilityObject => AccessibilityObject;

        /// <summary>
        /// Both accessors forward, so a value set through IControl is the value the control reports
        /// directly, and the reverse.
        /// </summary>
        string IControl.AccessibleDefaultActionDescription
        {
            get => AccessibleDefaultActionDescription;
            set => AccessibleDefaultActionDescription = value;
        }

        string IControl.AccessibleDescription
        {
            get => AccessibleDescription;
            set => AccessibleDescription = value;
        }

        string IControl.AccessibleName
        {
            get => AccessibleName;
            set => AccessibleName = value;
        }

        AccessibleRole IControl.AccessibleRole
        {
            get => AccessibleRole;
            set => AccessibleRole = value;
        }

        /// <summary>
        /// Bottom is read-only here, as on Control.
        /// </summary>
        int IControl.Bottom => Bottom;

        void IControl.BringToFront()
        {
            BringToFront();
        }

        /// <summary>
        /// The interface offers Bounds for setting only; the assignment goes through Control.Bounds
        /// and so updates location and size together.
        /// </summary>
        Rectangle IControl.Bounds
        {
            set => Bounds = value;
        }

        bool IControl.CanFocus => CanFocus;

        bool IControl.CanSelect => CanSelect;

        bool IControl.Capture
        {
            get => Capture;
            set => Capture = value;
        }

        bool IControl.CausesValidation
        {
            get => CausesValidation;
            set => CausesValidation = value;
        }

        /// <summary>
        /// Returns the result of Control.Contains for the given control.
        /// </summary>
        bool IControl.Contains(Control ctl)
        {
            return Contains(ctl);
        }

        Rectangle IControl.ClientRectangle => ClientRectangle;

        Size IControl.ClientSize
        {
            get => ClientSize;
            set => ClientSize = value;
        }

        /// <summary>
        /// CompanyName, and ProductName and ProductVersion below, are read-only passthroughs of the
        /// assembly information that Control reports.
        /// </summary>
        string IControl.CompanyName => CompanyName;

        void IControl.CreateControl()
        {
            CreateControl();
        }

        Graphics IControl.CreateGraphics()
        {
            return CreateGraphics();
        }

        bool IControl.ContainsFocus => ContainsFocus;

        /// <summary>
        /// Returns the panel's live child collection, which includes the embedded tab control, so
        /// changes made through it change the panel.
        /// </summary>
        Control.ControlCollection IControl.Controls => Controls;

        bool IControl.Created => Created;

        bool IControl.Disposing => Disposing;

        bool IControl.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        /// <summary>
        /// Each event accessor adds to or removes from the control's own event. A handler attached
        /// through IControl therefore fires exactly like one attached directly and can be detached
        /// through either route with the same delegate.
        /// </summary>
        event EventHandler IControl.AutoSizeChanged
        {
            add => this.AutoSizeChanged += value;
            remove => this.AutoSizeChanged -= value;
        }

        event EventHandler IControl.BackColorChanged
        {
            add => this.BackColorChanged += value;
            remove => this.BackColorChanged -= value;
        }

        event EventHandler IControl.BackgroundImageChanged
        {
            add => this.BackgroundImageChanged += value;
            remove => this.BackgroundImageChanged -= value;
        }

        event EventHandler IControl.BackgroundImageLayoutChanged
        {
            add => this.BackgroundImageLayoutChanged += value;
            remove => this.BackgroundImageLayoutChanged -= value;
        }

        event EventHandler IControl.BindingContextChanged
        {
            add => this.BindingContextChanged += value;
            remove => this.BindingContextChanged -= value;
        }

        event EventHandler IControl.CausesValidationChanged
        {
            add => this.CausesValidationChanged += value;
            remove => this.CausesValidationChanged -= value;
        }

        /// <summary>
        /// The events forward regardless of their delegate type; the handler signatures match the
        /// Control events they map to.
        /// </summary>
        event UICuesEventHandler IControl.ChangeUICues
        {
            add => this.ChangeUICues += value;
            remove => this.ChangeUICues -= value;
        }

        event EventHandler IControl.Click
        {
            add => this.Click += value;
            remove => this.Click -= value;
        }

        event EventHandler IControl.ClientSizeChanged
        {
            add => this.ClientSizeChanged += value;
            remove => this.ClientSizeChanged -= value;
        }

        event EventHandler IControl.ContextMenuChanged
        {
            add => this.ContextMenuChanged += value;
            remove => this.ContextMenuChanged -= value;
        }

        event EventHandler IControl.ContextMenuStripChanged
        {
            add => this.ContextMenuStripChanged += value;
            remove => this.ContextMenuStripChanged -= value;
        }

        event ControlEventHandler IControl.ControlAdded
        {
            add => this.ControlAdded += value;
            remove => this.ControlAdded -= value;
        }

        event ControlEventHandler IControl.ControlRemoved
        {
            add => this.ControlRemoved += value;
            remove => this.ControlRemoved -= value;
        }

        event EventHandler IControl.CursorChanged
        {
            add => this.CursorChanged += value;
            remove => this.CursorChanged -= value;
        }

        event EventHandler IControl.DockChanged
        {
            add => this.DockChanged += value;
            remove => this.DockChanged -= value;
        }

        event EventHandler IControl.DoubleClick
        {
            add => this.DoubleClick += value;
            remove => this.DoubleClick -= value;
        }

        /// <summary>
        /// The drag-and-drop events forward like the rest, so drop handling registered through the
        /// interface receives the control's DragEventArgs unchanged.
        /// </summary>
        event DragEventHandler IControl.DragDrop
        {
            add => this.DragDrop += value;
            remove => this.DragDrop -= value;
        }

        event DragEventHandler IControl.DragEnter
        {
            add => this.DragEnter += value;
            remove => this.DragEnter -= value;
        }

        event EventHandler IControl.DragLeave
        {
            add => this.DragLeave += value;
            remove => this.DragLeave -= value;
        }

        event DragEventHandler IControl.DragOver
        {
            add => this.DragOver += value;
            remove => this.DragOver -= value;
        }

        event EventHandler IControl.EnabledChanged
        {
            add => this.EnabledChanged += value;
            remove => this.EnabledChanged -= value;
        }

        event EventHandler IControl.Enter
        {
            add => this.Enter += value;
            remove => this.Enter -= value;
        }

        event EventHandler IControl.FontChanged
        {
            add => this.FontChanged += value;
            remove => this.FontChanged -= value;
        }

        event EventHandler IControl.ForeColorChanged
        {
            add => this.ForeColorChanged += value;
            remove => this.ForeColorChanged -= value;
        }

        event GiveFeedbackEventHandler IControl.GiveFeedback
        {
            add => this.GiveFeedback += value;
            remove => this.GiveFeedback -= value;
        }

        event EventHandler IControl.GotFocus
        {
            add => this.GotFocus += value;
            remove => this.GotFocus -= value;
        }

        event EventHandler IControl.HandleCreated
        {
            add => this.HandleCreated += value;
            remove => this.HandleCreated -= value;
        }

        event EventHandler IControl.HandleDestroyed
        {
            add => this.HandleDestroyed += value;
            remove => this.HandleDestroyed -= value;
        }
        event EventHandler IControl.ImeModeChanged
        {
            add => this.ImeModeChanged += value;
            remove => this.ImeModeChanged -= value;
        }
        event InvalidateEventHandler IControl.Invalidated
        {
            add => this.Invalidated += value;
            remove => this.Invalidated -= value;
        }
        event HelpEventHandler IControl.HelpRequested
        {
            add => this.HelpRequested += value;
            remove => this.HelpRequested -= value;
        }
        /// <summary>
        /// The key events forward to the same Control events; they are written without the this
        /// prefix but bind to the same members.
        /// </summary>
        event KeyEventHandler IControl.KeyDown
        {
            add => KeyDown += value;
            remove => KeyDown -= value;
        }
        event KeyPressEventHandler IControl.KeyPress
        {
            add => KeyPress += value;
            remove => KeyPress -= value;
        }
        event KeyEventHandler IControl.KeyUp
        {
            add => KeyUp += value;
            remove => KeyUp -= value;
        }
        event LayoutEventHandler IControl.Layout
        {
            add => this.Layout += value;
            remove => this.Layout -= value;
        }
        event EventHandler IControl.Leave
        {
            add => this.Leave += value;
            remove => this.Leave -= value;
        }
        event EventHandler IControl.LocationChanged
        {
            add => this.LocationChanged += value;
            remove => this.LocationChanged -= value;
        }
        event EventHandler IControl.LostFocus
        {
            add => this.LostFocus += value;
            remove => this.LostFocus -= value;
        }
        event EventHandler IControl.MarginChanged
        {
            add => this.MarginChanged += value;
            remove => this.MarginChanged -= value;
        }
        event EventHandler IControl.MouseCaptureChanged
        {
            add => this.MouseCaptureChanged += value;
            remove => this.MouseCaptureChanged -= value;
        }
        event MouseEventHandler IControl.MouseClick
        {
            add => this.MouseClick += value;
            remove => this.MouseClick -= value;
        }
        event MouseEventHandler IControl.MouseDoubleClick
        {
            add => this.MouseDoubleClick += value;
            remove => this.MouseDoubleClick -= value;
        }
        event MouseEventHandler IControl.MouseDown
        {
            add => this.MouseDown += value;
            remove => this.MouseDown -= value;
        }
        event EventHandler IControl.MouseEnter
        {
            add => this.MouseEnter += value;
            remove => this.MouseEnter -= value;
        }
        event EventHandler IControl.MouseHover
        {
            add => this.MouseHover += value;
            remove => this.MouseHover -= value;
        }
        event EventHandler IControl.MouseLeave
        {
            add => this.MouseLeave += value;
            remove => this.MouseLeave -= value;
        }
        event MouseEventHandler IControl.MouseMove
        {
            add => this.MouseMove += value;
            remove => this.MouseMove -= value;
        }
        event MouseEventHandler IControl.MouseUp
        {
            add => this.MouseUp += value;
            remove => this.MouseUp -= value;
        }
        event MouseEventHandler IControl.MouseWheel
        {
            add => this.MouseWheel += value;
            remove => this.MouseWheel -= value;
        }
        event EventHandler IControl.Move
        {
            add => this.Move += value;
            remove => this.Move -= value;
        }
        event EventHandler IControl.PaddingChanged
        {
            add => this.PaddingChanged += value;
            remove => this.PaddingChanged -= value;
        }
        event PaintEventHandler IControl.Paint
        {
            add => this.Paint += value;
            remove => this.Paint -= value;
        }
        event EventHandler IControl.ParentChanged
        {
            add => this.ParentChanged += value;
            remove => this.ParentChanged -= value;
        }
        event PreviewKeyDownEventHandler IControl.PreviewKeyDown
        {
            add => this.PreviewKeyDown += value;
            remove => this.PreviewKeyDown -= value;
        }
        event QueryAccessibilityHelpEventHandler IControl.QueryAccessibilityHelp
        {
            add => this.QueryAccessibilityHelp += value;
            remove => this.QueryAccessibilityHelp -= value;
        }
        event QueryContinueDragEventHandler IControl.QueryContinueDrag
        {
            add => this.QueryContinueDrag += value;
            remove => this.QueryContinueDrag -= value;
        }
        event EventHandler IControl.RegionChanged
        {
            add => this.RegionChanged += value;
            remove => this.RegionChanged -= value;
        }
        event EventHandler IControl.Resize
        {
            add => this.Resize += value;
            remove => this.Resize -= value;
        }
        event EventHandler IControl.RightToLeftChanged
        {
            add => this.RightToLeftChanged += value;
            remove => this.RightToLeftChanged -= value;
        }
        event EventHandler IControl.SizeChanged
        {
            add => this.SizeChanged += value;
            remove => this.SizeChanged -= value;
        }
        event EventHandler IControl.StyleChanged
        {
            add => this.StyleChanged += value;
            remove => this.StyleChanged -= value;
        }
        event EventHandler IControl.SystemColorsChanged
        {
            add => this.SystemColorsChanged += value;
            remove => this.SystemColorsChanged -= value;
        }
        event EventHandler IControl.TabIndexChanged
        {
            add => this.TabIndexChanged += value;
            remove => this.TabIndexChanged -= value;
        }
        event EventHandler IControl.TabStopChanged
        {
            add => this.TabStopChanged += value;
            remove => this.TabStopChanged -= value;
        }
        /// <summary>
        /// TextChanged forwards to the inherited event like the others.
        /// </summary>
        event EventHandler IControl.TextChanged
        {
            add => TextChanged += value;
            remove => TextChanged -= value;
        }
        event EventHandler IControl.Validated
        {
            add => this.Validated += value;
            remove => this.Validated -= value;
        }
        event CancelEventHandler IControl.Validating
        {
            add => this.Validating += value;
            remove => this.Validating -= value;
        }
        event EventHandler IControl.VisibleChanged
        {
            add => this.VisibleChanged += value;
            remove => this.VisibleChanged -= value;
        }
        /// <summary>
        /// Height, and Width, Left and Top further down, are read-write passthroughs, so setting
        /// them through IControl moves or resizes the control itself.
        /// </summary>
        int IControl.Height
        {
            get => Height;
            set => Height = value;
        }

        
        /// <summary>
        /// The window target is read and replaced on the control itself, so a target set here
        /// receives the control's window messages just as if set directly.
        /// </summary>
        IWindowTarget IControl.WindowTarget
        {
            get => WindowTarget;
            set => WindowTarget = value;
        }
        /// <summary>
        /// The two overloads forward to the matching Control overloads; the second passes the skip
        /// flags through unchanged.
        /// </summary>
        Control IControl.GetChildAtPoint(Point pt)
        {
            return GetChildAtPoint(pt);
        }

        Control IControl.GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue)
        {
            return GetChildAtPoint(pt, skipValue);
        }

        IContainerControl IControl.GetContainerControl()
        {
            return GetContainerControl();
        }

        Control IControl.GetNextControl(Control ctl, bool forward)
        {
            return GetNextControl(ctl, forward);
        }

        /// <summary>
        /// Returns Control.Focus's result, which tells the caller whether focus was actually taken.
        /// </summary>
        bool IControl.Focus()
        {
            return Focus();
        }

        void IControl.Hide()
        {
            Hide();
        }

        bool IControl.HasChildren => HasChildren;

        /// <summary>
        /// Each Invalidate overload maps to the Control overload with the same parameters, so the
        /// repaint area and whether children are included are exactly as the caller passed them.
        /// </summary>
        void IControl.Invalidate()
        {
            Invalidate();
        }

        void IControl.Invalidate(bool invalidateChildren)
        {
            Invalidate(invalidateChildren);
        }

        void IControl.Invalidate(Rectangle rc)
        {
            Invalidate(rc);
        }

        void IControl.Invalidate(Region region)
        {
            Invalidate(region);
        }

        void IControl.Invalidate(Rectangle rc, bool invalidateChildren)
        {
            Invalidate(rc, invalidateChildren);
        }

        void IControl.Invalidate(Region region, bool invalidateChildren)
        {
            Invalidate(region, invalidateChildren);
        }

        ImeMode IControl.ImeMode
        {
            get => ImeMode;
            set => ImeMode = value;
        }

        void IControl.PerformLayout()
        {
            PerformLayout();
        }

        void IControl.PerformLayout(Control affectedControl, string affectedProperty)
        {
            PerformLayout(affectedControl, affectedProperty);
        }

        /// <summary>
        /// IsAccessible is read and written on the control, like the accessibility properties at
        /// the top of the region.
        /// </summary>
        bool IControl.IsAccessible
        {
            get => IsAccessible;
            set => IsAccessible = value;
        }

        bool IControl.IsDisposed => IsDisposed;

        bool IControl.IsHandleCreated => IsHandleCreated;

        bool IControl.IsMirrored => IsMirrored;

        int IControl.Left
        {
            get => Left;
            set => Left = value;
        }

        Point IControl.Location
        {
            get => Location;
            set => Location = value;
        }

        Padding IControl.Margin
        {
            get => Margin;
            set => Margin = value;
        }

        /// <summary>
        /// Setting Name here renames only the panel; the tab control's name stays as the
        /// constructor built it.
        /// </summary>
        string IControl.Name
        {
            get => Name;
            set => Name = value;
        }

        Point IControl.PointToClient(Point p)
        {
            return PointToClient(p);
        }

        Point IControl.PointToScreen(Point p)
        {
            return PointToScreen(p);
        }

        Padding IControl.Padding
        {
            get => Padding;
            set => Padding = value;
        }

        /// <summary>
        /// Setting Parent here has the same effect as setting it on the control: the panel moves
        /// into the new parent's Controls collection.
        /// </summary>
        Control IControl.Parent
        {
            get => Parent;
            set => Parent = value;
        }

        Control IControl.TopLevelControl => TopLevelControl;

        /// <summary>
        /// The message is passed by reference, so any change the control makes to it is visible to
        /// the caller.
        /// </summary>
        PreProcessControlState IControl.PreProcessControlMessage(ref Message msg)
        {
            return PreProcessControlMessage(ref msg);
        }

        Size IControl.PreferredSize => PreferredSize;

        string IControl.ProductName => ProductName;

        string IControl.ProductVersion => ProductVersion;

        /// <summary>
        /// ResetBindings and ResetImeMode forward without arguments to the Control methods of the
        /// same names.
        /// </summary>
        void IControl.ResetBindings()
        {
            ResetBindings();
        }

        void IControl.ResetImeMode()
        {
            ResetImeMode();
        }

        /// <summary>
        /// The ResumeLayout overloads pair with the SuspendLayout forwarder below, so a caller
        /// working only through IControl can suspend and resume layout on the panel.
        /// </summary>
        void IControl.ResumeLayout()
        {
            ResumeLayout();
        }

        void IControl.ResumeLayout(bool performLayout)
        {
            ResumeLayout(performLayout);
        }

        bool IControl.RecreatingHandle => RecreatingHandle;
        /// <summary>
        /// Both accessors act on the control's own window region.
        /// </summary>
        Region IControl.Region
        {
            get => Region;
            set => Region = value;
        }


        int IControl.Right => Right;
        Rectangle IControl.RectangleToClient(Rectangle r)
        {
            return RectangleToClient(r);
        }
        Rectangle IControl.RectangleToScreen(Rectangle r)
        {
            return RectangleToScreen(r);
        }
        /// <summary>
        /// Starts a drag on the panel and returns the effect that Control.DoDragDrop reports when
        /// the drag ends.
        /// </summary>
        DragDropEffects IControl.DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            return DoDragDrop(data, allowedEffects);
        }
        /// <summary>
        /// Renders the panel into the caller's bitmap within the given target bounds.
        /// </summary>
        void IControl.DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
        {
            DrawToBitmap(bitmap, targetBounds);
        }

        /// <summary>
        /// The three Scale overloads map one to one to the Control overloads: one ratio for both
        /// axes, a SizeF factor, or separate x and y factors.
        /// </summary>
        void IControl.Scale(float ratio)
        {
            Scale(ratio);
        }
        void IControl.Scale(SizeF factor)
        {
            Scale(factor);
        }
        void IControl.Scale(float dx, float dy)
        {
            Scale(dx, dy);
        }
        void IControl.Select()
        {
            Select();
        }
        /// <summary>
        /// Returns whatever form Control.FindForm locates for the panel.
        /// </summary>
        Form IControl.FindForm()
        {
            return FindForm();
        }
        /// <summary>
        /// All five flags go through unchanged, and the returned bool is Control's own report of
        /// whether a control was selected.
        /// </summary>
        bool IControl.SelectNextControl(Control ctl, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            return SelectNextControl(ctl, forward, tabStopOnly, nested, wrap);
        }
        bool IControl.TabStop
        {
            get => TabStop;
            set => TabStop = value;
        }
        int IControl.TabIndex
        {
            get => TabIndex;
            set => TabIndex = value;
        }
        /// <summary>
        /// Tag is shared with the control, so an object stored through the interface is the one
        /// seen directly.
        /// </summary>
        object IControl.Tag
        {
            get => Tag;
            set => Tag = value;
        }
        Size IControl.Size
        {
            get => Size;
            set => Size = value;
        }
        bool IControl.UseWaitCursor
        {
            get => UseWaitCursor;
            set => UseWaitCursor = value;
        }
        bool IControl.Visible
        {
            get => Visible;
            set => Visible = value;
        }
        void IControl.SendToBack()
        {
            SendToBack();
        }
        /// <summary>
        /// The five-argument overload passes the BoundsSpecified mask through, so only the named
        /// parts of the bounds are applied.
        /// </summary>
        void IControl.SetBounds(int x, int y, int width, int height)
        {
            SetBounds(x, y, width, height);
        }
        void IControl.SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            SetBounds(x, y, width, height, specified);
        }
        void IControl.Show()
        {
            Show();
        }
        /// <summary>
        /// Pairs with the ResumeLayout forwarders above, so layout can be batched through the
        /// interface alone.
        /// </summary>
        void IControl.SuspendLayout()
        {
            SuspendLayout();
        }
        int IControl.Top
        {
            get => Top;
            set => Top = value;
        }
        int IControl.Width
        {
            get => Width;
            set => Width = value;
        }
        /// <summary>
        /// Forwards to Control.Update, which repaints any invalidated areas of the panel.
        /// </summary>
        void IControl.Update()
        {
            Update();
        }
        #endregion
    }
}
