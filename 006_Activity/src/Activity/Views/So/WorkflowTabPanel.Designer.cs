using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using ActivityGUIElements.FlatGUI;
using Activity.ViewModels.Osw;

namespace Activity.Views.So
{
    internal class WorkflowTabPanel : FlatPanel, IWorkflowSelectionControl, IControl
    {
        private System.ComponentModel.IContainer components = null;

        readonly List<TabButton> m_tabButtons = new List<TabButton>();
        readonly FlatTabControl<TabButton> myTabControl = new FlatTabControl<TabButton>();

        public WorkflowTabPanel(TabListVm tabListVm)
        {
            Name = typeof(WorkflowTabPanel).Name;
            myTabControl.Name = Name + GUIUtils.GetNameWithoutGenericArity(typeof(FlatTabControl<TabButton>));
            Customization.Apply(myTabControl);

            InitializeComponent();
            Controls.Add(myTabControl);

            tabListVm.TabVmRemoved += OnTabVmRemoved;
        }

        public List<TabButton> TabButtons => new List<TabButton>(m_tabButtons);

        public void AddTabButton(TabButton tabButton, int? index = null)
        {
            if (index != null)
            {
                m_tabButtons.Insert((int)index, tabButton);
                myTabControl.TabButtons.Insert((int)index, tabButton);
            }
            else
            {
                m_tabButtons.Add(tabButton);
                myTabControl.TabButtons.Add(tabButton);
            }
        }

        /// <summary>
        /// Event for identification of model change and eventual repair of TabButton count to TabVms count.
        /// </summary>
        void OnTabVmRemoved(TabVm tabVm)
        {
            TabButton tabButton = m_tabButtons.FirstOrDefault(x => x.TabVm == tabVm);
            RemoveTabButton(tabButton);
        }

        public TabButton GetTabButtonByName(string name)
        {
            return m_tabButtons.FirstOrDefault(a => a.SelectableName().Equals(name));
        }

