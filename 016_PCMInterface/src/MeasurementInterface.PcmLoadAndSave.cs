using System;
using System.Collections.Generic;
using System.IO;
using ActivityCommon;
using PcmStorage;
using RaltaTor;
using static NativeModule;

namespace PCMInterface
{
	public partial class MeasurementInterface
	{
		/// <summary>
		/// Points that the import of one jaw may hold in memory; files beyond that are imported
		/// with a larger skip value.
		/// </summary>
		private const long MaximumNumberOfPointsForImport = 50000000;

		/// <summary>
		/// Reads a PCM file; false when it can't be read (GetErrorString tells why).
		/// </summary>
		unsafe public bool Load(string filename)
		{
			FreePCM();
			myPCM = loadPcm(filename);
			if (myPCM == null)
				return false;
			UseBoundingBoxFromPCMHeader();
			return true;
		}

		unsafe public void CopyXYZTo(GenericFloatMap xyz)
		{
			PcmFile data = pcmStorageData(myPCM);
			xyz.update((uint)data.Width, (uint)data.Height, 3, 0f, data.Xyz, true);
		}

		unsafe public void CopyConfidenceTo(GenericFloatMap confidence)
		{
			PcmFile data = pcmStorageData(myPCM);
			confidence.update((uint)data.Width, (uint)data.Height, 1, 0f, data.Confidence, true);
		}

		unsafe public void CopyPixelClassificationTo(GenericUCharMap classification)
		{
			PcmFile data = pcmStorageData(myPCM);
			classification.update((uint)data.Width, (uint)data.Height, 1, 0, data.Classification, true);
		}

		/// <summary>
		/// Writes a measurement: the points scaled by scaleFactor, their confidences, pixel classes
		/// and colors (both may be null) and the transformation. False when the file can't be written.
		/// </summary>
		public static bool SavePcm(string filename, GenericFloatMap xyz, float[] trafo, GenericFloatMap conf, GenericUCharMap pmtErrorCodes, GenericUIntMap color = null, float scaleFactor = 1.0f)
		{
			var data = new PcmFile((int)xyz.m_width, (int)xyz.m_height);
			for (int i = 0; i < data.Xyz.Length; i++)
				data.Xyz[i] = xyz.m_mapPtr[i] * scaleFactor;
			if (conf != null)
				Array.Copy(conf.m_mapPtr, data.Confidence, data.Confidence.Length);
			if (pmtErrorCodes != null)
				Array.Copy(pmtErrorCodes.m_mapPtr, data.Classification, data.Classification.Length);
			if (color != null)
				data.Color = (uint[])color.m_mapPtr.Clone();
			if (trafo != null)
				Array.Copy(trafo, data.Trafo, 16);
			try
			{
				data.Write(filename);
			}
			catch (IOException e)
			{
				log.Error("Saving PCM file {0} failed: {1}", filename, e.Message);
				return false;
			}
			return true;
		}

		public static void SaveTrafoMatrix(string filename, float[] trafo)
		{
			PcmFile.WriteTrafo(filename, trafo);
		}

		public static float[] LoadTrafoMatrix(string filename)
		{
			return PcmFile.Read(filename).Trafo;
		}

		public static int GetNumberOfValidMeasurePoints(string filename)
		{
			return PcmFile.Read(filename).CountValid();
		}

		/// <summary>
		/// The index of the last file that can still be imported with the given skip value before
		/// the points of all files so far exceed what the import may hold; later files need a larger
		/// skip value. The last index when all fit.
		/// </summary>
		public static int calculateIndexForMemorySavingSkipValueForImport(IList<string> pcmFiles, int skipValue)
		{
			long points = 0;
			int skip = Math.Max(1, skipValue);
			for (int i = 0; i < pcmFiles.Count; i++)
			{
				points += GetNumberOfValidMeasurePoints(pcmFiles[i]) / (skip * skip);
				if (points > MaximumNumberOfPointsForImport)
					return i - 1;
			}
			return pcmFiles.Count - 1;
		}

		/// <summary>
		/// Marks the points of a PCM file that lie outside the volume (after the file's
		/// transformation) as not assigned, and writes the file again.
		/// </summary>
		public static void clip(string filename, BoundingVolume volume)
		{
			PcmFile data = PcmFile.Read(filename);
			var trafo = new SimpleTrafo(data.Trafo);
			float x = 0, y = 0, z = 0;
			for (int i = 0; i < data.Classification.Length; i++)
			{
				if (!data.IsValid(i))
					continue;
				trafo.getTransformedVector(data.Xyz[3 * i], data.Xyz[3 * i + 1], data.Xyz[3 * i + 2], ref x, ref y, ref z);
				if (!volume.isInside(x, y, z))
					data.Classification[i] = (byte)PCM_PC.NOTASSIGNED1;
			}
			data.Write(filename);
		}
	}
}
