using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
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

		/// <summary>
		/// Forgets the entries of the previous project.
		/// </summary>
		public static void clearLog()
		{
			lock (s_entries)
				s_entries.Clear();
		}

		/// <summary>
		/// Takes over the history of the ProjectReport.xml in the given project folder, so a
		/// continued project keeps its earlier entries. A folder without report adds nothing.
		/// </summary>
		public static void importLogEntries(string projectDirectory)
		{
			string reportPath = Path.Combine(projectDirectory, "ProjectReport.xml");
			if (!File.Exists(reportPath))
				return;
			XElement history = XDocument.Load(reportPath).Root?.Element("History");
			if (history == null)
				return;
			lock (s_entries)
				s_entries.InsertRange(0, history.Elements("Entry").Select(e => e.Value));
		}

		/// <summary>
		/// The project counts as closed once its close event was recorded.
		/// </summary>
		public static bool isProjectClosed()
		{
			lock (s_entries)
				return s_entries.Any(e => EventOf(e) == ProjectEvent.close.ToString());
		}

		/// <summary>
		/// Time from the first entry to the last close event, as hh:mm:ss.
		/// </summary>
		public static string getTotalProjectTime()
		{
			lock (s_entries)
			{
				string closeEntry = s_entries.LastOrDefault(e => EventOf(e) == ProjectEvent.close.ToString());
				if (s_entries.Count == 0 || closeEntry == null)
					return string.Empty;
				TimeSpan duration = TimeOf(closeEntry) - TimeOf(s_entries[0]);
				return duration.ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// The entries as report elements, oldest first.
		/// </summary>
		public static IEnumerable<XElement> getLogEntries()
		{
			lock (s_entries)
				return s_entries.Select(e => new XElement("Entry", e)).ToList();
		}

		private static string EventOf(string entry)
		{
			string[] parts = entry.Split(';');
			return parts.Length > 1 ? parts[1] : string.Empty;
		}

		private static DateTime TimeOf(string entry)
		{
			return DateTime.Parse(entry.Split(';')[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
		}
	}
}
