// Stands in for the native registration engine (SO_Registration: scenes, ICP, auto-registration,
// subtraction), outside code that no registry serves. Point clouds, scenes and ICP objects live here
// behind handles that the code keeps as pointers; the functions SO_Reg_* do the work on the points:
// ICP (closest points in a k-d tree, each step onto the planes through them, reciprocal pairs off the
// fixed cloud's edge only, those far beyond the typical pair distance or the typical distance from
// the plane left out; settled when a step moves nothing or the steps come round again), auto-registration
// (ICP from two starts, refused where the cloud lies on less than half of the master where it comes,
// or only near it),
// subtraction by distance and extraction of the largest connected region.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MathNet.Numerics.LinearAlgebra;

namespace SO_Registration
{
	/// <summary>A registration scene held by the engine.</summary>
	public struct IScene { public int Handle; }

	/// <summary>An ICP run held by the engine.</summary>
	public struct IICP { public int Handle; }

	/// <summary>A point cloud held by the engine.</summary>
	public struct IPointCloud { public int Handle; }

	/// <summary>A merger of hybrid scans held by the engine.</summary>
	public struct IHybridScanMerger { public int Handle; }

	/// <summary>A boolean image held by the engine.</summary>
	public struct IBoolImage { public int Handle; }

	public static unsafe class Engine
	{
		static readonly Dictionary<int, float[]> s_clouds = new Dictionary<int, float[]>();
		static readonly Dictionary<int, List<int>> s_scenes = new Dictionary<int, List<int>>();
		static int s_next = 1;
		static bool s_initialized;

		public static bool SO_Reg_IsInitialized => s_initialized;

		public static void SO_Reg_Initialize() { s_initialized = true; }

		public static void SO_Reg_Finalize()
		{
			lock (s_clouds)
			{
				s_clouds.Clear();
				s_scenes.Clear();
			}
			s_initialized = false;
		}

		static T* Alloc<T>(int handle) where T : unmanaged
		{
			T* p = (T*)Marshal.AllocHGlobal(sizeof(T));
			*(int*)p = handle;
			return p;
		}

		static int NextHandle() { lock (s_clouds) return s_next++; }

		public static IScene* SO_Reg_CreateScene()
		{
			int h = NextHandle();
			lock (s_clouds) s_scenes[h] = new List<int>();
			return Alloc<IScene>(h);
		}

		public static void SO_Reg_DeleteScene(IScene* scene)
		{
			if (scene == null) return;
			lock (s_clouds) s_scenes.Remove(scene->Handle);
			Marshal.FreeHGlobal((IntPtr)scene);
		}

		/// <summary>Adds a point cloud to a scene; returns its index in the scene.</summary>
		public static int SO_Reg_AddToScene(IScene* scene, IPointCloud* cloud)
		{
			lock (s_clouds)
			{
				List<int> l = s_scenes[scene->Handle];
				l.Add(cloud->Handle);
				return l.Count - 1;
			}
		}

		public static void SO_Reg_ClearScene(IScene* scene)
		{
			lock (s_clouds) s_scenes[scene->Handle].Clear();
		}

		public static int SO_Reg_GetSceneSize(IScene* scene)
		{
			lock (s_clouds) return s_scenes[scene->Handle].Count;
		}

		/// <summary>A new point cloud of x, y, z triples (copied).</summary>
		public static IPointCloud* SO_Reg_CreatePointCloud(float[] xyz)
		{
			int h = NextHandle();
			lock (s_clouds) s_clouds[h] = (float[])xyz.Clone();
			return Alloc<IPointCloud>(h);
		}

		public static float[] SO_Reg_GetPoints(IPointCloud* cloud)
		{
			lock (s_clouds) return s_clouds[cloud->Handle];
		}

		public static int SO_Reg_GetNumPoints(IPointCloud* cloud) { return SO_Reg_GetPoints(cloud).Length / 3; }

		public static void SO_Reg_DeletePointCloud(IPointCloud* cloud)
		{
			if (cloud == null) return;
			lock (s_clouds) s_clouds.Remove(cloud->Handle);
			Marshal.FreeHGlobal((IntPtr)cloud);
		}

