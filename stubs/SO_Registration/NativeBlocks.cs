// Stands in for the native containers that the registration engine's C++/CLI glue hands between its
// functions (left out with the glue, see README): each is a block in unmanaged memory that holds a
// handle to its managed contents here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>Holds the contents of the native blocks below behind their handles.</summary>
public static unsafe class NativeBlock
{
	public static T* New<T>(object contents) where T : unmanaged
	{
		T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
		*(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(contents));
		return p;
	}

	public static object Get(void* block)
	{
		return GCHandle.FromIntPtr(*(IntPtr*)block).Target;
	}

	public static void Delete(void* block)
	{
		if (block == null) return;
		GCHandle.FromIntPtr(*(IntPtr*)block).Free();
		Marshal.FreeHGlobal((IntPtr)block);
	}
}

/// <summary>A point cloud of the engine: x, y, z triples (float[]).</summary>
public struct EmPointer { public IntPtr Handle; }

/// <summary>The loaded PCMs of a big operation (List of PcmStorage.PcmFile).</summary>
public struct ByteLengthBlock { public IntPtr Handle; }

/// <summary>For each point of a merged cloud, the PCM and pixel it came from (List of int[2]).</summary>
public struct RegistryBlock { public IntPtr Handle; }

/// <summary>One keep-mask per PCM, a flag per pixel (List of bool[]).</summary>
public struct DigestBlock { public IntPtr Handle; }

/// <summary>Point clouds extracted from PCMs (List of float[]).</summary>
public struct NativePointCloudArray { public IntPtr Handle; }
