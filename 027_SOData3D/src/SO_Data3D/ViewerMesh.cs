using System;

namespace SO_Data3D
{
	/// <summary>
	/// What the 3D viewer is given of a measurement or mesh: the points (x, y, z) in their own
	/// coordinates, the triangles (none for a point cloud), one color per point if there are colors,
	/// and the transformation (4x4, row-major) that places them.
	/// </summary>
	public sealed class ViewerMesh : IDisposable
	{
		public ViewerMesh(float[] points, int[] triangles, uint[] colors, float[] trafo)
		{
			Points = points;
			Triangles = triangles;
			Colors = colors;
			Trafo = trafo;
		}

		public float[] Points { get; private set; }
		public int[] Triangles { get; private set; }
		public uint[] Colors { get; private set; }
		public float[] Trafo { get; private set; }

		public void Dispose()
		{
			Points = null;
			Triangles = null;
			Colors = null;
		}
	}
}
