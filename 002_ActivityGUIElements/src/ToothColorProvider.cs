/*
 * Resolves a tooth's display colour from customization entries in the "SingleTooth" section,
 * building keys from reconstruction type, scan layer, mType or preparation type. The
 * reconstruction, layer and mType lookups may yield null, and the preparation lookup substitutes
 * FallBackColor. The public overloads chain them with ?? so that a colour is always returned.
 */
using DentInfoModul;
using System.Drawing;
using System.Text;
using Tools;

namespace ActivityGUIElements;
public static class ToothColorProvider
{
    public static Color FallBackColor { get; } = Color.White;
    /// <summary>
    /// For emt_EMPTY the key becomes "ContextColor/ByMType/emt_EMPTY".
    /// </summary>
    private static Color? GetColorByType(eMType t)
    {

        string path = $"ContextColor/ByMType/{t}";
        return FlatGUI.Customization.GetColor("SingleTooth", path);
    }
    private static Color? GetColorByReconstructionType(ScanLayerType layer, ReconstructionType reconstruction)
    {
        var evaluationPath = new StringBuilder();
        evaluationPath.Append("ContextColor/ByScanLayer/");
        evaluationPath.Append(layer);

        Color? color = null;
        // DentalStone, JigContent, JigData and ProximalRing share one key per reconstruction type.
        // ContrastingAgent is keyed by layer and reconstruction, and Dentin, Enamel, Bone and
        // GumLayer by layer alone. Any other layer leaves color null.
        switch (layer)
        {
            case ScanLayerType.DentalStone:
            case ScanLayerType.JigContent:
            case ScanLayerType.JigData:
            case ScanLayerType.ProximalRing:
                string path = $"ContextColor/ByReconstructionType/{reconstruction}";
                color = FlatGUI.Customization.GetColor("SingleTooth", path);
                break;
            case ScanLayerType.ContrastingAgent:
                // For example, this produces "ContextColor/ByScanLayer/ContrastingAgent/" followed
                // by the reconstruction name.
                evaluationPath.AppendFormat("/{0}", reconstruction);
                color = FlatGUI.Customization.GetColor("SingleTooth", evaluationPath.ToString());
                break;
            case ScanLayerType.Dentin:
            case ScanLayerType.Enamel:
            case ScanLayerType.Bone:
            case ScanLayerType.GumLayer:
                color = FlatGUI.Customization.GetColor("SingleTooth", evaluationPath.ToString());
                break;
        }
        return color;
    }
    /// <summary>
    /// This never yields null, so it can end the chain in the two-argument GetToothColor.
    /// </summary>
    private static Color GetColorByPreparationType(PreparationType preparation)
    {
        string path = $"ContextColor/ByPreparationType/{preparation}";
        return FlatGUI.Customization.GetColorOrDefault("SingleTooth", path, FallBackColor);
    }

    /// <summary>
    /// Reconstruction colour is looked up as if on dental stone, then the colour for
    /// eMType.emt_EMPTY, then the preparation colour, which itself falls back to FallBackColor, so a
    /// colour is always returned.
    /// </summary>
    public static Color GetToothColor(ReconstructionType reconstruction, PreparationType preparation) =>
        GetColorByReconstructionType(ScanLayerType.DentalStone, reconstruction) ??
        GetColorByType(eMType.emt_EMPTY) ??
        GetColorByPreparationType(preparation);
    /// <summary>
    /// The layer-specific lookup comes first, then the mType colour, then FallBackColor. No
    /// preparation colour is consulted here.
    /// </summary>
    public static Color GetToothColor(ScanLayerType scanLayer, ReconstructionType reconstruction, eMType mType) =>
        GetColorByReconstructionType(scanLayer, reconstruction) 
        ?? GetColorByType(mType) 
        ?? FallBackColor;
}
