/*
 * Holds static values for four numbered groups (ax0 to ax3), and reads or writes the six-value
 * angle-and-shift blocks of a text settings file. ReadFrom opens the file and skips to the exact
 * line "[matchsection]". It takes the fourth line after that as the match block, then reads seven
 * more lines for the local-registration block. getInfo parses each block line by pulling "name =
 * number;" pairs out through getWert. WriteTo instead loads the whole file as a line array, finds
 * a control-set line after a line that mentions matchsection, replaces everything from "alpha"
 * onward with fixed-width en-US numbers, and writes the file back. IniInfo carries one block and
 * prints it in the same layout that WriteTo writes.
 */
using System.IO;
using System;
using Tools;
using System.Globalization;

namespace AxesModul
{
    public static class GlobalMembers
    {
        /// <summary>
        /// ax0 to ax3 each get six values in this m group and again in the lrs group below, the
        /// same alpha/beta/gamma plus x/y/z shift shape that IniInfo holds.
        /// </summary>
        public static double ax0_m_alpha;
        public static double ax0_m_beta;
        public static double ax0_m_gamma;
        public static double ax0_m_xshift;
        public static double ax0_m_yshift;
        public static double ax0_m_zshift;
        public static double ax1_m_alpha;
        public static double ax1_m_beta;
        public static double ax1_m_gamma;
        public static double ax1_m_xshift;
        public static double ax1_m_yshift;
        public static double ax1_m_zshift;
        public static double ax2_m_alpha;
        public static double ax2_m_beta;
        public static double ax2_m_gamma;
        public static double ax2_m_xshift;
        public static double ax2_m_yshift;
        public static double ax2_m_zshift;
        public static double ax3_m_alpha;
        public static double ax3_m_beta;
        public static double ax3_m_gamma;
        public static double ax3_m_xshift;
        public static double ax3_m_yshift;
        public static double ax3_m_zshift;

        public static double ax0_lrs_alpha;
        public static double ax0_lrs_beta;
        public static double ax0_lrs_gamma;
        public static double ax0_lrs_xshift;
        public static double ax0_lrs_yshift;
        public static double ax0_lrs_zshift;
        public static double ax1_lrs_alpha;
        public static double ax1_lrs_beta;
        public static double ax1_lrs_gamma;
        public static double ax1_lrs_xshift;
        public static double ax1_lrs_yshift;
        public static double ax1_lrs_zshift;
        public static double ax2_lrs_alpha;
        public static double ax2_lrs_beta;
        public static double ax2_lrs_gamma;
        public static double ax2_lrs_xshift;
        public static double ax2_lrs_yshift;
        public static double ax2_lrs_zshift;
        public static double ax3_lrs_alpha;
        public static double ax3_lrs_beta;
        public static double ax3_lrs_gamma;
        public static double ax3_lrs_xshift;
        public static double ax3_lrs_yshift;
        public static double ax3_lrs_zshift;
        public static int axnr = 0;

        public static double phi1;
        public static double phi2;
        public static double phiEx;
        public static double phiCa;
        public static bool s_hasAxesModel;

        /// <summary>
        /// These eight fields are created during type initialization, so they start non-null.
        /// </summary>
        public static RangeData dirAxis1 = new RangeData();
        public static RangeData dirAxis2 = new RangeData();
        public static RangeData dirAxisEx = new RangeData();
        public static RangeData dirAxisCa = new RangeData();

        public static RangeData pointAxis1 = new RangeData();
        public static RangeData pointAxis2 = new RangeData();
        public static RangeData pointAxisEx = new RangeData();
        public static RangeData pointAxisCa = new RangeData();
    }

    public class IniInfo
    {
        public double alpha;
        public double beta;
        public double gamma;
        public double xshift;
        public double yshift;
        public double zshift;

        /// <summary>
        /// Uses the en-US number format so the decimal point stays '.' whatever the current
        /// culture, with the same column widths as WriteTo; alpha 1.5 prints as "   1.500000" in an
        /// 11-wide field.
        /// </summary>
        public override string ToString()
        {
            NumberFormatInfo nfi = new CultureInfo("en-us").NumberFormat;
            return string.Format("sAngles, sShifts {0}{1}", string.Format(nfi, "alpha = {0,11:0.000000};   beta = {1,11:0.000000};  gamma = {2,11:0.000000}; ", alpha, beta, gamma), string.Format(nfi, "xshift = {0,15:0.000000}; yshift = {1,15:0.000000}; zshift = {2,15:0.000000}; ", xshift, yshift, zshift));
        }
    }

    public class ReadINIs
    {
        /// <summary>
        /// ReadFrom fills this from the fourth line after "[matchsection]".
        /// </summary>
        public IniInfo matchsection;
        /// <summary>
        /// ReadFrom fills this from the seventh line after the match line.
        /// </summary>
        public IniInfo localregistrationsection;
        /// <summary>
        /// Opened and closed inside ReadFrom; the go2 methods read from it in sequence and depend
        /// on its current position.
        /// </summary>
        private TextReader txtReader;

