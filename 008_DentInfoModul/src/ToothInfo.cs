namespace DentInfoModul
{
  using System;
  using System.Globalization;
  using System.Xml;

  /// <summary>
  /// What is ordered for one tooth position: the preparation found there, the reconstruction to
  /// make and the extra scans it needs. The position is the ISO number (11..48); a multicase die
  /// carries its holder slot number (1..10) instead.
  /// </summary>
  public class ToothInfo
  {
    public int IsoNumber { get; set; }

    public PreparationType Preparation { get; set; } = PreparationType.Void;

    public ReconstructionType Reconstruction { get; set; } = ReconstructionType.None;

    public bool AestheticPlate { get; set; }

    public bool Gingiva { get; set; }

    public bool Waxup { get; set; }

    public bool Situ { get; set; }

    public bool Substructure { get; set; }

    public bool Connector { get; set; }

    public string Description { get; set; } = string.Empty;

    public ToothInfo()
    {
    }

    /// <summary>Clears what is planned for the tooth; its number stays.</summary>
    public void Reset()
    {
      Preparation = PreparationType.Void;
      Reconstruction = ReconstructionType.None;
      AestheticPlate = false;
      Gingiva = false;
      Waxup = false;
      Situ = false;
      Substructure = false;
      Connector = false;
      Description = string.Empty;
    }

    /// <summary>
    /// Reads a Tooth element as written by SerializeToXml.
    /// </summary>
    public ToothInfo(XmlNode toothNode)
    {
      foreach (XmlNode child in toothNode.ChildNodes)
      {
        string value = child.InnerText;
        switch (child.Name)
        {
          case "Number": IsoNumber = Convert.ToInt32(value, CultureInfo.InvariantCulture); break;
          case "PreparationType": Preparation = (PreparationType)Enum.Parse(typeof(PreparationType), value, true); break;
          case "ReconstructionType": Reconstruction = (ReconstructionType)Enum.Parse(typeof(ReconstructionType), value, true); break;
          case "AestheticPlateScan": AestheticPlate = bool.Parse(value); break;
          case "SeparateGingivaScan": Gingiva = bool.Parse(value); break;
          case "SeparateWaxupScan": Waxup = bool.Parse(value); break;
          case "SituScan": Situ = bool.Parse(value); break;
          case "SubstructureScan": Substructure = bool.Parse(value); break;
          case "MesialConnector": Connector = bool.Parse(value); break;
          case "DieDescription": Description = value; break;
        }
      }
    }

    /// <summary>
    /// Position in its jaw, 0..15 from tooth 18 (38) to tooth 28 (48); for a multicase die its
    /// slot index.
    /// </summary>
    public int Index
    {
      get
      {
        if (IsMulticase())
          return IsoNumber - 1;
        int quadrant = IsoNumber / 10;
        int tooth = IsoNumber % 10;
        return (quadrant == 1 || quadrant == 3) ? 8 - tooth : 7 + tooth;
      }
    }

    public JawType JawType => IsMulticase() ? JawType.MultiCase : (IsUpperTooth() ? JawType.UpperJaw : JawType.LowerJaw);

    public bool IsUpperTooth() => IsoNumber / 10 == 1 || IsoNumber / 10 == 2;

    public bool IsMulticase() => IsoNumber >= 1 && IsoNumber <= 10;

    public bool IsAntagonist => Preparation == PreparationType.Antagonist || Reconstruction == ReconstructionType.Antagonist;

    public bool HasPreparation => Preparation != PreparationType.Void && Preparation != PreparationType.Antagonist;

    public bool HasReconstruction => Reconstruction != ReconstructionType.None && Reconstruction != ReconstructionType.Antagonist;

    public bool IsEmpty => !HasPreparation && !HasReconstruction && !IsAntagonist;

    public bool IsSecondaryTelescope => Reconstruction == ReconstructionType.SecondaryTelescope;

    public bool IsBiteSplint => Reconstruction == ReconstructionType.BiteSplint ||
                                Reconstruction == ReconstructionType.BiteSplintGap ||
                                Reconstruction == ReconstructionType.BiteSplintTooth;

    public bool IsProvisional => Reconstruction == ReconstructionType.ProvisionalCrown ||
                                 Reconstruction == ReconstructionType.ProvisionalPontic;

    /// <summary>
    /// A prosthetic tooth with a situation scan: the existing denture is scanned to be copied.
    /// </summary>
    public bool IsCopyDenture => Reconstruction == ReconstructionType.ProstheticTooth && Situ;

    /// <summary>
    /// Takes over everything of the other tooth, its position included.
    /// </summary>
    public void Apply(ToothInfo other)
    {
      IsoNumber = other.IsoNumber;
      Description = other.Description;
      CopyIndicationFrom(other);
    }

    /// <summary>
    /// Takes over what is ordered (preparation, reconstruction, extra scans) but keeps the
    /// position and description.
    /// </summary>
    public void CopyIndicationFrom(ToothInfo other)
    {
      Preparation = other.Preparation;
      Reconstruction = other.Reconstruction;
      AestheticPlate = other.AestheticPlate;
      Gingiva = other.Gingiva;
      Waxup = other.Waxup;
      Situ = other.Situ;
      Substructure = other.Substructure;
      Connector = other.Connector;
    }

    public XmlDocument SerializeToXml()
    {
      var doc = new XmlDocument();
      XmlElement tooth = doc.CreateElement("Tooth");
      Action<string, string> add = (name, value) =>
      {
        XmlElement element = doc.CreateElement(name);
        element.InnerText = value;
        tooth.AppendChild(element);
      };
      add("Number", IsoNumber.ToString(CultureInfo.InvariantCulture));
      add("PreparationType", Preparation.ToString());
      add("ReconstructionType", Reconstruction.ToString());
      add("AestheticPlateScan", AestheticPlate.ToString());
      add("SeparateGingivaScan", Gingiva.ToString());
      add("SeparateWaxupScan", Waxup.ToString());
      add("SituScan", Situ.ToString());
      add("SubstructureScan", Substructure.ToString());
      add("MesialConnector", Connector.ToString());
      add("DieDescription", Description);
      doc.AppendChild(tooth);
      return doc;
    }
  }
}
