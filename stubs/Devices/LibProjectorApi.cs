// Stand-in for the interior projector's native API (LibProjectorApi, soProjector* functions). No
// projector is connected here: connecting answers NotConnected. Its frame composer is plain
// software and works: it paints 3D points (metres, centred on the frame) into a 24-bit BGR frame.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public enum soProjectorResult
{
	Ok = 0,
	NotConnected = 1,
	Timeout = 2,
	InvalidArgument = 3,
}

public struct soProjectorApiHandle
{
	internal int id;
}

public static unsafe class LibProjectorApi
{
	private sealed class Composer
	{
		public int Width, Height;
		public float PixelPerMillimeter;
		public byte[] Bgr;
	}

	private static readonly Dictionary<int, Composer> s_composers = new Dictionary<int, Composer>();
	private static int s_nextId = 1;

	private static Composer Get(soProjectorApiHandle* handle)
	{
		lock (s_composers)
			return handle != null && s_composers.TryGetValue(handle->id, out var c) ? c : null;
	}

	public static soProjectorResult soProjectorConnect(soProjectorApiHandle** handle)
	{
		*handle = null;
		return soProjectorResult.NotConnected;
	}

	public static soProjectorResult soProjectorDisconnect(soProjectorApiHandle* handle) => handle == null ? soProjectorResult.NotConnected : soProjectorResult.Ok;
	public static soProjectorResult soProjectorLEDOn(soProjectorApiHandle* handle) => soProjectorDisconnect(handle);
	public static soProjectorResult soProjectorLEDOff(soProjectorApiHandle* handle) => soProjectorDisconnect(handle);
	public static soProjectorResult soProjectorStartStreaming(soProjectorApiHandle* handle, int numThreads) => soProjectorDisconnect(handle);
	public static soProjectorResult soProjectorStopStreaming(soProjectorApiHandle* handle) => soProjectorDisconnect(handle);
	public static soProjectorResult soProjectorReadUniqueId(soProjectorApiHandle* handle, out string uniqueId)
	{
		uniqueId = null;
		return soProjectorDisconnect(handle);
	}
	public static soProjectorResult soProjectorLoadCalibration(soProjectorApiHandle* handle, sbyte* calibrationFile, sbyte* sensorId, sbyte* coordinateSystemSourceName, sbyte* interior3DSensorSerialNumber) => soProjectorDisconnect(handle);
	public static soProjectorResult soProjectorRenderFrame(soProjectorApiHandle* handle, byte* bgr, int width, int height) => soProjectorDisconnect(handle);
	public static void soProjectorDelete(soProjectorApiHandle* handle) { }

	public static soProjectorResult soProjectorCreateFrameComposer(soProjectorApiHandle* projector, int width, int height, float pixelPerMillimeter, soProjectorApiHandle** composer)
	{
		if (width <= 0 || height <= 0 || pixelPerMillimeter <= 0)
			return soProjectorResult.InvalidArgument;
		var handle = (soProjectorApiHandle*)Marshal.AllocHGlobal(sizeof(soProjectorApiHandle));
		lock (s_composers)
		{
			handle->id = s_nextId++;
			s_composers[handle->id] = new Composer { Width = width, Height = height, PixelPerMillimeter = pixelPerMillimeter, Bgr = new byte[width * height * 3] };
		}
		*composer = handle;
		return soProjectorResult.Ok;
	}

	public static soProjectorResult soProjectorDestroyFrameComposer(soProjectorApiHandle* composer)
	{
		if (composer == null)
			return soProjectorResult.InvalidArgument;
		lock (s_composers)
			s_composers.Remove(composer->id);
		Marshal.FreeHGlobal((IntPtr)composer);
		return soProjectorResult.Ok;
	}

	public static soProjectorResult soProjectorFrameComposerFlush(soProjectorApiHandle* composer)
	{
		var c = Get(composer);
		if (c == null)
			return soProjectorResult.InvalidArgument;
		Array.Clear(c.Bgr, 0, c.Bgr.Length);
		return soProjectorResult.Ok;
	}

	/// <summary>Paints each point (x, y in metres) with its b, g, r bytes.</summary>
	public static soProjectorResult soProjectorFrameComposerDrawPoints(soProjectorApiHandle* composer, int numPoints, float* points, byte* colors)
	{
		var c = Get(composer);
		if (c == null || numPoints < 0 || (numPoints > 0 && (points == null || colors == null)))
			return soProjectorResult.InvalidArgument;
		float pixelPerMetre = c.PixelPerMillimeter * 1000f;
		for (int i = 0; i < numPoints; i++)
		{
			int x = (int)Math.Round(points[3 * i] * pixelPerMetre) + c.Width / 2;
			int y = (int)Math.Round(points[3 * i + 1] * pixelPerMetre) + c.Height / 2;
			if (x < 0 || y < 0 || x >= c.Width || y >= c.Height)
				continue;
			int offset = 3 * (y * c.Width + x);
			c.Bgr[offset] = colors[3 * i];
			c.Bgr[offset + 1] = colors[3 * i + 1];
			c.Bgr[offset + 2] = colors[3 * i + 2];
		}
		return soProjectorResult.Ok;
	}

	/// <summary>Copies the composed frame, rows of width * 3 bytes, into bgr.</summary>
	public static soProjectorResult soProjectorFrameComposerGetFrame(soProjectorApiHandle* composer, byte* bgr)
	{
		var c = Get(composer);
		if (c == null || bgr == null)
			return soProjectorResult.InvalidArgument;
		Marshal.Copy(c.Bgr, 0, (IntPtr)bgr, c.Bgr.Length);
		return soProjectorResult.Ok;
	}
}
