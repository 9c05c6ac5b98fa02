/*
 * Maps each jaw to the opposite jaw; any other value yields JawType.None.
 */
namespace DentInfoModul
{
  using Tools;

  public static class JawTypeExtensions
  {
    public static JawType OppositeJaw(this JawType jaw) => jaw switch
    {
      JawType.UpperJaw => JawType.LowerJaw,
      JawType.LowerJaw => JawType.UpperJaw,
      _ => JawType.None,
    };
  }
}
