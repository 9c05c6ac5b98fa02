using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// A vertical panel of named tabs of type T. T must be a Control so it can be a child here,
    /// must raise SelectedChanged so the panel can scroll to it, and must supply SelectableName()
    /// for lookup by name. The IControl members further down forward to the inherited Control
    /// members and are reachable only through an IControl reference.
    /// </summary>
    public class WorkflowScanTabsTopDownLayoutPanel<T> : FlatTopDownLayoutPanel, IWorkflowSelectionControl<T>, IControl  where T : Control, ISignalingSelected, INamedSelectable
    {
        /// <summary>
        /// Each tab is keyed by the name it returned when it was added. It is removed by finding
        /// the entry that holds it, whatever its key. GetNamedSelectableByName ignores the keys and
        /// compares each tab's current name instead.
        /// </summary>
        private IDictionary<string, T> m_selectablesDictionary = new Dictionary<string, T>();

        public WorkflowScanTabsTopDownLayoutPanel() : base(true)
        {
            // The panel starts at zero width and height, so its size has to come from docking,
            // anchoring or a later assignment.
            Size = Size.Empty;
        }

        /// <summary>
        /// Builds a new list on every call, in child-collection order, and includes only the
        /// children of type T. Changing the list does not add or remove tabs.
        /// </summary>
        public List<T> Selectors
        {
            get
            {
                return
                    Controls.OfType<T>().ToList();
            }
        }


        public void AddNamedSelectableControl(T selectable, T referenceSelectable)
        {
            // A second tab with a name already present is ignored. It is not added to Controls and
            // gets no second SelectedChanged handler, so the first tab with that name stays in
            // place.
            if (!m_selectablesDictionary.ContainsKey(selectable.SelectableName()))
            {
                m_selectablesDictionary.Add(selectable.SelectableName(), selectable);
                // The control must be in Controls before SetChildIndex is called, because
                // SetChildIndex works only on a control that is already a child. The insert
                // therefore happens in two steps: append first, then move.
                Controls.Add(selectable);
                if (referenceSelectable != null)
                {
                    // GetChildIndex throws ArgumentException when referenceSelectable is not a
                    // child of this panel. At that point the new tab has already been added to
                    // both the dictionary and Controls.
                    int index = Controls.GetChildIndex(referenceSelectable);
                    // Places the new tab right after the reference tab, and the tabs that followed
                    // shift down by one. For example, with children A(0), R(1), B(2), a tab N
                    // added after R gives A(0), R(1), N(2), B(3). With no reference tab, N stays
                    // appended at the end.
                    Controls.SetChildIndex(selectable, index + 1);
                }
                // The lambda captures this tab, so a selection scrolls the panel to the tab that
                // was selected. A change to unselected does nothing.
                selectable.SelectedChanged += selected => { if (selected) { this.ScrollTo(selectable); } };
            }
        }

        public void RemoveNamedSelectable(T selectable)
        {
            // A tab with no entry is skipped without throwing. Controls.Remove
            // likewise does nothing for a control that is not a child, so removing a tab twice is
            // harmless.
            var entry = m_selectablesDictionary.FirstOrDefault(a => a.Value == selectable);
            if (entry.Value != null)
            {
                m_selectablesDictionary.Remove(entry.Key);
            }
            Controls.Remove(selectable);
        }

        public void RemoveNamedSelectableByName(string name)
        {
            // A name that matches no tab is a no-op rather than an error.
            var tab = GetNamedSelectableByName(name);
            if (tab != null)
            {
                RemoveNamedSelectable(tab);
            }
        }

        public T GetNamedSelectableByName(string name)
        {
            // This is a linear scan that compares each tab's current name using the
            // case-sensitive, ordinal string.Equals. When nothing matches, or name is null, the
            // default pair is returned, and its Value is null.
            return m_selectablesDictionary.FirstOrDefault(a => a.Value.SelectableName().Equals(name)).Value;
        }

        public void ScrollTo(T control)
        {
            // Delegates to the scrollbar supplied by the base panel. The control is expected to be
            // one of this panel's children.
            VerticalScrollbar.ScrollTo(control);
        }

        public void ToggleShowHide()
        {
            // The foreach casts every child to T. Any child of another type causes an
            // InvalidCastException here, whereas Selectors skips such children through OfType.
            foreach (T selectable in Controls)
            {
                // Each tab's Visible value is flipped on its own, so tabs that were shown and
                // hidden in a mix stay mixed, only reversed. For example, visible A and hidden B
                // become hidden A and visible B.
                selectable.Visible = !selectable.Visible;
            }
        }

        #region implementation of IControl

        // Summary:
        //     Gets information about the control intended for use by an accessibility application.
        //
        // Returns:
        //     The System.Windows.Forms.AccessibleObject assigned to the control.
        AccessibleObject IControl.AccessibilityObject
        {
            get
            {
                // Returns the accessibility object that Control creates on demand for this panel.
                return AccessibilityObject;
            }
        }
        //
        // Summary:
        //     Gets or sets the default action description to the control for use by an
        //     accessibility application.
        //
        // Returns:
        //     The default action description to the control for use by an accessibility
        //     application.
        string IControl.AccessibleDefaultActionDescription
        {
            get
            {
                return AccessibleDefaultActionDescription;
            }

            set
            {
                AccessibleDefaultActionDescription = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the description of the control used by accessibility client
        //     applications.
        //
        // Returns:
        //     The description of the control used by accessibility client applications.
        string IControl.AccessibleDescription
        {
            get
            {
                return AccessibleDescription;
            }

            set
            {
                AccessibleDescription = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the name of the control used by accessibility client applications.
        //
        // Returns:
        //     The name of the control used by accessibility client applications.
        string IControl.AccessibleName
        {
            get
            {
                return AccessibleName;
            }

            set
            {
                AccessibleName = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the accessible role of the control, which specifies the type
        //     of user interface element of the control.
        //
        // Returns:
        //     One of the System.Windows.Forms.AccessibleRole values.
        AccessibleRole IControl.AccessibleRole
        {
            get
            {
                return AccessibleRole;
            }

            set
            {
                AccessibleRole = value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.AutoSize property value has
        //     changed.
        event EventHandler IControl.AutoSizeChanged
        {
            add
            {
                AutoSizeChanged += value;
            }

            remove
            {
                AutoSizeChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.BackColor property value has
        //     changed.
        event EventHandler IControl.BackColorChanged
        {
            add
            {
                BackColorChanged += value;
            }

            remove
            {
                BackColorChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.BackgroundImage property value
        //     has changed.
        event EventHandler IControl.BackgroundImageChanged
        {
            add
            {
                BackgroundImageChanged += value;
            }

            remove
            {
                BackgroundImageChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.BackgroundImageLayout property
        //     value has changed.
        event EventHandler IControl.BackgroundImageLayoutChanged
        {
            add
            {
                BackgroundImageLayoutChanged += value;
            }

            remove
            {
                BackgroundImageLayoutChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets the distance, in pixels, between the bottom edge of the control and
        //     the top edge of its container's client area.
        //
        // Returns:
        //     The distance, in pixels, between the bottom edge of the control and the
        //     top edge of its container's client area.
        int IControl.Bottom
        {
            get
            {
                return Bottom;
            }
        }
        //
        // Summary:
        //     Occurs when the value of the System.Windows.Forms.Control.BindingContext
        //     property changes.
        event EventHandler IControl.BindingContextChanged
        {
            add
            {
                BindingContextChanged += value;
            }

            remove
            {
                BindingContextChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets or sets the size and location of the control including its non-client
        //     elements, in pixels, relative to the parent control.
        //
        // Returns:
        //     The System.Drawing.Rectangle in pixels, relative to the parent control,
        //     of the size and location of the control including its non-client elements.
        System.Drawing.Rectangle IControl.Bounds
        {
            // Only the setter is exposed.
            set => Bounds = value;
        }
        //
        // Summary:
        //     Gets a value indicating whether the control can receive focus.
        //
        // Returns:
        //     true if the control can receive focus; otherwise, false.
        bool IControl.CanFocus
        {
            get
            {
                return CanFocus;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control can be selected.
        //
        // Returns:
        //     true if the control can be selected; otherwise, false.
        bool IControl.CanSelect
        {
            get
            {
                return CanSelect;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the control has captured the mouse.
        //
        // Returns:
        //     true if the control has captured the mouse; otherwise, false.
        bool IControl.Capture
        {
            get
            {
                return Capture;
            }

            set
            {
                Capture = value;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the control causes validation to
        //     be performed on any controls that require validation when it receives focus.
        //
        // Returns:
        //     true if the control, and all its parent controls, causes validation to be
        //     performed on any controls requiring validation when it receives focus; otherwise,
        //     false.
        bool IControl.CausesValidation
        {
            get
            {
                return CausesValidation;
            }

            set
            {
                CausesValidation = value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.CausesValidation property value
        //     changes.
        event EventHandler IControl.CausesValidationChanged
        {
            add
            {
                CausesValidationChanged += value;
            }

            remove
            {
                CausesValidationChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets the rectangle that represents the client area of the control.
        //
        // Returns:
        //     The System.Drawing.Rectangle that represents the client area of the control.
        Rectangle IControl.ClientRectangle
        {
            get
            {
                return ClientRectangle;
            }
        }
        //
        // Summary:
        //     Gets or sets the height and width of the control's client area.
        //
        // Returns:
        //     The System.Drawing.Size value representing the height and width of the control's
        //     client area.
        Size IControl.ClientSize
        {
            get
            {
                return ClientSize;
            }

            set
            {
                ClientSize = value;
            }
        }
        //
        // Summary:
        //     Occurs when the control's client size changes.
        event EventHandler IControl.ClientSizeChanged
        {
            add
            {
                // The this qualifier binds the accessor to the inherited Control event, not to
                // this explicit interface event.
                this.ClientSizeChanged += value;
            }

            remove
            {
                this.ClientSizeChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets the name of the company or creator of the application containing the
        //     control.
        //
        // Returns:
        //     The company or person that created the application.
        string IControl.CompanyName
        {
            get
            {
                return CompanyName;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control, or one of its child controls,
        //     currently has the input focus.
        //
        // Returns:
        //     true if the control or one of its child controls currently has the input
        //     focus; otherwise, false.
        bool IControl.ContainsFocus
        {
            get
            {
                return ContainsFocus;
            }
        }
        //
        // Summary:
        //     Occurs when a new control is added to the System.Windows.Forms.Control.ControlCollection.
        event ControlEventHandler IControl.ControlAdded
        {
            add
            {
                ControlAdded += value;
            }

            remove
            {
                ControlAdded -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a control is removed from the System.Windows.Forms.Control.ControlCollection.
        event ControlEventHandler IControl.ControlRemoved
        {
            add
            {
                ControlRemoved += value;
            }

            remove
            {
                ControlRemoved -= value;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control has been created.
        //
        // Returns:
        //     true if the control has been created; otherwise, false.
        bool IControl.Created
        {
            get
            {
                return Created;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Cursor property value changes.
        event EventHandler IControl.CursorChanged
        {
            add
            {
                CursorChanged += value;
            }

            remove
            {
                CursorChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control is currently being destroyed.
        //
        // Returns:
        //     true if the control is currently being destroyed; otherwise, false.
        bool IControl.Disposing
        {
            get
            {
                return Disposing;
            }
        }
        //
        // Summary:
        //     Occurs when the value of the System.Windows.Forms.Control.Dock property changes.
        event EventHandler IControl.DockChanged
        {
            add
            {
                DockChanged += value;
            }

            remove
            {
                DockChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the control can respond to user interaction.
        //
        // Returns:
        //     true if the control can respond to user interaction; otherwise, false. The
        //     default is true.
        bool IControl.Enabled
        {
            get
            {
                return Enabled;
            }

            set
            {
                Enabled = value;
            }
        }

        //
        // Summary:
        //     Gets a value indicating whether the control has child controls.
        //
        // Returns:
        //     true if the control contains one or more child controls; otherwise, false.
        bool IControl.HasChildren
        {
            get
            {
                return HasChildren;
            }
        }
        //
        // Summary:
        //     Gets or sets the height of the control.
        //
        // Returns:
        //     The height of the control in pixels.
        int IControl.Height
        {
            get
            {
                return Height;
            }

            set
            {
                Height = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the input method editor (IME) mode of the control.
        //
        // Returns:
        //     One of the System.Windows.Forms.ImeMode values.
        ImeMode IControl.ImeMode
        {
            get
            {
                return ImeMode;
            }

            set
            {
                ImeMode = value;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the control is visible to accessibility
        //     applications.
        bool IControl.IsAccessible
        {
            get
            {
                return IsAccessible;
            }

            set
            {
                IsAccessible = value;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control has been disposed of.
        bool IControl.IsDisposed
        {
            get
            {
                return IsDisposed;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control has a handle associated with it.
        bool IControl.IsHandleCreated
        {
            get
            {
                return IsHandleCreated;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control is mirrored.
        bool IControl.IsMirrored
        {
            get
            {
                return IsMirrored;
            }
        }
        //
        // Summary:
        //     Gets or sets the distance, in pixels, between the left edge of the control
        //     and the left edge of its container's client area.
        int IControl.Left
        {
            get
            {
                return Left;
            }

            set
            {
                Left = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the coordinates of the upper-left corner of the control relative
        //     to the upper-left corner of its container.
        Point IControl.Location
        {
            get
            {
                return Location;
            }

            set
            {
                Location = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the space between controls.
        Padding IControl.Margin
        {
            get
            {
                return Margin;
            }

            set
            {
                Margin = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the name of the control.
        string IControl.Name
        {
            get
            {
                return Name;
            }

            set
            {
                Name = value;
            }
        }
        //
        // Summary:
        //     Gets or sets padding within the control.
        Padding IControl.Padding
        {
            get
            {
                return Padding;
            }

            set
            {
                Padding = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the parent container of the control.
        Control IControl.Parent
        {
            get
            {
                return Parent;
            }

            set
            {
                // Assigning Parent moves this panel into the new parent's Controls. Assigning null
                // detaches it.
                Parent = value;
            }
        }
        //
        // Summary:
        //     Gets the size of a rectangular area into which the control can fit.
        Size IControl.PreferredSize
        {
            get
            {
                return PreferredSize;
            }
        }
        //
        // Summary:
        //     Gets the product name of the assembly containing the control.
        string IControl.ProductName
        {
            get
            {
                return ProductName;
            }
        }
        //
        // Summary:
        //     Gets the version of the assembly containing the control.
        string IControl.ProductVersion
        {
            get
            {
                return ProductVersion;
            }
        }
        //
        // Summary:
        //     Occurs when the focus or keyboard user interface (UI) cues change.
        event UICuesEventHandler IControl.ChangeUICues
        {
            add
            {
                ChangeUICues += value;
            }

            remove
            {
                ChangeUICues -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is clicked.
        event EventHandler IControl.Click
        {
            add
            {
                Click += value;
            }

            remove
            {
                Click -= value;
            }
        }

        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.ContextMenu property changes.
        event EventHandler IControl.ContextMenuChanged
        {
            add
            {
                ContextMenuChanged += value;
            }

            remove
            {
                ContextMenuChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.ContextMenuStrip property changes.
        event EventHandler IControl.ContextMenuStripChanged
        {
            add
            {
                ContextMenuStripChanged += value;
            }

            remove
            {
                ContextMenuStripChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is double-clicked.
        event EventHandler IControl.DoubleClick
        {
            add
            {
                DoubleClick += value;
            }

            remove
            {
                DoubleClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a drag-and-drop operation is completed.
        event DragEventHandler IControl.DragDrop
        {
            add
            {
                DragDrop += value;
            }

            remove
            {
                DragDrop -= value;
            }
        }
        //
        // Summary:
        //     Occurs when an object is dragged into the control's bounds.
        event DragEventHandler IControl.DragEnter
        {
            add
            {
                DragEnter += value;
            }

            remove
            {
                DragEnter -= value;
            }
        }
        //
        // Summary:
        //     Occurs when an object is dragged out of the control's bounds.
        event EventHandler IControl.DragLeave
        {
            add
            {
                DragLeave += value;
            }

            remove
            {
                DragLeave -= value;
            }
        }
        //
        // Summary:
        //     Occurs when an object is dragged over the control's bounds.
        event DragEventHandler IControl.DragOver
        {
            add
            {
                DragOver += value;
            }

            remove
            {
                DragOver -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Enabled property value has
        //     changed.
        event EventHandler IControl.EnabledChanged
        {
            add
            {
                EnabledChanged += value;
            }

            remove
            {
                EnabledChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is entered.
        event EventHandler IControl.Enter
        {
            add
            {
                Enter += value;
            }

            remove
            {
                Enter -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Font property value changes.
        event EventHandler IControl.FontChanged
        {
            add
            {
                FontChanged += value;
            }

            remove
            {
                FontChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.ForeColor property value changes.
        event EventHandler IControl.ForeColorChanged
        {
            add
            {
                ForeColorChanged += value;
            }

            remove
            {
                ForeColorChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs during a drag operation.
        event GiveFeedbackEventHandler IControl.GiveFeedback
        {
            add
            {
                GiveFeedback += value;
            }

            remove
            {
                GiveFeedback -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control receives focus.
        event EventHandler IControl.GotFocus
        {
            add
            {
                GotFocus += value;
            }

            remove
            {
                GotFocus -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control's handle is created.
        event EventHandler IControl.HandleCreated
        {
            add
            {
                HandleCreated += value;
            }

            remove
            {
                HandleCreated -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control's handle is destroyed.
        event EventHandler IControl.HandleDestroyed
        {
            add
            {
                HandleDestroyed += value;
            }

            remove
            {
                HandleDestroyed -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the user requests help for a control.
        event HelpEventHandler IControl.HelpRequested
        {
            add
            {
                HelpRequested += value;
            }

            remove
            {
                HelpRequested -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.ImeMode property has changed.
        event EventHandler IControl.ImeModeChanged
        {
            add
            {
                ImeModeChanged += value;
            }

            remove
            {
                ImeModeChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a form or control should be redrawn.
        event InvalidateEventHandler IControl.Invalidated
        {
            add
            {
                Invalidated += value;
            }

            remove
            {
                Invalidated -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a key is pressed while the control has focus.
        event KeyEventHandler IControl.KeyDown
        {
            add
            {
                KeyDown += value;
            }

            remove
            {
                KeyDown -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a key is pressed while the control has focus.
        event KeyPressEventHandler IControl.KeyPress
        {
            add
            {
                KeyPress += value;
            }

            remove
            {
                KeyPress -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the key is released while the control has focus.
        event KeyEventHandler IControl.KeyUp
        {
            add
            {
                KeyUp += value;
            }

            remove
            {
                KeyUp -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a control should reposition its child controls.
        event LayoutEventHandler IControl.Layout
        {
            add
            {
                Layout += value;
            }

            remove
            {
                Layout -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the input focus leaves the control.
        event EventHandler IControl.Leave
        {
            add
            {
                Leave += value;
            }

            remove
            {
                Leave -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is moved.
        event EventHandler IControl.LocationChanged
        {
            add
            {
                LocationChanged += value;
            }

            remove
            {
                LocationChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the input focus leaves the control.
        event EventHandler IControl.LostFocus
        {
            add
            {
                LostFocus += value;
            }

            remove
            {
                LostFocus -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Margin property changes.
        event EventHandler IControl.MarginChanged
        {
            add
            {
                MarginChanged += value;
            }

            remove
            {
                MarginChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control loses mouse capture.
        event EventHandler IControl.MouseCaptureChanged
        {
            add
            {
                MouseCaptureChanged += value;
            }

            remove
            {
                MouseCaptureChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is clicked by the mouse.
        event MouseEventHandler IControl.MouseClick
        {
            add
            {
                MouseClick += value;
            }

            remove
            {
                MouseClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is double clicked by the mouse.
        event MouseEventHandler IControl.MouseDoubleClick
        {
            add
            {
                MouseDoubleClick += value;
            }

            remove
            {
                MouseDoubleClick -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse pointer is over the control and a mouse button is pressed.
        event MouseEventHandler IControl.MouseDown
        {
            add
            {
                MouseDown += value;
            }

            remove
            {
                MouseDown -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse pointer enters the control.
        event EventHandler IControl.MouseEnter
        {
            add
            {
                MouseEnter += value;
            }

            remove
            {
                MouseEnter -= value;
            }
        }

        //
        // Summary:
        //     Occurs when the mouse pointer rests on the control.
        event EventHandler IControl.MouseHover
        {
            add
            {
                MouseHover += value;
            }

            remove
            {
                MouseHover -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse pointer leaves the control.
        event EventHandler IControl.MouseLeave
        {
            add
            {
                MouseLeave += value;
            }

            remove
            {
                MouseLeave -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse pointer is moved over the control.
        event MouseEventHandler IControl.MouseMove
        {
            add
            {
                MouseMove += value;
            }

            remove
            {
                MouseMove -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse pointer is over the control and a mouse button is
        //     released.
        event MouseEventHandler IControl.MouseUp
        {
            add
            {
                MouseUp += value;
            }

            remove
            {
                MouseUp -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the mouse wheel moves while the control has focus.
        event MouseEventHandler IControl.MouseWheel
        {
            add
            {
                MouseWheel += value;
            }

            remove
            {
                MouseWheel -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is moved.
        event EventHandler IControl.Move
        {
            add
            {
                Move += value;
            }

            remove
            {
                Move -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Padding property changes.
        event EventHandler IControl.PaddingChanged
        {
            add
            {
                PaddingChanged += value;
            }

            remove
            {
                PaddingChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is redrawn.
        event PaintEventHandler IControl.Paint
        {
            add
            {
                Paint += value;
            }

            remove
            {
                Paint -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Parent property value changes.
        event EventHandler IControl.ParentChanged
        {
            add
            {
                ParentChanged += value;
            }

            remove
            {
                ParentChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when a key is pressed while the control has focus.
        event PreviewKeyDownEventHandler IControl.PreviewKeyDown
        {
            add
            {
                PreviewKeyDown += value;
            }

            remove
            {
                PreviewKeyDown -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the user requests accessibility help for a control.
        event QueryAccessibilityHelpEventHandler IControl.QueryAccessibilityHelp
        {
            add
            {
                QueryAccessibilityHelp += value;
            }

            remove
            {
                QueryAccessibilityHelp -= value;
            }
        }
        //
        // Summary:
        //     Occurs during a drag-and-drop operation and enables the drag source to determine
        //     whether the drag-and-drop operation should be canceled.
        event QueryContinueDragEventHandler IControl.QueryContinueDrag
        {
            add
            {
                QueryContinueDrag += value;
            }

            remove
            {
                QueryContinueDrag -= value;
            }
        }
        //
        // Summary:
        //     Gets a value indicating whether the control is recreating its handle.
        //
        // Returns:
        //     true if the control is recreating its handle; otherwise, false.
        bool IControl.RecreatingHandle
        {
            get
            {
                return RecreatingHandle;
            }
        }
        //
        // Summary:
        //     Gets or sets the window region associated with the control.
        //
        // Returns:
        //     The System.Drawing.Region that represents the window region of a control.
        Region IControl.Region
        {
            get
            {
                return Region;
            }

            set
            {
                Region = value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Region property value changes.
        event EventHandler IControl.RegionChanged
        {
            add
            {
                RegionChanged += value;
            }

            remove
            {
                RegionChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is resized.
        event EventHandler IControl.Resize
        {
            add
            {
                Resize += value;
            }

            remove
            {
                Resize -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.RightToLeft property value changes.
        event EventHandler IControl.RightToLeftChanged
        {
            add
            {
                RightToLeftChanged += value;
            }

            remove
            {
                RightToLeftChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets the distance, in pixels, between the right edge of the control and
        //     the left edge of its container's client area.
        //
        // Returns:
        //     The distance, in pixels, between the right edge of the control and the left
        //     edge of its container's client area.
        int IControl.Right
        {
            get
            {
                return Right;
            }
        }
        //
        // Summary:
        //     Gets or sets the size of the control.
        //
        // Returns:
        //     The System.Drawing.Size that represents the size of the control in pixels.
        Size IControl.Size
        {
            get
            {
                return Size;
            }
            set
            {
                Size = value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Size property value changes.
        event EventHandler IControl.SizeChanged
        {
            add
            {
                SizeChanged += value;
            }

            remove
            {
                SizeChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Style property changes.
        event EventHandler IControl.StyleChanged
        {
            add
            {
                StyleChanged += value;
            }

            remove
            {
                StyleChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.SystemColors property value changes.
        event EventHandler IControl.SystemColorsChanged
        {
            add
            {
                SystemColorsChanged += value;
            }

            remove
            {
                SystemColorsChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.TabIndex property value has
        //     changed.
        event EventHandler IControl.TabIndexChanged
        {
            add
            {
                TabIndexChanged += value;
            }

            remove
            {
                TabIndexChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.TabStop property value has
        //     changed.
        event EventHandler IControl.TabStopChanged
        {
            add
            {
                TabStopChanged += value;
            }

            remove
            {
                TabStopChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Text property value has changed.
        event EventHandler IControl.TextChanged
        {
            add
            {
                TextChanged += value;
            }

            remove
            {
                TextChanged -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is finished validating.
        event EventHandler IControl.Validated
        {
            add
            {
                Validated += value;
            }

            remove
            {
                Validated -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the control is validating.
        event CancelEventHandler IControl.Validating
        {
            add
            {
                Validating += value;
            }

            remove
            {
                Validating -= value;
            }
        }
        //
        // Summary:
        //     Occurs when the System.Windows.Forms.Control.Visible property value changes.
        event EventHandler IControl.VisibleChanged
        {
            add
            {
                VisibleChanged += value;
            }

            remove
            {
                VisibleChanged -= value;
            }
        }
        //
        // Summary:
        //     Gets or sets the tab order of the control within its container.
        int IControl.TabIndex
        {
            get
            {
                return TabIndex;
            }

            set
            {
                TabIndex = value;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the user can give the focus to this
        //     control using the TAB key.
        bool IControl.TabStop
        {
            get
            {
                return TabStop;
            }

            set
            {
                TabStop = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the object that contains data about the control.
        object IControl.Tag
        {
            get
            {
                return Tag;
            }

            set
            {
                Tag = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the distance, in pixels, between the top edge of the control
        //     and the top edge of its container's client area.
        int IControl.Top
        {
            get
            {
                return Top;
            }

            set
            {
                Top = value;
            }
        }
        //
        // Summary:
        //     Gets the parent control that is not parented by another control.
        Control IControl.TopLevelControl
        {
            get
            {
                return TopLevelControl;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether to use the wait cursor for the current
        //     control and all child controls.
        bool IControl.UseWaitCursor
        {
            get
            {
                return UseWaitCursor;
            }

            set
            {
                UseWaitCursor = value;
            }
        }
        //
        // Summary:
        //     Gets or sets a value indicating whether the control and all its child controls
        //     are displayed.
        bool IControl.Visible
        {
            get
            {
                return Visible;
            }

            set
            {
                Visible = value;
            }
        }
        //
        // Summary:
        //     Gets or sets the width of the control.
        int IControl.Width
        {
            get
            {
                return Width;
            }

            set
            {
                Width = value;
            }
        }
        //
        // Summary:
        //     Gets the window target for the control.
        //
        // Returns:
        //     An System.Windows.Forms.IWindowTarget for the control.
        //
        // Exceptions:
        //   T:System.Security.SecurityException:
        //     The immediate caller does not have infrastructure permission.
        IWindowTarget IControl.WindowTarget
        {
            get
            {
                // Forwarded as it stands. The window target receives this control's window
                // messages.
                return WindowTarget;
            }

            set
            {
                WindowTarget = value;
            }
        }
        // Summary:
        //     Brings the control to the front of the z-order.
        void IControl.BringToFront()
        {
            BringToFront();
        }
        //
        // Summary:
        //     Determines whether the specified control is a child of the control.
        //
        // Parameters:
        //   ctl:
        //     The System.Windows.Forms.Control to evaluate.
        //
        // Returns:
        //     true if the specified control is a child of the control; otherwise, false.
        bool IControl.Contains(Control ctl)
        {
            // Contains also returns true for descendants that are deeper than the direct children.
            return Contains(ctl);
        }
        //
        // Summary:
        //     Creates a handle for the control.
        void IControl.CreateControl()
        {
            CreateControl();
        }
        //
        // Summary:
        //     Creates the System.Drawing.Graphics for the control.
        //
        // Returns:
        //     The System.Drawing.Graphics for the control.
        Graphics IControl.CreateGraphics()
        {
            return CreateGraphics();
        }
        //
        // Summary:
        //     Begins a drag-and-drop operation.
        //
        // Parameters:
        //   data:
        //     The System.Object to drag.
        //
        //   allowedEffects:
        //     One of the System.Windows.Forms.DragDropEffects values.
        //
        // Returns:
        //     A value from the System.Windows.Forms.DragDropEffects enumeration that represents
        //     the final effect that was performed during the drag-and-drop operation.
        DragDropEffects IControl.DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            return DoDragDrop(data, allowedEffects);
        }
        //
        // Summary:
        //     Draws the control and all its child controls to the specified device context,
        //     for printing.
        //
        // Parameters:
        //   bitmap:
        //     A System.Drawing.Bitmap where the control should be drawn.
        //
        //   targetBounds:
        //     A System.Drawing.Rectangle that represents, in pixels, the upper-left corner
        //     where drawing will start.
        void IControl.DrawToBitmap(Bitmap bitmap, Rectangle targetBounds)
        {
            DrawToBitmap(bitmap, targetBounds);
        }
        //
        // Summary:
        //     Retrieves the form that the control is on.
        //
        // Returns:
        //     A System.Windows.Forms.Form that represents the current form that the control
        //     is on.
        Form IControl.FindForm()
        {
            return FindForm();
        }
        //
        // Summary:
        //     Sets input focus to the control.
        //
        // Returns:
        //     true if the input focus request was successful; otherwise, false.
        bool IControl.Focus()
        {
            return Focus();
        }
        //
        // Summary:
        //     Returns the child control that is located at the specified coordinates.
        //
        // Parameters:
        //   pt:
        //     The location to search in client coordinates.
        //
        // Returns:
        //     The System.Windows.Forms.Control that is located at the specified point;
        //     null if there is no child control at the specified point.
        Control IControl.GetChildAtPoint(Point pt)
        {
            return GetChildAtPoint(pt);
        }
        //
        // Summary:
        //     Retrieves the child control that is located at the specified coordinates,
        //     specifying whether to ignore child controls of a specified type.
        //
        // Parameters:
        //   pt:
        //     The location to search in client coordinates.
        //
        //   skipValue:
        //     Specifies the child controls to ignore when searching for a control at the
        //     specified location.
        //
        // Returns:
        //     The child System.Windows.Forms.Control that is located at the specified
        //     coordinates; null if no child control exists at the specified location.
        Control IControl.GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue)
        {
            return GetChildAtPoint(pt, skipValue);
        }
        //
        // Summary:
        //     Returns the parent container of the control.
        //
        // Returns:
        //     An System.Windows.Forms.IContainerControl that represents the parent container
        //     of the control.
        IContainerControl IControl.GetContainerControl()
        {
            return GetContainerControl();
        }
        //
        // Summary:
        //     Retrieves the next control forward or backward in the tab order of child
        //     controls.
        //
        // Parameters:
        //   ctl:
        //     The System.Windows.Forms.Control to start the search with.
        //
        //   forward:
        //     true to search forward in the tab order; false to search backward.
        //
        // Returns:
        //     The next System.Windows.Forms.Control in the tab order.
        Control IControl.GetNextControl(Control ctl, bool forward)
        {
            return GetNextControl(ctl, forward);
        }
        //
        // Summary:
        //     Conceals the control from the user.
        void IControl.Hide()
        {
            Hide();
        }
        //
        // Summary:
        //     Invalidates the entire surface of the control and causes the control to
        //     be redrawn.
        void IControl.Invalidate()
        {
            Invalidate();
        }
        //
        // Summary:
        //     Invalidates the entire surface of the control and causes the control to
        //     be redrawn.
        //
        // Parameters:
        //   invalidateChildren:
        //     true to invalidate this control and its whole child hierarchy; otherwise,
        //     false to invalidate only the parent and sibling child controls.
        void IControl.Invalidate(bool invalidateChildren)
        {
            Invalidate(invalidateChildren);
        }
        //
        // Summary:
        //     Invalidates the specified region of the control (adds it to the control's
        //     update region, which is the area that will be repainted at the next paint
        //     operation), and causes a paint message to be sent to the control.
        //
        // Parameters:
        //   rc:
        //     A System.Drawing.Rectangle that represents the region to invalidate.
        void IControl.Invalidate(Rectangle rc)
        {
            Invalidate(rc);
        }
        //
        // Summary:
        //     Invalidates the specified region of the control (adds it to the control's
        //     update region, which is the area that will be repainted at the next paint
        //     operation), and causes a paint message to be sent to the control.
        //
        // Parameters:
        //   region:
        //     The System.Drawing.Region to invalidate.
        void IControl.Invalidate(Region region)
        {
            Invalidate(region);
        }

        //
        // Summary:
        //     Invalidates a specific region of the control and causes a paint message
        //     to be sent to the control. Optionally, invalidates the control's child controls.
        //
        // Parameters:
        //   rc:
        //     A System.Drawing.Rectangle that represents the region to invalidate.
        //
        //   invalidateChildren:
        //     true to invalidate the control's child controls; otherwise, false.
        void IControl.Invalidate(Rectangle rc, bool invalidateChildren)
        {
            Invalidate(rc, invalidateChildren);
        }
        //
        // Summary:
        //     Invalidates the specified region of the control (adds it to the control's
        //     update region, which is the area that will be repainted at the next paint
        //     operation), and causes a paint message to be sent to the control. Optionally,
        //     invalidates the control's child controls.
        //
        // Parameters:
        //   region:
        //     The System.Drawing.Region to invalidate.
        //
        //   invalidateChildren:
        //     true to invalidate the control's child controls; otherwise, false.
        void IControl.Invalidate(Region region, bool invalidateChildren)
        {
            Invalidate(region, invalidateChildren);
        }
        //
        // Summary:
        //     Forces the control to apply layout logic to all its child controls.
        void IControl.PerformLayout()
        {
            PerformLayout();
        }
        //
        // Summary:
        //     Forces the control to apply layout logic to all its child controls.
        //
        // Parameters:
        //   affectedControl:
        //     A System.Windows.Forms.Control that represents the most recently changed
        //     control.
        //
        //   affectedProperty:
        //     The name of the most recently changed property on the control.
        void IControl.PerformLayout(Control affectedControl, string affectedProperty)
        {
            PerformLayout(affectedControl, affectedProperty);
        }
        //
        // Summary:
        //     Computes the location of the specified screen point into client coordinates.
        //
        // Parameters:
        //   p:
        //     The screen coordinate System.Drawing.Point to convert.
        //
        // Returns:
        //     A System.Drawing.Point that represents the converted System.Drawing.Point,
        //     p, in client coordinates.
        Point IControl.PointToClient(Point p)
        {
            return PointToClient(p);
        }
        //
        // Summary:
        //     Computes the location of the specified client point into screen coordinates.
        //
        // Parameters:
        //   p:
        //     The client coordinate System.Drawing.Point to convert.
        //
        // Returns:
        //     A System.Drawing.Point that represents the converted System.Drawing.Point,
        //     p, in screen coordinates.
        Point IControl.PointToScreen(Point p)
        {
            return PointToScreen(p);
        }
        //
        // Summary:
        //     Preprocesses keyboard or input messages within the message loop before they
        //     are dispatched.
        //
        // Parameters:
        //   msg:
        //     A System.Windows.Forms.Message, passed by reference, that represents the
        //     message to process. The possible values are WM_KEYDOWN, WM_SYSKEYDOWN, WM_CHAR,
        //     and WM_SYSCHAR.
        //
        // Returns:
        //     One of the System.Windows.Forms.PreProcessControlState values.
        PreProcessControlState IControl.PreProcessControlMessage(ref Message msg)
        {
            return PreProcessControlMessage(ref msg);
        }
        //
        // Summary:
        //     Computes the size and location of the specified screen rectangle in client
        //     coordinates.
        //
        // Parameters:
        //   r:
        //     The screen coordinate System.Drawing.Rectangle to convert.
        //
        // Returns:
        //     A System.Drawing.Rectangle that represents the converted System.Drawing.Rectangle,
        //     r, in client coordinates.
        Rectangle IControl.RectangleToClient(Rectangle r)
        {
            return RectangleToClient(r);
        }
        //
        // Summary:
        //     Computes the size and location of the specified client rectangle in screen
        //     coordinates.
        //
        // Parameters:
        //   r:
        //     The client coordinate System.Drawing.Rectangle to convert.
        //
        // Returns:
        //     A System.Drawing.Rectangle that represents the converted System.Drawing.Rectangle,
        //     r, in screen coordinates.
        Rectangle IControl.RectangleToScreen(Rectangle r)
        {
            return RectangleToScreen(r);
        }
        //
        // Summary:
        //     Causes the control to redisplay its bound data.
        void IControl.ResetBindings()
        {
            ResetBindings();
        }
        //
        // Summary:
        //     Resets the System.Windows.Forms.Control.ImeMode property to its default
        //     value.
        void IControl.ResetImeMode()
        {
            ResetImeMode();
        }
        //
        // Summary:
        //     Resumes usual layout logic.
        void IControl.ResumeLayout()
        {
            // Pairs with IControl.SuspendLayout. Layout stays suspended until each suspend has a
            // matching resume.
            ResumeLayout();
        }
        //
        // Summary:
        //     Resumes usual layout logic, optionally forcing an immediate layout of pending
        //     layout requests.
        //
        // Parameters:
        //   performLayout:
        //     true to execute pending layout requests; otherwise, false.
        void IControl.ResumeLayout(bool performLayout)
        {
            ResumeLayout(performLayout);
        }
        //
        // Summary:
        //     Scales the control and all its child controls by the specified scaling factor.
        //
        // Parameters:
        //   ratio:
        //     The factor by which the height and width of the control will be scaled.
        void IControl.Scale(float ratio)
        {
            Scale(ratio);
        }
        //
        // Summary:
        //     Scales the entire control and any child controls.
        //
        // Parameters:
        //   factor:
        //     A System.Drawing.SizeF that specifies the percentage to scale the System.Windows.Forms.Control.Width
        //     and System.Windows.Forms.Control.Height of the control.
        void IControl.Scale(SizeF factor)
        {
            Scale(factor);
        }
        //
        // Summary:
        //     Scales a control's location, size, padding and child controls.
        //
        // Parameters:
        //   dx:
        //     The scaling factor for the width.
        //
        //   dy:
        //     The scaling factor for the height.
        void IControl.Scale(float dx, float dy)
        {
            Scale(dx, dy);
        }
        //
        // Summary:
        //     Activates the control.
        void IControl.Select()
        {
            Select();
        }
        //
        // Summary:
        //     Activates the next control forward or backward in the tab order of child
        //     controls.
        //
        // Parameters:
        //   ctl:
        //     The System.Windows.Forms.Control to start the search with.
        //
        //   forward:
        //     true to search forward in the tab order; false to search backward.
        //
        //   tabStopOnly:
        //     true to ignore child controls that have the System.Windows.Forms.Control.TabStop
        //     property set to false; otherwise, false.
        //
        //   nested:
        //     true to include descendant children of the control in the search; otherwise,
        //     false.
        //
        //   wrap:
        //     true to continue searching from the first control in the tab order after
        //     the last control has been reached; false to stop searching after the last
        //     control has been reached.
        //
        // Returns:
        //     true if a control was activated; otherwise, false.
        bool IControl.SelectNextControl(Control ctl, bool forward, bool tabStopOnly, bool nested, bool wrap)
        {
            return SelectNextControl(ctl, forward, tabStopOnly, nested, wrap);
        }
        //
        // Summary:
        //     Sends the control to the back of the z-order.
        void IControl.SendToBack()
        {
            SendToBack();
        }
        //
        // Summary:
        //     Sets the bounds of the control to the specified location and size.
        //
        // Parameters:
        //   x:
        //     The new System.Windows.Forms.Control.Left property value of the control.
        //
        //   y:
        //     The new System.Windows.Forms.Control.Top property value of the control.
        //
        //   width:
        //     The new System.Windows.Forms.Control.Width property value of the control.
        //
        //   height:
        //     The new System.Windows.Forms.Control.Height property value of the control.
        void IControl.SetBounds(int x, int y, int width, int height)
        {
            SetBounds(x, y, width, height);
        }
        //
        // Summary:
        //     Sets the specified bounds of the control to the specified location and size.
        //
        // Parameters:
        //   x:
        //     The new System.Windows.Forms.Control.Left property value for the control.
        //
        //   y:
        //     The new System.Windows.Forms.Control.Top property value for the control.
        //
        //   width:
        //     The new System.Windows.Forms.Control.Width property value for the control.
        //
        //   height:
        //     The new System.Windows.Forms.Control.Height property value for the control.
        //
        //   specified:
        //     A bitwise combination of the System.Windows.Forms.BoundsSpecified values.
        void IControl.SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            SetBounds(x, y, width, height, specified);
        }
        //
        // Summary:
        //     Displays the control to the user.
        void IControl.Show()
        {
            Show();
        }
        //
        // Summary:
        //     Temporarily suspends the layout logic for the control.
        void IControl.SuspendLayout()
        {
            // Pairs with IControl.ResumeLayout. Calls nest, so each suspend needs its own resume.
            SuspendLayout();
        }
        //
        // Summary:
        //     Causes the control to redraw the invalidated regions within its client area.
        void IControl.Update()
        {
            Update();
        }

        #endregion
    }
}
