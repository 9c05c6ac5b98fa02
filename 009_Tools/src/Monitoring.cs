using System;
using System.Collections.Generic;
using SO.Logging;

namespace Tools
{
	/// <summary>
	/// Records what happens in a project (scans, dialogs, external processing) as timed entries,
	/// and writes each to the log.
	/// </summary>
	public static partial class Monitoring
	{
		public enum ProjectEvent
		{
			PROJECT_RESTART,
			PROJECT_CONTINUATION,
			CONFUSING_REPORT_MISSING,
			DATACAPTURING_3DSCAN_START,
			DATACAPTURING_3DSCAN_STOP,
			DATACAPTURING_3DSCAN_ABORT,
			SCANARIO_EXTERNAL_PROCESSING3D,
			ProcessingChain,
			DialogShow,
			DialogClosed,
			PreparationScanStarted,
			PreparationScanFinished,
			MeasurementType,
			ScanTarget,
			ScanPresentationMode,
			ePE_AbortScan,
			ePE_MeasurementListSize,
			ePE_MeasurementTime,
			close
		}

		private static readonly Logger s_log = Logger.GetLogger("Monitoring");
		private static readonly List<string> s_entries = new List<string>();

		public static void add(ProjectEvent projectEvent, string detail = null)
		{
			string entry = string.Format("{0:O};{1};{2}", DateTime.Now, projectEvent, detail ?? "");
			lock (s_entries)
				s_entries.Add(entry);
			s_log.Info("{0}", entry);
		}
	}
}
