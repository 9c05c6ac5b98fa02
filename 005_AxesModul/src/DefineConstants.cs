internal static partial class DefineConstants
{
    /// <summary>
    /// Both wedge axis point coordinates are 10000; the spin axis point z is 50.
    /// </summary>
    public const double WEDGE_AXIS_POINT_X = 10000;
    public const double WEDGE_AXIS_POINT_Y = 10000;
    public const double SPIN_AXIS_POINT_Z = 50;
    // maximal zwei Achsen in eine Datei
    public const int MAX_ENTRIES = 2;

    /// <summary>
    /// X, Y and Z map to consecutive indices 0, 1 and 2.
    /// </summary>
    public const int DIR_X = 0;
    public const int DIR_Y = 1;
    public const int DIR_Z = 2;
}
