/*
 * Supplies per-axis move-time tables for the scanner's current motor parameter set and estimates
 * how long a move between two four-axis positions takes. initialize picks one group of built-in
 * table strings by name, and AxisTiming.FromString parses each string into angle/time pairs.
 * Current caches one instance and rebuilds it whenever the device's parameter set name changes,
 * comparing names without regard to case. FromFile starts from the built-in tables and overlays
 * axes with matching lines from a text file. GetMoveTime asks each motorized axis for its own time
 * and returns the largest.
 */
using System;

namespace MotorControl
{
  public class AxesTiming
  {
    /// <summary>
    /// Cache behind Current; getCurrent replaces it whenever the device's parameter set name
    /// differs from the one it was built for.
    /// </summary>
    private static AxesTiming ourInstance = null;

    /// <summary>
    /// One table per axis, indexed 0 to 3. Every branch of initialize fills all four slots, but a
    /// slot holds null if its string fails to parse.
    /// </summary>
    private AxisTiming[] Timing;

    // string to parameterize timing computation
    private string NameOfCorrespondingMotorParameterSet;

    /// <summary>
    /// Returns null for a null, empty or UNKNOWN name (in any case), a missing file, any exception,
    /// or any axis slot left empty. Otherwise it returns the built-in tables with the file's lines
    /// laid over them.
    /// </summary>
    public static AxesTiming FromFile(string MotorParameterName)
    {
      try
      {
        if (MotorParameterName == null)
        {
          return null;
        }
        if (MotorParameterName.Length == 0)
        {
          return null;
        }
        if (MotorParameterName.ToUpperInvariant().Equals("UNKNOWN"))
        {
          return null;
        }

        // read from speccific motor param name
        string filename = MotorParameterName + ".txt";

        // The file name is the parameter set name plus .txt, appended directly to the app
        // directory path.
        string[] sarr = BelvoVex.Files.GetTextFileArray(SO_Reflection.SO_App.AppDirectory.Path + filename);
        if (sarr == null)
        {
          return null;
        }

        string name = MotorParameterName;
        // The parameterless constructor preloads the built-in tables for the device's current
        // parameter set, which may differ from MotorParameterName; file lines overwrite only the
        // axes they name.
        AxesTiming at = new AxesTiming();

        for (int i = 0; i < sarr.Length; i++)
        {
          AxisTiming t = AxisTiming.FromString(sarr[i]);
          if (t != null)
          {
            // Only lines whose parsed name equals the upper-cased parameter name are kept, so
            // names in the file must already be upper case to match.
            if (name.ToUpperInvariant().Equals(t.Name))
            {
              // The line's own axis field picks the slot. A value outside 0..3 throws and ends in
              // the catch, giving null, and a later line for the same axis replaces an earlier
              // one.
              at.Timing[t.Axis] = t;
            }
          }
        }
        // A slot is still null here only if its built-in string failed to parse and no file line
        // filled it.
        for (int i = 0; i < 4; i++)
        {
          if (at.Timing[i] == null)
          {
            return null;
          }
        }
        return at;
      }
      catch (Exception ex)
      {
      }

      return null;
    }
    /// <summary>
    /// Names are compared case-insensitively: asking for "eta" after an instance built for "ETA"
    /// reuses it, while a switch to "ZETA" builds a new one.
    /// </summary>
    private static AxesTiming getCurrent()
    {
      string sMotorParameterName = SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet.BaseType;
      if (ourInstance == null || (!ourInstance.NameOfCorrespondingMotorParameterSet.ToUpperInvariant().Equals(sMotorParameterName.ToUpperInvariant())))
      {
        ourInstance = new AxesTiming(sMotorParameterName);
      }
      return ourInstance;
    }
    /// <summary>
    /// Each read may rebuild the instance, so a caller holding an older reference keeps the tables
    /// of the parameter set it was built for.
    /// </summary>
    public static AxesTiming Current
    {
      get
      {
        return getCurrent();
      }
    }
    // 
    // single axes infos
    // 
    private static string BETA0 = "BETA;0;0;80;15;304;30;460,5;45;515;60;625;75;718;90;781;105;882,5;120;992;135;1038,5;150;1148;165;1265;180;1312;195;1421;210;1468;225;1585,5;240;1679;255;1742;270;1843;285;1945;300;2000;315;2117;330;2218";
    /// <summary>
    /// Every table here holds a name, an axis index, then alternating angle and time values.
    /// AxisTiming.GetMoveTime expects the angles to rise along the string.
    /// </summary>
    private static string BETA1 = "BETA;1;0;80;5;718;10;1038,5;15;1312;20;1632,5;25;1898;30;2226;35;2476;40;2804;45;3070;50;3390;55;3663,5;60;3944,5";
    private static string BETA2 = "BETA;2;0;80;15;304;30;515;45;671;60;875;75;1046;90;1195;105;1312;120;1421;135;1523;150;1578;165;1632,5;180;1742;195;1796;210;1835,5;225;1953;240;2000;255;2062;270;2156;285;2226;300;2273;315;2320;330;2429";
    private static string BETA3 = "BETA;3;0;80;5;304;10;515;15;671;20;875;25;1046;30;1265;35;1421;40;1640,5;45;1788,5;50;2015,5;55;2171;60;2359;65;2538,5;70;2703;75;2913,5;80;3117;85;3281;90;3437";