		/// <summary>Applies a row-major 4x4 transformation to every point of the cloud.</summary>
		public static void SO_Reg_Transform(IPointCloud* cloud, float[] trafo)
		{
			float[] p = SO_Reg_GetPoints(cloud);
			for (int i = 0; i + 2 < p.Length; i += 3)
			{
				float x = p[i], y = p[i + 1], z = p[i + 2];
				p[i] = trafo[0] * x + trafo[1] * y + trafo[2] * z + trafo[3];
				p[i + 1] = trafo[4] * x + trafo[5] * y + trafo[6] * z + trafo[7];
				p[i + 2] = trafo[8] * x + trafo[9] * y + trafo[10] * z + trafo[11];
			}
		}

		/// <summary>
		/// ICP of moving onto fixed: starts from trafo (row-major 4x4, updated in place) and pairs
		/// each moving point with its closest fixed point within searchRadius. Each step moves by the
		/// reciprocal pairs (the moving point is the fixed point's closest one) whose fixed point is
		/// not on the fixed cloud's edge, within the typical pair distance only (three times their
		/// median), so that the parts of one cloud that the other does not hold do not pull it away:
		/// a cloud of which only a part overlaps the other finds its place. The step brings the
		/// moving points onto the fixed cloud's surface (the planes through the fixed points, their
		/// normals from their neighbours), so that clouds sampled at other places lie on each other;
		/// the pairs farther from the plane than the typical distance from it (three times its
		/// median) are left out too (a part lying off the other cloud's surface near it, as a die's
		/// stem under the jaw round it). Returns the RMS distance of those pairs once a step moves no
		/// point by a micrometre or brings the cloud back where an earlier step had it (the pairs
		/// chosen anew alternate at the place), or -1 when fewer than three pairs were found or the
		/// cloud did not settle within maxIterations steps (clouds that do not overlap).
		/// </summary>
		public static float SO_Reg_ICP(IPointCloud* fixedCloud, IPointCloud* moving, float searchRadius, int maxIterations, float[] trafo)
		{
			return Icp(new KdTree(SO_Reg_GetPoints(fixedCloud), searchRadius), SO_Reg_GetPoints(moving), maxIterations, trafo, true);
		}

