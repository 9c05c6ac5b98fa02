using System;
using System.Drawing;
using System.Collections;
using Tools;

namespace Tools	
{
	/// <summary>
	/// Methoden zum Umwandeln von Datentypen ineinander
	/// </summary>
	public class TConvert
	{
		static Logger log = Logger.GetLogger("Tools.TConvert");
		public static bool m_bDebug = false;

		/// <summary>
		/// Copies the strings element by element into a new untyped list; a null array gives null
		/// rather than an empty list.
		/// </summary>
		public static ArrayList GetArrayList( string[] arr)
		{
			if (arr == null) return null;

			ArrayList al = new ArrayList();
			for (int i=0; i<arr.Length; i++)
			{
				al.Add(arr[i]);
			}
			return al;
		}

		/// <summary>
		/// Prüft, ob Name in der Paramterliste (';'-getrennt) enthalten ist.
		/// Wenn ja, wird der dort angegebene Wert zurückgegeben.
		/// Liefert bei einem Fehler 'null'.
		/// </summary>
		/// <param name="Str">Paramterliste</param>
		/// <param name="Name">Name für einen Wert</param>
		/// <returns>Wert von 'Name' in 'Str'</returns>
		public static string GetValue(string Str, string Name)
		{
			if (Str ==null) return null;
			if (Name==null) return null;

			// Matching includes the '=' so "ab" does not match "abc=..", but "b" still matches
			// inside "ab=" because the search is a plain substring search.
			Name = Name + "=";
			int idx = Str.IndexOf(Name);
			if (idx<0) return null;

			// The value runs from just after "Name=" to the next ';' or the end of the string; for
			// "a=1; b=2" and "b" the result is "2", and for "a" it is "1" with no trimming.
			Str = Str.Substring(idx+Name.Length);
			int db = Str.Length;
			idx = Str.IndexOf(";");
			if ((idx>=0) && (idx<db)) db=idx;

			return Str.Substring(0, db);
		}

		/// <summary>
		/// Setzt den Wert eines Parameters.
		/// </summary>
		/// <param name="Str">Rückgabewert (Paramterliste mit neuem Wert)</param>
		/// <param name="Name">Name des Parameters</param>
		/// <param name="value">neuer Wert</param>
		public static bool SetValue(ref string Str, string Name, string value)
		{
			if (Str==null) return false;
			if (Name==null) return false;
			if (value==null) return false;
			
			// The new pair is prepended, not replaced, so GetValue finds it first because IndexOf
			// returns the earliest match; an existing older entry stays in the string behind it.
			Str = string.Format("{0}={1}; {2}", Name.Trim(), value.Trim(), (Str!=null?Str:""));
			
			return true;
		}

		/// <summary>
		/// Bestimmt anhand der Eingabe einen Farbwert.
		/// Die Eingabe wird als Farbname oder als 'R;G;B'- bzw. 'A;R;G;B'-String interpretiert.
		/// </summary>
		/// <param name="s">Eingabe, Language inv.Farbname in der Color-Class oder 'R;G;B'-String.</param>
		/// <returns>Umgewandelte Farbe oder 'Transparenz' (Alpha ist Null) bei einem unbekannten Farbnamen.</returns>
		public static System.Drawing.Color ColorFromString(string s)
		{
			int R=0, G=0, B=0;
			
			int len = GetSplitItemCount(s);

			// Anything that is not 3 or 4 ';'-separated items is treated as a colour name; an
			// unknown name gives a colour with alpha zero.
			if ((len!=3) && (len!=4)) return  Color.FromName(s);

			// With four items the first is the alpha field, which is parsed and discarded, so the
			// result is always opaque; a non-numeric alpha still throws here.
			if (len==4) Convert.ToInt32(get_Split(s, 0));
			
			// Components are read from the end, so "R;G;B" and "A;R;G;B" both map onto the last
			// three items, and each is clamped to 0..255, e.g. "300;-5;7" gives 255,0,7.
			R = Convert.ToInt32(get_Split(s, len-3));
			if (R>255) R=255;
			if (R<0) R=0;
			G = Convert.ToInt32(get_Split(s, len-2));
			if (G>255) G=255;
			if (G<0) G=0;
			B = Convert.ToInt32(get_Split(s, len-1));
			if (B>255) B=255;
			if (B<0) B=0;

			return Color.FromArgb(R, G, B);
		}

