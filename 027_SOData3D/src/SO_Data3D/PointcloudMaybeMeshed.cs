using System;
using System.Collections.Generic;
using AlneVik;
using MelbeRix.Progress;

namespace SO_Data3D
{
	using Module1 = AlneVik.Module1;

	/// <summary>
	/// A point cloud that may have been meshed: the mesh, once made, stands for the measurements.
	/// </summary>
	public class PointcloudMaybeMeshed : Pointcloud
	{
		private static readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger("SO_Data3D");

		// Radius factor the measurements are merged with when meshed.
		private const float MergeRadiusFactor = 1.0f;

		private readonly bool m_isImpression;
		private Mesh m_mesh;

		public PointcloudMaybeMeshed() : this(false)
		{
		}

		public PointcloudMaybeMeshed(bool isImpression)
		{
			m_isImpression = isImpression;
		}

		public PointcloudMaybeMeshed(PointcloudMaybeMeshed other) : base(other)
		{
			m_isImpression = other.m_isImpression;
			if (other.m_mesh != null)
				m_mesh = new Mesh(other.m_mesh);
		}

		/// <summary>
		/// One cloud holding the measurements of all the others.
		/// </summary>
		public PointcloudMaybeMeshed(List<PointcloudMaybeMeshed> others)
		{
			foreach (PointcloudMaybeMeshed other in others)
			{
				m_isImpression |= other.m_isImpression;
				m_measurements.AddRange(other.getMeasurements());
			}
		}

		public bool isMeshed()
		{
			return m_mesh != null && !m_mesh.isEmpty();
		}

		public void executeMeshing(Progress progress)
		{
			deleteMesh();
			m_mesh = new Mesh(getMeasurements(), m_isImpression ^ m_turnedOver, MergeRadiusFactor, progress);
		}

		public Mesh getMesh()
		{
			return m_mesh;
		}

		public void deleteMesh()
		{
			m_mesh?.Dispose();
			m_mesh = null;
		}

		/// <summary>
		/// Matches the measurements against the first one in the processing engine.
		/// </summary>
		public void executeMatching()
		{
			var ids = new List<int>();
			try
			{
				foreach (Measurement measurement in getMeasurements())
				{
					measurement.getTransformedValidPoints(out float[] points, out float[] confidences, out uint[] colors);
					PagodaHelper.check(Module1.PAGDLL_AddCloudData(confidences.Length, points, null, confidences, colors, 0f, out int id));
					ids.Add(id);
				}
				PagodaHelper.check(Module1.PAGDLL_ExecuteMatching(PagodaHelper.MatchingSearchRadius, out int corresponding, out float averageDistance));
				log.Debug("Matching of {0} measurements: {1} corresponding points, average distance {2}", new object[] { ids.Count, corresponding, averageDistance });
			}
			finally
			{
				foreach (int id in ids)
					Module1.PAGDLL_DeleteObject(id);
			}
		}
	}
}
