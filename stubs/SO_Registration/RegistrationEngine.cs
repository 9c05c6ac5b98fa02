// Stands in for the native registration engine (SO_Registration: scenes, ICP, auto-registration,
// subtraction), outside code that no registry serves. Point clouds, scenes and ICP objects live here
// behind handles that the code keeps as pointers; the functions SO_Reg_* do the work on the points:
// point-to-point ICP (closest points in a grid, Horn's closed form), subtraction by distance and
// extraction of the largest connected region.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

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
		/// Point-to-point ICP of moving onto fixed: starts from trafo (row-major 4x4, updated in
		/// place) and pairs each moving point with its closest fixed point within searchRadius.
		/// Returns the RMS distance of the pairs at the end, or -1 when fewer than three pairs were found.
		/// </summary>
		public static float SO_Reg_ICP(IPointCloud* fixedCloud, IPointCloud* moving, float searchRadius, int maxIterations, float[] trafo)
		{
			return Icp(SO_Reg_GetPoints(fixedCloud), SO_Reg_GetPoints(moving), searchRadius, maxIterations, trafo);
		}

		static float Icp(float[] f, float[] m, float searchRadius, int maxIterations, float[] trafo)
		{
			var grid = new Grid(f, searchRadius);
			float rms = -1;
			for (int it = 0; it < maxIterations; it++)
			{
				var src = new List<double[]>();
				var dst = new List<double[]>();
				double sum = 0;
				for (int i = 0; i + 2 < m.Length; i += 3)
				{
					double[] p = Apply(trafo, m[i], m[i + 1], m[i + 2]);
					int j = grid.Nearest(p, out double d2);
					if (j < 0) continue;
					src.Add(p);
					dst.Add(new double[] { f[3 * j], f[3 * j + 1], f[3 * j + 2] });
					sum += d2;
				}
				if (src.Count < 3)
					return -1;
				rms = (float)Math.Sqrt(sum / src.Count);
				double[] step = Horn(src, dst);
				float[] next = Multiply(step, trafo);
				double change = 0;
				for (int k = 0; k < 12; k++) change += Math.Abs(next[k] - trafo[k]);
				Array.Copy(next, trafo, 16);
				if (change < 1e-6)
					break;
			}
			return rms;
		}

		/// <summary>
		/// Auto-registration of the scene's cloud at index obj onto the one at index master: ICP
		/// within searchRadius, started once where the cloud lies and once with the centroids put on
		/// each other; the start with the smaller RMS distance wins. trafo (row-major 4x4) receives
		/// the motion; returns the RMS distance, or -1 when the clouds did not match.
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
			float rms = Icp(f, m, searchRadius, 50, trafo);
			float rmsInPlace = Icp(f, m, searchRadius, 50, inPlace);
			if (rmsInPlace >= 0 && (rms < 0 || rmsInPlace <= rms))
			{
				Array.Copy(inPlace, trafo, 16);
				return rmsInPlace;
			}
			return rms;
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

		/// <summary>The rigid motion (row-major 4x4) that best maps src onto dst (Horn's quaternion method).</summary>
		static double[] Horn(List<double[]> src, List<double[]> dst)
		{
			int n = src.Count;
			double[] cs = new double[3], cd = new double[3];
			for (int i = 0; i < n; i++)
				for (int k = 0; k < 3; k++)
				{
					cs[k] += src[i][k] / n;
					cd[k] += dst[i][k] / n;
				}
			var S = new double[3, 3];
			for (int i = 0; i < n; i++)
				for (int a = 0; a < 3; a++)
					for (int b = 0; b < 3; b++)
						S[a, b] += (src[i][a] - cs[a]) * (dst[i][b] - cd[b]);
			double sxx = S[0, 0], sxy = S[0, 1], sxz = S[0, 2], syx = S[1, 0], syy = S[1, 1], syz = S[1, 2], szx = S[2, 0], szy = S[2, 1], szz = S[2, 2];
			var N = new double[4, 4]
			{
				{ sxx + syy + szz, syz - szy, szx - sxz, sxy - syx },
				{ syz - szy, sxx - syy - szz, sxy + syx, szx + sxz },
				{ szx - sxz, sxy + syx, -sxx + syy - szz, syz + szy },
				{ sxy - syx, szx + sxz, syz + szy, -sxx - syy + szz }
			};
			double[] q = LargestEigenvector(N);
			double w = q[0], x = q[1], y = q[2], z = q[3];
			var R = new double[3, 3]
			{
				{ w * w + x * x - y * y - z * z, 2 * (x * y - w * z), 2 * (x * z + w * y) },
				{ 2 * (x * y + w * z), w * w - x * x + y * y - z * z, 2 * (y * z - w * x) },
				{ 2 * (x * z - w * y), 2 * (y * z + w * x), w * w - x * x - y * y + z * z }
			};
			var T = new double[16];
			for (int a = 0; a < 3; a++)
			{
				for (int b = 0; b < 3; b++) T[4 * a + b] = R[a, b];
				T[4 * a + 3] = cd[a] - (R[a, 0] * cs[0] + R[a, 1] * cs[1] + R[a, 2] * cs[2]);
			}
			T[15] = 1;
			return T;
		}

		/// <summary>Jacobi eigen decomposition of a symmetric 4x4 matrix; the eigenvector of the largest eigenvalue.</summary>
		static double[] LargestEigenvector(double[,] a)
		{
			var v = new double[4, 4];
			for (int i = 0; i < 4; i++) v[i, i] = 1;
			for (int sweep = 0; sweep < 50; sweep++)
			{
				for (int p = 0; p < 3; p++)
					for (int q = p + 1; q < 4; q++)
					{
						if (Math.Abs(a[p, q]) < 1e-15) continue;
						double theta = (a[q, q] - a[p, p]) / (2 * a[p, q]);
						double t = Math.Sign(theta == 0 ? 1 : theta) / (Math.Abs(theta) + Math.Sqrt(theta * theta + 1));
						double c = 1 / Math.Sqrt(t * t + 1), s = t * c;
						for (int k = 0; k < 4; k++)
						{
							double akp = a[k, p], akq = a[k, q];
							a[k, p] = c * akp - s * akq;
							a[k, q] = s * akp + c * akq;
						}
						for (int k = 0; k < 4; k++)
						{
							double apk = a[p, k], aqk = a[q, k];
							a[p, k] = c * apk - s * aqk;
							a[q, k] = s * apk + c * aqk;
						}
						for (int k = 0; k < 4; k++)
						{
							double vkp = v[k, p], vkq = v[k, q];
							v[k, p] = c * vkp - s * vkq;
							v[k, q] = s * vkp + c * vkq;
						}
					}
			}
			int best = 0;
			for (int i = 1; i < 4; i++)
				if (a[i, i] > a[best, best]) best = i;
			return new[] { v[0, best], v[1, best], v[2, best], v[3, best] };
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
