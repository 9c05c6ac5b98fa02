/*
 * Watches the application's message stream for mouse-move messages and raises MouseMoved with the
 * held left and right buttons and the current cursor screen position.
 */
using System;
using System.Windows.Forms;

namespace Activity
{
	internal class GlobalMouseMoveHandler : IMessageFilter
	{
		private readonly int MOUSE_MOVE = 0x0200;
		private readonly int MOUSE_LBUTTON = 0x0001;
		private readonly int MOUSE_RBUTTON = 0x0002;

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == MOUSE_MOVE)
			{
				MouseEventArgs mouseArgs = new MouseEventArgs(
					MouseButtons.None
					| (((int)m.WParam & MOUSE_LBUTTON) == MOUSE_LBUTTON ? MouseButtons.Left : MouseButtons.None)
					| (((int)m.WParam & MOUSE_RBUTTON) == MOUSE_RBUTTON ? MouseButtons.Right : MouseButtons.None)
					,0,
					Cursor.Position.X,
					Cursor.Position.Y,
					0);

				MouseMoved?.Invoke(this, mouseArgs);
			}

			// Returning false lets every message, mouse moves included, still reach its target
			// control.
			return false;
		}

		public event EventHandler<MouseEventArgs> MouseMoved;
	}
}
