/*
 * Holds a machine position as four doubles in a fixed order: carrier, ex-center, spin, wedge. Spin
 * and wedge can be changed in place, but carrier and ex-center are read-only. Equality compares
 * the four values, and a position whose four values all equal the sentinel counts as undefined.
 */
using System.Collections.Generic;

namespace Tools
{
  public class AxesPosition
  {
    /// <summary>
    /// Sentinel value: a position is undefined only when all four axes hold -1, not just one of
    /// them.
    /// </summary>
    public const int InitialAxisPosition = -1;
    public double[] Axis { get; }
    public AxesPosition(double a0, double a1, double spin, double wedge)
    {
      Axis = new double[4]; ;
      Axis[0] = a0;
      Axis[1] = a1;
      Axis[2] = spin;
      Axis[3] = wedge;
    }

    /// <summary>
    /// The array needs at least four elements. Extra elements are ignored, and a shorter array
    /// throws IndexOutOfRangeException.
    /// </summary>
    public AxesPosition(double[] _a) : this(_a[0], _a[1], _a[2], _a[3])
    {
    }

    public double Carrier => Axis[0];
    public double ExCenter => Axis[1];
    public double Spin { set => Axis[2] = value; get => Axis[2]; }
    public double Wedge { set => Axis[3] = value; get => Axis[3]; }

    public override bool Equals(object obj)
    {
      if (obj == null) return false;
      if (ReferenceEquals(this, obj))
      {
        return true;
      }
      var other = obj as AxesPosition;
      // An undefined position equals only itself by reference, never another undefined instance.
      // Because of the `as` cast, an AbsoluteAxesPosition can equal a plain AxesPosition that has
      // the same values.
      return other != null && Axis != null && !IsUndefined() && other.Axis != null && !other.IsUndefined() &&
             (Axis[0] == other.Axis[0]
              && Axis[1] == other.Axis[1]
              && Axis[2] == other.Axis[2]
              && Axis[3] == other.Axis[3]
             );
    }

    public bool IsUndefined()
    {
      return Axis[0] == InitialAxisPosition && Axis[1] == InitialAxisPosition && Axis[2] == InitialAxisPosition && Axis[3] == InitialAxisPosition;
    }

    public override int GetHashCode()
    {
      // Hashes the array contents, so equal positions held in separate arrays hash alike.
      unchecked
      {
        int hash = 633581876;
        // Every zero maps to 0 so that 0.0 and -0.0, which compare equal, also hash alike.
        foreach (var a in Axis) hash = hash * -1521134295 + (a == 0 ? 0 : a.GetHashCode());
        return hash;
      }
    }
  }

  public sealed class AbsoluteAxesPosition : AxesPosition
  {
    public AbsoluteAxesPosition(double a0, double a1, double spin, double wedge) : base(a0, a1, spin, wedge) { }
    public AbsoluteAxesPosition(double[] a) : base(a) { }
  }
}