		/// <summary>The ICP on the fixed points' tree, the pairs far from the plane left out when offPlaneOut.</summary>
		static float Icp(KdTree f, float[] m, int maxIterations, float[] trafo, bool offPlaneOut)
		{
			double limit = f.Radius;
			float rms = -1;
			int stride = Math.Max(1, m.Length / 3 / 10000);
			// where each trafo put the corners of the moving cloud's box (a trafo that places them
			// within a micrometre of where an earlier one did places every point so)
			double[][] box = Corners(m);
			var earlier = new List<double[][]> { Array.ConvertAll(box, b => Apply(trafo, b[0], b[1], b[2])) };
			for (int it = 0; it < maxIterations; it++)
			{
				var src = new List<double[]>();
				var dst = new List<int>();
				var dist = new List<double>();
				for (int i = 0; i + 2 < m.Length; i += 3 * stride)
				{
					double[] p = Apply(trafo, m[i], m[i + 1], m[i + 2]);
					int j = f.Nearest(p, out double d2);
					if (j < 0) continue;
					src.Add(p);
					dst.Add(j);
					dist.Add(d2);
				}
				// only pairs whose fixed point has its moving point as closest one (reciprocal) and
				// does not lie on the fixed cloud's edge
				var moved = new float[3 * src.Count];
				for (int k = 0; k < src.Count; k++)
					for (int c = 0; c < 3; c++) moved[3 * k + c] = (float)src[k][c];
				var back = new KdTree(moved, f.Radius);
				var reciprocal = new List<int>();
				for (int k = 0; k < src.Count; k++)
					if (back.Nearest(f.Point(dst[k]), out double _) == k && f.Normal(dst[k])[3] == 0)
						reciprocal.Add(k);
				int n = reciprocal.Count;
				if (n < 3)
					return -1;
				int[] order = reciprocal.ToArray();
				double[] sorted = new double[n];
				for (int k = 0; k < n; k++) sorted[k] = dist[order[k]];
				Array.Sort(sorted, order);
				// the typical pair distance: three times the median of the pairs within it, narrowed
				// down from the search radius (not below a hundredth of it)
				int kept = n;
				limit = f.Radius;
				for (int pass = 0; pass < 20; pass++)
				{
					double narrowed = Math.Max(3 * Math.Sqrt(sorted[(kept - 1) / 2]), 0.01 * f.Radius);
					if (narrowed >= limit)
						break;
					limit = narrowed;
					while (kept > 3 && sorted[kept - 1] > limit * limit)
						kept--;
				}
				// and of those the ones near the plane through their fixed point (within three times the
				// median distance from it, not below a micrometre): the clouds sample the surface at
				// other places, so their pairs lie apart along it by up to the sampling's spacing, while
				// a point off the surface (a die's stem under the jaw round it) lies far from the plane
				var fromPlane = new double[kept];
				for (int k = 0; k < kept; k++)
				{
					double[] p = src[order[k]], q = f.Point(dst[order[k]]), nv = f.Normal(dst[order[k]]);
					fromPlane[k] = Math.Abs((p[0] - q[0]) * nv[0] + (p[1] - q[1]) * nv[1] + (p[2] - q[2]) * nv[2]);
				}
				double[] byPlane = (double[])fromPlane.Clone();
				Array.Sort(byPlane);
				double planeLimit = Math.Max(3 * byPlane[(kept - 1) / 2], 1e-3);
				double sum = 0;
				var keptSrc = new List<double[]>();
				var keptDst = new List<int>();
				for (int k = 0; k < kept; k++)
					if (!offPlaneOut || fromPlane[k] <= planeLimit)
					{
						keptSrc.Add(src[order[k]]);
						keptDst.Add(dst[order[k]]);
						sum += sorted[k];
					}
				rms = (float)Math.Sqrt(sum / keptSrc.Count);
				double[] step = PointToPlane(keptSrc, keptDst, f);
				Array.Copy(Multiply(step, trafo), trafo, 16);
				// done when the step moves no point by a micrometre
				double move = 0;
				float[] stepF = Array.ConvertAll(step, v => (float)v);
				foreach (double[] p in keptSrc)
				{
					double[] q = Apply(stepF, p[0], p[1], p[2]);
					move = Math.Max(move, Math.Abs(q[0] - p[0]) + Math.Abs(q[1] - p[1]) + Math.Abs(q[2] - p[2]));
				}
				if (move < 1e-3)
					return rms;
				// or when the steps have come back to where they were: the pairs are chosen anew at
				// each step, and at the place two sets of them may alternate, each one's step leading
				// to the other
				double[][] at = Array.ConvertAll(box, b => Apply(trafo, b[0], b[1], b[2]));
				foreach (double[][] e in earlier)
				{
					double apart = 0;
					for (int k = 0; k < at.Length; k++)
						apart = Math.Max(apart, Math.Abs(at[k][0] - e[k][0]) + Math.Abs(at[k][1] - e[k][1]) + Math.Abs(at[k][2] - e[k][2]));
					if (apart < 1e-3)
						return rms;
				}
				earlier.Add(at);
			}
			return -1;
		}

		/// <summary>The eight corners of the points' bounding box.</summary>
		static double[][] Corners(float[] p)
		{
			var lo = new double[] { double.MaxValue, double.MaxValue, double.MaxValue };
			var hi = new double[] { double.MinValue, double.MinValue, double.MinValue };
			for (int i = 0; i + 2 < p.Length; i += 3)
				for (int c = 0; c < 3; c++)
				{
					lo[c] = Math.Min(lo[c], p[i + c]);
					hi[c] = Math.Max(hi[c], p[i + c]);
				}
			var corners = new double[8][];
			for (int k = 0; k < 8; k++)
				corners[k] = new[] { (k & 1) == 0 ? lo[0] : hi[0], (k & 2) == 0 ? lo[1] : hi[1], (k & 4) == 0 ? lo[2] : hi[2] };
			return corners;
		}