    /// <summary>
    /// The EPSILON tables are also the fallback that initialize uses for any name it does not
    /// recognise.
    /// </summary>
    private static string EPSILON0 = "EPSILON;0;0;79,5;15;303,5;30;462,5;45;510,5;60;622,5;75;718;90;781,5;105;877,5;120;989,5;135;1037;150;1149;165;1261,5;180;1308,5;195;1420;210;1468,5;225;1580,5;240;1676;255;1739,5;270;1836;285;1946,5;300;1995;315;2106,5;330;2218,5";
    private static string EPSILON1 = "EPSILON;1;0;80;5;718;10;1037;15;1308,5;20;1627,5;25;1899;30;2218;35;2474;40;2793;45;3064,5;50;3382,5;55;3654;60;3974,5";
    private static string EPSILON2 = "EPSILON;2;0;80;15;303,5;30;510,5;45;670,5;60;878;75;1038;90;1196,5;105;1309,5;120;1421;135;1517;150;1580,5;165;1627,5;180;1739;195;1787;210;1835;225;1947;240;1994,5;255;2057,5;270;2169,5;285;2217;300;2265,5;315;2376,5;330;2424,5";
    private static string EPSILON3 = "EPSILON;3;0;79,5;5;239,5;10;462,5;15;622;20;829,5;25;1037;30;1196;35;1420;40;1579;45;1787;50;1946,5;55;2105,5;60;2314;65;2537;70;2696;75;2903,5;80;3062,5;85;3286;90;3445,5";

    private static string ETA0 = "ETA;0;0;79,5;15;304,5;30;464;45;512;60;635;75;718,5;90;834;105;879;120;1042;135;1041,5;150;1150,5;165;1264;180;1312,5;195;1455,5;210;1473,5;225;1568,5;240;1681;255;1728;270;1859;285;1927;300;2067,5;315;2112;330;2275,5";
    private static string ETA1 = "ETA;1;0;80;5;720,5;10;1042,5;15;1311,5;20;1661,5;25;1892;30;2271,5;35;2482,5;40;2801;45;3099;50;3384;55;3710;60;3972,5";
    private static string ETA2 = "ETA;2;0;80;15;240;30;430;45;467;60;636,5;75;724,5;90;843;105;950,5;120;1041,5;135;1152;150;1313,5;165;1454,5;180;1524;195;1659;210;1727,5;225;1888,5;240;2067,5;255;2111,5;270;2283;285;2320,5;300;2481,5;315;2594;330;2690,5";
    private static string ETA3 = "ETA;3;0;80,5;5;240;10;464,5;15;636,5;20;839;25;1048,5;30;1246,5;35;1409,5;40;1569;45;1793;50;1953,5;55;2113,5;60;2321,5;65;2530,5;70;2689;75;2913,5;80;3105;85;3266,5;90;3444,5";

