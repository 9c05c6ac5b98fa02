/*
 * Holds an arch's per-tooth 2D marker positions and 3D positions, deep-copies them, and writes and
 * reads them as one XML element. ToXml writes a View2DInfo element with origin and size attributes
 * and one child per 2D or 3D entry, with numbers in invariant culture. FromXml rebuilds both
 * dictionaries from such an element and leaves a dictionary null when no child of its kind exists,
 * so an empty dictionary comes back as null.
 */
namespace Tools
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Xml;
	using RaltaTor;

	/// <summary>
	/// Where a tooth was marked in the 2D overview image, and how large its illumination circle is.
	/// </summary>
	public class View2DSingleInfo
	{
		public Point Position { get; set; }

		public double IlluminationRadius_mm { get; set; }
	}

	/// <summary>
	/// The teeth positions of a dental arch found in the 2D overview image (pixels), and their 3D
	/// positions (micrometres) with where those came from. Kept with the arch's xml file.
	/// </summary>
	public class View2DInfo
	{
		public enum Position3DOrigin
		{
			NONE,
			FROM_2D_BIT,
			CircularScan2D
		}

		public View2DInfo(Position3DOrigin origin)
		{
			Origin = origin;
		}

		/// <summary>
		/// Deep copy: every entry gets a new View2DSingleInfo or Vector3D, so edits to the copy
		/// leave the source unchanged; null dictionaries stay null.
		/// </summary>
		public View2DInfo(View2DInfo other)
		{
			Origin = other.Origin;
			Size2D = other.Size2D;
			if (other.Positions2D != null)
			{
				Positions2D = new Dictionary<int, View2DSingleInfo>();
				foreach (var entry in other.Positions2D)
					Positions2D[entry.Key] = new View2DSingleInfo { Position = entry.Value.Position, IlluminationRadius_mm = entry.Value.IlluminationRadius_mm };
			}
			if (other.Positions3D != null)
			{
				Positions3D = new Dictionary<int, Vector3D>();
				foreach (var entry in other.Positions3D)
					Positions3D[entry.Key] = new Vector3D(entry.Value);
			}
		}

		public Position3DOrigin Origin { get; }

		public Size Size2D { get; set; }

		public Dictionary<int, View2DSingleInfo> Positions2D { get; set; }

		public Dictionary<int, Vector3D> Positions3D { get; set; }

		public void ToXml(XmlWriter writer)
		{
			writer.WriteStartElement("View2DInfo");
			writer.WriteAttributeString("Origin", Origin.ToString());
			writer.WriteAttributeString("Width", Size2D.Width.ToString(CultureInfo.InvariantCulture));
			writer.WriteAttributeString("Height", Size2D.Height.ToString(CultureInfo.InvariantCulture));
			if (Positions2D != null)
			{
				foreach (var entry in Positions2D)
				{
					writer.WriteStartElement("Position2D");
					writer.WriteAttributeString("Tooth", entry.Key.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("X", entry.Value.Position.X.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Y", entry.Value.Position.Y.ToString(CultureInfo.InvariantCulture));
					// "R" writes the radius so that reading it back with double.Parse gives the
					// same value.
					writer.WriteAttributeString("Radius", entry.Value.IlluminationRadius_mm.ToString("R", CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			}
			if (Positions3D != null)
			{
				foreach (var entry in Positions3D)
				{
					writer.WriteStartElement("Position3D");
					writer.WriteAttributeString("Tooth", entry.Key.ToString(CultureInfo.InvariantCulture));
					writer.WriteAttributeString("X", entry.Value.X.ToString("R", CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Y", entry.Value.Y.ToString("R", CultureInfo.InvariantCulture));
					writer.WriteAttributeString("Z", entry.Value.Z.ToString("R", CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
		}

		public static View2DInfo FromXml(XmlReader reader)
		{
			var doc = new XmlDocument();
			doc.Load(reader);
			XmlElement root = doc.DocumentElement;
			// Every attribute read through this helper is parsed as a float; Tooth, X, Y, Width
			// and Height are then cut to int, so "12" becomes 12.
			Func<XmlElement, string, float> number = (e, name) => float.Parse(e.GetAttribute(name), CultureInfo.InvariantCulture);
			// Enum.Parse is case-sensitive here and throws on a name that isn't a Position3DOrigin
			// member.
			var info = new View2DInfo((Position3DOrigin)Enum.Parse(typeof(Position3DOrigin), root.GetAttribute("Origin")));
			info.Size2D = new Size((int)number(root, "Width"), (int)number(root, "Height"));
			// GetElementsByTagName also finds matching elements nested deeper under the root.
			foreach (XmlElement e in root.GetElementsByTagName("Position2D"))
			{
				if (info.Positions2D == null) info.Positions2D = new Dictionary<int, View2DSingleInfo>();
				// A repeated Tooth value replaces the earlier entry, so the last element for a
				// tooth wins.
				info.Positions2D[(int)number(e, "Tooth")] = new View2DSingleInfo
				{
					Position = new Point((int)number(e, "X"), (int)number(e, "Y")),
					IlluminationRadius_mm = double.Parse(e.GetAttribute("Radius"), CultureInfo.InvariantCulture)
				};
			}
			foreach (XmlElement e in root.GetElementsByTagName("Position3D"))
			{
				if (info.Positions3D == null) info.Positions3D = new Dictionary<int, Vector3D>();
				info.Positions3D[(int)number(e, "Tooth")] = new Vector3D(number(e, "X"), number(e, "Y"), number(e, "Z"));
			}
			return info;
		}
	}
}
