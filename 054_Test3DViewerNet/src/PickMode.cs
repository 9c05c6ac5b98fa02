using SO_3DVCONTROLLib;

namespace Test3DViewer_Net
{
    /// <summary>
    /// The viewer's pick modes this form switches between (codes of enumPickModes).
    /// </summary>
    public enum PickMode : short
    {
        None = enumPickModes.fePickNone,
        PickPoints = enumPickModes.fePickPoints,
        DrawBB = enumPickModes.feDrawBoundingBox
    }
}