		/// <summary>
		/// Erstellt aus der Farbe einen beschreibenden String.
		/// </summary>
		/// <param name="c">Farbe.</param>
		/// <returns>Farbname, wenn vorhanden, sonst 'R;G;B'-String.</returns>
		public static string ColorToString(System.Drawing.Color c) 
		{
			string start = "Color [";
			string s = c.ToString();
			// Named colours print as "Color [Red]" and ARGB colours as "Color [A=255, R=...]";
			// only the named form is unwrapped by cutting the prefix and the closing bracket.
			if( s.StartsWith(start) && !s.Substring(start.Length).StartsWith("A=") )
				return s.Substring(start.Length, s.Length-start.Length-1);
			return string.Format("{0};{1};{2}", c.R, c.G, c.B);
		}

		/// <summary>
		/// Erstellt einen neuen Splitstring für den Updatevorgang
		/// </summary>
		/// <param name="c">Trennzeichen</param>
		/// <param name="s">alter String</param>
		/// <param name="i">Stelle, die verändert werden soll</param>
		/// <param name="si">neuer Eintrag</param>
		/// <returns>Neuer String mit verändertem Eintrag</returns>
		public static string GetSplitStringUpdate(char c, string s, int i, string si)
		{
			if (si==null) si=string.Empty;
			if (s==null) return si;
			if (s.Length==0) return si;

			string seps = c.ToString();
			string[] ss = s.Split(c);

			// An index past the end is not assigned here; it is handled by extending maxLen below.
			if(i<ss.Length) ss[i] = si;
			// hinter diesen passenden sind leere hinten nicht interessant
			int maxLen = ss.Length; 
			// Trailing empty items are dropped, so "a;b;;" updated at 0 with "x" gives "x;b".
			for(;maxLen>0 &&ss[maxLen-1].Length==0; maxLen--);
			// aber falls die bis  des Items reichen müssen diese ergänzt werden
			if(si.Length!=0 && i>=ss.Length) maxLen = i+1;

			string sn = string.Empty;
			for(int j=0; j<maxLen; j++)
			{
				sn +=(j!=0?seps:string.Empty)+(j==i?si:(j<ss.Length?ss[j]:string.Empty));
			}
			return sn;
		}

		/// <summary>
		/// siehe: GetSplitStringUpdate()
		/// </summary>
		public static string SetSplitStringItem(char c, string s, int i, string si)
		{
			// Assigning s only changes the local copy; callers must use the return value.
			return s = GetSplitStringUpdate(c, s, i, si);
		}

		/// <summary>
		/// Liest einen Listeneintrag im gegebenen String aus.
		/// </summary>
		/// <param name="c">Trennzeichen der Items.</param>
		/// <param name="s">String mit mehreren Items.</param>
		/// <param name="i">Nummer des gewünschten Items.</param>
		/// <returns>Das i. Item oder 'null' wenn nicht vorhanden.</returns>
		public static string GetSplitStringItem(char c, string s, int i)
		{
			// A null string yields an empty item, while an index past the end yields null, so
			// callers must handle both.
			if (s == null) return string.Empty;
			
			string[] sa = s.Split(c); 

			if (i>=sa.Length) return null;

			return sa[i];
		}

		/// <summary>
		/// Bestimmt die Anzahl der StringItems (Worte).
		/// </summary>
		/// <param name="c">Trennzeichen der Items.</param>
		/// <returns>Anzahl der StringItems oder Null bei ungültigem String oder nicht vorhandenem Trennzeichen.</returns>
		public static int GetSplitItemCount(char c, string s)
		{
			if (s == null) return 0;
			if (s.Equals(string.Empty)) return 0;
			// A non-empty string without the separator still counts as one item.
			return s.Split(c).Length;
		}

		/// <summary>
		/// Bestimmt die Anzahl der StringItems mit dem Standard-Trennzeichen.
		/// </summary>
		/// <param name="s">Eingabedatenstring.</param>
		/// <returns>Anzahl der StringItems oder Null bei ungültigem String oder nicht vorhandenem Trennzeichen.</returns>
		public static int GetSplitItemCount(string s)
		{
			return GetSplitItemCount(StdSep, s);
		}

