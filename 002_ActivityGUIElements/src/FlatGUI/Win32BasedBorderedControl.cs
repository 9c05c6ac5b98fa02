using ActivityGUIElements.FlatGUI.Layout;
using CommonWin32;
using CommonWin32.API;
using CommonWin32.Rectangles;
using CommonWin32.Windows;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI
{
    /// <summary>
    /// The intention of this class is to provide the functionality to react on Non-Client-Area Message Sending.
    /// PARAMETER ADD ON: Instead of passing a function of the scope function as parameter you can also implement
    /// the interface IWin32BasedRoundRenderable also you will be able to inherit this control here.
    /// </summary>
    internal sealed class Win32BasedBorderedControlConstructor<T> where T : Control, IWin32BasedRoundRenderable
    {
        /// <summary>
        /// Forces Windows to send WM_NCCALCSIZE again so a changed BorderSizes takes effect; size,
        /// position and Z order are left untouched.
        /// </summary>
        public void TriggerNonClientAreaSizeUpdate()
        {
            // A window that does not exist yet gets its frame computed when it is created; reading
            // Handle here would create it before the control has its parent.
            if (!renderableControl.IsHandleCreated) return;
            User32.SetWindowPos(renderableControl.Handle, IntPtr.Zero, 0, 0, 0, 0,
                SetWindowPosOptions.IgnoreResize | SetWindowPosOptions.IgnoreMove
                                         | SetWindowPosOptions.IgnoreZOrder | SetWindowPosOptions.FrameChanged
                                         | SetWindowPosOptions.DoNotChangeOwnerZOrder | SetWindowPosOptions.DoNotSendChangingEvent);
        }

        public void TriggerNonClientAreaRepaint()
        {
            if (!renderableControl.IsHandleCreated) return;
            // A wParam of 1 means the whole window region, which PaintNonClientArea answers with a
            // full window DC rather than a clipped one.
            User32.SendMessage(renderableControl.Handle, (uint) WindowMessage.NC_PAINT, (IntPtr) 1, IntPtr.Zero);
            // The client area is invalidated too, since a border change can also move or resize
            // what the client area shows.
            renderableControl.Invalidate();
        }

        public Win32BasedBorderedControlConstructor(T renderableControl,
            WndProcFunc baseWndProc,
            WndProcFunc defaultWndProc,
            PaintBackGroundFunc paintBackgroundFunc,
            ControlPaintInvoker paintInvoker,
            ControlPaintInvoker paintBackgroundInvoker)
        {
            this.renderableControl = renderableControl;
            this.baseWndProc = baseWndProc;
            this.defaultWndProc = defaultWndProc;
            this.paintBackgroundFunc = paintBackgroundFunc;
            this.paintInvoker = paintInvoker;
            this.paintBackgroundInvoker = paintBackgroundInvoker;

            RegisterEvents(renderableControl);
        }

        private void RegisterEvents(Control control)
        {
            // A new parent may carry a different background, so the border is painted again
            // whenever the control is reparented.
            control.ParentChanged += (_, p) => TriggerNonClientAreaRepaint();            
        }

        /// <summary>
        /// AllPaintingInWmPaint with OptimizedDoubleBuffer keeps the client paint in a single pass
        /// and off screen, so the client does not flicker against the border drawn in WM_NCPAINT.
        /// </summary>
        public ControlStyles ControlStylesFlags() =>
            ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor | ControlStyles.AllPaintingInWmPaint;

        public void WndProcHandler(ref Message m)
        {  
            switch ((WindowMessage)m.Msg)
            {
                // The base procedure runs first so that the client rectangle it computes is then
                // shrunk by the border sizes, not replaced by them.
                case WindowMessage.NC_CALCSIZE:
                    baseWndProc(ref m);
                    WmNCCalcSize(ref m);
                    break;
                // The default frame is painted first and the custom border is drawn over it;
                // reversing the order would hide the border.
                case WindowMessage.NC_PAINT:
                    baseWndProc(ref m);
                    WmNCPaint(ref m);
                    break;
                // Setting the text makes the default procedure repaint the frame, so the border
                // has to be drawn again afterwards.
                case WindowMessage.SETTEXT:
                    baseWndProc(ref m);
                    WmSetText(baseWndProc, ref m);
                    break;
                default:
                    baseWndProc(ref m);
                    break;
            }
        }

        private void PaintNonClientArea(IntPtr hWnd, IntPtr hRgn)
        {
            RECT rect = new RECT();
            if (!User32.GetWindowRect(hWnd, ref rect))
            {
                return;
            }

            // The rectangle is moved to window-relative coordinates starting at 0,0, because a
            // window DC has its origin at the top left corner of the window.
            var clipRectangle = new Rectangle(0, 0, rect.right - rect.left, rect.bottom - rect.top);
            if (clipRectangle.Width == 0 || clipRectangle.Height == 0)
            {
                return;
            }

            uint flag = 0;
            // A wParam of 1 stands for the entire window, not a real region handle, so it must not
            // be turned into a Region.
            if (hRgn != (IntPtr) 1)
            {
                var region = Region.FromHrgn(hRgn);
                flag = 0x80;
            }

            uint NO_CLIP_CHILDREN = 0x00010000;
            // Asks for a window DC clipped to the update region; when the region is the whole
            // window, the line after this replaces it with a plain window DC.
            IntPtr dc = Win32Wrappers.GetDCEx(hWnd, hRgn, 0x0013 | NO_CLIP_CHILDREN | flag);

            if (hRgn == (IntPtr) 1)
            {
                Win32Wrappers.ReleaseDC(hWnd, dc);
                dc = Win32Wrappers.GetWindowDC(hWnd);
            }

            if (dc == IntPtr.Zero)
                return;

            using (var g = Graphics.FromHdc(dc))
            {
                var pe = new PaintEventArgs(g, clipRectangle);
                renderableControl.OnNonClientAreaPaint(pe, new Region(clipRectangle));
            }
            // The DC is released only after the Graphics has been disposed, because the Graphics
            // still holds the HDC until then.
            Win32Wrappers.ReleaseDC(renderableControl.Handle, dc);
        }

        /// <summary>
        /// We've to make sure the Control's text and border doesn't get painted over when the text gets changed.
        /// </summary>
        /// <param name="defaultWndProc"></param>
        /// <param name="msg"></param>
        private void WmSetText(WndProcFunc defaultWndProc, ref Message msg)
        {
            defaultWndProc(ref msg);
            PaintNonClientArea(msg.HWnd, BasicValues.TRUE);
        }

        private void WmNCPaint(ref Message msg)
        {
            // HERE WE MAY PAINT ON GRAPHICS THE NON-CLIENT------------------

            PaintNonClientArea(msg.HWnd, msg.WParam);

            // Reports the message as handled, so the caller does not paint the frame on top of the
            // custom border.
            msg.Result = BasicValues.TRUE;
        }

        private void WmNCCalcSize(ref Message m)
        {
            //If wParam is FALSE, lParam points to a RECT structure.
            //On entry, the structure contains the proposed window rectangle for the window. 
            //On exit, the structure should contain the screen coordinates of the corresponding window client area.
            if (m.WParam == BasicValues.FALSE)
            {
                var rect = m.GetLParam(typeof(RECT));
                var result = (Rectangle) (RECT) rect;

                renderableControl.OnNonClientAreaCalcSize(ref result);

                Marshal.StructureToPtr(result.toRECT(), m.LParam, false);
            }

            // If wParam is TRUE, lParam points to an NCCALCSIZE_PARAMS structure
            // that contains information an application can use to calculate the new size and
            // position of the client rectangle.
            else if (m.WParam == BasicValues.TRUE)
            {
                var nccsp = (NCCALCSIZE_PARAMS) m.GetLParam(typeof(NCCALCSIZE_PARAMS));

                Rectangle r = (Rectangle)nccsp.rectProposed;
                renderableControl.OnNonClientAreaCalcSize(ref r);
                nccsp.rectProposed = r.toRECT();

                Marshal.StructureToPtr(nccsp, m.LParam, false);
            }

            // A result of zero keeps the client area's old content where it is and lets Windows
            // redraw as needed.
            m.Result = IntPtr.Zero;
        }

        /// <summary>
        /// This event will be triggered as soon as a window will be drawn.
        /// At this point the width of the Border can be changed.
        /// </summary>
        /// <param name="rect">The Rect which borders the element (It must fit into the screen)</param>
        public void OnNonClientAreaCalcSize(ref Rectangle rect)
        {
            // The rectangle is shrunk only when at least one side has a positive size; when every
            // side is zero or negative, the client area is left as the base procedure computed it.
            if (renderableControl.BorderSizes.AnyNonZeroAndPositive())
            {
                rect = GUIUtils.ShrinkBy(rect, renderableControl.BorderSizes, renderableControl.Borders);
            }
        }

        /// <summary>
        /// Paints the borders of this element.
        /// </summary>
        /// <param name="pevent"></param>
        public void OnNonClientAreaPaint(PaintEventArgs pevent, Region clip)
        {
            var control = GUIUtils.FindNonTransparentParent(renderableControl);
            // Nothing is drawn when the Borders.None flag is set, even if the sizes are positive;
            // each side is drawn with its own width in one shared color.
            if (renderableControl.BorderSizes.AnyNonZeroAndPositive() && !renderableControl.Borders.HasFlag(Borders.None))
            {
                var rect = pevent.ClipRectangle;
                var borderColor = renderableControl.BorderColor;

                if (!renderableControl.Enabled)
                {
                    // Small hack because of deprecated solution:
                    if (renderableControl is FlatImageButton flatImageButton)
                    {
                        // Set borderColor for disables Buttons if it isn't null.
                        if (flatImageButton.BorderColorDisabled.HasValue)
                            borderColor = flatImageButton.BorderColorDisabled.Value;
                    }
                }

            ControlPaint.DrawBorder(pevent.Graphics, rect,
                borderColor, renderableControl.BorderSizes.Left, ButtonBorderStyle.Solid, // Left
                borderColor, renderableControl.BorderSizes.Top,  ButtonBorderStyle.Solid, // Top
                borderColor, renderableControl.BorderSizes.Right, ButtonBorderStyle.Solid,// Right
                borderColor, renderableControl.BorderSizes.Bottom, ButtonBorderStyle.Solid);// Bottom
            }
        }

        public delegate void WndProcFunc(ref Message m);
        public delegate void ControlPaintInvoker(Control control, PaintEventArgs pevent);
        public delegate void PaintBackGroundFunc(PaintEventArgs pevent);

        private readonly T renderableControl;
        private readonly WndProcFunc baseWndProc;
        private readonly WndProcFunc defaultWndProc;
        private readonly PaintBackGroundFunc paintBackgroundFunc;
        private readonly ControlPaintInvoker paintInvoker;
        private readonly ControlPaintInvoker paintBackgroundInvoker;
    }

    /// <summary>
    /// The form raises PreWindowStateChanged before the state is applied, and WindowStateChanged
    /// once the new state can be seen in the client size.
    /// </summary>
    public abstract class WindowStateHandledForm : Form
    {

        private FormWindowState myOldFormWindowState;
        
        private FormWindowState myMonitoredFormWindowState;

        protected WindowStateHandledForm()
        {
            myOldFormWindowState = this.WindowState;

        }

        public FormWindowState MonitoredFormWindowState
        {
            get => myMonitoredFormWindowState;
            set
            {
                if (myMonitoredFormWindowState != value)
                {
                    // The pre-change event fires only on a real change, and always before
                    // WindowState is assigned, so handlers still see the old state.
                    TriggerPreWindowStateChange(null, value);
                }
                
                this.myMonitoredFormWindowState = value;
                WindowState = value;
            }
        }

        public event EventHandler<FormWindowState> PreWindowStateChanged;

        private void TriggerPreWindowStateChange(object sender, FormWindowState state)
        {
            OnPreWindowStateChanged(state);
            if (PreWindowStateChanged == null) return;
            // Handlers are marshalled onto the UI thread when called from another thread.
            if (InvokeRequired)
            {
                Invoke(PreWindowStateChanged, new object[] { sender, state });
            }
            else
            {
                PreWindowStateChanged(sender, state);

            }
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            // Windows Forms has no WindowState event; a change in client size is the point where a
            // new state shows, and the old value is kept to detect that change.
            if (WindowState != myOldFormWindowState)
            {
                myOldFormWindowState = WindowState;
                // The monitored value is synced here so a change made by the user, not through the
                // property, does not raise a later pre-change event for nothing.
                myMonitoredFormWindowState = WindowState;
                OnWindowStateChanged(WindowState);
                WindowStateChanged?.Invoke(this, WindowState);
            }
            base.OnClientSizeChanged(e);
        }


        protected virtual void OnPreWindowStateChanged(FormWindowState newState)
        {

        }
        protected virtual void OnWindowStateChanged(FormWindowState newState)
        {

        }

        public event EventHandler<FormWindowState> WindowStateChanged;


    }

}