		/// <summary>
		/// The rigid motion (row-major 4x4) that brings the points src closest to the planes through
		/// the fixed points dst (least squares, the rotation taken small about the fixed points'
		/// centre, then made exact).
		/// </summary>
		static double[] PointToPlane(List<double[]> src, List<int> dst, KdTree f)
		{
			int n = src.Count;
			var c = new double[3];
			foreach (int j in dst)
				for (int k = 0; k < 3; k++) c[k] += f.Point(j)[k] / n;
			var a = new double[6, 6];
			var b = new double[6];
			var row = new double[6];
			for (int i = 0; i < n; i++)
			{
				double[] p = src[i], q = f.Point(dst[i]), nv = f.Normal(dst[i]);
				double px = p[0] - c[0], py = p[1] - c[1], pz = p[2] - c[2];
				double r = (p[0] - q[0]) * nv[0] + (p[1] - q[1]) * nv[1] + (p[2] - q[2]) * nv[2];
				row[0] = py * nv[2] - pz * nv[1]; row[1] = pz * nv[0] - px * nv[2]; row[2] = px * nv[1] - py * nv[0];
				row[3] = nv[0]; row[4] = nv[1]; row[5] = nv[2];
				for (int u = 0; u < 6; u++)
				{
					b[u] -= row[u] * r;
					for (int v = 0; v < 6; v++) a[u, v] += row[u] * row[v];
				}
			}
			// a motion the planes leave free (a flat cloud sliding in its plane) stays out
			double scale = 0;
			for (int u = 0; u < 6; u++) scale = Math.Max(scale, a[u, u]);
			for (int u = 0; u < 6; u++) a[u, u] += 1e-9 * scale + 1e-12;
			Vector<double> x = Matrix<double>.Build.DenseOfArray(a).Solve(Vector<double>.Build.DenseOfArray(b));
			double angle = Math.Sqrt(x[0] * x[0] + x[1] * x[1] + x[2] * x[2]);
			double[] axis = angle > 0 ? new[] { x[0] / angle, x[1] / angle, x[2] / angle } : new double[] { 1, 0, 0 };
			double cos = Math.Cos(angle), sin = Math.Sin(angle);
			var T = new double[16];
			for (int u = 0; u < 3; u++)
			{
				for (int v = 0; v < 3; v++)
					T[4 * u + v] = (u == v ? cos : 0) + (1 - cos) * axis[u] * axis[v] + sin * (u == v ? 0 : (v == (u + 1) % 3 ? -1 : 1) * axis[3 - u - v]);
				T[4 * u + 3] = c[u] + x[3 + u] - (T[4 * u] * c[0] + T[4 * u + 1] * c[1] + T[4 * u + 2] * c[2]);
			}
			T[15] = 1;
			return T;
		}

		/// <summary>
		/// How much of the fixed cloud where the moving one (moved by trafo) comes lies under it: of
		/// the fixed points off the edge that are the closest one of a moving point, the share that
		/// has such a point within 0.1 mm of its plane. A part of the moving cloud that the fixed one
		/// does not hold (a die's stem under the jaw) comes closest to fixed points that the rest of
		/// it lies on; a cloud at a wrong place lies off most of the fixed points it comes to. 0 when
		/// those within 0.1 mm lie 5 µm or more off their planes (their median, each by its closest
		/// moving point) beyond what the surface bends away from the plane over that point's distance r
		/// (r² / 2R, R = 0.5 mm): at a wrong place where the surfaces are alike the cloud comes near
		/// them, at its place it lies on them.
		/// </summary>
		static double OnSurface(KdTree f, float[] m, float[] trafo)
		{
			var near = new Dictionary<int, (double d, double r2, double off)>();
			int stride = Math.Max(1, m.Length / 3 / 10000);
			for (int i = 0; i + 2 < m.Length; i += 3 * stride)
			{
				double[] p = Apply(trafo, m[i], m[i + 1], m[i + 2]);
				int j = f.Nearest(p, out double r2);
				if (j < 0 || f.Normal(j)[3] != 0)
					continue;
				double[] q = f.Point(j), nv = f.Normal(j);
				double d = Math.Abs((p[0] - q[0]) * nv[0] + (p[1] - q[1]) * nv[1] + (p[2] - q[2]) * nv[2]);
				near[j] = near.TryGetValue(j, out var e) ? (Math.Min(d, e.d), Math.Min(r2, e.r2), r2 < e.r2 ? d - r2 : e.off) : (d, r2, d - r2);
			}
			var on = new List<(double d, double r2, double off)>(near.Values).FindAll(e => e.d <= 0.1).ConvertAll(e => e.off);
			on.Sort();
			return on.Count > 0 && on[on.Count / 2] < 0.005 ? on.Count / (double)near.Count : 0;
		}

