using System;
using System.Runtime.InteropServices;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Delegate: QuaraRio._DSO_3DVControlEvents_AlignmentDoneEventHandler
	// *********************************************************************
	[ComVisible(false)]
	public delegate void _DSO_3DVControlEvents_AlignmentDoneEventHandler();
}