		/// <summary>
		/// Liest den String aus dem mit angegebenen Trennzeichen.
		/// </summary>
		/// <param name="c">Trennzeichen.</param>
		/// <param name="s">String mit mehreren Items.</param>
		/// <param name="i">Nummer des gewünschten Items.</param>
		public static string get_Split(char c, string s, int i)
		{
			return GetSplitStringItem(c, s, i);
		}

		/// <summary>
		/// The updated string is handed back to the caller through s.
		/// </summary>
		public static void set_Split(char c, ref string s, int i, string value)
		{
			s = SetSplitStringItem(c, s, i, value);
		}

		/// <summary>
		/// Kurzschreibweise für get_Split() mit Standard-Seperator.
		/// </summary>
		/// <param name="s">String mit Parametern.</param>
		/// <param name="i">Nummer des gewünschten Parameters.</param>
		/// <returns>Der gewünschte Parameter</returns>
		public static string get_Split(string s, int i)
		{
			return get_Split(StdSep, s, i);
		}

		public static void set_Split(ref string s, int i, string value)
		{
			set_Split(StdSep, ref s, i, value);
		}

		/// <summary>
		/// Liefert ein Array mit double-Zahlen aus einem String mit StdSep getrennter Double-Zahlen.
		/// </summary>
		/// <param name="s">Der Eingabestring</param>
		public static double[] GetDoublesFromString(string s)
		{
			if (s == null) return null;

			int n = GetSplitItemCount(s);

			double[] d = new double[n];

			for (int i=0; i<n; i++)
			{
				d[i] = ToDoubleCheck(get_Split(s, i));
			}
			return d;
		}
		/// <summary>
		/// Extrahiert aus einem String eine 4x4-Transformationsmatrix.
		/// </summary>
		/// <param name="s">Der Eingabestring.</param>
		public static double[] GetTrafoFromString(string s)
		{
			double[] T = new double[16];
			if (!GetTrafoFromString(s, ref T)) return null;
			return T;
		}

		/// <summary>
		/// Fills a caller-supplied array of at least 16 elements; with a null array the string is
		/// only checked for having 16 items and true is still returned.
		/// </summary>
		public static bool GetTrafoFromString(string s, ref double[] T)
		{
			if (s==null) return false;

			int n = GetSplitItemCount(s);
			if (n != 16) return false;	// bei Trafo müssen es immer 16 Elemente sein 4x4-Matrix

			bool ok = true;

			if (T != null)
			{
				for (int i=0; i<n; i++)
				{
					T[i] = ToDoubleCheck(get_Split(s, i));
				}
			}

			return ok;
		}

		public static bool GetTrafoFromString(string s, ref float[] T)
		{
			if (s == null) return false;

			int n = GetSplitItemCount(s);
			if (n != 16) return false;	// bei Trafo müssen es immer 16 Elemente sein 4x4-Matrix

			bool ok = true;

			if (T != null)
			{
				for (int i=0; i<n; i++)
				{
					T[i] = (float)ToDoubleCheck(get_Split(s, i));
				}
			}

			return ok;
		}
		
		/// <summary>
		/// Parses with the current culture; empty input gives 0, and overflow or bad format are
		/// logged and give 0, while null input throws.
		/// </summary>
		public static decimal ToDecimal(string str)
		{
			decimal wert = 0;
			
			try 
			{ 
				if (str.Equals("")) str = "0";
				wert = Convert.ToDecimal(str); 
			}
			catch(System.OverflowException)
			{
				log.Debug("ToolsModul::ToDouble({0}) - OverflowException", str);
			}			
			catch(FormatException)
			{
				log.Debug("ToolsModul::ToDouble({0}) - FormatException", str);
			}			

			return wert;
		}

		/// <summary>
		/// Wandel in double um, dabei wird der Dezimaltrennstrich festgehalten.
		/// </summary>
		public static double ToDouble(string str)
		{
			return ToDouble(str, ",");
		}