    private static string ZETA0 = "ZETA;0;0;79,5;15;303;30;463;45;510;60;622,5;75;718;90;782;105;877,5;120;989;135;1037;150;1148,5;165;1260;180;1308;195;1420;210;1468;225;1579,5;240;1675,5;255;1739;270;1835;285;1946;300;1994;315;2106,5;330;2217,5";
    private static string ZETA1 = "ZETA;1;0;80;5;718;10;1037;15;1308;20;1627;25;1898;30;2218;35;2489;40;2807,5;45;3063,5;50;3382,5;55;3654;60;3973";
    private static string ZETA2 = "ZETA;2;0;79,5;15;191,5;30;303,5;45;351;60;463;75;510,5;90;622,5;105;670,5;120;781,5;135;830;150;941,5;165;989;180;1101;195;1148,5;210;1260,5;225;1308,5;240;1420;255;1467,5;270;1579,5;285;1627,5;300;1739;315;1835;330;1898,5";
    private static string ZETA3 = "ZETA;3;0;79,5;5;239,5;10;462,5;15;622,5;20;829,5;25;1037;30;1197;35;1420;40;1580;45;1787;50;1947;55;2106,5;60;2329;65;2537;70;2697;75;2903,5;80;3064;85;3287;90;3447,5";

    /// <summary>
    /// ZETA_FIXATOR is compared exactly, like ZETA, so neither name can pick the other's tables.
    /// </summary>
    private static string ZETA_FIXATOR0 = "ZETA_FIXATOR;0;0;79,5;15;428;30;581;45;672,5;60;720,5;75;833,5;90;943,5;105;1038,5;120;1106;135;1244;150;1261;165;1361;180;1473;195;1520;210;1650;225;1727;240;1792,5;255;1889;270;1952,5;285;2050,5;300;2158,5;315;2269;330;2325,5";
    private static string ZETA_FIXATOR1 = "ZETA_FIXATOR;1;0;80;5;720,5;10;1041;15;1313;20;1651;25;1887,5;30;2261;35;2487;40;2877,5;45;3100;50;3382;55;3707;60;3970";
    private static string ZETA_FIXATOR2 = "ZETA_FIXATOR;2;0;80;15;464,5;30;832,5;45;1152;60;1520;75;1856,5;90;2267,5;105;2558,5;120;2913;135;3291;150;3607,5;165;3970,5;180;4312,5;195;4724;210;4980;225;5363,5;240;5713,5;255;6055,5;270;6420,5;285;6775,5;300;7152,5;315;7431,5;330;7811,5";
    private static string ZETA_FIXATOR3 = "ZETA_FIXATOR;3;0;80;5;272;10;464,5;15;635;20;839,5;25;1039;30;1245;35;1410,5;40;1571,5;45;1793,5;50;1953,5;55;2113;60;2322;65;2529,5;70;2689,5;75;2913;80;3088,5;85;3287;90;3503,5";

    // ACTIVITY
    private static string ACTIVITY850_BETA0 = "ACTIVITY850_BETA;0;0;85,5;15;187;30;241,5;45;304;60;350,5;75;350,5;90;397,5;105;405;120;460;135;514;150;506,5;165;561;180;561;195;624;210;624;225;624;240;670;255;670;270;725;285;717;300;780;315;787,5;330;826";
    private static string ACTIVITY850_BETA1 = "ACTIVITY850_BETA;1;0;62;5;62;10;62;15;62;20;70;25;62;30;62;35;62;40;62;45;70;50;62;55;62;60;62";
    private static string ACTIVITY850_BETA2 = "ACTIVITY850_BETA;2;0;85,5;15;187;30;350,5;45;514;60;670;75;787,5;90;826;105;943,5;120;990;135;1045;150;1099,5;165;1154;180;1201;195;1263;210;1310;225;1310;240;1364,5;255;1419;270;1474;285;1466;300;1520,5;315;1583;330;1630";
    private static string ACTIVITY850_BETA3 = "ACTIVITY850_BETA;3;0;78;5;194,5;10;234;15;350,5;20;405;25;460;30;561;35;624;40;717;45;787,5;50;881;55;943,5;60;1037;65;1099,5;70;1201;75;1263;80;1357;85;1427;90;1474";

