/*
 * Declares a contract for 3D data that can be cut, turned into a viewer mesh, and report transform
 * or geometry changes.
 */
using System;
using RaltaTor;

namespace SO_Data3D
{
	public interface IData3D
	{
		int CutData(ActivityControlNative.ViewerCutMask[] cutMasks, ActivityControl.ClipPlaneDef clipPlane);
		ViewerMesh createViewerMesh();
		event Action<IData3D, SimpleTrafo> TrafoChanged;
		event Action<IData3D> GeometryChanged;
	}

	public unsafe delegate int PagodaProgressCallback(int progess, void* identyfier);
}
