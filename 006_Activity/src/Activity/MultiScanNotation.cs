using System.IO;
using ScanModeling.Objects;
using SO.ApplicationSettings.Runtime;

namespace Activity
{
    /// <summary>
    /// File names of the parts of a multi-case scan.
    /// </summary>
    static class MultiScanNotation
    {
        /// <summary>
        /// The mesh file of one slot: the measurement's base name, the jaw and the slot
        /// identifier ("_Slot01" for slot index 0), with the internal mesh extension.
        /// </summary>
        public static string CreateMultiCaseSlotFileName(string projectDirectory, string baseFileName, int slotIndex, bool isUpperJaw)
        {
            string name = baseFileName + (isUpperJaw ? "-upperjaw" : "-lowerjaw") + "_" + MultiDieSlot.IdentifierStem + (slotIndex + 1).ToString("00");
            return Path.Combine(projectDirectory, name) + RuntimeSettings.Instance.InternalMeshFormat.getExtension();
        }
    }
}
