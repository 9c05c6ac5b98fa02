// Stand-in for the native scan-processing engine (SO_ScanProcessingV7.dll, the PAGDLL_* functions that
// 038 AlneVik calls as Module1.PAGDLL_*). It keeps the meshes and point clouds it is given in memory and
// computes the results from them: meshing joins the scans held (a scan, an organised grid of points, is
// triangulated between neighbouring points of the grid), or the meshes where no scan is held; thinning
// clusters vertices, the selected result can be read back and replaced. Matching, filtering and hole
// filling leave the data as it is.
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlneVik
{
	public static partial class Module1
	{
		const int OK = 0, INVALID_PARAMS = 3, INVALID_RESULT = 4, ADD_DATA_FAILED = 5, INVALID_CONDITION = 12;

		class EngineObject
		{
			public float[] Points = new float[0];
			public int[] Triangles = new int[0];
			public uint[] Colors;
			// A scan's grid (GridWidth points a row): the index of each grid point in Points, -1 where it is missing.
			public int[] Grid;
			public int GridWidth;
		}

		static readonly object s_lock = new object();
		static readonly Dictionary<int, EngineObject> s_objects = new Dictionary<int, EngineObject>();
		static List<EngineObject> s_results;
		static int s_nextId = 1;
		static int s_selected;

		public static int PAGDLL_UnlockDLL(int key) { return OK; }
		public static int PAGDLL_SetScanCylinder(float radius, float top, int doTop, float bottom, int doBottom) { return OK; }
		public static int PAGDLL_SetParams(float confFilter, float mergeRadius, int smoothing, int borderFilter, int splitLimit, int skipValue,
			float searchRadiusFactor, float cylFilterDistance, int maxHoleBorderPoints, float meshSearchRadiusFactor,
			float meshSearchRelativeRadiusFactor, float meshSearchRelativeRadiusFactorLimit)
		{
			return (skipValue < 0 || mergeRadius < 0) ? INVALID_PARAMS : OK;
		}
		public static int PAGDLL_SetSubtractMeshParams(float maxDiff, float maxNormalDiff, int minSize) { return minSize < 0 ? INVALID_PARAMS : OK; }
		public static int PAGDLL_SetNumThreads(int numThreads) { return OK; }

		public static int PAGDLL_AddMeshData(int numPts, int numTris, float[] pts, int[] tris, uint[] colors, out int id)
		{
			id = -1;
			if (pts == null || tris == null || pts.Length < 3 * numPts || tris.Length < 3 * numTris || tris.Take(3 * numTris).Any(i => i < 0 || i >= numPts))
				return ADD_DATA_FAILED;
			var obj = new EngineObject { Points = pts.Take(3 * numPts).ToArray(), Triangles = tris.Take(3 * numTris).ToArray(), Colors = colors == null ? null : colors.Take(numPts).ToArray() };
			lock (s_lock) { id = s_nextId++; s_objects[id] = obj; }
			return OK;
		}

		public static int PAGDLL_AddCloudData(int numPts, float[] pts, float[] nrvs, float[] confs, uint[] colors, float confFilter, out int id)
		{
			id = -1;
			if (pts == null || pts.Length < 3 * numPts)
				return ADD_DATA_FAILED;
			var kept = new List<float>();
			var keptColors = new List<uint>();
			for (int i = 0; i < numPts; i++)
			{
				if (confs != null && confs.Length > i && confs[i] < confFilter)
					continue;
				kept.Add(pts[3 * i]); kept.Add(pts[3 * i + 1]); kept.Add(pts[3 * i + 2]);
				if (colors != null && colors.Length > i) keptColors.Add(colors[i]);
			}
			var obj = new EngineObject { Points = kept.ToArray(), Colors = colors == null ? null : keptColors.ToArray() };
			lock (s_lock) { id = s_nextId++; s_objects[id] = obj; }
			return OK;
		}

		/// <summary>
		/// Adds a scan: a sizeX x sizeY grid of points, placed by the trafo (4x4, row by row; null: as they
		/// are), of which every skipVal-th pixel in both directions is taken. A point whose confidence is NaN or
		/// below the filter is missing. The scan cylinder, clipping plane and border filter are not applied.
		/// </summary>
		public static int PAGDLL_AddScan(int sizeX, int sizeY, float[] coords, float[] confs, float[] trafo, uint[] colors, int skipVal,
			float cylRad, float cylTop, int doCylTop, float cylBottom, int doCylBottom, float[] clipPoint, float[] clipNrv, int doClip,
			float confFilter, int borderFilter, out int id)
		{
			id = -1;
			int skip = Math.Max(1, skipVal), w = (sizeX + skip - 1) / skip, h = (sizeY + skip - 1) / skip;
			if (coords == null || confs == null || coords.Length < 3 * sizeX * sizeY || confs.Length < sizeX * sizeY)
				return ADD_DATA_FAILED;
			var obj = new EngineObject { Grid = new int[w * h], GridWidth = w };
			var pts = new List<float>();
			var keptColors = new List<uint>();
			for (int y = 0; y < h; y++)
				for (int x = 0; x < w; x++)
				{
					int pixel = y * skip * sizeX + x * skip;
					bool missing = float.IsNaN(confs[pixel]) || confs[pixel] < confFilter;
					obj.Grid[y * w + x] = missing ? -1 : pts.Count / 3;
					if (missing) continue;
					float px = coords[3 * pixel], py = coords[3 * pixel + 1], pz = coords[3 * pixel + 2];
					for (int r = 0; r < 3; r++)
						pts.Add(trafo == null ? coords[3 * pixel + r] : trafo[4 * r] * px + trafo[4 * r + 1] * py + trafo[4 * r + 2] * pz + trafo[4 * r + 3]);
					if (colors != null) keptColors.Add(colors[pixel]);
				}
			obj.Points = pts.ToArray();
			obj.Colors = colors == null ? null : keptColors.ToArray();
			lock (s_lock) { id = s_nextId++; s_objects[id] = obj; }
			return OK;
		}

		public static int PAGDLL_RemoveScanData(int id)
		{
			lock (s_lock) { return s_objects.Remove(id) ? OK : INVALID_PARAMS; }
		}

		public static int PAGDLL_DeleteObject(int id) { return PAGDLL_RemoveScanData(id); }

		public static int PAGDLL_ClearData()
		{
			lock (s_lock) { s_objects.Clear(); s_results = null; s_selected = 0; }
			return OK;
		}

		/// <summary>
		/// Joins the scans held into one result mesh, each scan's grid triangulated; where no scan is held,
		/// the meshes and clouds held (remeshing).
		/// </summary>
		public static int PAGDLL_ExecuteMeshing()
		{
			lock (s_lock)
			{
				if (s_objects.Count == 0) return INVALID_RESULT;
				var pts = new List<float>(); var tris = new List<int>(); var colors = new List<uint>();
				var input = s_objects.OrderBy(p => p.Key).Select(p => p.Value).ToList();
				if (input.Any(o => o.Grid != null)) input = input.Where(o => o.Grid != null).ToList();
				bool hasColor = input.All(o => o.Colors != null);
				foreach (var o in input)
				{
					int offset = pts.Count / 3;
					pts.AddRange(o.Points);
					tris.AddRange((o.Grid != null ? GridTriangles(o) : o.Triangles.AsEnumerable()).Select(i => i + offset));
					if (hasColor) colors.AddRange(o.Colors);
				}
				s_results = new List<EngineObject> { new EngineObject { Points = pts.ToArray(), Triangles = tris.ToArray(), Colors = hasColor ? colors.ToArray() : null } };
				s_selected = 0;
			}
			return OK;
		}

		public static int PAGDLL_SelectMesh(int index)
		{
			lock (s_lock)
			{
				if (index < 0 || index >= Results().Count) return INVALID_PARAMS;
				s_selected = index;
			}
			return OK;
		}

		/// <summary>Thins the selected result: vertices in one cell of edge 'tolerance' become one, triangles that collapse are dropped.</summary>
		public static int PAGDLL_ReduceMesh(float tolerance, int targetNumTriangles)
		{
			lock (s_lock)
			{
				var mesh = Selected();
				if (mesh == null) return INVALID_RESULT;
				if (tolerance <= 0) return INVALID_PARAMS;
				var cellOf = new Dictionary<(long, long, long), int>();
				var remap = new int[mesh.Points.Length / 3];
				var pts = new List<float>(); var colors = new List<uint>();
				for (int i = 0; i < remap.Length; i++)
				{
					var key = ((long)Math.Floor(mesh.Points[3 * i] / tolerance), (long)Math.Floor(mesh.Points[3 * i + 1] / tolerance), (long)Math.Floor(mesh.Points[3 * i + 2] / tolerance));
					if (!cellOf.TryGetValue(key, out int newIndex))
					{
						newIndex = pts.Count / 3;
						cellOf[key] = newIndex;
						pts.Add(mesh.Points[3 * i]); pts.Add(mesh.Points[3 * i + 1]); pts.Add(mesh.Points[3 * i + 2]);
						if (mesh.Colors != null) colors.Add(mesh.Colors[i]);
					}
					remap[i] = newIndex;
				}
				var tris = new List<int>();
				for (int t = 0; t + 2 < mesh.Triangles.Length; t += 3)
				{
					int a = remap[mesh.Triangles[t]], b = remap[mesh.Triangles[t + 1]], c = remap[mesh.Triangles[t + 2]];
					if (a != b && b != c && a != c) { tris.Add(a); tris.Add(b); tris.Add(c); }
				}
				mesh.Points = pts.ToArray(); mesh.Triangles = tris.ToArray(); mesh.Colors = mesh.Colors == null ? null : colors.ToArray();
			}
			return OK;
		}

		public static int PAGDLL_FilterArtifacts(float testRayDistance, float areaEnlargement) { return Selected() == null ? INVALID_RESULT : OK; }
		public static int PAGDLL_FilterStrongArtifacts(float spikeAngle, int neighborRings, float areaEnlargement) { return Selected() == null ? INVALID_RESULT : OK; }
		public static int PAGDLL_FillHoles(float maxArea, int maxHoleBorderPoints) { return Selected() == null ? INVALID_RESULT : OK; }

		/// <summary>Sizes of an object, or of the selected result for id -1.</summary>
		public static int PAGDLL_GetTriMeshInfo(int id, out int numPts, out int numTris)
		{
			numPts = numTris = 0;
			var mesh = Get(id);
			if (mesh == null) return INVALID_RESULT;
			numPts = mesh.Points.Length / 3;
			numTris = mesh.Triangles.Length / 3;
			return OK;
		}

		/// <summary>Copies an object (id -1: the selected result) into the caller's arrays; colors may be null.</summary>
		public static int PAGDLL_GetTriMeshData(int id, float[] pts, int[] tris, uint[] colors)
		{
			var mesh = Get(id);
			if (mesh == null) return INVALID_RESULT;
			Array.Copy(mesh.Points, pts, mesh.Points.Length);
			Array.Copy(mesh.Triangles, tris, mesh.Triangles.Length);
			if (colors != null && mesh.Colors != null) Array.Copy(mesh.Colors, colors, mesh.Colors.Length);
			return OK;
		}

		/// <summary>Replaces the points of an object (id -1: the selected result), e.g. after it was scaled or transformed.</summary>
		public static int PAGDLL_SetTriMeshPoints(int id, float[] pts)
		{
			lock (s_lock)
			{
				var mesh = Get(id);
				if (mesh == null) return INVALID_RESULT;
				if (pts == null || pts.Length != mesh.Points.Length) return INVALID_PARAMS;
				mesh.Points = (float[])pts.Clone();
			}
			return OK;
		}

		/// <summary>
		/// Pairs the points of the later objects with the nearest point of the first object within
		/// the search radius (every step-th point, about 20000 of each object); the objects are not moved.
		/// </summary>
		public static int PAGDLL_ExecuteMatching(float searchRadius, out int numCorrespondingPoints, out float averageDistance)
		{
			numCorrespondingPoints = 0;
			averageDistance = 0;
			lock (s_lock)
			{
				var objects = s_objects.OrderBy(p => p.Key).Select(p => p.Value).ToList();
				if (objects.Count < 2) return objects.Count == 0 ? INVALID_RESULT : OK;
				if (searchRadius <= 0) return INVALID_PARAMS;
				int step = 1 + objects.Max(o => o.Points.Length) / 60000;
				float[] first = objects[0].Points.Where((v, k) => k / 3 % step == 0).ToArray();
				var grid = Grid(first, searchRadius);
				double sum = 0;
				foreach (var o in objects.Skip(1))
				{
					for (int i = 0; i < o.Points.Length / 3; i += step)
					{
						double d = Nearest(grid, first, searchRadius, o.Points[3 * i], o.Points[3 * i + 1], o.Points[3 * i + 2]);
						if (d <= searchRadius) { numCorrespondingPoints++; sum += d; }
					}
				}
				averageDistance = numCorrespondingPoints == 0 ? 0 : (float)(sum / numCorrespondingPoints);
			}
			return OK;
		}

		/// <summary>
		/// Measures how far the upper jaw (second result) reaches below the top of the lower jaw
		/// (first result): a negative distance is a penetration. Counts the points of each jaw that
		/// lie in the other's z range.
		/// </summary>
		public static int PAGDLL_RemoveJawCollision(float maxAllowedPenetration, out float penetrationDistance, out int numLowerCollisionPoints, out int numUpperCollisionPoints)
		{
			penetrationDistance = 0;
			numLowerCollisionPoints = numUpperCollisionPoints = 0;
			lock (s_lock)
			{
				var results = Results();
				if (results.Count < 2 || results[0].Points.Length == 0 || results[1].Points.Length == 0) return INVALID_CONDITION;
				var lowerZ = results[0].Points.Where((v, i) => i % 3 == 2).ToArray();
				var upperZ = results[1].Points.Where((v, i) => i % 3 == 2).ToArray();
				float lowerTop = lowerZ.Max(), upperBottom = upperZ.Min();
				penetrationDistance = upperBottom - lowerTop;
				numLowerCollisionPoints = lowerZ.Count(z => z > upperBottom);
				numUpperCollisionPoints = upperZ.Count(z => z < lowerTop);
			}
			return OK;
		}

		/// <summary>
		/// Keeps the triangles of the minuend that have a corner farther than maxDiff from the
		/// subtrahend's surface (its points and triangles); fewer than minSize triangles leave an
		/// empty result.
		/// </summary>
		public static int PAGDLL_SubtractMesh(int minuendId, int subtrahendId, float maxDiff, float nrvMaxDiff, int minSize, out int resultId)
		{
			resultId = -1;
			lock (s_lock)
			{
				if (!s_objects.TryGetValue(minuendId, out var minuend) || !s_objects.TryGetValue(subtrahendId, out var subtrahend)) return INVALID_PARAMS;
				if (maxDiff <= 0) return INVALID_PARAMS;
				var grid = Grid(subtrahend.Points, maxDiff);
				// Each triangle is held at its centre's cell, as wide as maxDiff and the longest edge
				// together: a triangle within maxDiff of a corner lies in one cell around it.
				var centres = new float[subtrahend.Triangles.Length];
				double longest = 0;
				for (int t = 0; t < centres.Length; t++)
				{
					double[] a = Point(subtrahend.Points, subtrahend.Triangles[t]), b = Point(subtrahend.Points, subtrahend.Triangles[t - t % 3 + (t + 1) % 3]);
					longest = Math.Max(longest, Length(Sub(b, a)));
					for (int k = 0; k < 3; k++) centres[3 * (t / 3) + k] += (float)(a[k] / 3);
				}
				float triangleCell = (float)(maxDiff + longest);
				var triangleGrid = Grid(centres, triangleCell);
				var far = new bool[minuend.Points.Length / 3];
				for (int i = 0; i < far.Length; i++)
				{
					float x = minuend.Points[3 * i], y = minuend.Points[3 * i + 1], z = minuend.Points[3 * i + 2];
					far[i] = Nearest(grid, subtrahend.Points, maxDiff, x, y, z) > maxDiff && NearestTriangle(triangleGrid, subtrahend, triangleCell, x, y, z) > maxDiff;
				}
				var tris = new List<int>();
				for (int t = 0; t + 2 < minuend.Triangles.Length; t += 3)
					if (far[minuend.Triangles[t]] || far[minuend.Triangles[t + 1]] || far[minuend.Triangles[t + 2]])
						tris.AddRange(new[] { minuend.Triangles[t], minuend.Triangles[t + 1], minuend.Triangles[t + 2] });
				if (tris.Count / 3 < minSize) tris.Clear();
				var result = new EngineObject { Points = (float[])minuend.Points.Clone(), Triangles = tris.ToArray(), Colors = minuend.Colors };
				resultId = s_nextId++;
				s_objects[resultId] = result;
				s_results = new List<EngineObject> { result };
				s_selected = 0;
			}
			return OK;
		}

		// Each cell of four neighbouring grid points gives two triangles, or one where a point is missing.
		static IEnumerable<int> GridTriangles(EngineObject o)
		{
			var tris = new List<int>();
			int w = o.GridWidth, h = o.Grid.Length / w;
			for (int y = 0; y + 1 < h; y++)
				for (int x = 0; x + 1 < w; x++)
				{
					int a = o.Grid[y * w + x], b = o.Grid[y * w + x + 1], c = o.Grid[(y + 1) * w + x], d = o.Grid[(y + 1) * w + x + 1];
					if (b >= 0 && c >= 0)
					{
						if (a >= 0) tris.AddRange(new[] { a, c, b });
						if (d >= 0) tris.AddRange(new[] { b, c, d });
					}
					else if (a >= 0 && d >= 0)
					{
						if (b >= 0) tris.AddRange(new[] { a, d, b });
						if (c >= 0) tris.AddRange(new[] { a, c, d });
					}
				}
			return tris;
		}

		static Dictionary<(long, long, long), List<int>> Grid(float[] points, float cell)
		{
			var grid = new Dictionary<(long, long, long), List<int>>();
			for (int i = 0; i < points.Length / 3; i++)
			{
				var key = Cell(points[3 * i], points[3 * i + 1], points[3 * i + 2], cell);
				if (!grid.TryGetValue(key, out var list)) grid[key] = list = new List<int>();
				list.Add(i);
			}
			return grid;
		}

		static (long, long, long) Cell(float x, float y, float z, float cell)
		{
			return ((long)Math.Floor(x / cell), (long)Math.Floor(y / cell), (long)Math.Floor(z / cell));
		}

		// Distance to the nearest point within one cell around; infinity if there is none.
		static double Nearest(Dictionary<(long, long, long), List<int>> grid, float[] points, float cell, float x, float y, float z)
		{
			var c = Cell(x, y, z, cell);
			double best = double.PositiveInfinity;
			for (long dx = -1; dx <= 1; dx++)
				for (long dy = -1; dy <= 1; dy++)
					for (long dz = -1; dz <= 1; dz++)
						if (grid.TryGetValue((c.Item1 + dx, c.Item2 + dy, c.Item3 + dz), out var list))
							foreach (int i in list)
							{
								double ex = points[3 * i] - x, ey = points[3 * i + 1] - y, ez = points[3 * i + 2] - z;
								best = Math.Min(best, Math.Sqrt(ex * ex + ey * ey + ez * ez));
							}
			return best;
		}

		// Distance to the nearest triangle held within one cell around; infinity if there is none.
		static double NearestTriangle(Dictionary<(long, long, long), List<int>> grid, EngineObject mesh, float cell, float x, float y, float z)
		{
			var c = Cell(x, y, z, cell);
			double best = double.PositiveInfinity;
			double[] p = { x, y, z };
			for (long dx = -1; dx <= 1; dx++)
				for (long dy = -1; dy <= 1; dy++)
					for (long dz = -1; dz <= 1; dz++)
						if (grid.TryGetValue((c.Item1 + dx, c.Item2 + dy, c.Item3 + dz), out var list))
							foreach (int t in list)
								best = Math.Min(best, TriangleDistance(p, Point(mesh.Points, mesh.Triangles[3 * t]), Point(mesh.Points, mesh.Triangles[3 * t + 1]), Point(mesh.Points, mesh.Triangles[3 * t + 2])));
			return best;
		}

		// To the triangle's plane where p lies over the triangle (on the inner side of each edge), else to its nearest edge.
		static double TriangleDistance(double[] p, double[] a, double[] b, double[] c)
		{
			double[] n = Cross(Sub(b, a), Sub(c, a));
			if (Length(n) > 0 && Dot(Cross(Sub(b, a), Sub(p, a)), n) >= 0 && Dot(Cross(Sub(c, b), Sub(p, b)), n) >= 0 && Dot(Cross(Sub(a, c), Sub(p, c)), n) >= 0)
				return Math.Abs(Dot(Sub(p, a), n)) / Length(n);
			return Math.Min(SegmentDistance(p, a, b), Math.Min(SegmentDistance(p, b, c), SegmentDistance(p, c, a)));
		}

		static double SegmentDistance(double[] p, double[] a, double[] b)
		{
			double[] ab = Sub(b, a);
			double s = Dot(ab, ab) > 0 ? Math.Max(0, Math.Min(1, Dot(Sub(p, a), ab) / Dot(ab, ab))) : 0;
			return Length(Sub(p, new[] { a[0] + s * ab[0], a[1] + s * ab[1], a[2] + s * ab[2] }));
		}

		static double[] Point(float[] points, int i) { return new double[] { points[3 * i], points[3 * i + 1], points[3 * i + 2] }; }
		static double[] Sub(double[] a, double[] b) { return new[] { a[0] - b[0], a[1] - b[1], a[2] - b[2] }; }
		static double[] Cross(double[] a, double[] b) { return new[] { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] }; }
		static double Dot(double[] a, double[] b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
		static double Length(double[] a) { return Math.Sqrt(Dot(a, a)); }

		public static int PAGDLL_GetNumResultMeshes() { lock (s_lock) return Results().Count; }

		static EngineObject Get(int id)
		{
			lock (s_lock)
			{
				if (id == -1) return Selected();
				return s_objects.TryGetValue(id, out var o) ? o : null;
			}
		}

		// The results of the last meshing (or subtraction) stay until the next one or a clear, whatever is
		// added or removed meanwhile; before any, each object held is a result of its own.
		static List<EngineObject> Results()
		{
			return s_results ?? s_objects.OrderBy(p => p.Key).Select(p => p.Value).ToList();
		}

		static EngineObject Selected()
		{
			lock (s_lock)
			{
				var results = Results();
				return s_selected < results.Count ? results[s_selected] : null;
			}
		}
	}
}
