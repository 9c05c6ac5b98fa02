using System;
using System.Runtime.InteropServices;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Delegate: QuaraRio._DSO_3DVControlEvents_SelectObjCoordsEventHandler
	// *********************************************************************
	[ComVisible(false)]
	public delegate void _DSO_3DVControlEvents_SelectObjCoordsEventHandler(short idx, float px, float py, float pz, int shiftModifiers, int mouseX, int mouseY);
}
