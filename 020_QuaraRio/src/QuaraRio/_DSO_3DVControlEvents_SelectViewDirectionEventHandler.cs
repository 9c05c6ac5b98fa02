using System;
using System.Runtime.InteropServices;

namespace QuaraRio
{
	// *********************************************************************
	//  Definition of Delegate: QuaraRio._DSO_3DVControlEvents_SelectViewDirectionEventHandler
	// *********************************************************************
	[ComVisible(false)]
	public delegate void _DSO_3DVControlEvents_SelectViewDirectionEventHandler(float px, float py, float pz, float vx, float vy, float vz);
}