    /// <summary>
    /// The ACTIVITY885_GAMMA tables serve the ACTIVITY885, ACTIVITY8X5 and SCANBOX names alike.
    /// </summary>
    private static string ACTIVITY885_GAMMA0 = "ACTIVITY885_GAMMA;0;0;62;15;70;30;62;45;62;60;62;75;62;90;70;105;62;120;62;135;62;150;62;165;70;180;62;195;62;210;62;225;70;240;62;255;62;270;62;285;62;300;70;315;62;330;62";
    private static string ACTIVITY885_GAMMA1 = "ACTIVITY885_GAMMA;1;0;62;5;62;10;70;15;62;20;62;25;62;30;62;35;70;40;62;45;62;50;62;55;62;60;70";
    private static string ACTIVITY885_GAMMA2 = "ACTIVITY885_GAMMA;2;0;78;15;335;30;499;45;608;60;655;75;702;90;748;105;803;120;912;135;959;150;1006;165;1123;180;1162;195;1216;210;1333,5;225;1372;240;1474;255;1528;270;1591;285;1676,5;300;1739;315;1794;330;1887";
    private static string ACTIVITY885_GAMMA3 = "ACTIVITY885_GAMMA;3;0;85,5;5;187;10;335;15;499;20;655;25;795;30;959;35;1076;40;1216;45;1372;50;1536;55;1676,5;60;1840;65;1942;70;2098;75;2254;80;2418;85;2558;90;2722";

