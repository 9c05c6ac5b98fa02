/*
 * Defines the four scan quality levels as subclasses with a fixed Index, Type text and localized
 * Description. Levels are looked up by Type text, by integer index or by the word AUTO, and each
 * lookup returns a fresh clone rather than the cached instance. Ordering, equality and hashing all
 * go through Index. ScopeGuard runs an action on Dispose unless Dismiss was called first.
 */
using System;
using System.Collections.Generic;
using SO.Resources;
using MelbeRix;

namespace Tools
{
  public abstract class ScanQuality : IComparable<ScanQuality>
  {
    /// <summary>
    /// Created lazily by getTypes on first use, then reused; GetTypes copies it into a new array.
    /// </summary>
    static List<ScanQuality> m_Types = null;

    //--------------- static methods ------------------

    static List<ScanQuality> getTypes()
    {
      if (null == m_Types)
      {
        m_Types = new List<ScanQuality>();
        m_Types.Add(new VeryHighScanQuality());
        m_Types.Add(new HighScanQuality());
        m_Types.Add(new NormalScanQuality());
        m_Types.Add(new CoarseScanQuality());
      }
      return m_Types;
    }

    /// <summary>
    /// -1 is accepted as a separate way to ask for VeryHigh. Any other index that matches no level
    /// returns null.
    /// </summary>
    static ScanQuality FromIndex(int index)
    {
      if (-1 == index) return new VeryHighScanQuality();
      
      foreach (ScanQuality sq in getTypes())
        if (index == sq.Index) return sq.Clone();

      return null;
    }
    protected readonly static ResourceManager s_resources = ResourceManager.Instance;

    //--------------- public static functions ------------------
    // (OVERWRITE for new Type!) 
    public static ScanQuality[] GetTypes()
    {
      return getTypes().ToArray();
    }

    /// <summary>
    /// Looks up by Type text first, ignoring surrounding spaces and case, so " normal " gives
    /// Normal. Next, "AUTO" gives High. Last, the text is parsed as an index, so "3" gives Coarse
    /// and "-1" gives VeryHigh. Text that is not a number, or an index with no level, returns null.
    /// </summary>
    public static ScanQuality FromText(string scanQualityDescription)
    {
      if (null == scanQualityDescription) return null;
      string sqd = scanQualityDescription.Trim().ToUpperInvariant();
      foreach (ScanQuality sq in getTypes())
      {
        if (sqd.Equals(sq.Type.ToUpperInvariant()))
        {
          return sq.Clone();
        }
      }

      if (sqd.Equals("AUTO")) return new HighScanQuality();

      try
      {
        // Any parse exception is swallowed and ends in the null return below.
        return FromIndex(Int32.Parse(scanQualityDescription));
      }
      catch
      {
      }
      return null;
    }

    /// <summary>
    /// These are ordinary methods, not operators. op_NotEquals is the negation of op_Equals.
    /// </summary>
    public static bool op_Equals(ScanQuality l, ScanQuality r)
    {
      // Cases are tested in this order so that CompareTo is never called with a null receiver.
      if (ReferenceEquals(l, r)) return true;// same object or both null
      if (l is null) return false; // only l is null.
      if (r is null) return false; // only r is null.

      return l.CompareTo(r) == 0;
      
    }

    public static bool op_NotEquals(ScanQuality l, ScanQuality r)
    {
      return !op_Equals(l, r);
    }

    public virtual string Type { get; }
    public abstract ScanQuality Clone();

    public virtual uint Index { get; }
    public abstract string Description { get; }

    //enforces clones funktion for returns.(Cloneable pattern in the case someone has a different opinion)

    public virtual int CompareTo(ScanQuality r)
    {
      if ((object)this == (object)r) return 0;
      if (r is null) return 1;
      // Lower Index compares as greater: High (1) against Normal (2) gives 2 - 1 = 1, so High
      // ranks above Normal.
      return (int)r.Index - (int)Index; //inverted because of inverted order in file.
    }

    public override bool Equals(object objToCompare)
    {
      if (objToCompare == null)
        return false;

      // Only objects of the same runtime type are compared by Index; for any other type,
      // object.Equals decides, which compares references.
      if (GetType() == objToCompare.GetType())
        return CompareTo((ScanQuality)objToCompare) == 0;

      return base.Equals(objToCompare);
    }

    public override string ToString()
    {
      return this.Description;
    }

    public override int GetHashCode()
    {
      // Based on Index alone, so equal levels give equal hash codes, matching Equals.
      return -2134847229 + Index.GetHashCode();
    }

  }

  public class CoarseScanQuality : ScanQuality
  {
    public override string Type => "Coarse";
    public override uint Index => 3;
    public override ScanQuality Clone() { return new CoarseScanQuality(); }
    public override string Description => s_resources.CoarseQuality; 
  }

  public class NormalScanQuality : ScanQuality
  {
    public override string Type => "Normal";
    public override uint Index => 2;
    public override ScanQuality Clone() { return new NormalScanQuality(); }
    public override string Description => s_resources.NormalQuality;
  }

  public class HighScanQuality : ScanQuality
  {
    public override string Type => "High";
    public override uint Index => 1;
    public override ScanQuality Clone() { return new HighScanQuality(); }
    public override string Description => s_resources.HighQuality;
  }

  public class VeryHighScanQuality : ScanQuality
  {
    public override string Type => "VeryHigh";
    public override uint Index => 0;

    public override ScanQuality Clone() { return new VeryHighScanQuality(); }

    public override string Description => s_resources.VeryHighQuality;

  }

  //following class can be used for deletion of objects e.g.
  public class ScopeGuard : IDisposable
  {
    /// <summary>
    /// Runs in Dispose unless Dismiss has been called; each Dispose call runs it again.
    /// </summary>
    private Action m_handler;
    private bool m_dismissed;

    public ScopeGuard(Action handler)
    {
      m_handler = handler;
      m_dismissed = false;
    }

    public void Dismiss() { m_dismissed = true; }
    public void Dispose()
    {
      if (!m_dismissed)
      {
        m_handler();
      }
    }
  }
}
