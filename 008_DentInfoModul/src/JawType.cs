namespace DentInfoModul
{
  /// <summary>
  /// Upper or lower jaw of a dental arch.
  /// </summary>
  public enum JawType
  {
    None,
    UpperJaw,
    LowerJaw,
    MultiCase,
    Both
  }
}
