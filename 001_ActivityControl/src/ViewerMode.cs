/*
 * Viewer modes; the lowercase members are aliases with the same values as Standard, ReScan and
 * ShowResults.
 */
namespace ActivityControl
{
    public enum ViewerMode
    {
        Standard,
        ReScan,
        ShowResults,
        Disabled,
        normal = Standard,
        rescan = ReScan,
        result = ShowResults,
        DraggingUp,
        Alignment,
        TwoD,
        MeasurementMode
    }
}
