namespace Tools
{
    /// <summary>
    /// Which cameras a scan uses.
    /// </summary>
    public enum CameraScanMode
    {
        PrimaryCameraOnly,
        AllAvailableCameras,
        AllSensors,
        CameraHdrMode,
        E_HIGH_RES,
        MaskSensor,
        PRIMARY_ONLY,
        PrimaryCamera,
        SingleCamera,
        UseSingleCamera,
        binning,
    }
}
