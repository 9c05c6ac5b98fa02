/*
 * Declares the COM event interface that a native 3D view control fires its notifications through.
 * Because the interface is IDispatch-only, calls are routed by the DispId on each method, not by
 * slot order. Each method has a same-named delegate in this namespace with matching parameters, so
 * a handler can be attached per event.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Interface: QuaraRio._DSO_3DVControlEvents
	// *********************************************************************
	[ComImport]
	[Guid("8B559603-64E7-4F67-9A3B-3840F65DA6C9")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(0x1000)]
	public interface _DSO_3DVControlEvents
	{
		/// <summary>
		/// The negative ID -609 is the standard OLE ready-state-change dispatch ID; the other
		/// events use the control's own IDs 1 to 12.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(-609)]
		void ReadyStateChange();

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(1)]
		void SelectViewDirection(float px, float py, float pz, float vx, float vy, float vz);

		/// <summary>
		/// Dispatch arguments bind by position, so the order of these seven parameters must match
		/// the control's declaration.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(2)]
		void SelectObjCoords(short idx, float px, float py, float pz, int shiftModifiers, int mouseX, int mouseY);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(3)]
		void SegmentationDone(short numObj);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(4)]
		void ViewDirectionChanged(float vx, float vy, float vz);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(5)]
		void AlignmentDone();

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(6)]
		void NeedleCreated(int id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(7)]
		void NeedleSelected(int id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(8)]
		void NeedleDeleted(int id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(9)]
		void NeedleDeselected(int id);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(10)]
		void CustomKeyDown(int nChar, int nRepCnt, int nFlags);

		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(11)]
		void PickPointCountChanged(int newCount);

		/// <summary>
		/// A C# long is 64 bits, so this argument is marshaled as a 64-bit integer.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(12)]
		void CutMaskApplied(long addr);
	}
}
