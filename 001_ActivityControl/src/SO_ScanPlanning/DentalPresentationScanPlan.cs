/*
 * Splits the 16 tooth slots of an arch into groups, one group per connected run that holds at
 * least one tooth marked for presentation. The constructor builds every group up front. After
 * that, m_current is the only state that changes. The Go* methods move it and return the group at
 * the new index. The other queries find groups by their scanning flags and ignore the index.
 */
using System.Collections.Generic;
using System.Linq;
using DentInfoModul;
using Tools;

namespace SO_ScanPlanning
{
    /// <summary>
    /// The presentation groups of a dental arch: each connected run of teeth to be presented is one
    /// group, scanned in tooth order. A position walks through the groups; it is null past the last.
    /// </summary>
    public sealed class DentalPresentationScanPlan
    {
        private readonly List<ToothPresentationGroup> m_groups = new List<ToothPresentationGroup>();
        private int m_current;

        public DentalPresentationScanPlan(DentalArch dentalArch, PresentationType presentationMode, string baseFileName = null)
        {
            // Each arch has 16 tooth slots. The loop stops at the first presented tooth of each
            // run.
            for (int i = 0; i < 16; i++)
            {
                SingleTooth tooth = dentalArch.GetSingleTooth(i);
                if (!tooth.DoPresentation)
                {
                    continue;
                }
                // The group index is m_groups.Count, so groups are numbered 0, 1, 2 and so on in
                // tooth order.
                var group = new ToothPresentationGroup(dentalArch.JawType, m_groups.Count);
                int last = tooth.GetIndexOfLastToothOfConnectedTeeth(true);
                for (int j = tooth.GetIndexOfFirstToothOfConnectedTeeth(true); j <= last; j++)
                {
                    // Every tooth of the run is added, including teeth not marked for
                    // presentation, and each one carries its own flag. The run may start before i
                    // when earlier teeth in it are not presented.
                    group.addTooth(j, dentalArch.GetSingleTooth(j).DoPresentation);
                }
                m_groups.Add(group);
                // This jumps to the end of the run, and the loop's i++ then moves past it, so each
                // run gives one group. For example, if slots 3–6 are connected and 4 is presented,
                // one group of 3..6 is built and the scan resumes at slot 7.
                i = last;
            }
        }

        public List<ToothPresentationGroup> AllGroups => m_groups;

        public int NumberOfGroups => m_groups.Count;

        public int getNumberOfPresentationGroups() => m_groups.Count;

        /// <summary>
        /// When m_current equals Count, the position is past the end and this returns null. If
        /// there are no groups, it is null from the start.
        /// </summary>
        public ToothPresentationGroup CurrentGroup => m_current < m_groups.Count ? m_groups[m_current] : null;

        public ToothPresentationGroup LastGroup => m_groups.LastOrDefault();

        public ToothPresentationGroup LastScannedGroup => m_groups.LastOrDefault(group => group.ScanningDone);

        public ToothPresentationGroup NextUnscannedGroup => m_groups.FirstOrDefault(group => !group.ScanningDone);

        /// <summary>
        /// A group that is scanning right now takes priority. Otherwise this falls back to the last
        /// finished group, or null.
        /// </summary>
        public ToothPresentationGroup ScanningOrLastScannedGroup => m_groups.FirstOrDefault(group => group.IsScanning) ?? LastScannedGroup;

        public bool AllScanningDone => m_groups.All(group => group.ScanningDone);

        public ToothPresentationGroup GoToNextGroup()
        {
            // The index stops at Count, so calling this repeatedly past the end keeps returning
            // null, and one GoToPreviousGroup then comes back to the last group.
            if (m_current < m_groups.Count)
            {
                m_current++;
            }
            return CurrentGroup;
        }

        public ToothPresentationGroup GoToPreviousGroup()
        {
            if (m_current > 0)
            {
                m_current--;
            }
            return CurrentGroup;
        }
    }
}
