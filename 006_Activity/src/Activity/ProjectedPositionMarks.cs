using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelvoVex;
using CalviDex;
using Tools;
using UnitsNet;

namespace Activity
{
    /// <summary>
    /// The marks projected onto the mounting plate that show where an articulator or impression
    /// tray is to be placed. They are read from PositionMarks.xml in the projection resources:
    /// one Articulator element per name, one Mark element per mark, lengths in millimetres.
    /// </summary>
    static class ProjectedPositionMarks
    {
        /// <summary>
        /// The marks listed for the given articulator name; null (no marks) when the file or the
        /// name is missing.
        /// </summary>
        public static PositionMarkList PositionMarkList(string articulatorName)
        {
            string file = Path.Combine(ResourceDirectories.ProjectionsResourcesDir.Path, "PositionMarks.xml");
            if (articulatorName == null || !File.Exists(file))
            {
                return null;
            }
            XElement articulator = XDocument.Load(file).Root.Elements("Articulator").FirstOrDefault(a => (string)a.Attribute("Name") == articulatorName);
            if (articulator == null)
            {
                return null;
            }
            var marks = new PositionMarkList();
            foreach (XElement mark in articulator.Elements("Mark"))
            {
                marks.Add(((string)mark.Attribute("Name"),
                           new FilePath(ResourceDirectories.ProjectionsResourcesDir, (string)mark.Attribute("Image")),
                           Millimetres(mark, "DistanceFromCenter"),
                           Millimetres(mark, "OffsetFromRail"),
                           Millimetres(mark, "ProjectionDistance")));
            }
            return marks;
        }

        private static Length Millimetres(XElement mark, string attribute)
        {
            return Length.FromMillimeters(double.Parse((string)mark.Attribute(attribute), CultureInfo.InvariantCulture));
        }
    }
}
