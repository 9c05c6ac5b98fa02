/*
 * Holds a four-axis position in its own four-element array and compares positions by value. A
 * position whose four axes all equal InitialAxisPosition counts as undefined.
 */
namespace MotorControl
{
  public class AxesPosition
  {
    public double[] Axis;
    public static int InitialAxisPosition = -1;
    public AxesPosition(double a0, double a1, double a2, double a3)
    {
      Axis = new double[4];
      Axis[0] = a0;
      Axis[1] = a1;
      Axis[2] = a2;
      Axis[3] = a3;
    }
    /// <summary>
    /// Needs at least four elements and ignores any extras. The values are copied into a new array,
    /// so the caller's array is not shared.
    /// </summary>
    public AxesPosition(double[] _a)
      : this(_a[0], _a[1], _a[2], _a[3])
    {
    }
    public override bool Equals(object other)
    {
      if (other == null)
      {
        return false;
      }

      if ((object)this == other)
      {
        return true;
      }


      if (other is AxesPosition)
      {
        AxesPosition ap_other = other as AxesPosition;
        // Undefined positions are unequal even to another undefined position; only the reference
        // check above makes one equal to itself.
        if (Axis == null || IsUndefined() || ap_other.Axis == null || ap_other.IsUndefined())
        {
          return false;
        }

        return (Axis[0] == ap_other.Axis[0] && Axis[1] == ap_other.Axis[1] && Axis[2] == ap_other.Axis[2] && Axis[3] == ap_other.Axis[3]);
      }

      return false;
    }
    public bool IsUndefined()
    {
      if (Axis[0] == InitialAxisPosition && Axis[1] == InitialAxisPosition && Axis[2] == InitialAxisPosition && Axis[3] == InitialAxisPosition)
      {
        return true;
      }
      return false;
    }
    /// <summary>
    /// Hashes the array contents, so positions that are equal by value hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      unchecked
      {
        int hash = 633581876;
        // Zero maps to 0, so 0.0 and -0.0, which are equal under ==, also hash alike.
        foreach (var a in Axis) hash = hash * -1521134295 + (a == 0 ? 0 : a.GetHashCode());
        return hash;
      }
    }
  }
}
