/*
 * Filters and searches measurement sequences by jaw flags or by exact measurement type, and finds
 * the first tab whose measurement has a given type. The master lookups chain GetFirstOfType calls,
 * so each one moves on to the next type only when the earlier search finds nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Activity.ViewModels.Osw;
using TorneLin;

namespace Activity
{
    internal static class MeasurementListExtensions
    {
        /// <summary>
        /// Builds a new list on each call; an empty input gives an empty list, not null.
        /// </summary>
        public static List<Measurement> GetAllLowerJaws(this IEnumerable<Measurement> measurements)
        {
            return measurements.Where(m => m.MeasurementCategory.IsLowerJaw).ToList();
        }

        public static List<Measurement> GetAllUpperJaws(this IEnumerable<Measurement> measurements)
        {
            return measurements.Where(m => m.MeasurementCategory.IsUpperJaw).ToList();
        }

        /// <summary>
        /// FirstOrDefault returns null when no measurement matches, so callers must handle a
        /// missing jaw.
        /// </summary>
        public static Measurement GetFirstLowerJaw(this IEnumerable<Measurement> measurements)
        {
            return measurements.FirstOrDefault(m => m.MeasurementCategory.IsLowerJaw);
        }

        public static Measurement GetFirstUpperJaw(this IEnumerable<Measurement> measurements)
        {
            return measurements.FirstOrDefault(m => m.MeasurementCategory.IsUpperJaw);
        }

        public static Measurement GetFirstOfType(this IEnumerable<Measurement> measurements, MeasurementDescription.MeasurementType type)
        {
            return measurements.FirstOrDefault(m => m.MeasurementCategory.Type == type);
        }

        /// <summary>
        /// For a tab with no measurement, the null-conditional comparison is false, so such tabs
        /// are skipped instead of throwing.
        /// </summary>
        public static TabVm GetFirstOfType(this IEnumerable<TabVm> tabs, MeasurementDescription.MeasurementType type)
        {
            return tabs.FirstOrDefault(tabVm => tabVm.Measurement?.MeasurementCategory.Type == type);
        }

        public static List<Measurement> GetAllOfType(this IEnumerable<Measurement> measurements, MeasurementDescription.MeasurementType type)
        {
            return measurements.Where(m => m.MeasurementCategory.Type == type).ToList();
        }

        /// <summary>
        /// The upper jaw master can be stored in different measurement types.
        /// </summary>
        public static Measurement GetUpperJawMaster(this IEnumerable<Measurement> measurements)
        {
            // Type order sets the priority, not the position in the sequence: given a
            // PartialUpperJaw followed by an UpperJaw, the UpperJaw is returned. The result is
            // null only when none of the three types is present.
            return measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.PartialUpperJaw) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.UpperJaw_UniveralAdl);
        }

        /// <summary>
        /// The lower jaw master can be stored in different measurement types.
        /// </summary>
        public static Measurement GetLowerJawMaster(this IEnumerable<Measurement> measurements)
        {
            return measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.PartialLowerJaw) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.LowerJaw_UniveralAdl);
        }

        /// <summary>
        /// The vestibular master can be stored in different measurement types.
        /// </summary>
        public static Measurement GetVestibularMaster(this IEnumerable<Measurement> measurements)
        {
            // Same fallback scheme as the jaw masters; MeasurementTitleMapper gives both bite
            // types the same BiteVestibular title.
            return measurements.GetFirstOfType(MeasurementDescription.MeasurementType.Vestibular) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.BiteVestibularFront) ??
                   measurements.GetFirstOfType(MeasurementDescription.MeasurementType.BiteVestibularUpperRight);
        }
    }
}
