/*
 * Maps each scan object type (eMType) to a display name and a scan strategy name through one
 * static lookup table, and derives a numeric priority and a presentation strategy name from them.
 * GetScanStrategyName and GetMTypeAsString read the table. CompareScanStrategyNames and
 * IsTypePresentation build on GetScanStrategyName, while GetPriority takes a strategy string, such
 * as one returned by GetScanStrategyName. The only shared state is the table and a logger, neither
 * of which is reassigned after type initialization.
 */
using System;
using System.Collections.Generic;

namespace DentInfoModul
{
	/// <summary>
	/// Static with no per-call state, so every method works without an instance or any setup call.
	/// </summary>
	public static class DentalScanObject
	{
		/// <summary>
		/// Each entry pairs a display name with a strategy name, and several types share one
		/// strategy: emt_SEGMENT and its four variants all map to GlobalSegment. The emt_TITANBASE
		/// strategy reads the OEM setting once, when the static initializer runs, so changing that
		/// setting later does not change the entry. The "Error" strategy of emt_EMPTY also serves
		/// as the fallback for types missing from the table.
		/// </summary>
		private static readonly Dictionary<eMType, (string Name, string Strategy)> m_mapMTypeToStrings = new Dictionary<eMType, (string Name, string Strategy)>
		{
			{ eMType.emt_EMPTY,              ("NULL", "Error") },
			{ eMType.emt_VENEER,             ("Veneer", "Global") },
			{ eMType.emt_VM,                 ("Crown", "Global") },
			{ eMType.emt_BL,                 ("PonticCrown", "Tooth") },
			{ eMType.emt_NEIGHBOUR,          ("Neighbor", "Global") },
			{ eMType.emt_INLAY,              ("Inlay", "Global") },
			{ eMType.emt_CMPLT,              ("Complete", "Tooth") },
			{ eMType.emt_QB,                 ("MushBite", "MushBite") },
			{ eMType.emt_KP,                 ("Contact", "Contact") },
			{ eMType.emt_KKA,                ("Jawout", "Jawout") },
			{ eMType.emt_KKI,                ("Jawin", "Jawin") },
			{ eMType.emt_SINGLESCAN,         ("Singlescan", "Singlescan") },
			{ eMType.emt_ANALOG,             ("Analog", "Analog") },
			{ eMType.emt_SCANBODY,           ("Scanbody", "Global") },
			{ eMType.emt_TITANBASE,          ("Titanbase", SO.ApplicationSettings.Oem.OemSettings.IsAG ? "Global" : "Titanbase") },
			{ eMType.emt_SQUARE,             ("Square", "Square") },
			{ eMType.emt_TETRAHEDRON,        ("Tetrahedron", "Tetrahedron") },
			{ eMType.emt_OCTAHEDRON,         ("Octahedron", "Octahedron") },
			{ eMType.emt_ANTAGONIST,         ("Antagonist", "Antagonist") },
			{ eMType.emt_WAXUP,              ("WaxUp", "Global") },
			{ eMType.emt_SEGMENT,            ("Segment", "GlobalSegment") },
			{ eMType.emt_KKA_OK,             ("Jawout_OK", "Jawout_OK") },
			{ eMType.emt_KKI_OK,             ("Jawin_OK", "Jawin_OK") },
			{ eMType.emt_KKA_UK,             ("Jawout_UK", "Jawout_UK") },
			{ eMType.emt_KKI_UK,             ("Jawin_UK", "Jawin_UK") },
			{ eMType.emt_MULTICROWN,         ("MultiCrown", "MultiCrown") },
			{ eMType.emt_FASTJAW_A,          ("FastJawTypeA", "FastJawA") },
			{ eMType.emt_FASTJAW_B,          ("FastJawTypeB", "FastJawB") },
			{ eMType.emt_FASTJAW_C,          ("FastJawTypeC", "FastJawC") },
			{ eMType.emt_FASTJAW_D,          ("FastJawTypeD", "FastJawD") },
			{ eMType.emt_FASTJAW_E,          ("FastJawTypeE", "FastJawE") },
			{ eMType.emt_FASTJAW_A2,         ("FastJawTypeA2", "FastJawA2") },
			{ eMType.emt_FASTJAW_D2,         ("FastJawTypeD2", "FastJawD2") },
			{ eMType.emt_FASTJAW_F,          ("FastJawTypeF", "FastJawA") },
			{ eMType.emt_FASTJAW_AB,         ("FastJawTypeAB", "FastJawTypeAB") },
			{ eMType.emt_FASTJAW_CD,         ("FastJawTypeCD", "FastJawTypeCD") },
			{ eMType.emt_SIMPLECOPING,       ("SimpleCoping", "Global") },
			{ eMType.emt_ANATOMICREDUCEDCOPING, ("AnatomicReducedCoping", "Global") },
			{ eMType.emt_PRESSCROWN,         ("PressCrown", "Global") },
			{ eMType.emt_ONLAY,              ("Onlay", "Global") },
			{ eMType.emt_PONTICCOPING,       ("PonticCoping", "Tooth") },
			{ eMType.emt_PONTICPRESSCROWN,   ("PonticPressCrown", "Tooth") },
			{ eMType.emt_SEGMENT_LOW,        ("SegmentLow", "GlobalSegment") },
			{ eMType.emt_SEGMENT_MIDDLE,     ("SegmentMiddle", "GlobalSegment") },
			{ eMType.emt_SEGMENT_HIGH,       ("SegmentHigh", "GlobalSegment") },
			{ eMType.emt_SEGMENT_GINGIVA,    ("SegmentGingiva", "GlobalSegment") },
			{ eMType.emt_TOOTH,              ("Tooth", "Global") },
			{ eMType.emt_SITU,               ("Situ", "Situ") },
			{ eMType.emt_QBANTAGONIST,       ("BiteAntagonist", "BiteAntagonist") },
			{ eMType.emt_GINGIVA,            ("Gingiva", "Gingiva") },
			{ eMType.emt_TELESCOPE,          ("Telescope", "Global") },
			{ eMType.emt_EAR1,               ("Ear1", "Ear1") },
			{ eMType.emt_WAXUPPONTIC,        ("WaxupPontic", "Tooth") },
			{ eMType.emt_BITESPLINT,         ("BiteSplint", "BiteSplint") },
			{ eMType.emt_BITESPLINTGAP,      ("BiteSplintGap", "BiteSplint") },
			{ eMType.emt_PROVISIONALCROWN,   ("ProvisionalCrown", "ProvisionalCrown") },
			{ eMType.emt_PROVISIONALPONTIC,  ("ProvisionalPontic", "ProvisionalPontic") },
			{ eMType.emt_PROSTHETICTOOTH_OK, ("UpperJawToothless", "UpperJawToothless")},
			{ eMType.emt_PROSTHETICTOOTH_UK, ("LowerJawToothless", "LowerJawToothless")},
			{ eMType.emt_REGISTRARTOOTHLESS, ("RegistrarToothless", "RegistrarToothless") },
			{ eMType.emt_PARTIALFRAMEWORK,   ("PartialFramework", "PartialFramework")},
			{ eMType.emt_MISSINGTOOTH_OK,	 ("MissingTooth_UJ", "UpperJawToothless")},
			{ eMType.emt_MISSINGTOOTH_UK,	 ("MissingTooth_LJ", "LowerJawToothless")},
		};

