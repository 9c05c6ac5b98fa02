/*
 * Stores one axis's move-time table as paired angle and time arrays. It turns an angle difference
 * into a time by linear interpolation, extrapolating past the last entry. GetMoveTime(from, to)
 * wraps both angles into 0..360 and hands their difference to GetMoveTime(deg).
 */
using System;
using Tools;

namespace MotorControl
{
  public class AxisTiming
  {
    public string Name;

    public int Axis; // 0..3
    public double[] angle;
    public double[] time;

    public double FullAngle;
    public double FullTime;
    public double HalfAngle;
    public double HalfTime;
    public static AxisTiming FromString(string s)
    {
      if (s == null)
      {
        return null;
      }

      try
      {
        int iItemCount = TConvert.GetSplitItemCount(s);
        if (iItemCount % 2 != 0)
        {
          // we expect angle;time pairs
          return null;
        }

        int iPairCount = iItemCount / 2;

        double[] aa = new double[iPairCount];
        double[] tt = new double[iPairCount];
        // The loop starts at 1 because items 0 and 1 are the name and axis. Slot 0 of both arrays
        // therefore stays 0, and every parsed table begins at angle 0, time 0.
        for (int i = 1; i < iPairCount; i++)
        {
          aa[i] = TConvert.ToDoubleCheck(TConvert.get_Split(s, 2 * i));
          tt[i] = TConvert.ToDoubleCheck(TConvert.get_Split(s, 2 * i + 1));
        }

        string sName = TConvert.get_Split(s, 0);
        int iAxis = (int)TConvert.ToDoubleCheck(TConvert.get_Split(s, 1));
        return new AxisTiming(sName, iAxis, aa, tt);
      }
      catch (Exception ex)
      {
        return null;
      }
    }
    public AxisTiming()
    {
      Name = null;
      angle = null;
      time = null;
    }
    /// <summary>
    /// Null arrays leave the object without a table, so GetMoveTime returns -1. Unequal or zero
    /// lengths throw, and FromString turns that into null.
    /// </summary>
    public AxisTiming(string name, int axis, double[] a, double[] t)
    {
      if (a == null || t == null)
      {
        return;
      }
      if ((a.Length != t.Length) || (a.Length == 0))
      {
        throw new Exception("AxisTiming constructor failed");
      }

      angle = a;
      time = t;
      Name = name;
      Axis = axis;
    }
    /// <summary>
    /// Builds an entry with no table: Axis is -1, and GetMoveTime returns -1 while angle stays
    /// null.
    /// </summary>
    public AxisTiming(double ha, double ht, double fa, double ft)
    {
      Name = "Unknown";
      Axis = -1;
      angle = null;
      time = null;

      HalfAngle = ha;
      HalfTime = ht;

      FullAngle = fa;
      FullTime = ft;
    }
    /// <summary>
    /// Wraps both angles into 0..360 and uses their plain difference. For example, -370 becomes
    /// 350, and a move from 350 to 10 counts as 340 degrees.
    /// </summary>
    public double GetMoveTime(double from, double to)
    {
      bool bRegardSign = false;
      while (from <= -360)
      {
        from += 360;
      }
      while (from >= 360)
      {
        from -= 360;
      }
      if (from < 0)
      {
        from = 360 + from;
      }

      while (to <= -360)
      {
        to += 360;
      }
      while (to >= 360)
      {
        to -= 360;
      }
      if (to < 0)
      {
        to = 360 + to;
      }

      double max = (to > from) ? to : from;
      double min = (to > from) ? from : to;

      double deg = max - min;

      if (bRegardSign)
      {
        // 359 / 0 .. - would be      360-(359) 
        // 0 / 359 ... 360-(359) , 
        // 
        // 359 / 90 
        double d2 = 360 - max + min;
        if (d2 < deg)
        {
          deg = d2;
        }
      }

      return GetMoveTime(deg);
    }
    public double GetMoveTime(double deg)
    {
      double time = -1;
      if (angle == null || this.time == null)
      {
        return time;
      }

      // check if degree is negative
      if (deg < 0)
      {
        deg *= -1;
      }

      try
      {
        if (deg <= angle[0])
        {
          // less than first value
          // if first value is zero then it degree must also be zero
          // then movetime must be zero
          if (angle[0] == 0)
          {
            time = this.time[0];
          }
          else
          {
            // interpolate with first values
            double f = this.time[0] / angle[0];
            time = deg * f;
          }
        }
        else
        {
          // check for highest index equal to or lower than requested move time
          // note that index i means that deg is beween i and i+1
          int i = 1;
          // Finds the first entry at or above deg. With angles 0, 15, 30 and times 0, 300, 450,
          // deg 20 stops at i = 2.
          for (; i < angle.Length && deg > angle[i];)
          {
            i++;
          }

          if (i < angle.Length)
          {
            // d1 is the fraction of the way from entry i-1 to entry i: (20-15)/(30-15) = 1/3,
            // which gives 2/3*300 + 1/3*450 = 350.
            double d1 = (deg - angle[i - 1]) / (angle[i] - angle[i - 1]);
            double d0 = 1.0 - d1;
            time = (d0 * this.time[i - 1]) + (d1 * this.time[i]);
          }
          else
          {
            // we are above the highest index
            // in this case we use the last value to interpolate
            int n = angle.Length;
            // Extends the slope of the last two entries: with the table above, deg 40 gives 450 +
            // (40-30)*10 = 550. A one-entry table has no entry n-2, and the caught exception
            // leaves -1.
            double d4 = (this.time[n - 1] - this.time[n - 2]) / (angle[n - 1] - angle[n - 2]);
            time = this.time[n - 1] + ((deg - angle[n - 1]) * d4);
          }
        }
      }
      catch (System.Exception e1)
      {
      }

      return time;
    }
    /// <summary>
    /// Writes the name, the axis and every pair, including the 0/0 first slot that FromString adds.
    /// An entry without a table prints HalfAngle;HalfTime;FullAngle;FullTime instead.
    /// </summary>
    public override string ToString()
    {
      string s;
      if (angle != null && time != null)
      {
        s = Name + ";" + Convert.ToString(Axis);
        for (int i = 0; i < angle.Length; i++)
        {
          string s1 = string.Format(";{0};{1}", angle[i], time[i]);
          s += s1;
        }
        return s;
      }

      string s2 = string.Format("{0};{1}", HalfAngle, HalfTime);
      string s3 = string.Format("{0};{1}", FullAngle, FullTime);

      return s2 + ";" + s3;
    }
  }
}
