namespace ActivityControl
{
    /// <summary>
    /// Whether the scanner is measuring; Scanner.MeasurementStatusUpdated reports each change.
    /// </summary>
    public enum MeasurementStatus
    {
        Inactive,
        Active
    }
}