		private static readonly SO.Logging.Logger m_log = SO.Logging.Logger.GetLogger("Logic");

		/// <summary>
		/// Maps a strategy name to a priority by exact, case-sensitive ordinal comparison. Null,
		/// empty, Contact and Error yield -1, and any strategy not named here yields 256. For
		/// example, "Global" gives 100, "Tooth" gives 10, "Jawin" gives 256, and a lowercase
		/// "global" also falls through to 256.
		/// </summary>
		public static int GetPriority(string strategy)
		{
			if (String.IsNullOrEmpty(strategy))
			{
				return -1;
			}
			if (strategy.Equals("Contact") || strategy.Equals("Error"))
			{
				return -1; // not relevant
			}
			// Runs only after the -1 cases have returned, so null, empty, Contact and Error never
			// reach this log line.
			m_log.Debug("DentalScanObject::GetPriority() [{0}]", strategy);

			if (strategy.Equals("Gingiva"))
				return 180;

			if (strategy.Equals("Inlay"))
				return 180;

			if (strategy.Equals("Situ") || strategy.Equals("BiteAntagonist"))
				return 160;

			if (strategy.Equals("Analog"))
				return 150;

			if (strategy.Equals("Global"))
				return 100;

			if (strategy.Equals("Tooth"))
				return 10;

			return 256;
		}

