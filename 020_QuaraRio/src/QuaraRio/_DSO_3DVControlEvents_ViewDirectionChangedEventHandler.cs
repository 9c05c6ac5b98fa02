using System;
using System.Runtime.InteropServices;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Delegate: QuaraRio._DSO_3DVControlEvents_ViewDirectionChangedEventHandler
	// *********************************************************************
	[ComVisible(false)]
	public delegate void _DSO_3DVControlEvents_ViewDirectionChangedEventHandler(float vx, float vy, float vz);
}
