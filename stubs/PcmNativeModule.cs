// Stand-in for the native functions of the PCM library that 016 PCMInterface calls (global NativeModule):
// a PCM store is a PcmStorage.PCM in unmanaged memory whose handle names a PcmStorage.PcmFile held here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using PcmStorage;

public static unsafe class NativeModule
{
	class Entry
	{
		public PcmFile Data;
		public float* Trafo;
	}

	static readonly Dictionary<int, Entry> s_store = new Dictionary<int, Entry>();
	static int s_nextHandle = 1;
	[ThreadStatic] static string s_lastError;
	[ThreadStatic] static IntPtr s_lastErrorText;

	/// <summary>Reads a PCM file into a new store; null (and an error message) if it can't be read.</summary>
	public static PCM* loadPcm(string path)
	{
		try
		{
			return newPcm(PcmFile.Read(path));
		}
		catch (Exception e) when (e is System.IO.IOException || e is UnauthorizedAccessException)
		{
			s_lastError = e.Message;
			return null;
		}
	}

	public static PCM* newPcm(PcmFile data)
	{
		return construct((PCM*)Marshal.AllocHGlobal(sizeof(PCM)), data);
	}

	/// <summary>Makes the store at the given memory name a new measurement.</summary>
	public static PCM* construct(PCM* pcm, PcmFile data)
	{
		var entry = new Entry { Data = data, Trafo = (float*)Marshal.AllocHGlobal(16 * sizeof(float)) };
		lock (s_store)
		{
			pcm->Handle = s_nextHandle++;
			s_store[pcm->Handle] = entry;
		}
		return pcm;
	}

	/// <summary>The measurement behind a store.</summary>
	public static PcmFile pcmStorageData(PCM* pcm)
	{
		lock (s_store) return s_store[pcm->Handle].Data;
	}

	/// <summary>Drops the pixels of a store; its size and transformation stay.</summary>
	public static void freePixelLight(PCM* pcm)
	{
		PcmFile data = pcmStorageData(pcm);
		data.Xyz = new float[0];
		data.Confidence = new float[0];
		data.Classification = new byte[0];
		data.Color = null;
	}

	public static void delete(PCM* pcm)
	{
		destruct(pcm);
		Marshal.FreeHGlobal((IntPtr)pcm);
	}

	/// <summary>Drops the measurement of a store; the store's own memory stays.</summary>
	public static void destruct(PCM* pcm)
	{
		Entry entry;
		lock (s_store)
		{
			entry = s_store[pcm->Handle];
			s_store.Remove(pcm->Handle);
		}
		Marshal.FreeHGlobal((IntPtr)entry.Trafo);
	}

	/// <summary>Replaces the measurement behind a store.</summary>
	public static void setPcmStorageData(PCM* pcm, PcmFile data)
	{
		lock (s_store) s_store[pcm->Handle].Data = data;
	}

	public static int pcmStorageWidth(PCM* pcm) { return pcmStorageData(pcm).Width; }
	public static int pcmStorageHeight(PCM* pcm) { return pcmStorageData(pcm).Height; }

	/// <summary>The 16 values of the store's transformation, in memory that lives as long as the store.</summary>
	public static float* pcmStorageTrafo(PCM* pcm)
	{
		Entry entry;
		lock (s_store) entry = s_store[pcm->Handle];
		Marshal.Copy(entry.Data.Trafo, 0, (IntPtr)entry.Trafo, 16);
		return entry.Trafo;
	}

	public static float pcmStorageMinx(PCM* pcm) { return bound(pcm, 0, Math.Min, float.MaxValue); }
	public static float pcmStorageMiny(PCM* pcm) { return bound(pcm, 1, Math.Min, float.MaxValue); }
	public static float pcmStorageMinz(PCM* pcm) { return bound(pcm, 2, Math.Min, float.MaxValue); }
	public static float pcmStorageMaxx(PCM* pcm) { return bound(pcm, 0, Math.Max, float.MinValue); }
	public static float pcmStorageMaxy(PCM* pcm) { return bound(pcm, 1, Math.Max, float.MinValue); }
	public static float pcmStorageMaxz(PCM* pcm) { return bound(pcm, 2, Math.Max, float.MinValue); }

	/// <summary>The message of the last failure on this thread, as a zero-terminated UTF-16 string.</summary>
	public static char* getErrorMessage()
	{
		if (s_lastErrorText != IntPtr.Zero)
			Marshal.FreeHGlobal(s_lastErrorText);
		s_lastErrorText = Marshal.StringToHGlobalUni(s_lastError ?? string.Empty);
		return (char*)s_lastErrorText;
	}

	// Bound of one coordinate over the valid points.
	static float bound(PCM* pcm, int axis, Func<float, float, float> pick, float start)
	{
		PcmFile data = pcmStorageData(pcm);
		float result = start;
		for (int i = 0; i < data.Classification.Length; i++)
			if (data.IsValid(i))
				result = pick(result, data.Xyz[3 * i + axis]);
		return result;
	}
}

namespace AlneVik
{
	/// <summary>
	/// The PCM functions of the native module that 027 SO_Data3D calls as Module1.*: raw memory and
	/// construction, copying and destruction of a PCM store.
	/// </summary>
	public static unsafe partial class Module1
	{
		public static void* @new(ulong size) { return (void*)Marshal.AllocHGlobal((IntPtr)(long)size); }
		public static void delete(void* ptr, ulong size) { Marshal.FreeHGlobal((IntPtr)ptr); }

		public static PCM* PCM_construct(PCM* at) { return NativeModule.construct(at, new PcmFile(0, 0)); }

		public static PCM* PCM_clone(PCM* other)
		{
			PcmFile source = NativeModule.pcmStorageData(other);
			var copy = new PcmFile(source.Width, source.Height)
			{
				Trafo = (float[])source.Trafo.Clone(),
				Xyz = (float[])source.Xyz.Clone(),
				Confidence = (float[])source.Confidence.Clone(),
				Classification = (byte[])source.Classification.Clone(),
				Color = (uint[])source.Color?.Clone()
			};
			return NativeModule.newPcm(copy);
		}

		public static void PCM_destruct(PCM* pcm) { NativeModule.destruct(pcm); }

		public static float* get_trafo_const(PCM* pcm) { return NativeModule.pcmStorageTrafo(pcm); }
	}
}
