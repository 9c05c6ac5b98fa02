namespace AxesModul
{
    /// <summary>
    /// Calibration kinds numbered from 100: None, NoMirror = 101, Mirror = 102.
    /// </summary>
    public enum eCalibrationType
    {
        None = 100, NoMirror, Mirror
    }
}
