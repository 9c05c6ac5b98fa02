/*
 * Wraps one native image pointer in an eight-byte struct and moves it between holders.
 */
using System.Runtime.InteropServices;

namespace RENVORA {
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal unsafe struct NativePointerHolder {
		private SO_Registration.IBoolImage* m_pointer;

		/// <summary>
		/// Does nothing when target is null; otherwise source ends up null.
		/// </summary>
		public static void MoveAssign(NativePointerHolder* target, NativePointerHolder* source) {
			if (target != null) {
				target->m_pointer = null;
				SO_Registration.IBoolImage* pointer = source->m_pointer;
				source->m_pointer = null;
				target->m_pointer = pointer;
			}
		}
	}
}
