using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Tools
{
	public static partial class Monitoring
	{
		/// <summary>Forgets the entries of the closed project.</summary>
		public static void clearLog()
		{
			lock (s_entries)
				s_entries.Clear();
		}

		/// <summary>
		/// Takes over the history that the project report in the folder holds, so that a continued
		/// project keeps its earlier entries ahead of the new ones.
		/// </summary>
		public static void importLogEntries(string projectFolder)
		{
			string reportPath = Path.Combine(projectFolder, "ProjectReport.xml");
			if (!File.Exists(reportPath))
				return;
			XElement history = XDocument.Load(reportPath).Root?.Element("History");
			if (history == null)
				return;
			lock (s_entries)
				s_entries.InsertRange(0, history.Elements().Select(entry => entry.Value));
		}
	}
}
