using System.IO;
using System.Text;

namespace MultiViewRegistration
{
	public partial class RegistrationSummary
	{
		public partial class ObjectSummary
		{
			/// <summary>
			/// The object's result as text: master and upside-down flags, centre, and for each scan
			/// its file and its total registration trafo.
			/// </summary>
			internal string Describe()
			{
				var text = new StringBuilder();
				text.AppendLine("Object " + ObjectName);
				text.AppendLine("Master " + m_isMaster + ", upside down " + m_isUpsideDown + ", registered " + HasRegSucceeded);
				if (m_center != null)
					text.AppendLine("Center " + string.Join(" ", m_center));
				for (int i = 0; i < m_fileNames.Count; i++)
				{
					text.AppendLine("Scan " + m_fileNames[i]);
					if (i < m_totalRegTrafos.Count)
						text.AppendLine(m_totalRegTrafos[i].ToString());
				}
				return text.ToString();
			}

			/// <summary>
			/// Writes the object's result to &lt;ObjectName&gt;.txt in the directory.
			/// </summary>
			public void Export(string dir)
			{
				File.WriteAllText(Path.Combine(dir, ObjectName + ".txt"), Describe());
			}
		}

		/// <summary>
		/// Writes the results of all objects into one file, to replay them as a test case.
		/// </summary>
		public void SaveAsTestCase(string fileName)
		{
			var text = new StringBuilder();
			foreach (ObjectSummary s in m_summaries)
				text.AppendLine(s.Describe());
			File.WriteAllText(fileName, text.ToString());
		}
	}
}
