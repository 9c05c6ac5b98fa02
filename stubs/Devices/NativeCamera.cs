// Stand-in for the camera SDKs' native side behind SO_CameraWrapper (the C++ class Camera and its
// CreateNativeCamera export). No camera is connected here: the Point Grey, Basler and Allied Vision
// types find none; the virtual type is a camera without hardware that serves the virtual scanner's
// stored image sets (VirtualScanner.xml: ScanBaseDirectory, ImageSets/FringeImages/Subfolder, PNGs
// named <camera>_<set:00>_fringe_<image:00>.png) and echoes nothing on its serial line.
// It stands in its own namespace so that it does not hide SO_CameraWrapper.Camera where that is imported.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;

namespace SO_CameraNative {

public unsafe struct Camera
{
	public enum CAMERA_TYPE { POINTGREY, BASLER, ALLIEDVISION, VIRTUAL }

	private int m_id;

	private sealed class State
	{
		public uint Index;
		public uint Width = 1280, Height = 1024, PhysicalWidth = 1280, PhysicalHeight = 1024;
		public uint HBinning = 1, VBinning = 1;
		public int ImageSet;
	}

	private static readonly List<State> s_states = new List<State>();

	internal static Camera* Create(CAMERA_TYPE type, uint index)
	{
		if (type != CAMERA_TYPE.VIRTUAL)
			return null;
		var camera = (Camera*)Marshal.AllocHGlobal(sizeof(Camera));
		lock (s_states)
		{
			camera->m_id = s_states.Count;
			s_states.Add(new State { Index = index });
		}
		return camera;
	}

	private State S { get { lock (s_states) return s_states[m_id]; } }

	public string SerialNumber => "VIRTUAL" + S.Index;
	public bool IsBinningAvailable => true;
	public bool SupportsSoftwareTrigger => true;
	public uint? BusSpeed => null;
	public int DefaultTriggerPolarity => 0;
	public (int, int) PhysicalSensorResolution => ((int)S.PhysicalWidth, (int)S.PhysicalHeight);
	public (int, int) RequestedImageResolution => ((int)(S.Width / S.HBinning), (int)(S.Height / S.VBinning));

	public (uint, uint, uint, uint, uint, uint)? ImageParameter
	{
		get
		{
			var (w, h) = RequestedImageResolution;
			return ((uint)w, (uint)h, (uint)w, (uint)h, S.HBinning, S.VBinning);
		}
	}

	public bool SetResolution(int width, int height)
	{
		if (width <= 0 || height <= 0 || width > S.PhysicalWidth || height > S.PhysicalHeight)
			return false;
		S.Width = (uint)width;
		S.Height = (uint)height;
		return true;
	}

	public bool SetBinning(uint horizontal, uint vertical)
	{
		if (horizontal == 0 || vertical == 0)
			return false;
		S.HBinning = horizontal;
		S.VBinning = vertical;
		return true;
	}

	// Exposure, gain, trigger and output settings have no sensor to reach; the virtual camera takes them all.
	public bool SetShutter(float microseconds) => microseconds >= 0;
	public bool SetGain(float decibel) => true;
	public bool SetMode(int mode) => true;
	public bool SetTriggerMode(int triggerMode) => true;
	public bool SetTriggerPolarity(int polarity) => true;
	public bool SetTriggerPin(int pin) => pin >= 0;
	public bool SetOutputImageRotatedBy180Deg(bool rotated) => true;
	public bool FireSoftwareTrigger() => true;
	public void SetBaudRate(int baudRate) { }
	public void SetComPort(int comPort) { }

	public bool Start(uint numImages) => true;
	public bool Stop() => true;

	/// <summary>The next stored fringe set of this camera, frames back to back; zeros where no file is found.</summary>
	public byte[] GetImages(uint numImages)
	{
		var (w, h, _, _, _, _) = ImageParameter.Value;
		var data = new byte[numImages * w * h];
		var directory = ImageDirectory(w, h);
		var set = S.ImageSet++;
		for (int i = 0; directory != null && i < numImages; i++)
		{
			var file = Path.Combine(directory, $"{S.Index}_{set:00}_fringe_{i:00}.png");
			if (!File.Exists(file))
				continue;
			using (var bitmap = new Bitmap(file))
			{
				for (int y = 0; y < Math.Min(h, bitmap.Height); y++)
					for (int x = 0; x < Math.Min(w, bitmap.Width); x++)
						data[i * w * h + y * w + x] = bitmap.GetPixel(x, y).R;
			}
		}
		return data;
	}

	private static string ImageDirectory(uint width, uint height)
	{
		var xml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "3D-Scanner", "VirtualScanner.xml");
		if (!File.Exists(xml))
			return null;
		var document = new XmlDocument();
		document.Load(xml);
		var baseDirectory = document.SelectSingleNode("VirtualScanner/ScanBaseDirectory")?.InnerText;
		var subfolder = document.SelectSingleNode("VirtualScanner/ImageSets/FringeImages/Subfolder")?.InnerText;
		if (baseDirectory == null || subfolder == null)
			return null;
		var directory = Path.Combine(baseDirectory, subfolder, $"{width}x{height}");
		return Directory.Exists(directory) ? directory : Path.Combine(baseDirectory, subfolder);
	}

	public void SendBytes(byte[] data) { }

	/// <summary>The virtual camera's serial line has no device behind it: nothing arrives, which is a timeout.</summary>
	public byte[] ReceiveBytes(uint count, uint timeoutMs) => null;

	public static void Delete(Camera* camera)
	{
		Marshal.FreeHGlobal((IntPtr)camera);
	}
}
}

public static unsafe partial class Module1
{
	public static SO_CameraNative.Camera* CreateNativeCamera(SO_CameraNative.Camera.CAMERA_TYPE cameraType, uint index)
	{
		return SO_CameraNative.Camera.Create(cameraType, index);
	}
}