		public static double ToDoubleSafe(string str)
		{
			// Every '.' becomes ',' before parsing with ',' as decimal separator, so "1.5" and
			// "1,5" both give 1.5, but "1.000,5" becomes "1,000,5" and fails to 0.
			str = str.Replace(".", ",");
			return ToDouble(str, ",");
		}

		public static string TestDoublePoint(string str)
		{
			// Returns the string with ',' as decimal mark if the current culture can parse it,
			// otherwise an empty string.
			str = str.Replace(".", ",");
			try 
			{
				Convert.ToDouble(str);
			}
			catch
			{
				str = string.Empty;
			}
			return str;
		}
		/// <summary>
		/// Wandel string in double um. Enthält der String ein Komma, wird es als
		/// Dezimaltrennstrich verwendet, sonst der Punkt.
		/// </summary>
		public static double ToDoubleCheck(string str)
		{
			string Separator = ",";

			// A comma anywhere selects ',' as decimal separator, otherwise '.', so "3.25" and
			// "3,25" both give 3.25.
			if (str.IndexOf(Separator)>=0) return ToDouble(str, Separator);

			return ToDouble(str, ".");
		}

	    /// <summary>
		///  Wandel string in double um
		/// </summary>
		/// <param name="str"></param>
		/// <param name="Separator">Einer der Dezimaltrennstriche [.] oder [,]</param>
		/// <returns>double depending on locale</returns>
		public static double ToDouble(string str, string Separator)
		{
			if (str != null) 
				str = str.Trim();
			double d = 0;

			// A fresh NumberFormatInfo is culture-invariant apart from the separators set here, so
			// results do not depend on the machine's regional settings.
			System.Globalization.NumberFormatInfo f = new System.Globalization.NumberFormatInfo();

			if (Separator == null)
				Separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;

			f.NumberDecimalSeparator = Separator;
			// A space is the group separator, so "1 000,5" parses as 1000.5.
			f.NumberGroupSeparator = " ";

			try 
			{ 
				// Empty or whitespace-only input parses as 0; unparseable input is logged at debug
				// level and also gives 0, so 0 cannot be told apart from a failure, and null input
				// throws.
				if (str.Equals("")) str = "0";
				d = Convert.ToDouble(str, f); 
			}
			catch(System.OverflowException)
			{
				log.Debug("ToolsModul::ToDouble({0}) - OverflowException", str);
			}			
			catch(FormatException)
			{
				log.Debug("ToolsModul::ToDouble({0}) - FormatException", str);
			}	
			catch(ArgumentException)
			{
				log.Debug("ToolsModul::ToDouble({0}) - ArgumentException", str);
			}		
			return d;
		}

		public static string ToString(double wert)
		{
			return wert.ToString(Settings.NumericalCulture).Replace(".", ",");
		}

		public static string ToString(int wert)
		{
			return Convert.ToString(wert);
		}

		public static string ToString(long wert)
		{
			return Convert.ToString(wert);
		}

		public static string ToString(uint wert)
		{
			return Convert.ToString(wert);
		}

		public static string ToString(decimal wert)
		{
			return TestDoublePoint(Convert.ToString(wert));
		}

		public static string ToString(string name, object[] o)
		{
			string str = name!=null ? name : "";
			// Each element is followed by ";  ", so the result ends with a separator and two
			// spaces.
			for (int i=0; i<o.Length; i++)
			{
				str += string.Format("{0};  ", o[i]);
			}
			return str;
		}

		static char StdSep = ';';
		static System.Globalization.NumberFormatInfo nf = new System.Globalization.NumberFormatInfo();

		/// <summary>
		/// Resize a given image
		/// </summary>
		public static Bitmap ResizeImage(System.Drawing.Image image, int width, int height)
		{
			//
			// Die Schablone, in die wir das Bild einzeichnen
			//

			Bitmap bmp = new Bitmap(width, height);
			// The Graphics object is not disposed here; the caller owns the returned bitmap.
			Graphics grBmp = Graphics.FromImage(bmp);
			grBmp.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
			grBmp.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
			grBmp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
			grBmp.DrawImage(image, 0, 0, bmp.Width, bmp.Height);
			return bmp;
		}
	}

}
