namespace ActivityControl
{
    /// <summary>
    /// Scan volumes that have a global scan strategy of their own; the name of a member is the
    /// strategy's name.
    /// </summary>
    public enum VolumeType
    {
        UpperJawToothless,
        LowerJawToothless
    }
}
