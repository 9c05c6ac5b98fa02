namespace SO.SensorInfo
{
    /// <summary>
    /// Polarity of the the trigger input
    /// </summary>
    public enum TriggerPolarity
    {
        Raising,
        Falling,
        /// <summary>
        /// Used when the file has no valid TriggerPolarity entry.
        /// </summary>
        CameraDefault
    }
}
