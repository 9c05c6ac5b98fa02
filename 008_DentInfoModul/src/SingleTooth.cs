/*
 * Represents one tooth slot of a DentalArch and derives scan and presentation decisions from its
 * type and from neighbouring slots reached through the arch. The tooth finds its own position by
 * searching the arch for itself. Most methods combine that index with GetSingleTooth on
 * neighbours, the arch's Segments and the DentalScanObject metadata. The connection checks walk
 * outward from the tooth to find the bounds of a connected group. DoPresentation applies its
 * exclusion rules before it falls back to the metadata.
 */
namespace DentInfoModul
{
  using System.Linq;
  using SO.ApplicationSettings;
  using SO.Logging;
  using Tools;
  using Logger = SO.Logging.Logger;

  public sealed class SingleTooth
  {
    private static readonly Logger m_log = Logger.GetLogger("Strategy");
    /// <summary>
    /// The owning arch; Index, neighbour lookups and segment checks all go through it, and only
    /// Index guards against it being null.
    /// </summary>
    private readonly DentalArch m_dentalArch;
    private string m_name;

    public bool Gingiva { get; set; }

    public bool Abutment { get; set; }

    public bool SituScan { get; set; }

    public bool WaxUp { get; set; }

    public bool SubStructure { get; set; }

    public int PosInx { get; set; }

    /////////// Functions ///////////
    public bool IsConnectedToTheNextTooth(bool ignoreDifferentWaxUpTypes, int toothIndex)
    {
      // Only indices 0 to 14 have a next tooth, and an empty slot is never connected.
      if (!(toothIndex >= 0 && toothIndex < 15) || (this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_EMPTY))
      {
        return false;
      }

      bool toothIsWaxup = this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_WAXUP ||
                          this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_WAXUPPONTIC;
      bool nextToothIsWaxup = this.m_dentalArch.GetSingleTooth(toothIndex + 1).Type == eMType.emt_WAXUP ||
                              this.m_dentalArch.GetSingleTooth(toothIndex + 1).Type == eMType.emt_WAXUPPONTIC;

      // Neighbours must share a type, or, when ignoreDifferentWaxUpTypes is set, both must be
      // wax-up or wax-up pontic types.
      if (this.m_dentalArch.GetSingleTooth(toothIndex + 1).Type ==
          this.m_dentalArch.GetSingleTooth(toothIndex).Type ||
          (ignoreDifferentWaxUpTypes && toothIsWaxup && nextToothIsWaxup))
      {
        // 8 is last moveable element. 9-15 are hold elements.
        if (toothIndex >= 0 && toothIndex <= 7)
        {
          // On indices 0 to 7 the connector between tooth i and tooth i+1 is read from tooth i;
          // IsConnectedToThePreviousTooth reads the same flag for that pair from i+1, so both
          // directions agree.
          if (!this.m_dentalArch.GetSingleTooth(toothIndex).ScanConnector)
          {
            return false;
          }

          // Is moveable
          return true; // Moveable
        }

        if (toothIndex >= 8 && toothIndex < 15)
        {
          // From index 8 on, the pair's connector sits on the higher tooth, e.g. connecting 10 to
          // 11 reads tooth 11's ScanConnector.
          if (!this.m_dentalArch.GetSingleTooth(toothIndex + 1).ScanConnector)
          {
            return false;
          }

          // Is hold
          return true; // Hold
        }
      }

      return false;
    }

