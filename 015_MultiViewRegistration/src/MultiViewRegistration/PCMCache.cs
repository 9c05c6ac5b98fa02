using System;
using System.Collections.Generic;
using System.Threading;
using PcmStorage;

namespace MultiViewRegistration
{
	/// <summary>
	/// Process-wide cache of the PCMs the registration objects work on. A file is added once, then
	/// locked for reading or for reading and writing while it is used; Load reads it from disk on
	/// first use and keeps it in memory until it is removed or the cache is cleared.
	/// </summary>
	public unsafe class PCMCache
	{
		private static readonly PCMCache s_instance = new PCMCache();
		private readonly Dictionary<string, CacheEntry> m_entries = new Dictionary<string, CacheEntry>(StringComparer.OrdinalIgnoreCase);

		public static PCMCache Instance()
		{
			return s_instance;
		}

		/// <summary>
		/// The most the cached PCMs may take in memory.
		/// </summary>
		public ulong MaxCacheSizeInBytes { get; set; } = 2UL * 1024 * 1024 * 1024;

		/// <summary>
		/// One cached PCM file.
		/// </summary>
		public class CacheEntry
		{
			private readonly ReaderWriterLockSlim m_lock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
			private PCM* m_pcm;

			public CacheEntry(string fileName, bool allowResampling, bool flipNormals)
			{
				FileName = fileName;
				AllowResampling = allowResampling;
				FlipNormals = flipNormals;
			}

			public string FileName { get; }
			public bool AllowResampling { get; }
			public bool FlipNormals { get; }

			public bool InMemory => m_pcm != null;

			internal ReaderWriterLockSlim Lock => m_lock;

			/// <summary>
			/// The PCM of this entry, read from its file on first use.
			/// </summary>
			public PCM* Load()
			{
				if (m_pcm == null)
				{
					m_pcm = NativeModule.newPcm(PcmFile.Read(FileName));
				}
				return m_pcm;
			}

			/// <summary>
			/// The measurement of this entry, read from its file on first use.
			/// </summary>
			public PcmFile Data => NativeModule.pcmStorageData(Load());

			/// <summary>
			/// Bytes the loaded PCM takes: points, confidences and classes.
			/// </summary>
			public ulong Size
			{
				get
				{
					if (m_pcm == null)
						return 0;
					PcmFile d = Data;
					return (ulong)(d.Xyz.Length * 4 + d.Confidence.Length * 4 + d.Classification.Length);
				}
			}

			internal void Unload()
			{
				if (m_pcm != null)
				{
					NativeModule.delete(m_pcm);
					m_pcm = null;
				}
			}
		}

		/// <summary>
		/// Registers a file; a file already in the cache keeps its entry.
		/// </summary>
		public void Add(string fileName, bool allowResampling, bool flipNormals)
		{
			lock (m_entries)
			{
				if (!m_entries.ContainsKey(fileName))
					m_entries[fileName] = new CacheEntry(fileName, allowResampling, flipNormals);
			}
		}

		public void Remove(string fileName)
		{
			CacheEntry entry;
			lock (m_entries)
			{
				if (!m_entries.TryGetValue(fileName, out entry))
					return;
				m_entries.Remove(fileName);
			}
			entry.Lock.EnterWriteLock();
			try { entry.Unload(); }
			finally { entry.Lock.ExitWriteLock(); }
		}

		/// <summary>
		/// Unloads every PCM; the entries stay registered.
		/// </summary>
		public void Clear()
		{
			List<CacheEntry> entries;
			lock (m_entries)
				entries = new List<CacheEntry>(m_entries.Values);
			foreach (CacheEntry entry in entries)
			{
				entry.Lock.EnterWriteLock();
				try { entry.Unload(); }
				finally { entry.Lock.ExitWriteLock(); }
			}
		}

		private CacheEntry Find(string fileName)
		{
			lock (m_entries)
			{
				m_entries.TryGetValue(fileName, out CacheEntry entry);
				return entry;
			}
		}

		/// <summary>
		/// Locks a file for reading; null when the file is not in the cache.
		/// </summary>
		public CacheEntry ReadLock(string fileName)
		{
			CacheEntry entry = Find(fileName);
			entry?.Lock.EnterReadLock();
			return entry;
		}

		public void ReadUnlock(string fileName)
		{
			Find(fileName)?.Lock.ExitReadLock();
		}

		/// <summary>
		/// Locks a file for reading and writing; null when the file is not in the cache.
		/// </summary>
		public CacheEntry ReadWriteLock(string fileName)
		{
			CacheEntry entry = Find(fileName);
			entry?.Lock.EnterWriteLock();
			return entry;
		}

		public void ReadWriteUnlock(string fileName)
		{
			Find(fileName)?.Lock.ExitWriteLock();
		}

		/// <summary>
		/// Locks the files in the given order and returns their entries in lockedEntries. A file
		/// that is not in the cache throws, after the files locked so far are unlocked again.
		/// </summary>
		public void BatchReadWriteLock(List<string> fileNames, List<CacheEntry> lockedEntries)
		{
			foreach (string fileName in fileNames)
			{
				CacheEntry entry = ReadWriteLock(fileName);
				if (entry == null)
				{
					BatchReadWriteUnlock(lockedEntries);
					lockedEntries.Clear();
					throw new Exception("PCM " + fileName + " is not in the cache.");
				}
				lockedEntries.Add(entry);
			}
		}

		public void BatchReadWriteUnlock(List<CacheEntry> lockedEntries)
		{
			foreach (CacheEntry entry in lockedEntries)
			{
				if (entry.Lock.IsWriteLockHeld)
					entry.Lock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Loads the locked entries that are not in memory yet.
		/// </summary>
		public void BatchLoad(List<CacheEntry> lockedEntries)
		{
			foreach (CacheEntry entry in lockedEntries)
				entry.Load();
		}

		/// <summary>
		/// The bytes the loaded PCMs take. This cache keeps PCMs uncompressed, so their size is
		/// always known.
		/// </summary>
		public void TryGetCurrentSize(ref ulong size, ref bool compressedSizeKnown, int timeoutMs)
		{
			List<CacheEntry> entries;
			lock (m_entries)
				entries = new List<CacheEntry>(m_entries.Values);
			size = 0;
			foreach (CacheEntry entry in entries)
				size += entry.Size;
			compressedSizeKnown = true;
		}
	}
}