        public void RemoveTabButton(TabButton tabButton)
        {
            m_tabButtons.Remove(tabButton);

            if (tabButton != null)
            {
                myTabControl.RemoveButton(tabButton);
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        AccessibleObject IControl.AccessibilityObject => base.AccessibilityObject;
        string IControl.AccessibleDefaultActionDescription { get => base.AccessibleDefaultActionDescription; set => base.AccessibleDefaultActionDescription = value; }
        string IControl.AccessibleDescription { get => base.AccessibleDescription; set => base.AccessibleDescription = value; }
        string IControl.AccessibleName { get => base.AccessibleName; set => base.AccessibleName = value; }
        AccessibleRole IControl.AccessibleRole { get => base.AccessibleRole; set => base.AccessibleRole = value; }
        int IControl.Bottom => base.Bottom;
        Rectangle IControl.Bounds { set => base.Bounds = value; }
        bool IControl.CanFocus => base.CanFocus;
        bool IControl.CanSelect => base.CanSelect;
        bool IControl.Capture { get => base.Capture; set => base.Capture = value; }
        bool IControl.CausesValidation { get => base.CausesValidation; set => base.CausesValidation = value; }
        Rectangle IControl.ClientRectangle => base.ClientRectangle;
        Size IControl.ClientSize { get => base.ClientSize; set => base.ClientSize = value; }
        string IControl.CompanyName => base.CompanyName;
        bool IControl.ContainsFocus => base.ContainsFocus;
        ControlCollection IControl.Controls => base.Controls;
        bool IControl.Created => base.Created;
        bool IControl.Disposing => base.Disposing;
        bool IControl.Enabled { get => base.Enabled; set => base.Enabled = value; }
        bool IControl.HasChildren => base.HasChildren;
        int IControl.Height { get => base.Height; set => base.Height = value; }
        ImeMode IControl.ImeMode { get => base.ImeMode; set => base.ImeMode = value; }
        bool IControl.IsAccessible { get => base.IsAccessible; set => base.IsAccessible = value; }
        bool IControl.IsDisposed => base.IsDisposed;
        bool IControl.IsHandleCreated => base.IsHandleCreated;
        bool IControl.IsMirrored => base.IsMirrored;
        int IControl.Left { get => base.Left; set => base.Left = value; }
        Point IControl.Location { get => base.Location; set => base.Location = value; }
        Padding IControl.Margin { get => base.Margin; set => base.Margin = value; }
        string IControl.Name { get => base.Name; set => base.Name = value; }
        Padding IControl.Padding { get => base.Padding; set => base.Padding = value; }
        Control IControl.Parent { get => base.Parent; set => base.Parent = value; }
        Size IControl.PreferredSize => base.PreferredSize;
        string IControl.ProductName => base.ProductName;
        string IControl.ProductVersion => base.ProductVersion;
        bool IControl.RecreatingHandle => base.RecreatingHandle;
        Region IControl.Region { get => base.Region; set => base.Region = value; }
        int IControl.Right => base.Right;
        Size IControl.Size { get => base.Size; set => base.Size = value; }
        int IControl.TabIndex { get => base.TabIndex; set => base.TabIndex = value; }
        bool IControl.TabStop { get => base.TabStop; set => base.TabStop = value; }
        object IControl.Tag { get => base.Tag; set => base.Tag = value; }
        int IControl.Top { get => base.Top; set => base.Top = value; }
        Control IControl.TopLevelControl => base.TopLevelControl;
        bool IControl.UseWaitCursor { get => base.UseWaitCursor; set => base.UseWaitCursor = value; }
        bool IControl.Visible { get => base.Visible; set => base.Visible = value; }
        int IControl.Width { get => base.Width; set => base.Width = value; }
        IWindowTarget IControl.WindowTarget { get => base.WindowTarget; set => base.WindowTarget = value; }
        event EventHandler IControl.AutoSizeChanged { add => this.AutoSizeChanged += value; remove => this.AutoSizeChanged -= value; }
        event EventHandler IControl.BackColorChanged { add => this.BackColorChanged += value; remove => this.BackColorChanged -= value; }
        event EventHandler IControl.BackgroundImageChanged { add => this.BackgroundImageChanged += value; remove => this.BackgroundImageChanged -= value; }
        event EventHandler IControl.BackgroundImageLayoutChanged { add => this.BackgroundImageLayoutChanged += value; remove => this.BackgroundImageLayoutChanged -= value; }
        event EventHandler IControl.BindingContextChanged { add => this.BindingContextChanged += value; remove => this.BindingContextChanged -= value; }
        event EventHandler IControl.CausesValidationChanged { add => this.CausesValidationChanged += value; remove => this.CausesValidationChanged -= value; }
        event UICuesEventHandler IControl.ChangeUICues { add => this.ChangeUICues += value; remove => this.ChangeUICues -= value; }
        event EventHandler IControl.Click { add => this.Click += value; remove => this.Click -= value; }
        event EventHandler IControl.ClientSizeChanged { add => this.ClientSizeChanged += value; remove => this.ClientSizeChanged -= value; }
        event EventHandler IControl.ContextMenuChanged { add => this.ContextMenuChanged += value; remove => this.ContextMenuChanged -= value; }
        event EventHandler IControl.ContextMenuStripChanged { add => this.ContextMenuStripChanged += value; remove => this.ContextMenuStripChanged -= value; }
        event ControlEventHandler IControl.ControlAdded { add => this.ControlAdded += value; remove => this.ControlAdded -= value; }
        event ControlEventHandler IControl.ControlRemoved { add => this.ControlRemoved += value; remove => this.ControlRemoved -= value; }
        event EventHandler IControl.CursorChanged { add => this.CursorChanged += value; remove => this.CursorChanged -= value; }
        event EventHandler IControl.DockChanged { add => this.DockChanged += value; remove => this.DockChanged -= value; }
        event EventHandler IControl.DoubleClick { add => this.DoubleClick += value; remove => this.DoubleClick -= value; }
        event DragEventHandler IControl.DragDrop { add => this.DragDrop += value; remove => this.DragDrop -= value; }
        event DragEventHandler IControl.DragEnter { add => this.DragEnter += value; remove => this.DragEnter -= value; }
        event EventHandler IControl.DragLeave { add => this.DragLeave += value; remove => this.DragLeave -= value; }
        event DragEventHandler IControl.DragOver { add => this.DragOver += value; remove => this.DragOver -= value; }
        event EventHandler IControl.EnabledChanged { add => this.EnabledChanged += value; remove => this.EnabledChanged -= value; }
        event EventHandler IControl.Enter { add => this.Enter += value; remove => this.Enter -= value; }
        event EventHandler IControl.FontChanged { add => this.FontChanged += value; remove => this.FontChanged -= value; }
        event EventHandler IControl.ForeColorChanged { add => this.ForeColorChanged += value; remove => this.ForeColorChanged -= value; }
        event GiveFeedbackEventHandler IControl.GiveFeedback { add => this.GiveFeedback += value; remove => this.GiveFeedback -= value; }
        event EventHandler IControl.GotFocus { add => this.GotFocus += value; remove => this.GotFocus -= value; }
        event EventHandler IControl.HandleCreated { add => this.HandleCreated += value; remove => this.HandleCreated -= value; }
        event EventHandler IControl.HandleDestroyed { add => this.HandleDestroyed += value; remove => this.HandleDestroyed -= value; }
        event HelpEventHandler IControl.HelpRequested { add => this.HelpRequested += value; remove => this.HelpRequested -= value; }
        event EventHandler IControl.ImeModeChanged { add => this.ImeModeChanged += value; remove => this.ImeModeChanged -= value; }
        event InvalidateEventHandler IControl.Invalidated { add => this.Invalidated += value; remove => this.Invalidated -= value; }
        event KeyEventHandler IControl.KeyDown { add => this.KeyDown += value; remove => this.KeyDown -= value; }
        event KeyPressEventHandler IControl.KeyPress { add => this.KeyPress += value; remove => this.KeyPress -= value; }
        event KeyEventHandler IControl.KeyUp { add => this.KeyUp += value; remove => this.KeyUp -= value; }
        event LayoutEventHandler IControl.Layout { add => this.Layout += value; remove => this.Layout -= value; }
        event EventHandler IControl.Leave { add => this.Leave += value; remove => this.Leave -= value; }
        event EventHandler IControl.LocationChanged { add => this.LocationChanged += value; remove => this.LocationChanged -= value; }
        event EventHandler IControl.LostFocus { add => this.LostFocus += value; remove => this.LostFocus -= value; }
        event EventHandler IControl.MarginChanged { add => this.MarginChanged += value; remove => this.MarginChanged -= value; }
        event EventHandler IControl.MouseCaptureChanged { add => this.MouseCaptureChanged += value; remove => this.MouseCaptureChanged -= value; }
        event MouseEventHandler IControl.MouseClick { add => this.MouseClick += value; remove => this.MouseClick -= value; }
        event MouseEventHandler IControl.MouseDoubleClick { add => this.MouseDoubleClick += value; remove => this.MouseDoubleClick -= value; }
        event MouseEventHandler IControl.MouseDown { add => this.MouseDown += value; remove => this.MouseDown -= value; }
        event EventHandler IControl.MouseEnter { add => this.MouseEnter += value; remove => this.MouseEnter -= value; }
        event EventHandler IControl.MouseHover { add => this.MouseHover += value; remove => this.MouseHover -= value; }
        event EventHandler IControl.MouseLeave { add => this.MouseLeave += value; remove => this.MouseLeave -= value; }
        event MouseEventHandler IControl.MouseMove { add => this.MouseMove += value; remove => this.MouseMove -= value; }
        event MouseEventHandler IControl.MouseUp { add => this.MouseUp += value; remove => this.MouseUp -= value; }
        event MouseEventHandler IControl.MouseWheel { add => this.MouseWheel += value; remove => this.MouseWheel -= value; }
        event EventHandler IControl.Move { add => this.Move += value; remove => this.Move -= value; }
        event EventHandler IControl.PaddingChanged { add => this.PaddingChanged += value; remove => this.PaddingChanged -= value; }
        event PaintEventHandler IControl.Paint { add => this.Paint += value; remove => this.Paint -= value; }
        event EventHandler IControl.ParentChanged { add => this.ParentChanged += value; remove => this.ParentChanged -= value; }
        event PreviewKeyDownEventHandler IControl.PreviewKeyDown { add => this.PreviewKeyDown += value; remove => this.PreviewKeyDown -= value; }
        event QueryAccessibilityHelpEventHandler IControl.QueryAccessibilityHelp { add => this.QueryAccessibilityHelp += value; remove => this.QueryAccessibilityHelp -= value; }
        event QueryContinueDragEventHandler IControl.QueryContinueDrag { add => this.QueryContinueDrag += value; remove => this.QueryContinueDrag -= value; }
        event EventHandler IControl.RegionChanged { add => this.RegionChanged += value; remove => this.RegionChanged -= value; }
        event EventHandler IControl.Resize { add => this.Resize += value; remove => this.Resize -= value; }
        event EventHandler IControl.RightToLeftChanged { add => this.RightToLeftChanged += value; remove => this.RightToLeftChanged -= value; }
        event EventHandler IControl.SizeChanged { add => this.SizeChanged += value; remove => this.SizeChanged -= value; }
        event EventHandler IControl.StyleChanged { add => this.StyleChanged += value; remove => this.StyleChanged -= value; }
        event EventHandler IControl.SystemColorsChanged { add => this.SystemColorsChanged += value; remove => this.SystemColorsChanged -= value; }
        event EventHandler IControl.TabIndexChanged { add => this.TabIndexChanged += value; remove => this.TabIndexChanged -= value; }
        event EventHandler IControl.TabStopChanged { add => this.TabStopChanged += value; remove => this.TabStopChanged -= value; }
        event EventHandler IControl.TextChanged { add => this.TextChanged += value; remove => this.TextChanged -= value; }
        event EventHandler IControl.Validated { add => this.Validated += value; remove => this.Validated -= value; }
        event System.ComponentModel.CancelEventHandler IControl.Validating { add => this.Validating += value; remove => this.Validating -= value; }
        event EventHandler IControl.VisibleChanged { add => this.VisibleChanged += value; remove => this.VisibleChanged -= value; }
        void IControl.BringToFront() { base.BringToFront(); }
        bool IControl.Contains(Control ctl) => base.Contains(ctl);
        void IControl.CreateControl() { base.CreateControl(); }
        Graphics IControl.CreateGraphics() => base.CreateGraphics();
        DragDropEffects IControl.DoDragDrop(object data, DragDropEffects allowedEffects) => base.DoDragDrop(data, allowedEffects);
        void IControl.DrawToBitmap(Bitmap bitmap, Rectangle targetBounds) { base.DrawToBitmap(bitmap, targetBounds); }
        Form IControl.FindForm() => base.FindForm();
        bool IControl.Focus() => base.Focus();
        Control IControl.GetChildAtPoint(Point pt) => base.GetChildAtPoint(pt);
        Control IControl.GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue) => base.GetChildAtPoint(pt, skipValue);
        IContainerControl IControl.GetContainerControl() => base.GetContainerControl();
        Control IControl.GetNextControl(Control ctl, bool forward) => base.GetNextControl(ctl, forward);
        void IControl.Hide() { base.Hide(); }
        void IControl.Invalidate() { base.Invalidate(); }
        void IControl.Invalidate(bool invalidateChildren) { base.Invalidate(invalidateChildren); }
        void IControl.Invalidate(Rectangle rc) { base.Invalidate(rc); }
        void IControl.Invalidate(Region region) { base.Invalidate(region); }
        void IControl.Invalidate(Rectangle rc, bool invalidateChildren) { base.Invalidate(rc, invalidateChildren); }
        void IControl.Invalidate(Region region, bool invalidateChildren) { base.Invalidate(region, invalidateChildren); }
        void IControl.PerformLayout() { base.PerformLayout(); }
        void IControl.PerformLayout(Control affectedControl, string affectedProperty) { base.PerformLayout(affectedControl, affectedProperty); }
        Point IControl.PointToClient(Point p) => base.PointToClient(p);
        Point IControl.PointToScreen(Point p) => base.PointToScreen(p);
        PreProcessControlState IControl.PreProcessControlMessage(ref Message msg) => base.PreProcessControlMessage(ref msg);
        Rectangle IControl.RectangleToClient(Rectangle r) => base.RectangleToClient(r);
        Rectangle IControl.RectangleToScreen(Rectangle r) => base.RectangleToScreen(r);
        void IControl.ResetBindings() { base.ResetBindings(); }
        void IControl.ResetImeMode() { base.ResetImeMode(); }
        void IControl.ResumeLayout() { base.ResumeLayout(); }
        void IControl.ResumeLayout(bool performLayout) { base.ResumeLayout(performLayout); }
        void IControl.Scale(float ratio) { base.Scale(ratio); }
        void IControl.Scale(SizeF factor) { base.Scale(factor); }
        void IControl.Scale(float dx, float dy) { base.Scale(dx, dy); }
        void IControl.Select() { base.Select(); }
        bool IControl.SelectNextControl(Control ctl, bool forward, bool tabStopOnly, bool nested, bool wrap) => base.SelectNextControl(ctl, forward, tabStopOnly, nested, wrap);
        void IControl.SendToBack() { base.SendToBack(); }
        void IControl.SetBounds(int x, int y, int width, int height) { base.SetBounds(x, y, width, height); }
        void IControl.SetBounds(int x, int y, int width, int height, BoundsSpecified specified) { base.SetBounds(x, y, width, height, specified); }
        void IControl.Show() { base.Show(); }
        void IControl.SuspendLayout() { base.SuspendLayout(); }
        void IControl.Update() { base.Update(); }
    }
}
