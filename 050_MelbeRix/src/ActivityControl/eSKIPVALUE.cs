namespace ActivityControl
{
  // REMARK: Take care of changes of this enum with regards to UserControl1.SkipValueFromIndex(int i)
  public enum eSKIPVALUE
  {
    /// <summary>
    /// Values are ordered from OFF to SINGLESCAN; UNDEFINED lies outside that range.
    /// </summary>
    UNDEFINED = -1,
    OFF = 0,
    LOW = 1,
    MIDDLE = 2,
    STRONG = 3,
    SINGLESCAN = 4
  }
}
