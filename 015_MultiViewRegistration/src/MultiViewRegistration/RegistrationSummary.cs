using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MultiViewRegistration
{
	/// <summary>
	/// Auxillary structure for logging of the registration results.
	/// </summary>
	public partial class RegistrationSummary
	{
		/// <summary>
		/// Description of the registration task.
		/// </summary>
        public partial class ObjectSummary
		{
			/// <summary>
			/// Constructor.
			/// </summary>
			/// <param name="isMaster"> If the object is the master. </param>
			/// <param name="isUpsideDown"> If the object is upside down. </param>
			/// <param name="center"> Center of the object </param>
			public ObjectSummary(
				[MarshalAs(UnmanagedType.U1)] bool isMaster,
				[MarshalAs(UnmanagedType.U1)] bool isUpsideDown,
				float[] center)
			{
				// The four per-scan lists are filled in parallel, one entry per scan; IsValid
				// checks that their counts agree.
				m_fileNames = new List<string>();
				m_pcmTrafos = new List<Matrix4f>();
				m_totalScanTrafos = new List<Matrix4f>();
				m_totalRegTrafos = new List<Matrix4f>();
				m_isMaster = isMaster;
				m_isUpsideDown = isUpsideDown;
				m_center = center;
			}

			private List<string> m_fileNames;
			private List<Matrix4f> m_pcmTrafos;
			private List<Matrix4f> m_totalScanTrafos;
			private List<Matrix4f> m_totalRegTrafos;
			private bool m_isMaster, m_isUpsideDown;
			private float[] m_center;

			/// <summary>
			/// Name of the object.
			/// </summary>
			public string ObjectName { get; set; }

			/// <summary>
			/// Number of scans.
			/// </summary>
			public int NumberOfScans
			{
				// The scan count is taken from the total scan trafos only, so it can differ from
				// the other lists until IsValid holds.
				get { int i = m_totalScanTrafos.Count; GC.KeepAlive(this); return i; }
			}

			/// <summary>
			/// If the registration has succeeded.
			/// </summary>
			public bool HasRegSucceeded { [return: MarshalAs(UnmanagedType.U1)] get; [param: MarshalAs(UnmanagedType.U1)] set; }

			/// <summary>
			/// Rough trafo.
			/// </summary>
			public Matrix4f RoughTrafo { get; set; }

			/// <summary>
			/// Get the PCM scan trafo.
			/// </summary>
			/// <param name="index"> The index </param>
			/// <returns></returns>
			[System.Runtime.CompilerServices.SpecialName]
			public Matrix4f get_PCMScanTrafo(int index)
			{
				// Throws ArgumentOutOfRangeException when index is not below the number of added
				// PCM trafos; the same applies to the other indexed getters.
				var result = m_pcmTrafos[index];
				GC.KeepAlive(this);
				return result;
			}

			/// <summary>
			/// Get the filename.
			/// </summary>
			/// <param name="index"> The index </param>
			/// <returns></returns>
			[System.Runtime.CompilerServices.SpecialName]
			public string get_FileName(int index)
			{
				var result = m_fileNames[index];
				GC.KeepAlive(this);
				return result;
			}

			/// <summary>
			/// Get the total scan trafo.
			/// </summary>
			/// <param name="index"> The index </param>
			/// <returns></returns>
			[System.Runtime.CompilerServices.SpecialName]
			public Matrix4f get_TotalScanTrafo(int index)
			{
				var result = m_totalScanTrafos[index];
				GC.KeepAlive(this);
				return result;
			}

			/// <summary>
			/// Total registration trafo.
			/// </summary>
			[System.Runtime.CompilerServices.IndexerName("TotalRegistrationTrafo")]
			public Matrix4f this[int index]
			{
				get
				{
					Matrix4f trafo = m_totalRegTrafos[index];
					GC.KeepAlive(this);
					return trafo;
				}
			}

			/// <summary>
			/// Is this summary valid?
			/// </summary>
			public bool IsValid
			{
				[return: MarshalAs(UnmanagedType.U1)]
				get
				{
					// Valid only when all four lists have the same length, which includes the
					// state where all of them are empty.
					bool isValid = m_totalScanTrafos.Count == m_pcmTrafos.Count &&
						m_totalRegTrafos.Count == m_pcmTrafos.Count &&
						m_totalScanTrafos.Count == m_fileNames.Count;
					GC.KeepAlive(this);
					return isValid;
				}
			}

			/// <summary>
			/// Is this object the master?
			/// </summary>
			public bool IsMaster { [return: MarshalAs(UnmanagedType.U1)] get { return m_isMaster; } }

			/// <summary>
			/// Is this object upside down.
			/// </summary>
			public bool IsUpsideDown { [return: MarshalAs(UnmanagedType.U1)] get { return m_isUpsideDown; } }

			/// <summary>
			/// Get the center.
			/// </summary>
			public float[] Center { get { return m_center; } }

			/// <summary>
			/// Clears the summary.
			/// </summary>
			public void Clear()
			{
				// Clears only the per-scan lists; the name, flags, center, rough trafo and success
				// state stay as they are.
				m_fileNames.Clear();
				m_totalScanTrafos.Clear();
				m_totalRegTrafos.Clear();
				m_pcmTrafos.Clear();
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Add a file name.
			/// </summary>
			/// <param name="f"> The file name </param>
			public void AddFileName(string f)
			{
				m_fileNames.Add(f);
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Add a trafo which transforms a PCM into an aligned scan.
			/// </summary>
			/// <param name="t"> Trafo PCMToAligned. </param>
			public void AddPCMScanTrafo(Matrix4f t)
			{
				m_pcmTrafos.Add(t);
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Add a trafo which transforms a PCM into a imported scan.
			/// </summary>
			/// <param name="t"> Trafo PCMToScan. </param>
			public void AddTotalScanTrafo(Matrix4f t)
			{
				m_totalScanTrafos.Add(t);
				GC.KeepAlive(this);
			}

			/// <summary>
			/// Add a trafo which transforms a PCM to the original scan coo sys.
			/// </summary>
			/// <param name="t"> Trafo PCMToReg. </param>
			public void AddTotalRegTrafo(Matrix4f t)
			{
				m_totalRegTrafos.Add(t);
				GC.KeepAlive(this);
			}
		}

		/// <summary>
		/// Summaries are exported in the order they were added.
		/// </summary>
		private List<ObjectSummary> m_summaries;
		private MVRRegistrationType m_type;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="t"> The type of registration </param>
		public RegistrationSummary(MVRRegistrationType t)
		{
			m_summaries = new List<ObjectSummary>();
			m_type = t;
		}

		/// <summary>
		/// Number of objects.
		/// </summary>
		public int NumberOfObjects
		{
			get { int i = m_summaries.Count; GC.KeepAlive(this); return i; }
		}

		/// <summary>
		/// Indexer for an object.
		/// </summary>
		public ObjectSummary this[int index]
		{
			get { RegistrationSummary.ObjectSummary s = m_summaries[index]; GC.KeepAlive(this); return s; }
		}

		/// <summary>
		/// Clear this instance.
		/// </summary>
		public void Clear()
		{
			m_summaries.Clear();
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Add an ObjectSummary.
		/// </summary>
		/// <param name="s"> The summary </param>
		public void AddSummary(ObjectSummary s)
		{
			m_summaries.Add(s);
			GC.KeepAlive(this);
		}

		/// <summary>
		/// Export the log.
		/// </summary>
		/// <param name="dir"> The directory to export to. </param>
		public void Export(string dir)
		{
			foreach (ObjectSummary s in m_summaries) {
				// Every object writes its own files into the same directory.
				s.Export(dir);
			}
			GC.KeepAlive(this);
		}
	}
}
