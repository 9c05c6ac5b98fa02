namespace DentInfoModul
{
  using System.Globalization;

  /// <summary>
  /// Labels of the 16 tooth positions of a jaw: the ISO (FDI) tooth numbers, position 0 being
  /// tooth 18 (38) and position 15 tooth 28 (48).
  /// </summary>
  public static class ToothNames
  {
    private static readonly int[] s_upper = { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 };
    private static readonly int[] s_lower = { 38, 37, 36, 35, 34, 33, 32, 31, 41, 42, 43, 44, 45, 46, 47, 48 };

    private static Tools.DentalNotationSystem s_system;

    /// <summary>The notation the labels are written in (FDI while none is set).</summary>
    public static void SetSystem(Tools.DentalNotationSystem system)
    {
      s_system = system;
    }

    public static string GetToothLabel(JawType jawType, int position)
    {
      int[] numbers = jawType == JawType.UpperJaw ? s_upper : s_lower;
      int number = s_system == null ? numbers[position] : s_system.ToToothNumber(Tools.DentalNotationSystem.FDIToToothIndex(numbers[position]));
      return number.ToString(CultureInfo.InvariantCulture);
    }
  }
}
