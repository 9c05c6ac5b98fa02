namespace ActivityControl
{
    /// <summary>
    /// Display mode of the 3D viewer.
    /// </summary>
    public enum ViewerMode
    {
        Standard,
        ReScan,
        ShowResults,
        Disabled
    }
}