		/// <summary>
		/// Auto-registration of the scene's cloud at index obj onto the one at index master: ICP
		/// within searchRadius, started once where the cloud lies and once with the centroids put on
		/// each other, each first with the pairs far from the plane kept (started off the place, the
		/// pairs near the planes are those where the clouds cross, and the cloud would stay there),
		/// then with them left out from where that brought it. The start whose cloud lies on more of
		/// the master where it comes wins (a die's stem lying along the jaw at a wrong place brings
		/// more of it near the jaw than at its place, under the jaw). trafo (row-major 4x4) receives
		/// the motion; returns the RMS distance, or -1 when the clouds did not match: no start
		/// settled, or the cloud lies on less than half of the master where it comes (a registration
		/// engine's measured fit).
		/// </summary>
		public static float SO_Reg_AutoRegister(IScene* scene, int master, int obj, float searchRadius, float[] trafo)
		{
			float[] f, m;
			lock (s_clouds)
			{
				List<int> l = s_scenes[scene->Handle];
				if (master >= l.Count || obj >= l.Count)
					return -1;
				f = s_clouds[l[master]];
				m = s_clouds[l[obj]];
			}
			double[] cf = Centroid(f), cm = Centroid(m);
			var inPlace = new float[16];
			for (int k = 0; k < 16; k++) inPlace[k] = trafo[k] = k % 5 == 0 ? 1 : 0;
			for (int k = 0; k < 3; k++) trafo[4 * k + 3] = (float)(cf[k] - cm[k]);
			var tree = new KdTree(f, searchRadius);
			Icp(tree, m, 50, trafo, false);
			Icp(tree, m, 50, inPlace, false);
			float rms = Icp(tree, m, 50, trafo, true);
			float rmsInPlace = Icp(tree, m, 50, inPlace, true);
			double fit = rms < 0 ? -1 : OnSurface(tree, m, trafo), fitInPlace = rmsInPlace < 0 ? -1 : OnSurface(tree, m, inPlace);
			if (fitInPlace >= fit)
			{
				Array.Copy(inPlace, trafo, 16);
				rms = rmsInPlace;
				fit = fitInPlace;
			}
			return fit >= 0.5 ? rms : -1;
		}

		static double[] Centroid(float[] p)
		{
			var c = new double[3];
			int n = p.Length / 3;
			for (int i = 0; i < 3 * n; i++) c[i % 3] += p[i] / (double)n;
			return c;
		}

		/// <summary>
		/// Marks in keep the points of minuend that lie farther than tolerance from every point of
		/// the subtrahends; returns the number kept.
		/// </summary>
		public static int SO_Reg_Subtract(IPointCloud* minuend, IPointCloud*[] subtrahends, float tolerance, bool[] keep)
		{
			float[] p = SO_Reg_GetPoints(minuend);
			var grids = new List<Grid>();
			foreach (IPointCloud* s in subtrahends)
				grids.Add(new Grid(SO_Reg_GetPoints(s), tolerance));
			int kept = 0;
			for (int i = 0; 3 * i + 2 < p.Length; i++)
			{
				var q = new double[] { p[3 * i], p[3 * i + 1], p[3 * i + 2] };
				bool near = false;
				foreach (Grid g in grids)
					near |= g.Nearest(q, out double _) >= 0;
				keep[i] = keep[i] && !near;
				if (keep[i]) kept++;
			}
			return kept;
		}

		/// <summary>
		/// Fills dist with the distance of each point of cloud to the closest point of the others,
		/// or with +infinity where none lies within radius.
		/// </summary>
		public static void SO_Reg_ClosestDistances(IPointCloud* cloud, IPointCloud*[] others, float radius, float[] dist)
		{
			float[] p = SO_Reg_GetPoints(cloud);
			var grids = new List<Grid>();
			foreach (IPointCloud* o in others)
				grids.Add(new Grid(SO_Reg_GetPoints(o), radius));
			for (int i = 0; 3 * i + 2 < p.Length; i++)
			{
				var q = new double[] { p[3 * i], p[3 * i + 1], p[3 * i + 2] };
				double best = double.PositiveInfinity;
				foreach (Grid g in grids)
					if (g.Nearest(q, out double d2) >= 0)
						best = Math.Min(best, d2);
				dist[i] = (float)Math.Sqrt(best);
			}
		}

