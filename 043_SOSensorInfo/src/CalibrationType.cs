namespace SO.SensorInfo
{
    /*! Calbration type with regards to mirrorprojector */
    public enum CalibrationType
    {
        /// <summary>
        /// Explicit values; None means the file gave no Mirror entry.
        /// </summary>
        None =      100,
        NoMirror =  101,
        Mirror =    102,
    }
}
