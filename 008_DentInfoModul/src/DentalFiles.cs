using SO.Logging;
using System;
using System.Collections;
using System.IO;

namespace DentInfoModul
{
    public static class DentalFiles
    {
        #region helpers for patient scanning
        /// <summary>
        /// Determines all files stemming from one measurement in a specific directory.
        /// They are used once filecontent is not required just its existence.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static ArrayList GetMeasurementScans(string filename)
        {
            // A null name yields null rather than an empty list, so callers need to check for
            // null.
            if (filename == null)
            {
                return null;
            }
            string directory = Path.GetDirectoryName(filename);
            string patientName = Path.GetFileNameWithoutExtension(filename);
            // Matches files named like the given file without its extension, followed by "_#" and
            // at least one more character, with extension PCM. A name with no directory makes
            // Directory.GetFiles throw.
            string[] allFiles = Directory.GetFiles(directory, String.Format("{0}_#?*.PCM", patientName));
            ArrayList output = new ArrayList();
            foreach (string name in allFiles)
            {
                output.Add(name);
            }
            return output;
        }
        #endregion
    }
}