        /// <summary>
        /// Returns false for a null name or block, when the target line has no "alpha", or when
        /// anything throws; otherwise it rewrites the whole file and returns true.
        /// </summary>
        public static bool WriteTo(string name, IniInfo matchsection)
        {
            if ((name == null))
            {
                return false;
            }
            if ((matchsection == null))
            {
                return false;
            }
            try
            {
                string[] lines = BelvoVex.Files.GetTextFileArray(name);
                if ((lines != null))
                {
                    int n = 0;
                    // Stops at the first line containing "matchsection" in any case; the
                    // control-set search starts on the line after it.
                    for (n = 0; n < lines.Length; n++)
                    {
                        if (lines[n].ToLowerInvariant().Contains("matchsection"))
                        {
                            break;
                        }
                    }
                    n++;
                    for (; n < lines.Length; n++)
                    {
                        // The pattern is lowercase with three spaces after "num =", so the file
                        // text must match it exactly apart from case.
                        if ((lines[n].ToLowerInvariant().Contains("controlset = { num =   2;")))
                        {
                            break;
                        }
                    }
                    // If either search ran off the end, n equals lines.Length, this index throws,
                    // and the catch returns false.
                    string line = lines[n];
                    int pos = line.IndexOf("alpha");
                    if ((pos < 0))
                    {
                        return false;
                    }
                    NumberFormatInfo nfi = new CultureInfo("en-us").NumberFormat;
                    object[] par1 = new object[] { matchsection.alpha, matchsection.beta, matchsection.gamma };
                    object[] par2 = new object[] { matchsection.xshift, matchsection.yshift, matchsection.zshift };
                    // Everything before "alpha" is kept as is; the rest of the line is replaced by
                    // the two formatted groups and a closing brace.
                    String line1 = line.Substring(0, pos);
                    String line2 = "}";
                    // Example: alpha 1.5 becomes "alpha =    1.500000;", because 0.000000 gives
                    // eight characters padded to width 11.
                    String line3 = string.Format(nfi, "alpha = {0,11:0.000000};   beta = {1,11:0.000000};  gamma = {2,11:0.000000}; ", par1);
                    String line4 = string.Format(nfi, "xshift = {0,15:0.000000}; yshift = {1,15:0.000000}; zshift = {2,15:0.000000}; ", par2);
                    lines[n] = line1 + line3 + line4 + line2;
                    // The read-only flag is cleared first so that File.Open with FileMode.Create
                    // can truncate and rewrite the file.
                    BelvoVex.Files.RemoveReadOnlyAttribute(name);
                    TextWriter envWriter = new StreamWriter(File.Open(name, FileMode.Create));
                    for (int i = 0; (i < lines.Length); i++)
                    {
                        envWriter.WriteLine(lines[i]);
                    }
                    envWriter.Close();
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        public ReadINIs()
        {
            // Both blocks exist from construction, so they are not null even before ReadFrom runs.
            this.matchsection = new IniInfo();
            this.localregistrationsection = new IniInfo();
        }

        /// <summary>
        /// Finds the first exact occurrence of attr and parses the text between it and the next ';'
        /// with '.' as the decimal separator. Example: "alpha =   1.500000;" with "alpha =" gives i
        /// = 7 and j = 18, so the text "   1.500000" yields 1.5. If attr or the ';' is missing, it
        /// returns false and leaves wert unchanged.
        /// </summary>
        public bool getWert(string str, string attr, ref double wert)
        {
            int i;
            int j;
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = ".";
            bool fOK = false;
            for (i = 0; ((i <= (str.Length - attr.Length)) && !(str.Substring(i, attr.Length).Equals(attr))); i++)
            {
            }
            // When attr is absent, the loop ends at str.Length - attr.Length + 1, so i lands past
            // the end and the check below fails.
            i = (i + attr.Length);
            if ((i < str.Length))
            {
                // Starts one past i, so the first character after attr is never treated as the
                // terminator.
                for (j = (i + 1); ((j < str.Length) && (str[j] != ';')); j++)
                {
                }
                if ((j < str.Length))
                {
                    string strtmp1;
                    strtmp1 = str.Substring(i, (j - i));
                    // The parse accepts leading spaces after '='; non-numeric text throws instead
                    // of returning false.
                    wert = Convert.ToDouble(strtmp1, nfi);
                    fOK = true;
                }
            }
            return fOK;
        }

        public void getInfo(IniInfo pInfo, string sInfo)
        {
            // wert is shared across the six calls, so a missing attribute takes the previous one's
            // value, or 0.0 for alpha.
            double wert = 0.0;
            this.getWert(sInfo, "alpha =", ref wert);
            pInfo.alpha = wert;
            this.getWert(sInfo, "beta =", ref wert);
            pInfo.beta = wert;
            this.getWert(sInfo, "gamma =", ref wert);
            pInfo.gamma = wert;
            this.getWert(sInfo, "xshift =", ref wert);
            pInfo.xshift = wert;
            this.getWert(sInfo, "yshift =", ref wert);
            pInfo.yshift = wert;
            this.getWert(sInfo, "zshift =", ref wert);
            pInfo.zshift = wert;
        }

        /// <summary>
        /// Requires a line exactly equal to "[matchsection]", with case and surrounding whitespace
        /// significant, and returns the fourth line after it.
        /// </summary>
        public string go2matchsection()
        {
            string anystring = "";
            do
            {
                anystring = this.txtReader.ReadLine();
            }
            while (anystring.Equals("[matchsection]") == false);
            for (int i = 4; i > 0; i--)
            {
                anystring = this.txtReader.ReadLine();
            }
            return anystring;
        }
        /// <summary>
        /// Must run right after go2matchsection: it reads seven further lines from the reader's
        /// current position and returns the last one.
        /// </summary>
        public string go2LocalRegistration()
        {
            string anystring = "";
            for (int i = 7; i > 0; i--)
            {
                anystring = this.txtReader.ReadLine();
            }
            return anystring;
        }

        /// <summary>
        /// The match block must be read before the local-registration block because both come from
        /// one forward-only reader. Returns true whenever no exception is thrown.
        /// </summary>
        public bool ReadFrom(string name)
        {
            {
                this.txtReader = new StreamReader(name);
                getInfo(this.matchsection, this.go2matchsection());
                getInfo(this.localregistrationsection, this.go2LocalRegistration());
                this.txtReader.Close();
                return true;
            }
        }
    }
}