    public bool IsConnectedToThePreviousTooth(bool ignoreDifferentWaxUpTypes, int toothIndex)
    {
      // Only indices 1 to 15 have a previous tooth.
      if (!(toothIndex > 0 && toothIndex <= 15) || (this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_EMPTY))
      {
        return false;
      }

      bool toothIsWaxup = this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_WAXUP ||
                          this.m_dentalArch.GetSingleTooth(toothIndex).Type == eMType.emt_WAXUPPONTIC;
      bool nextToothIsWaxup = this.m_dentalArch.GetSingleTooth(toothIndex - 1).Type == eMType.emt_WAXUP ||
                              this.m_dentalArch.GetSingleTooth(toothIndex - 1).Type == eMType.emt_WAXUPPONTIC;

      if (this.m_dentalArch.GetSingleTooth(toothIndex - 1).Type ==
          this.m_dentalArch.GetSingleTooth(toothIndex).Type ||
          (ignoreDifferentWaxUpTypes && toothIsWaxup && nextToothIsWaxup))
      {
        // 8 is last moveable element. 9-15 are hold elements.
        if (toothIndex >= 1 && toothIndex <= 8)
        {
          // For indices 1 to 8 the flag comes from the lower tooth, matching
          // IsConnectedToTheNextTooth: linking 8 back to 7 reads tooth 7.
          if (!this.m_dentalArch.GetSingleTooth(toothIndex - 1).ScanConnector)
          {
            return false;
          }

          // Is hold
          return true; // Hold
        }

        if (toothIndex >= 9 && toothIndex < 16)
        {
          // For indices 9 to 15 the flag comes from this tooth, e.g. linking 11 back to 10 reads
          // tooth 11.
          if (!this.m_dentalArch.GetSingleTooth(toothIndex).ScanConnector)
          {
            return false;
          }

          // Is moveable
          return true; // Moveable
        }
      }

      return false;
    }

    /// <summary>
    /// Steps toward index 0 while each tooth links to its predecessor. For example, with 4–5 and
    /// 5–6 linked but 3–4 not, a tooth at 6 returns 4. An Index of -1 returns -1 at once, because
    /// the connection check rejects it.
    /// </summary>
    public int GetIndexOfFirstToothOfConnectedTeeth(bool ignoreDifferentWaxUpTypes)
    {
      int toothIndex = this.Index;
      while (this.IsConnectedToThePreviousTooth(ignoreDifferentWaxUpTypes, toothIndex))
      {
        toothIndex--;
      }

      return toothIndex;
    }

    /// <summary>
    /// Mirrors the method above, stepping toward index 15 while IsConnectedToTheNextTooth holds.
    /// </summary>
    public int GetIndexOfLastToothOfConnectedTeeth(bool ignoreDifferentWaxUpTypes)
    {
      int toothIndex = this.Index;
      while (this.IsConnectedToTheNextTooth(ignoreDifferentWaxUpTypes, toothIndex))
      {
        toothIndex++;
      }

      return toothIndex;
    }

    /// <summary>
    /// A new tooth starts empty with no reconstruction; ScanConnector, SituScan and SubStructure
    /// keep their default false.
    /// </summary>
    public SingleTooth(int inx, DentalArch parent)
    {
      this.PosInx = inx;
      this.Type = eMType.emt_EMPTY;
      this.Gingiva = false;
      this.Abutment = false;
      this.WaxUp = false;
      this.ReconstructionType = ReconstructionType.None;
      this.m_dentalArch = parent;
    }

    public eMType Type { get; set; }

    public ReconstructionType ReconstructionType { get; set; }

    public PresentationType PresentationMode { get; set; }

    public ScanLayerType ScanLayer { get; set; }

    /// <summary>
    /// Found by reference comparison against the arch's 16 slots, so every read costs a linear
    /// scan; -1 means there is no arch or the arch does not hold this tooth.
    /// </summary>
    public int Index
    {
      get
      {
        if (this.m_dentalArch == null)
        {
          return -1;
        }

        for (int i = 0; i < 16; i++)
        {
          if (this == this.m_dentalArch.GetSingleTooth(i))
          {
            return i;
          }
        }

        return -1;
      }
    }

    public string GetMedicalName()
    {
      return this.m_dentalArch.NameFromPosition(this.Index);
    }

