using System.Collections.Generic;
using System.Linq;
using DentInfoModul;

namespace SO_ScanPlanning
{
    /// <summary>
    /// A tooth of a presentation group. Teeth added only as neighbours (for cutting) are not
    /// presented.
    /// </summary>
    public sealed class ToothToBeScanned
    {
        public ToothToBeScanned(int index, bool presented)
        {
            Index = index;
            Presented = presented;
        }

        public int Index { get; }

        public bool Presented { get; }
    }

    /// <summary>
    /// The teeth of one jaw that are scanned together in one presentation, kept in tooth index
    /// order, each at most once.
    /// </summary>
    public sealed class ToothPresentationGroup
    {
        private readonly List<ToothToBeScanned> m_teeth = new List<ToothToBeScanned>();

        public ToothPresentationGroup(JawType jawType, int number = 0)
        {
            JawType = jawType;
            Number = number;
        }

        public JawType JawType { get; }

        public int Number { get; }

        /// <summary>The name of the group, part of the names of its PCM files.</summary>
        public string Id => $"{JawType}_{Number}";

        public bool ScanningDone { get; set; }

        public bool IsScanning { get; set; }

        public int getNumberOfTeeth()
        {
            return m_teeth.Count;
        }

        public ToothToBeScanned getTooth(int i)
        {
            return m_teeth[i];
        }

        public List<int> getTeethIndices()
        {
            return m_teeth.Select(tooth => tooth.Index).ToList();
        }

        public void addTooth(int index, bool presented = true)
        {
            if (m_teeth.Any(tooth => tooth.Index == index))
            {
                return;
            }
            m_teeth.Add(new ToothToBeScanned(index, presented));
            m_teeth.Sort((a, b) => a.Index.CompareTo(b.Index));
        }

        public void mergeWith(ToothPresentationGroup other)
        {
            foreach (var tooth in other.m_teeth)
            {
                addTooth(tooth.Index, tooth.Presented);
            }
        }

        public void clear()
        {
            m_teeth.Clear();
        }
    }
}
