/*
 * Holds one upper and one lower Jaw per instance; GetJaw picks one by JawType and throws for any
 * other value.
 */
namespace DentInfoModul
{
  using System;
  using Tools;

  public sealed class Jaws
  {
    public Jaw Upper { get; } = Jaw.CreateUpper();

    public Jaw Lower { get; } = Jaw.CreateLower();

    public Jaw GetJaw(JawType jawType) => jawType switch
    {
      JawType.LowerJaw => Lower,
      JawType.UpperJaw => Upper,
      _ => throw new ArgumentException("Invalid JawType."),
    };
  }
}
