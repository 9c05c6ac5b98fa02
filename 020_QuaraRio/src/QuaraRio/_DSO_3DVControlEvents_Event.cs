/*
 * Exposes the events of the 3D viewer ActiveX control as ordinary .NET events. ComEventInterface
 * ties this interface to the COM source interface _DSO_3DVControlEvents and to the provider class
 * that turns adding and removing handlers into connection-point subscriptions. FHidden and
 * ComVisible(false) keep it out of type-library browsing and away from COM clients.
 */
using System;
using System.Runtime.InteropServices;
using SO_3DVCONTROLLib;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Interface: QuaraRio._DSO_3DVControlEvents_Event
	// *********************************************************************
	[ComEventInterface(typeof(_DSO_3DVControlEvents), typeof(_DSO_3DVControlEvents_EventProvider))]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ComVisible(false)]
	public interface _DSO_3DVControlEvents_Event
	{
		/// <summary>
		/// Each event has its own delegate type, matching the method of the same name on the source
		/// interface.
		/// </summary>
		event _DSO_3DVControlEvents_ReadyStateChangeEventHandler ReadyStateChange;
		event _DSO_3DVControlEvents_SelectViewDirectionEventHandler SelectViewDirection;
		event _DSO_3DVControlEvents_SelectObjCoordsEventHandler SelectObjCoords;
		event _DSO_3DVControlEvents_SegmentationDoneEventHandler SegmentationDone;
		event _DSO_3DVControlEvents_ViewDirectionChangedEventHandler ViewDirectionChanged;
		event _DSO_3DVControlEvents_AlignmentDoneEventHandler AlignmentDone;
		event _DSO_3DVControlEvents_NeedleCreatedEventHandler NeedleCreated;
		event _DSO_3DVControlEvents_NeedleSelectedEventHandler NeedleSelected;
		event _DSO_3DVControlEvents_NeedleDeletedEventHandler NeedleDeleted;
		event _DSO_3DVControlEvents_NeedleDeselectedEventHandler NeedleDeselected;
		event _DSO_3DVControlEvents_CustomKeyDownEventHandler CustomKeyDown;
		event _DSO_3DVControlEvents_PickPointCountChangedEventHandler PickPointCountChanged;
		event _DSO_3DVControlEvents_CutMaskAppliedEventHandler CutMaskApplied;
	}
}