    /// <summary>
    /// Loads the built-in tables for the given name; a null name throws at the ToUpperInvariant
    /// call in initialize.
    /// </summary>
    public AxesTiming(string sNameOfRequestedTimingSet)
    {
      initialize(sNameOfRequestedTimingSet);
    }
    /// <summary>
    /// Uses the parameter set name the device reports at construction time.
    /// </summary>
    public AxesTiming()
    {
      initialize(SO.ScannerInfo.DeviceInfo.Current.propMotorParameterSet.BaseType);
    }
    /// <summary>
    /// Chooses one table group by name. Five names must match exactly, ignoring case, and four are
    /// found as substrings; the tests run in the order written, so the first hit wins and anything
    /// else gets EPSILON.
    /// </summary>
    private void initialize(string sNameOfRequestedTimingSet)
    {
      Timing = new AxisTiming[4];

      // Stored as given, not upper-cased; getCurrent upper-cases both sides when it compares.
      NameOfCorrespondingMotorParameterSet = sNameOfRequestedTimingSet;

      if (sNameOfRequestedTimingSet.ToUpperInvariant().Equals("BETA"))
      {
        Timing[0] = AxisTiming.FromString(BETA0);
        Timing[1] = AxisTiming.FromString(BETA1);
        Timing[2] = AxisTiming.FromString(BETA2);
        Timing[3] = AxisTiming.FromString(BETA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Equals("EPSILON"))
      {
        Timing[0] = AxisTiming.FromString(EPSILON0);
        Timing[1] = AxisTiming.FromString(EPSILON1);
        Timing[2] = AxisTiming.FromString(EPSILON2);
        Timing[3] = AxisTiming.FromString(EPSILON3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Equals("ETA"))
      {
        Timing[0] = AxisTiming.FromString(ETA0);
        Timing[1] = AxisTiming.FromString(ETA1);
        Timing[2] = AxisTiming.FromString(ETA2);
        Timing[3] = AxisTiming.FromString(ETA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Equals("ZETA"))
      {
        Timing[0] = AxisTiming.FromString(ZETA0);
        Timing[1] = AxisTiming.FromString(ZETA1);
        Timing[2] = AxisTiming.FromString(ZETA2);
        Timing[3] = AxisTiming.FromString(ZETA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Equals("ZETA_FIXATOR"))
      {
        Timing[0] = AxisTiming.FromString(ZETA_FIXATOR0);
        Timing[1] = AxisTiming.FromString(ZETA_FIXATOR1);
        Timing[2] = AxisTiming.FromString(ZETA_FIXATOR2);
        Timing[3] = AxisTiming.FromString(ZETA_FIXATOR3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Contains("ACTIVITY850_BETA"))
      {
        Timing[0] = AxisTiming.FromString(ACTIVITY850_BETA0);
        Timing[1] = AxisTiming.FromString(ACTIVITY850_BETA1);
        Timing[2] = AxisTiming.FromString(ACTIVITY850_BETA2);
        Timing[3] = AxisTiming.FromString(ACTIVITY850_BETA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Contains("ACTIVITY885"))
      {
        Timing[0] = AxisTiming.FromString(ACTIVITY885_GAMMA0);
        Timing[1] = AxisTiming.FromString(ACTIVITY885_GAMMA1);
        Timing[2] = AxisTiming.FromString(ACTIVITY885_GAMMA2);
        Timing[3] = AxisTiming.FromString(ACTIVITY885_GAMMA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Contains("ACTIVITY8X5"))
      {
        Timing[0] = AxisTiming.FromString(ACTIVITY885_GAMMA0);
        Timing[1] = AxisTiming.FromString(ACTIVITY885_GAMMA1);
        Timing[2] = AxisTiming.FromString(ACTIVITY885_GAMMA2);
        Timing[3] = AxisTiming.FromString(ACTIVITY885_GAMMA3);
      }
      else
      if (sNameOfRequestedTimingSet.ToUpperInvariant().Contains("SCANBOX"))
      {
        Timing[0] = AxisTiming.FromString(ACTIVITY885_GAMMA0);
        Timing[1] = AxisTiming.FromString(ACTIVITY885_GAMMA1);
        Timing[2] = AxisTiming.FromString(ACTIVITY885_GAMMA2);
        Timing[3] = AxisTiming.FromString(ACTIVITY885_GAMMA3);
      }
      else
      {
        Timing[0] = AxisTiming.FromString(EPSILON0);
        Timing[1] = AxisTiming.FromString(EPSILON1);
        Timing[2] = AxisTiming.FromString(EPSILON2);
        Timing[3] = AxisTiming.FromString(EPSILON3);
      }
    }
    /// <summary>
    /// Returns the time of the slowest motorized axis: axis times of 120 and 300 give 300. It
    /// returns -1 when either array is null or any axis reports a negative time, and 0 when no axis
    /// is motorized.
    /// </summary>
    public double GetMoveTime(double[] From, double[] To)
    {
      if (From == null || To == null)
      {
        return -1;
      }

      double maxTimeElapsed = 0;

      // get times for each axis and select the highest value.
      for (int i = 0; i < To.Length; i++)
      {
        // Axes the device marks as not motorized are skipped, so their From and To values do not
        // affect the result.
        if (SO.ScannerInfo.DeviceInfo.Current.isMotorizedAxis(i))
        {
          // Entry i of the arrays must correspond to slot i of Timing, and From needs at least as
          // many entries as To.
          double te = Timing[i].GetMoveTime(From[i], To[i]);
          // A negative time is the -1 that AxisTiming returns for a table without data or a failed
          // lookup, and it fails the whole estimate.
          if (te < 0)
          {
            return -1;
          }
          if (te > maxTimeElapsed)
          {
            maxTimeElapsed = te;
          }
        }
      }
      return maxTimeElapsed;
    }
  }
}
