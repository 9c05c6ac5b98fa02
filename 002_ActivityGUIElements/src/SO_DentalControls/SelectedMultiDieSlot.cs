using System;
using RaltaTor;
using SO_Shapes;
namespace SO_DentalControls
{
    /// <summary>
    /// HelperClass for selection of Slots in Multi-Die Case
    /// </summary>
    internal sealed class SelectedMultiDieSlot
    {
        public SelectedMultiDieSlot(uint index, string identification) {
            Index = index;
            Identification = identification;
        }

        public uint Index { get; }
        public string Identification { get; }
    }
}
