using System;
using System.Collections.Generic;
using System.Linq;
using RaltaTor;

namespace SO_Data3D
{
	/// <summary>
	/// The measurements of one scanned object, in the order they were added.
	/// </summary>
	public class Pointcloud
	{
		protected readonly List<Measurement> m_measurements = new List<Measurement>();

		/// <summary>
		/// Whether the measurements were turned over (z flipped) since they were scanned, as a
		/// mesh keeps it (Mesh.transform); a mesh made of them is upside down so.
		/// </summary>
		protected bool m_turnedOver;

		/// <summary>
		/// Raised after measurements were added or removed, e.g. for the viewer to follow.
		/// </summary>
		public event Action<Pointcloud> MeasurementsChanged;

		public Pointcloud()
		{
		}

		/// <summary>
		/// Copies the measurements of the other cloud, so this one owns its own geometry.
		/// </summary>
		public Pointcloud(Pointcloud other)
		{
			foreach (Measurement measurement in other.m_measurements)
				m_measurements.Add(new Measurement(measurement));
			m_turnedOver = other.m_turnedOver;
		}

		public List<Measurement> getMeasurements()
		{
			return m_measurements;
		}

		public void addMeasurement(Measurement measurement)
		{
			lock (m_measurements)
				m_measurements.Add(measurement);
			MeasurementsChanged?.Invoke(this);
		}

		public void removeAllMeasurements()
		{
			lock (m_measurements)
				m_measurements.Clear();
			MeasurementsChanged?.Invoke(this);
		}

		/// <summary>
		/// Removes the measurements of the newest rescan group.
		/// </summary>
		public void removeLastRescanGroup()
		{
			lock (m_measurements)
			{
				Measurement lastRescan = m_measurements.LastOrDefault(m => m.isRescan());
				if (lastRescan != null)
					m_measurements.RemoveAll(m => m.isRescan() && m.rescanGroup() == lastRescan.rescanGroup());
			}
			MeasurementsChanged?.Invoke(this);
		}

		/// <summary>
		/// Number of valid points of all measurements, e.g. to find the emptiest of several clouds.
		/// </summary>
		public int calcSize()
		{
			lock (m_measurements)
				return m_measurements.Sum(m => m.calculateNumberOfValidMeasurementPoints());
		}

		public void transform(SimpleTrafo trafo)
		{
			foreach (Measurement measurement in m_measurements)
				measurement.transform(trafo);
			m_turnedOver ^= trafo.flipsZ();
		}

		/// <summary>
		/// Moves each measurement by its own transformation, trafos[i] the i-th measurement.
		/// </summary>
		public void transform(List<SimpleTrafo> trafos)
		{
			for (int i = 0; i < m_measurements.Count; i++)
				m_measurements[i].transform(trafos[i]);
			m_turnedOver ^= m_measurements.Count > 0 && trafos[0].flipsZ();
		}

		/// <summary>
		/// Lowest and highest corner of the valid points of all measurements.
		/// </summary>
		public Tuple<Point3D, Point3D> calculateBoundingBox()
		{
			float[] min = { float.MaxValue, float.MaxValue, float.MaxValue };
			float[] max = { float.MinValue, float.MinValue, float.MinValue };
			foreach (Measurement measurement in m_measurements)
			{
				measurement.getTransformedValidPoints(out float[] points, out float[] confidences, out uint[] colors);
				for (int i = 0; i < points.Length; i++)
				{
					min[i % 3] = Math.Min(min[i % 3], points[i]);
					max[i % 3] = Math.Max(max[i % 3], points[i]);
				}
			}
			return Tuple.Create(new Point3D(min[0], min[1], min[2]), new Point3D(max[0], max[1], max[2]));
		}
	}
}
