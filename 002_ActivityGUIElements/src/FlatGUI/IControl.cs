/*
 * Exposes part of the Windows Forms Control surface as an interface, so callers can move, size,
 * show, focus, repaint and lay out a panel and subscribe to its input and change events without
 * holding a Control reference. A class that derives from Control and lists this interface has
 * every member implemented implicitly by Control's own public members, because the names, types
 * and signatures match, including the ref Message parameter and each event's delegate type. A
 * handler added through the interface is attached to the control's own event, so it fires exactly
 * as one added on the Control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The members of a Windows Forms control that the workflow selection panels hand on, so that a
    /// panel can be used through an interface while it stays a Control.
    /// </summary>
    public interface IControl
    {
        AccessibleObject AccessibilityObject { get; }
        string AccessibleDefaultActionDescription { get; set; }
        string AccessibleDescription { get; set; }
        string AccessibleName { get; set; }
        AccessibleRole AccessibleRole { get; set; }
        /// <summary>
        /// Bottom is read-only and equals Top plus Height: with Top 20 and Height 50 it reads 70.
        /// </summary>
        int Bottom { get; }
        void BringToFront();
        /// <summary>
        /// Bounds can only be assigned through this interface; to read the rectangle, combine
        /// Location and Size, or Left, Top, Right and Bottom.
        /// </summary>
        Rectangle Bounds { set; }
        bool CanFocus { get; }
        bool CanSelect { get; }
        /// <summary>
        /// Setting Capture to true sends all mouse messages to this control even after the pointer
        /// leaves it. This lasts until Capture is set to false or capture is lost, which raises
        /// MouseCaptureChanged.
        /// </summary>
        bool Capture { get; set; }
        bool CausesValidation { get; set; }
        bool Contains(Control ctl);
        Rectangle ClientRectangle { get; }
        Size ClientSize { get; set; }
        /// <summary>
        /// CompanyName, ProductName and ProductVersion are read from the attributes of the assembly
        /// that defines the control's type, not from any state of the instance.
        /// </summary>
        string CompanyName { get; }
        void CreateControl();
        /// <summary>
        /// The caller owns the returned Graphics and should dispose it; anything drawn on it is not
        /// kept and is overwritten by the next paint.
        /// </summary>
        Graphics CreateGraphics();
        bool ContainsFocus { get; }
        Control.ControlCollection Controls { get; }
        bool Created { get; }
        bool Disposing { get; }
        bool Enabled { get; set; }
        event EventHandler AutoSizeChanged;
        event EventHandler BackColorChanged;
        event EventHandler BackgroundImageChanged;
        event EventHandler BackgroundImageLayoutChanged;
        event EventHandler BindingContextChanged;
        event EventHandler CausesValidationChanged;
        event UICuesEventHandler ChangeUICues;
        event EventHandler Click;
        event EventHandler ClientSizeChanged;
        event EventHandler ContextMenuChanged;
        event EventHandler ContextMenuStripChanged;
        event ControlEventHandler ControlAdded;
        event ControlEventHandler ControlRemoved;
        event EventHandler CursorChanged;
        event EventHandler DockChanged;
        event EventHandler DoubleClick;
        event DragEventHandler DragDrop;
        event DragEventHandler DragEnter;
        event EventHandler DragLeave;
        event DragEventHandler DragOver;
        event EventHandler EnabledChanged;
        event EventHandler Enter;
        event EventHandler FontChanged;
        event EventHandler ForeColorChanged;
        event GiveFeedbackEventHandler GiveFeedback;
        event EventHandler GotFocus;
        event EventHandler HandleCreated;
        event EventHandler HandleDestroyed;
        event EventHandler ImeModeChanged;
        event InvalidateEventHandler Invalidated;
        event HelpEventHandler HelpRequested;
        event KeyEventHandler KeyDown;
        event KeyPressEventHandler KeyPress;
        event KeyEventHandler KeyUp;
        event LayoutEventHandler Layout;
        event EventHandler Leave;
        event EventHandler LocationChanged;
        event EventHandler LostFocus;
        event EventHandler MarginChanged;
        event EventHandler MouseCaptureChanged;
        event MouseEventHandler MouseClick;
        event MouseEventHandler MouseDoubleClick;
        event MouseEventHandler MouseDown;
        event EventHandler MouseEnter;
        event EventHandler MouseHover;
        event EventHandler MouseLeave;
        event MouseEventHandler MouseMove;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseWheel;
        event EventHandler Move;
        event EventHandler PaddingChanged;
        event PaintEventHandler Paint;
        event EventHandler ParentChanged;
        event PreviewKeyDownEventHandler PreviewKeyDown;
        event QueryAccessibilityHelpEventHandler QueryAccessibilityHelp;
        event QueryContinueDragEventHandler QueryContinueDrag;
        event EventHandler RegionChanged;
        event EventHandler Resize;
        event EventHandler RightToLeftChanged;
        event EventHandler SizeChanged;
        event EventHandler StyleChanged;
        event EventHandler SystemColorsChanged;
        event EventHandler TabIndexChanged;
        event EventHandler TabStopChanged;
        event EventHandler TextChanged;
        event EventHandler Validated;
        event CancelEventHandler Validating;
        event EventHandler VisibleChanged;
        int Height { get; set; }
        IWindowTarget WindowTarget { get; set; }
        Control GetChildAtPoint(Point pt);
        Control GetChildAtPoint(Point pt, GetChildAtPointSkip skipValue);
        IContainerControl GetContainerControl();
        Control GetNextControl(Control ctl, bool forward);
        bool Focus();
        /// <summary>
        /// Hide and Show set Visible to false and true, so they raise VisibleChanged just like
        /// assigning Visible directly.
        /// </summary>
        void Hide();
        bool HasChildren { get; }
        /// <summary>
        /// Invalidate only marks an area to be repainted by a later Paint. Update paints any
        /// invalidated areas at once, so Invalidate followed by Update redraws synchronously.
        /// </summary>
        void Invalidate();
        void Invalidate(bool invalidateChildren);
        void Invalidate(Rectangle rc);
        void Invalidate(Region region);
        void Invalidate(Rectangle rc, bool invalidateChildren);
        void Invalidate(Region region, bool invalidateChildren);
        ImeMode ImeMode { get; set; }
        void PerformLayout();
        void PerformLayout(Control affectedControl, string affectedProperty);
        bool IsAccessible { get; set; }
        bool IsDisposed { get; }
        bool IsHandleCreated { get; }
        bool IsMirrored { get; }
        int Left { get; set; }
        Point Location { get; set; }
        Padding Margin { get; set; }
        string Name { get; set; }
        Point PointToClient(Point p);
        Point PointToScreen(Point p);
        Padding Padding { get; set; }
        Control Parent { get; set; }
        Control TopLevelControl { get; }
        /// <summary>
        /// The message is passed by ref to match Control's signature, so an implementing class can
        /// satisfy this member only with the same ref parameter.
        /// </summary>
        PreProcessControlState PreProcessControlMessage(ref Message msg);
        Size PreferredSize { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        void ResetBindings();
        void ResetImeMode();
        /// <summary>
        /// Each SuspendLayout must be matched by a ResumeLayout. Calls nest, and layout resumes
        /// only when the outermost ResumeLayout runs. ResumeLayout(false) ends the suspension
        /// without running the pending layout.
        /// </summary>
        void ResumeLayout();
        void ResumeLayout(bool performLayout);
        bool RecreatingHandle { get; }
        Region Region { get; set; }
        /// <summary>
        /// Right is read-only and equals Left plus Width: with Left 10 and Width 100 it reads 110.
        /// </summary>
        int Right { get; }
        Rectangle RectangleToClient(Rectangle r);
        Rectangle RectangleToScreen(Rectangle r);
        /// <summary>
        /// DoDragDrop blocks until the drag ends and returns the effect the drop target chose,
        /// which is one of allowedEffects or None.
        /// </summary>
        DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects);
        void DrawToBitmap(Bitmap bitmap, Rectangle targetBounds);
        void Scale(float ratio);
        void Scale(SizeF factor);
        void Scale(float dx, float dy);
        void Select();
        Form FindForm();
        bool SelectNextControl(Control ctl, bool forward, bool tabStopOnly, bool nested, bool wrap);
        bool TabStop { get; set; }
        int TabIndex { get; set; }
        object Tag { get; set; }
        Size Size { get; set; }
        bool UseWaitCursor { get; set; }
        bool Visible { get; set; }
        void SendToBack();
        void SetBounds(int x, int y, int width, int height);
        /// <summary>
        /// Only the parts named in specified are applied, and the rest keep their current values.
        /// SetBounds(10, 20, 100, 50, BoundsSpecified.Location) moves the control to (10, 20) and
        /// leaves its size unchanged.
        /// </summary>
        void SetBounds(int x, int y, int width, int height, BoundsSpecified specified);
        void Show();
        void SuspendLayout();
        int Top { get; set; }
        int Width { get; set; }
        void Update();
    }
}
