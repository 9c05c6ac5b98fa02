/*
 * Formats the current process's working set, private memory, peak working set and managed heap in
 * whole megabytes, and writes that line to the log.
 */
using System;
using System.Diagnostics;

namespace Tools
{
	/// <summary>
	/// Memory figures of the running process, for the log.
	/// </summary>
	public static class SystemInfo
	{
		private static readonly SO.Logging.Logger log = SO.Logging.Logger.GetLogger("SystemInfo");

		public static string getMemoryInfoString()
		{
			using (Process process = Process.GetCurrentProcess())
			{
				// Dividing by 1024 twice truncates, so 1,572,864 bytes shows as 1 MB;
				// GC.GetTotalMemory(false) reads the heap without forcing a collection.
				return string.Format("Memory: working set {0} MB, private {1} MB, peak working set {2} MB, managed heap {3} MB",
					process.WorkingSet64 / 1024 / 1024, process.PrivateMemorySize64 / 1024 / 1024,
					process.PeakWorkingSet64 / 1024 / 1024, GC.GetTotalMemory(false) / 1024 / 1024);
			}
		}

		public static void LogMemoryStatus()
		{
			log.Info(getMemoryInfoString());
		}
	}
}
