/*
 * Parses a PLY file in two stages over one BinaryReader. First the text header is read line by
 * line into a list of elements, each with its count and properties. Then the body is read in that
 * same element order through one value reader, which takes whitespace-separated tokens in ASCII
 * files or decodes typed values in binary files. Vertex positions, packed colors and
 * fan-triangulated face indices are collected into flat lists and passed to MeshCli.
 */
namespace AlneVik {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Text;
	using BelvoVex;

	/// <summary>
	/// Use this class to load and parse a PLY file from the hard drive.
	/// </summary>
	public class PlyReader {
		/// <summary>
		/// Reads the vertices (x, y, z, optional red/green/blue) and the triangles of an ASCII or
		/// binary little-endian PLY file. Faces with more than three corners are fanned.
		/// </summary>
		public static MeshCli read(FilePath pathToFile) {
			using (var reader = new BinaryReader(File.OpenRead(pathToFile.Path))) {
				var elements = new List<(string name, int count, List<(string type, string name, string countType)> properties)>();
				string format = null;
				string line;
				// A null line means the stream ended before the exact line "end_header" appeared.
				while ((line = readLine(reader)) != "end_header") {
					if (line == null) throw new InvalidDataException("PLY header of " + pathToFile.Path + " has no end_header");
					string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 0) continue;
					if (parts[0] == "format") format = parts[1];
					else if (parts[0] == "element") elements.Add((parts[1], int.Parse(parts[2], CultureInfo.InvariantCulture), new List<(string, string, string)>()));
					else if (parts[0] == "property" && parts[1] == "list") elements[elements.Count - 1].properties.Add((parts[3], parts[4], parts[2]));
					else if (parts[0] == "property") elements[elements.Count - 1].properties.Add((parts[1], parts[2], null));
				}
				if (format != "ascii" && format != "binary_little_endian") throw new InvalidDataException("PLY format " + format + " is not supported");
				bool ascii = format == "ascii";
				Queue<string> tokens = new Queue<string>();
				// Every value is returned as a double. In ASCII mode the type is ignored and lines
				// are split into the token queue on demand, so one element may span several lines.
				Func<string, double> next = type => {
					if (ascii) {
						while (tokens.Count == 0) foreach (string t in readLine(reader).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)) tokens.Enqueue(t);
						return double.Parse(tokens.Dequeue(), CultureInfo.InvariantCulture);
					}
					switch (type) {
						case "char": case "int8": return reader.ReadSByte();
						case "uchar": case "uint8": return reader.ReadByte();
						case "short": case "int16": return reader.ReadInt16();
						case "ushort": case "uint16": return reader.ReadUInt16();
						case "int": case "int32": return reader.ReadInt32();
						case "uint": case "uint32": return reader.ReadUInt32();
						case "float": case "float32": return reader.ReadSingle();
						case "double": case "float64": return reader.ReadDouble();
						default: throw new InvalidDataException("PLY type " + type + " is not supported");
					}
				};
				var vertices = new List<float>();
				var colors = new List<uint>();
				var indices = new List<int>();
				bool hasColor = false;
				foreach (var element in elements) {
					for (int i = 0; i < element.count; i++) {
						float x = 0, y = 0, z = 0;
						uint r = 0, g = 0, b = 0;
						foreach (var property in element.properties) {
							if (property.countType != null) {
								int n = (int)next(property.countType);
								var corners = new int[n];
								for (int k = 0; k < n; k++) corners[k] = (int)next(property.type);
								if (element.name == "face")
									for (int k = 1; k + 1 < n; k++) { indices.Add(corners[0]); indices.Add(corners[k]); indices.Add(corners[k + 1]); }
								continue;
							}
							double value = next(property.type);
							// Values of other properties are still read, which keeps the stream
							// aligned, but they are discarded.
							switch (property.name) {
								case "x": x = (float)value; break;
								case "y": y = (float)value; break;
								case "z": z = (float)value; break;
								case "red": r = (uint)value; hasColor = true; break;
								case "green": g = (uint)value; break;
								case "blue": b = (uint)value; break;
							}
						}
						if (element.name == "vertex") {
							vertices.Add(x); vertices.Add(y); vertices.Add(z);
							// Colors are packed as 0xRRGGBB; for example, r=255, g=128, b=0 gives
							// 0xFF8000.
							colors.Add((r << 16) | (g << 8) | b);
						}
					}
				}
				return new MeshCli(vertices, new List<VertexCli>(), indices, colors, hasColor, false);
			}
		}

		/// <summary>
		/// Each byte becomes one char and a trailing '\r' is removed. A final line without '\n' is
		/// still returned, and null is returned only at end of stream with nothing read.
		/// </summary>
		private static string readLine(BinaryReader reader) {
			var line = new StringBuilder();
			while (reader.BaseStream.Position < reader.BaseStream.Length) {
				char c = (char)reader.ReadByte();
				if (c == '\n') return line.ToString().TrimEnd('\r');
				line.Append(c);
			}
			return line.Length > 0 ? line.ToString() : null;
		}
	}
}