		/// <summary>
		/// The comparison ignores case, so "global" matches a type whose strategy is Global, and an
		/// unmapped type is compared against "Error". A null str throws NullReferenceException at
		/// ToUpperInvariant.
		/// </summary>
		public static bool CompareScanStrategyNames(eMType type, string str)
		{
			return GetScanStrategyName(type).ToUpperInvariant().Equals(str.ToUpperInvariant());
		}

		public static bool IsTypePresentation(eMType type)
		{
			// The segment types map to GlobalSegment and emt_KP maps to Contact, so they fail the
			// Global test and need the explicit checks that follow.
			return CompareScanStrategyNames(type, "Global") || type == eMType.emt_KP || type == eMType.emt_SCANBODY || type == eMType.emt_WAXUP || type == eMType.emt_SEGMENT 
				|| type == eMType.emt_SEGMENT_LOW || type == eMType.emt_SEGMENT_MIDDLE || type == eMType.emt_SEGMENT_HIGH || type == eMType.emt_SEGMENT_GINGIVA;
		}


		/// <summary>
		/// The types in the first case group, and any type without its own case, give Snag for
		/// EveryTooth and GroupedSnag for every other presentation mode. Inlay, onlay and the
		/// segment types return a fixed name whatever the mode.
		/// </summary>
		public static string GetPresentationScanStrategyName(Tools.PresentationType presentationMode, eMType type)
		{
			// GetMTypeAsString returns null for an unmapped type, so that case logs an empty value
			// rather than throwing.
			m_log.Debug("DentalScanObject::GetPresentationScanStrategyName() interpreted type: [{0}]", GetMTypeAsString(type));
			switch (type)
			{
				case eMType.emt_VENEER:
				case eMType.emt_VM:
				case eMType.emt_BL:
				case eMType.emt_NEIGHBOUR:
				case eMType.emt_SIMPLECOPING:
				case eMType.emt_ANATOMICREDUCEDCOPING:
				case eMType.emt_PRESSCROWN:
					if (presentationMode == Tools.PresentationType.EveryTooth)
					{
						m_log.Debug("Snag");
						return "Snag";
					}
					else
					{
						m_log.Debug("GroupedSnag");
						return "GroupedSnag";
					}
				case eMType.emt_INLAY:
					m_log.Debug("Inlay");
					return "Inlay";
				case eMType.emt_ONLAY:
					m_log.Debug("Onlay");
					return "Onlay";
				case eMType.emt_SEGMENT:
					m_log.Debug("Segment");
					return "Segment";
				case eMType.emt_SEGMENT_LOW:
					m_log.Debug("SegmentLow");
					return "SegementLow";
				case eMType.emt_SEGMENT_MIDDLE:
					m_log.Debug("SegmentMiddle");
					return "SegmentMiddle";
				case eMType.emt_SEGMENT_HIGH:
					m_log.Debug("SegmentHigh");
					return "SegmentHigh";
				case eMType.emt_SEGMENT_GINGIVA:
					m_log.Debug("SegmentGingiva");
					return "SegmentGingiva";
				default:
					if (presentationMode == Tools.PresentationType.EveryTooth)
					{
						m_log.Debug("Snag");
						return "Snag";
					}
					else
					{
						m_log.Debug("GroupedSnag");
						return "GroupedSnag";
					}
			}
		}

		/// <summary>
		/// Unmapped types fall back to the strategy of emt_EMPTY, "Error", which GetPriority turns
		/// into -1. The fallback indexer throws KeyNotFoundException if emt_EMPTY is ever removed
		/// from the table.
		/// </summary>
		public static string GetScanStrategyName(eMType type)
		{
			if (m_mapMTypeToStrings.TryGetValue(type, out var entry))
				return entry.Strategy;
			else
				return m_mapMTypeToStrings[eMType.emt_EMPTY].Strategy;
		}

		/// <summary>
		/// Unlike GetScanStrategyName, this method has no fallback: an unmapped type yields null.
		/// </summary>
		public static string GetMTypeAsString(eMType type)
		{
			return m_mapMTypeToStrings.TryGetValue(type, out var entry) ? entry.Name : null;
		}
	}
}
