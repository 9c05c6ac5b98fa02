/*
 * Helpers for strings that hold separated fields (semicolon by default) and for parsing numbers
 * written with either a dot or a comma as decimal separator. The field helpers read, count and
 * replace fields by index. GetTrafoFromString combines them to read exactly 16 numbers from one
 * semicolon-separated string.
 */
using System;

namespace MelbeRix
{
  public static class TConvert
  {
    private static readonly char StdSep = ';';

    #region Updates SplitStrings
    /// <summary>
    /// string split update (Standard-Separator)
    /// </summary>
    public static string GetSplitStringUpdate(char c, String s, int i, string si)
    {
      // Wenn kein Ersetzungstring gegeben, nur entfernen
      if (si == null) { si = string.Empty; }
      // A null or empty source returns just the new field, whatever the index: s null, i 2 and si
      // "X" give "X".
      if (s == null) { return si; }
      if (s.Length == 0) { return si; }

      string Sep = c.ToString();
      string[] val = s.Split(c);

      // An index past the end does not grow the array; the loop below pads the gap with empty
      // fields.
      if (i < val.Length)
      {
        val[i] = si;
      }

      // Länge des sCommand-Arrays bestimmen, ohne
      // am Ende liegende leere Strings zu zählen.
      int n = val.Length;
      // Trailing empty fields are dropped, so removing the last field also removes its separator:
      // "a;b;" with i 1 and si null gives "a".
      while ((n > 0) && (val[n - 1].Length == 0))
      {
        n--;
      }

      // Spezialfall: Letztes ist nicht leer und muß ersetzt werden
      if ((si.Length != 0) && (i >= val.Length))
      {
        n = i + 1;
      }

      // Ergebnis zusammenstellen
      String ergebnis = string.Empty;
      for (int j = 0; j < n; j++)
      {
        ergebnis = ergebnis + ((j != 0) ? Sep : string.Empty) + ((j == i) ? si : ((j < val.Length) ? val[j] : string.Empty));
      }
      return ergebnis;
    }

    /// <summary>
    /// einzelnes feld setzt null= wegnehmen
    /// </summary>
    public static string SetSplitStringItem(char c, string s, int i, string si)
    {
      return GetSplitStringUpdate(c, s, i, si);
    }

    /// <summary>
    /// string split item
    /// </summary>
    public static string GetSplitStringItem(char c, string s, int i)
    {
      if (s == null)
      {
        return string.Empty;
      }
      string[] val = s.Split(c);
      // Null input gives an empty string, but an index past the end gives null.
      return (i >= val.Length) ? null : val[i];
    }

    /// <summary>
    /// string split number of items
    /// </summary>
    public static int GetSplitItemCount(char c, string s)
    {
      if (s == null) { return 0; }
      // An empty string counts as zero fields. Otherwise the Split count is returned, so "a;"
      // counts 2.
      if (s.Equals(string.Empty)) { return 0; }
      return s.Split(c).Length;
    }

    /// <summary>
    /// string split number of items (Standard-Separator)
    /// </summary>
    public static int GetSplitItemCount(string s)
    {
      return TConvert.GetSplitItemCount(StdSep, s);
    }

    /// <summary>
    /// string split item Indexer
    /// </summary>
    public static string get_Split(char c, string s, int i)            { return GetSplitStringItem(c, s, i); } 
    /// <summary>
    /// The updated string is handed back to the caller through s.
    /// </summary>
    public static void   set_Split(char c, ref string s, int i, string value) { s = TConvert.SetSplitStringItem(c, s, i, value); }

    /// <summary>
    /// string split item Indexer (Standard-Separator)
    /// </summary>
    public static string get_Split(string s, int i) { return get_Split(StdSep, s, i); } 
    public static void   set_Split(ref string s, int i, string value) { set_Split(StdSep, ref s, i, value); }

    #endregion


    #region Trafo from:to
    public static double[] GetTrafoFromString(string s)
    {
      double[] T = new double[16];
      // Returns null unless the string has exactly 16 fields.
      return GetTrafoFromString(s, ref T) ? T : null;
    }

    public static bool GetTrafoFromString(string s, ref double[] T)
    {
      if (s == null) {
        return false;
      }

      int no = TConvert.GetSplitItemCount(s);
      // A null array still reports whether the count is 16, but nothing is filled.
      bool b = (no == 16);
      if (b && T != null)
      {
        for (int i = 0; (i < no); i++)
        {
          T[i] = TConvert.ToDoubleCheck(TConvert.get_Split(s, i));
        }
      }
      return b;
    }

    public static bool GetTrafoFromString(string s, ref float[] T)
    {
      if (s == null) {
        return false;
      }

      int no = TConvert.GetSplitItemCount(s);
      bool b = (no == 16);
      if (b && T != null) {
        for (int i = 0; (i < no); i++) {
          T[i] = (float)TConvert.ToDoubleCheck(TConvert.get_Split(s, i));
        }
      }
      return b;
    }

    #endregion

    #region string => convert to double responds to (, or .) is used
    public static double ToDoubleSafe(string str)
    {
      // Every dot becomes a comma before parsing, so "1.5" and "1,5" both give 1.5.
      return TConvert.ToDouble(str.Replace(".", ","), ",");
    }

    public static string ToString(int wert)
    {
      return Convert.ToString(wert);
    }

    public static string ToString(double wert)
    {
      return Convert.ToString(wert);
    }

    public static double ToDoubleCheck(this string str)
    {
      string pt = ",";
      // A comma anywhere in the string selects comma as the decimal separator; otherwise dot is
      // used.
      return (str.IndexOf(pt) < 0) ? TConvert.ToDouble(str, ".") : TConvert.ToDouble(str, pt);
    }

    public static double ToDouble(string str, string Separator)
    {
      if (str != null) str = str.Trim();
      System.Globalization.NumberFormatInfo format = new System.Globalization.NumberFormatInfo();
      if (Separator == null)
      {
        // Without a separator, the current culture's currency decimal separator is used.
        Separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator;
      }
      format.NumberDecimalSeparator = Separator;
      // A space as group separator lets "1 000,5" parse as 1000.5 when the separator is ",".
      format.NumberGroupSeparator = " ";
      // Blank or whitespace-only input yields 0, since it was trimmed above.
      if (str.Equals("")) return 0;

      return Convert.ToDouble(str, format);
	  }
  
    #endregion
  }
}