		/// <summary>
		/// Keeps in keep only the largest region of points connected within radius (when it has at
		/// least minNumPts points); returns the number kept.
		/// </summary>
		public static int SO_Reg_ExtractLargestRegion(IPointCloud* cloud, float radius, int minNumPts, bool[] keep)
		{
			float[] p = SO_Reg_GetPoints(cloud);
			int n = p.Length / 3;
			var grid = new Grid(p, radius);
			int[] label = new int[n];
			int best = 0, bestSize = 0, next = 0;
			for (int i = 0; i < n; i++)
			{
				if (label[i] != 0 || !keep[i]) continue;
				int id = ++next, size = 0;
				var stack = new Stack<int>();
				stack.Push(i);
				label[i] = id;
				while (stack.Count > 0)
				{
					int k = stack.Pop();
					size++;
					foreach (int j in grid.Within(new double[] { p[3 * k], p[3 * k + 1], p[3 * k + 2] }))
						if (label[j] == 0 && keep[j])
						{
							label[j] = id;
							stack.Push(j);
						}
				}
				if (size > bestSize)
				{
					bestSize = size;
					best = id;
				}
			}
			if (bestSize < minNumPts)
				best = -1;
			int kept = 0;
			for (int i = 0; i < n; i++)
			{
				keep[i] = keep[i] && label[i] == best;
				if (keep[i]) kept++;
			}
			return kept;
		}

		static double[] Apply(float[] t, double x, double y, double z)
		{
			return new[]
			{
				t[0] * x + t[1] * y + t[2] * z + t[3],
				t[4] * x + t[5] * y + t[6] * z + t[7],
				t[8] * x + t[9] * y + t[10] * z + t[11]
			};
		}

		static float[] Multiply(double[] a, float[] b)
		{
			var r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
				{
					double s = 0;
					for (int k = 0; k < 4; k++) s += a[4 * i + k] * b[4 * k + j];
					r[4 * i + j] = (float)s;
				}
			return r;
		}

		/// <summary>A k-d tree over points for closest-point searches within a radius, and the normals at its points.</summary>
		class KdTree
		{
			readonly float[] m_p;
			readonly int[] m_index;
			readonly float[] m_keys;

			public KdTree(float[] p, double radius)
			{
				m_p = p;
				Radius = radius;
				m_index = new int[p.Length / 3];
				for (int i = 0; i < m_index.Length; i++) m_index[i] = i;
				m_keys = new float[m_index.Length];
				Build(0, m_index.Length, 0);
			}

			public double Radius { get; }

			public double[] Point(int i) { return new double[] { m_p[3 * i], m_p[3 * i + 1], m_p[3 * i + 2] }; }

			readonly Dictionary<int, double[]> m_normals = new Dictionary<int, double[]>();

			/// <summary>
			/// The normal at a point (the direction in which its ten closest points spread least) and,
			/// as fourth value, 1 when the point lies on the cloud's edge (its closest points' centre
			/// lies off it by more than a third of their reach: they are all on one side), else 0.
			/// </summary>
			public double[] Normal(int i)
			{
				if (m_normals.TryGetValue(i, out double[] normal))
					return normal;
				var near = new List<int>();
				var near2 = new List<double>();
				Closest(0, m_index.Length, 0, Point(i), 10, near, near2);
				var c = new double[3];
				foreach (int j in near)
					for (int k = 0; k < 3; k++) c[k] += m_p[3 * j + k] / near.Count;
				var cov = Matrix<double>.Build.Dense(3, 3);
				foreach (int j in near)
					for (int u = 0; u < 3; u++)
						for (int v = 0; v < 3; v++)
							cov[u, v] += (m_p[3 * j + u] - c[u]) * (m_p[3 * j + v] - c[v]);
				Vector<double> least = cov.Evd(Symmetricity.Symmetric).EigenVectors.Column(0);
				double off = 0;
				for (int k = 0; k < 3; k++) off += (c[k] - m_p[3 * i + k]) * (c[k] - m_p[3 * i + k]);
				bool edge = off > near2[near2.Count - 1] / 9;
				return m_normals[i] = new[] { least[0], least[1], least[2], edge ? 1 : 0 };
			}

			/// <summary>Adds to near (closest first, their squared distances in near2) the count closest points to q.</summary>
			void Closest(int from, int to, int depth, double[] q, int count, List<int> near, List<double> near2)
			{
				if (from >= to) return;
				int mid = (from + to) / 2, i = m_index[mid], axis = depth % 3;
				double dx = m_p[3 * i] - q[0], dy = m_p[3 * i + 1] - q[1], dz = m_p[3 * i + 2] - q[2], d = dx * dx + dy * dy + dz * dz;
				if (near.Count < count || d < near2[near.Count - 1])
				{
					int at = near2.BinarySearch(d);
					at = at < 0 ? ~at : at;
					near.Insert(at, i);
					near2.Insert(at, d);
					if (near.Count > count)
					{
						near.RemoveAt(count);
						near2.RemoveAt(count);
					}
				}
				double side = q[axis] - m_p[3 * i + axis];
				Closest(side < 0 ? from : mid + 1, side < 0 ? mid : to, depth + 1, q, count, near, near2);
				if (near.Count < count || side * side < near2[near.Count - 1])
					Closest(side < 0 ? mid + 1 : from, side < 0 ? to : mid, depth + 1, q, count, near, near2);
			}

