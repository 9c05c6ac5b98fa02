using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using QuaraRio;

namespace SO_3DVCONTROLLib
{
	/// <summary>
	/// No class interface is generated, so COM reaches this object only through the
	/// _DSO_3DVControlEvents methods it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	public sealed class _DSO_3DVControlEvents_SinkHelper : _DSO_3DVControlEvents
	{
		/// <summary>
		/// Each delegate field is assigned by the code that hooks the event; a null field means the
		/// notification is dropped without error.
		/// </summary>
		public _DSO_3DVControlEvents_ReadyStateChangeEventHandler m_ReadyStateChangeDelegate;
		public _DSO_3DVControlEvents_SelectViewDirectionEventHandler m_SelectViewDirectionDelegate;
		public _DSO_3DVControlEvents_SelectObjCoordsEventHandler m_SelectObjCoordsDelegate;
		public _DSO_3DVControlEvents_SegmentationDoneEventHandler m_SegmentationDoneDelegate;
		public _DSO_3DVControlEvents_ViewDirectionChangedEventHandler m_ViewDirectionChangedDelegate;
		public _DSO_3DVControlEvents_AlignmentDoneEventHandler m_AlignmentDoneDelegate;
		public _DSO_3DVControlEvents_NeedleCreatedEventHandler m_NeedleCreatedDelegate;
		public _DSO_3DVControlEvents_NeedleSelectedEventHandler m_NeedleSelectedDelegate;
		public _DSO_3DVControlEvents_NeedleDeletedEventHandler m_NeedleDeletedDelegate;
		public _DSO_3DVControlEvents_NeedleDeselectedEventHandler m_NeedleDeselectedDelegate;
		public _DSO_3DVControlEvents_CustomKeyDownEventHandler m_CustomKeyDownDelegate;
		public _DSO_3DVControlEvents_PickPointCountChangedEventHandler m_PickPointCountChangedDelegate;
		public _DSO_3DVControlEvents_CutMaskAppliedEventHandler m_CutMaskAppliedDelegate;
		/// <summary>
		/// Connection-point cookie for this sink; stays 0 until the sink is advised and must be
		/// kept to unadvise it later.
		/// </summary>
		public int m_dwCookie;

		#region _DSO_3DVControlEvents

		/// <summary>
		/// Each forwarder reads its field once for the null check and again for the call, so
		/// clearing the field on another thread between the two can raise NullReferenceException.
		/// </summary>
		public void ReadyStateChange()
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_ReadyStateChangeEventHandler
			if(m_ReadyStateChangeDelegate != null)
				m_ReadyStateChangeDelegate();
		}
		/// <summary>
		/// The six floats go to the handler in the same order: the right vector's X, Y, Z, then the
		/// up vector's X, Y, Z.
		/// </summary>
		public void SelectViewDirection(float fViewRightX,float fViewRightY,float fViewRightZ,float fViewUpX,float fViewUpY,float fViewUpZ)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_SelectViewDirectionEventHandler
			if(m_SelectViewDirectionDelegate != null)
				m_SelectViewDirectionDelegate(fViewRightX,fViewRightY,fViewRightZ,fViewUpX,fViewUpY,fViewUpZ);
		}
		/// <summary>
		/// All seven arguments are passed through unchanged in the order received.
		/// </summary>
		public void SelectObjCoords(short vData,float fObjX,float fObjY,float fObjZ,int xData,int yData,int zData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_SelectObjCoordsEventHandler
			if(m_SelectObjCoordsDelegate != null)
				m_SelectObjCoordsDelegate(vData,fObjX,fObjY,fObjZ,xData,yData,zData);
		}
		public void SegmentationDone(short vData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_SegmentationDoneEventHandler
			if(m_SegmentationDoneDelegate != null)
				m_SegmentationDoneDelegate(vData);
		}
		public void ViewDirectionChanged(float fViewRadiusHorz,float fViewRadiusVert,float fViewRadiusZ)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_ViewDirectionChangedEventHandler
			if(m_ViewDirectionChangedDelegate != null)
				m_ViewDirectionChangedDelegate(fViewRadiusHorz,fViewRadiusVert,fViewRadiusZ);
		}
		public void AlignmentDone()
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_AlignmentDoneEventHandler
			if(m_AlignmentDoneDelegate != null)
				m_AlignmentDoneDelegate();
		}
		public void NeedleCreated(int idData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_NeedleCreatedEventHandler
			if(m_NeedleCreatedDelegate != null)
				m_NeedleCreatedDelegate(idData);
		}
		public void NeedleSelected(int idData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_NeedleSelectedEventHandler
			if(m_NeedleSelectedDelegate != null)
				m_NeedleSelectedDelegate(idData);
		}
		public void NeedleDeleted(int idData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_NeedleDeletedEventHandler
			if(m_NeedleDeletedDelegate != null)
				m_NeedleDeletedDelegate(idData);
		}
		public void NeedleDeselected(int idData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_NeedleDeselectedEventHandler
			if(m_NeedleDeselectedDelegate != null)
				m_NeedleDeselectedDelegate(idData);
		}
		/// <summary>
		/// The key codes and flags are forwarded exactly as the control sends them, with no
		/// translation.
		/// </summary>
		public void CustomKeyDown(int vkCode,int scanCode,int flags)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_CustomKeyDownEventHandler
			if(m_CustomKeyDownDelegate != null)
				m_CustomKeyDownDelegate(vkCode,scanCode,flags);
		}
		public void PickPointCountChanged(int idData)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_PickPointCountChangedEventHandler
			if(m_PickPointCountChangedDelegate != null)
				m_PickPointCountChangedDelegate(idData);
		}
		/// <summary>
		/// vMaskID is a C# long, 64 bits, while a COM "long" is 32 bits; the type must match the
		/// event interface's declared signature or the call is marshalled with the wrong width.
		/// </summary>
		public void CutMaskApplied(long vMaskID)
		{
			// If this is left as null then make sure you assigned a delegate to 
			//  the _DSO_3DVControlEvents_CutMaskAppliedEventHandler
			if(m_CutMaskAppliedDelegate != null)
				m_CutMaskAppliedDelegate(vMaskID);
		}
		/// <summary>
		/// Internal, so only code in this assembly creates sinks; every delegate starts unset and
		/// the cookie at 0 until the sink is connected.
		/// </summary>
		internal _DSO_3DVControlEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_ReadyStateChangeDelegate = null;
			m_SelectViewDirectionDelegate = null;
			m_SelectObjCoordsDelegate = null;
			m_SegmentationDoneDelegate = null;
			m_ViewDirectionChangedDelegate = null;
			m_AlignmentDoneDelegate = null;
			m_NeedleCreatedDelegate = null;
			m_NeedleSelectedDelegate = null;
			m_NeedleDeletedDelegate = null;
			m_NeedleDeselectedDelegate = null;
			m_CustomKeyDownDelegate = null;
			m_PickPointCountChangedDelegate = null;
			m_CutMaskAppliedDelegate = null;
		}
		#endregion
	}
}
