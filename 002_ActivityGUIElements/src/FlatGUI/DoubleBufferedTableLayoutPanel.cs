using CommonWin32.API;
using System;
using System.Windows.Forms;

namespace ActivityGUIElements.FlatGUI {
	/// <summary>
	/// Double-buffers a TableLayoutPanel to fix the flickering of the panel
	/// when its contents are repainted due to resizing.
	/// </summary>
	public sealed class DoubleBufferedTableLayoutPanel : TableLayoutPanel {
		protected override void OnCreateControl() {
			base.OnCreateControl();
			SetStyle( ControlStyles.OptimizedDoubleBuffer | ControlStyles.CacheText, true );
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams result = base.CreateParams;
				// With composited painting the window and its children are drawn bottom-up in one
				// buffered pass.
				result.ExStyle |= 0x02000000; // Turn on WS_EX_COMPOSITED
				return result;
			}
		}

		public void BeginUpdate() {
			// Needs a created handle; painting stays off until EndUpdate is called.
			User32.SendMessage( Handle, 0x000B, IntPtr.Zero, IntPtr.Zero ); // WM_SETREDRAW FALSE
		}

		public void EndUpdate() {
			User32.SendMessage( Handle, 0x000B, new IntPtr( 1 ), IntPtr.Zero ); 
			// Repaints the parent and its children, since nothing was drawn while redraw was off.
			Parent.Invalidate( true );
		}
	}
}