    public string GetPresentationScanStrategyName(PresentationType presentationMode)
    {
      m_log.Debug("SingleTooth::GetPresentationScanStrategyName()");

      // For emt_KP the name depends on which neighbours present themselves, counting only
      // neighbours that are not emt_KP. The left one counts when its index is above 0 and the
      // right one when its index is below 15.
      if (this.Type == eMType.emt_KP)
      {
        bool hasNeighborOnLeft = false;
        bool hasNeighborOnRight = false;

        if ((this.Index - 1 > 0) &&
            this.m_dentalArch.GetSingleTooth(this.Index - 1).DoPresentation &&
            (this.m_dentalArch.GetSingleTooth(this.Index - 1).Type != eMType.emt_KP))
        {
          hasNeighborOnLeft = true;
        }

        if ((this.Index + 1 < 15) &&
            this.m_dentalArch.GetSingleTooth(this.Index + 1).DoPresentation &&
            (this.m_dentalArch.GetSingleTooth(this.Index + 1).Type != eMType.emt_KP))
        {
          hasNeighborOnRight = true;
        }

        // Neighbours on both sides or on neither give a snag strategy, which is grouped unless
        // every tooth is presented. A single neighbour names its side, e.g. only a left neighbour
        // gives "Left".
        if (hasNeighborOnLeft && hasNeighborOnRight ||
            !(hasNeighborOnLeft || hasNeighborOnRight))
        {
          return presentationMode != PresentationType.EveryTooth ? "GroupedSnag" : "Snag";
        }

        if (hasNeighborOnLeft)
        {
          return "Left";
        }

        if (hasNeighborOnRight)
        {
          return "Right";
        }
      }

      // Other types use the name held in the scan metadata for this type and mode.
      return DentalScanObject.GetPresentationScanStrategyName(presentationMode, this.Type);
    }

    public string GetGlobalScanStrategyName()
    {
      // Neighbour-type teeth get "Global" when a tooth next to them advises presentation and
      // "Tooth" otherwise; other types use the metadata name.
      if (this.IsPresentationBasedOnAdjacentTeeth())
      {
        if (this.IsAdjacentToPresentationType())
        {
          m_log.Debug("Global");
          return "Global";
        }
        else
        {
          m_log.Debug("Tooth");
          return "Tooth";
        }
      }

      return DentalScanObject.GetScanStrategyName(this.Type);
    }

    public bool IsSegmented()
    {
      // A tooth counts as segmented only inside a non-null segment spanning more than one tooth; a
      // missing segment array means it is not segmented.
      if (this.m_dentalArch.Segments == null)
      {
        return false;
      }

      for (int i = 0; i < this.m_dentalArch.Segments.Length; i++)
      {
        if (this.m_dentalArch.Segments[i] != null && this.m_dentalArch.Segments[i].Contains(this.Index) &&
            this.m_dentalArch.Segments[i].SegmentSize() > 1)
        {
          return true;
        }
      }

      return false;
    }

    public int GetSegmentNumber()
    {
      // Returns the position of the first segment containing this tooth, including single-tooth
      // segments, or -1 when none does.
      if (this.m_dentalArch.Segments == null)
      {
        return -1;
      }

      for (int i = 0; i < this.m_dentalArch.Segments.Length; i++)
      {
        if (this.m_dentalArch.Segments[i] != null && this.m_dentalArch.Segments[i].Contains(this.Index))
        {
          return i;
        }
      }

      return -1;
    }

    public bool DoPresentation
    {
      get
      {
        // Exclusions come first, so partial frameworks, mockups, substructures or a partial
        // framework anywhere in the arch disable presentation before any adjacency or metadata
        // rule can enable it.
        if (this.PresentationMode == PresentationType.None)
        {
          return false;
        }

        if (this.ReconstructionType == ReconstructionType.PartialFramework)
        {
          return false;
        }

        if (this.ReconstructionType == ReconstructionType.MockupTooth)
        {
          return false;
        }

        if (this.WithPartialFramework())
        {
          return false;
        }

        if (this.SubStructure)
        {
          return false;
        }

        // Return true if this is presentation based on Adjacent Teeth and Adjacent tooth does presentation
        // and is not segmented
        if (this.IsPresentationBasedOnAdjacentTeeth() && !this.IsSegmented())
        {
          return this.IsAdjacentToPresentationType();
        }

        // Return true if is segmented and a wax-up pontic. Otherwise the state will be taken from the
        // metadata.
        if (this.IsSegmented() && this.Type == eMType.emt_WAXUPPONTIC)
        {
          return true;
        }

        // Return if the metadata shows presentation.
        return DentalScanObject.IsTypePresentation(this.Type);
      }
    }