			/// <summary>The median point of each range splits it by the coordinate of its depth.</summary>
			void Build(int from, int to, int depth)
			{
				if (to - from < 2) return;
				int axis = depth % 3;
				for (int k = from; k < to; k++) m_keys[k] = m_p[3 * m_index[k] + axis];
				Array.Sort(m_keys, m_index, from, to - from);
				int mid = (from + to) / 2;
				Build(from, mid, depth + 1);
				Build(mid + 1, to, depth + 1);
			}

			/// <summary>The closest point within the radius (or the smaller distance within), or -1.</summary>
			public int Nearest(double[] q, out double dist2, double within = double.MaxValue)
			{
				int best = -1;
				double r = Math.Min(Radius, within);
				dist2 = r * r;
				Search(0, m_index.Length, 0, q, ref best, ref dist2);
				return best;
			}

			void Search(int from, int to, int depth, double[] q, ref int best, ref double dist2)
			{
				if (from >= to) return;
				int mid = (from + to) / 2, i = m_index[mid], axis = depth % 3;
				double dx = m_p[3 * i] - q[0], dy = m_p[3 * i + 1] - q[1], dz = m_p[3 * i + 2] - q[2], d = dx * dx + dy * dy + dz * dz;
				if (d <= dist2)
				{
					dist2 = d;
					best = i;
				}
				double side = q[axis] - m_p[3 * i + axis];
				Search(side < 0 ? from : mid + 1, side < 0 ? mid : to, depth + 1, q, ref best, ref dist2);
				if (side * side <= dist2)
					Search(side < 0 ? mid + 1 : from, side < 0 ? to : mid, depth + 1, q, ref best, ref dist2);
			}
		}

		/// <summary>A uniform grid over points for searches within a radius.</summary>
		class Grid
		{
			readonly float[] m_p;
			readonly double m_cell;
			readonly Dictionary<long, List<int>> m_cells = new Dictionary<long, List<int>>();

			public Grid(float[] p, double radius)
			{
				m_p = p;
				m_cell = Math.Max(radius, 1e-6);
				for (int i = 0; 3 * i + 2 < p.Length; i++)
				{
					long key = Key((long)Math.Floor(p[3 * i] / m_cell), (long)Math.Floor(p[3 * i + 1] / m_cell), (long)Math.Floor(p[3 * i + 2] / m_cell));
					if (!m_cells.TryGetValue(key, out List<int> l))
						m_cells[key] = l = new List<int>();
					l.Add(i);
				}
			}

			static long Key(long x, long y, long z) { return (x * 73856093) ^ (y * 19349663) ^ (z * 83492791); }

			public IEnumerable<int> Within(double[] q)
			{
				long cx = (long)Math.Floor(q[0] / m_cell), cy = (long)Math.Floor(q[1] / m_cell), cz = (long)Math.Floor(q[2] / m_cell);
				for (long x = cx - 1; x <= cx + 1; x++)
					for (long y = cy - 1; y <= cy + 1; y++)
						for (long z = cz - 1; z <= cz + 1; z++)
							if (m_cells.TryGetValue(Key(x, y, z), out List<int> l))
								foreach (int i in l)
								{
									double dx = m_p[3 * i] - q[0], dy = m_p[3 * i + 1] - q[1], dz = m_p[3 * i + 2] - q[2];
									if (dx * dx + dy * dy + dz * dz <= m_cell * m_cell)
										yield return i;
								}
			}

			public int Nearest(double[] q, out double dist2)
			{
				int best = -1;
				dist2 = double.MaxValue;
				foreach (int i in Within(q))
				{
					double dx = m_p[3 * i] - q[0], dy = m_p[3 * i + 1] - q[1], dz = m_p[3 * i + 2] - q[2];
					double d = dx * dx + dy * dy + dz * dz;
					if (d < dist2)
					{
						dist2 = d;
						best = i;
					}
				}
				return best;
			}
		}
	}
}
