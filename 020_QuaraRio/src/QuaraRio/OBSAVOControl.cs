using System.Runtime.InteropServices;
using SO_3DVCONTROLLib;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Interface: QuaraRio.OBSAVOControl (the coclass interface)
	// *********************************************************************
	[ComImport]
	[Guid("49CD63A6-195A-4339-9A41-8E2CF4415AF7")]
	[CoClass(typeof(OBSAVOControlClass))]
	public interface OBSAVOControl : _DSO_3DVControl, _DSO_3DVControlEvents_Event
	{
	}
}