    /// <summary>
    /// This function is true of a given tooth is next to a tooth that should be scanned for presentation
    /// </summary>
    /// <returns></returns>
    public bool IsAdjacentToPresentationType()
    {
      // Checks the next slot first, then the previous one; a tooth at either end checks only its
      // one neighbour.
      if ((this.Index < 15) &&
          this.m_dentalArch.GetSingleTooth(this.Index + 1).IsPresentationAdvisedForAdjacentTeeth())
      {
        return true;
      }

      if ((this.Index > 0) &&
          this.m_dentalArch.GetSingleTooth(this.Index - 1).IsPresentationAdvisedForAdjacentTeeth())
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// This function is true if the tooth should do presentation that is based upon adjacent teeth.
    /// </summary>
    /// <returns></returns>
    public bool IsPresentationBasedOnAdjacentTeeth()
    {
      if (this.Type == eMType.emt_NEIGHBOUR)
      {
        return true;
      }

      return false;
    }

    public bool IsPresentationAdvisedForAdjacentTeeth()
    {
      switch (this.Type)
      {
        case eMType.emt_TITANBASE:
          // emt_TITANBASE advises presentation only when OemSettings.IsAG is set; the listed types
          // always do, and every other type does not.
          return SO.ApplicationSettings.Oem.OemSettings.IsAG;

        case eMType.emt_INLAY:
        case eMType.emt_WAXUP:
        case eMType.emt_PRESSCROWN:
        case eMType.emt_TELESCOPE:
        case eMType.emt_VENEER:
        case eMType.emt_VM:
        case eMType.emt_ANALOG:
        case eMType.emt_SIMPLECOPING:
        case eMType.emt_ANATOMICREDUCEDCOPING:
        case eMType.emt_ONLAY:
          return true;
      }

      return false;
    }

    public bool ScanConnector { get; set; }

    public bool ShowCircle2D()
    {
      // Empty and single-scan slots draw no 2D circle; ShowLine2D applies the same rule to lines.
      switch (this.Type)
      {
        case eMType.emt_EMPTY:
        case eMType.emt_SINGLESCAN:
          return false;
        default:
          return true;
      }
    }

    public bool ShowLine2D()
    {
      switch (this.Type)
      {
        case eMType.emt_EMPTY:
        case eMType.emt_SINGLESCAN:
          return false;
        default:
          return true;
      }
    }

    public bool WithPartialFramework()
    {
      // Returns true when the arch reports a partial-framework preparation anywhere, so the answer
      // is the same for every tooth of the arch.
      for (int i = 0; i < 16; i++)
      {
        if (this.m_dentalArch.ContainsPreparation(eMType.emt_PARTIALFRAMEWORK) == true)
        {
          return true;
        }
      }

      return false;
    }

    public string Name
    {
      // An explicitly set name wins; otherwise empty slots have an empty name and others get the
      // metadata string for the type, and setting null restores that default.
      get => this.m_name ?? (this.Type == eMType.emt_EMPTY ? string.Empty : DentalScanObject.GetMTypeAsString(this.Type));
      set => this.m_name = value;
    }

    public string GetObjName()
    {
      return DentalScanObject.GetMTypeAsString(this.Type);
    }

    public void SetTypeFromString(string tnam)
    {
      // Resets to empty first, so a null or unmatched string leaves the tooth empty.
      this.Type = eMType.emt_EMPTY;

      if (tnam == null)
      {
        return;
      }

      string input = tnam.ToUpperInvariant();

      eMType[] values = (eMType[])System.Enum.GetValues(typeof(eMType));
      // Compares each type's metadata string without regard to case; the loop keeps going after a
      // match, so if two types share a string the later enum value wins.
      foreach (eMType value in values)
      {
        string teethType = DentalScanObject.GetMTypeAsString(value);
        if (teethType != null && teethType.ToUpperInvariant().Equals(input))
        {
          this.Type = value;
        }
      }
    }
  }
}
