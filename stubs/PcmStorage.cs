// Stand-in for the native PCM library (PcmStorage): reads and writes the PCM measurement files of the
// suite. A PCM file here holds a width x height grid of measured points (x, y, z as floats), a
// confidence and a pixel class per point (0..239 valid, 240..255 the PCM_PC error codes), optional
// colors and the 4x4 transformation of the measurement, in this stand-in's own binary layout.
using System;
using System.IO;
using System.Text;

namespace PcmStorage
{
	/// <summary>
	/// A measurement held by the native library; the code keeps pointers to it (NativeModule).
	/// </summary>
	public struct PCM
	{
		public int Handle;
	}

	public class PcmFile
	{
		static readonly byte[] Magic = Encoding.ASCII.GetBytes("SOPCM\u0001\0\0");
		public const byte MaxValid = 239;

		public int Width;
		public int Height;
		public float[] Trafo = { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
		public float[] Xyz;
		public float[] Confidence;
		public byte[] Classification;
		public uint[] Color;

		public PcmFile(int width, int height)
		{
			Width = width;
			Height = height;
			Xyz = new float[3 * width * height];
			Confidence = new float[width * height];
			Classification = new byte[width * height];
		}

		public bool IsValid(int pixel)
		{
			return Classification[pixel] <= MaxValid;
		}

		public int CountValid()
		{
			int n = 0;
			for (int i = 0; i < Width * Height; i++)
				if (IsValid(i)) n++;
			return n;
		}

		public static PcmFile Read(string path)
		{
			using (var reader = new BinaryReader(File.OpenRead(path)))
			{
				byte[] magic = reader.ReadBytes(Magic.Length);
				for (int i = 0; i < Magic.Length; i++)
					if (magic.Length != Magic.Length || magic[i] != Magic[i])
						throw new InvalidDataException("\"" + path + "\" is no PCM file");
				var pcm = new PcmFile(reader.ReadInt32(), reader.ReadInt32());
				for (int i = 0; i < 16; i++) pcm.Trafo[i] = reader.ReadSingle();
				for (int i = 0; i < pcm.Xyz.Length; i++) pcm.Xyz[i] = reader.ReadSingle();
				for (int i = 0; i < pcm.Confidence.Length; i++) pcm.Confidence[i] = reader.ReadSingle();
				pcm.Classification = reader.ReadBytes(pcm.Width * pcm.Height);
				if (reader.ReadBoolean())
				{
					pcm.Color = new uint[pcm.Width * pcm.Height];
					for (int i = 0; i < pcm.Color.Length; i++) pcm.Color[i] = reader.ReadUInt32();
				}
				return pcm;
			}
		}

		public void Write(string path)
		{
			using (var writer = new BinaryWriter(File.Create(path)))
			{
				writer.Write(Magic);
				writer.Write(Width);
				writer.Write(Height);
				foreach (float f in Trafo) writer.Write(f);
				foreach (float f in Xyz) writer.Write(f);
				foreach (float f in Confidence) writer.Write(f);
				writer.Write(Classification);
				writer.Write(Color != null);
				if (Color != null)
					foreach (uint c in Color) writer.Write(c);
			}
		}

		/// <summary>
		/// Replaces the transformation stored in a PCM file without reading the points.
		/// </summary>
		public static void WriteTrafo(string path, float[] trafo)
		{
			using (var stream = File.Open(path, FileMode.Open, FileAccess.ReadWrite))
			using (var writer = new BinaryWriter(stream))
			{
				stream.Position = Magic.Length + 8;
				for (int i = 0; i < 16; i++) writer.Write(trafo[i]);
			}
		}
	}
}
