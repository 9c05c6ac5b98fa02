/*
 * Models one dental arch as 16 ToothInfo slots, each given a two-digit tooth number by the private
 * constructor, which only the two factories call. Every flag is recomputed from Teeth with Any or
 * All on each read. IsFullDenture and HasTeethToPresent build on IsEmpty and
 * HasPreparationOrReconstruction. Apply writes one tooth into the slot picked by its Index, and
 * ApplyToAllTeeth copies an indication onto every slot.
 */
namespace DentInfoModul
{
  using System;
  using System.Linq;
  using Tools;

  public sealed class Jaw
  {
    /// <summary>
    /// Slots run from 18 down to 11 and then from 21 up to 28, so index 0 holds 18, index 7 holds
    /// 11 and index 8 holds 21; the lower table follows the same pattern.
    /// </summary>
    private static readonly int[] m_upperTeethIsoNumbers = new int[] { 18, 17, 16, 15, 14, 13, 12, 11, 21, 22, 23, 24, 25, 26, 27, 28 };
    private static readonly int[] m_lowerTeethIsoNumbers = new int[] { 38, 37, 36, 35, 34, 33, 32, 31, 41, 42, 43, 44, 45, 46, 47, 48 };

    public bool ContainsSecondaryTelescope => Teeth.Any(tooth => tooth.IsSecondaryTelescope);

    public bool HasAntagonist => Teeth.Any(tooth => tooth.IsAntagonist);

    public bool HasPreparationOrReconstruction => Teeth.Any(t => t.HasPreparation || t.HasReconstruction);

    public bool HasTeethToPresent => HasPreparationOrReconstruction && !IsFullDenture;

    public bool IsAestheticPlate => Teeth.Any(t => t.AestheticPlate);

    public bool IsBiteSplint => Teeth.Any(t => t.IsBiteSplint);

    public bool IsCopyDenture => Teeth.Any(t => t.IsCopyDenture);

    public bool IsEmpty => !HasPreparationOrReconstruction && !HasAntagonist;

    /// <summary>
    /// IsEmpty is checked first, so an empty jaw is never a full denture, even though its teeth
    /// would pass the All test.
    /// </summary>
    public bool IsFullDenture => !IsEmpty &&
                                  Teeth.All(t => (t.Reconstruction == ReconstructionType.ProstheticTooth ||
                                                  t.Reconstruction == ReconstructionType.None) &&
                                                  (t.Preparation == PreparationType.MissingTooth ||
                                                   t.Preparation == PreparationType.Void));

    public bool IsProvisional => Teeth.Any(t => t.IsProvisional);

    public bool IsPureAntagonist => !HasPreparationOrReconstruction && HasAntagonist;

    public bool IsPureMockup => IsPure(ReconstructionType.MockupTooth);

    public bool IsPurePartialFramework => IsPure(ReconstructionType.PartialFramework);

    public bool IsPureProvisionalCrown => IsPure(ReconstructionType.ProvisionalCrown);

    public bool IsPureSubstructureScan => Teeth.All(t => t.Reconstruction == ReconstructionType.None || t.Substructure) &&
                                          Teeth.Any(t => t.Substructure);

    public Tools.PresentationType PresentationMode { get; set; } = PresentationTypeExtension.GetDefaultPresentationModeActivated();

    public ToothInfo[] Teeth { get; set; } = new ToothInfo[16];

    public bool Contains(ReconstructionType reconstructionType) => Teeth.Any(t => t.Reconstruction == reconstructionType);

    public void Apply(ToothInfo toothInfo)
    {
      Teeth[toothInfo.Index].Apply(toothInfo);
    }

    public void ApplyToAllTeeth(ToothInfo toothInfo)
    {
      foreach (var t in Teeth)
      {
        t.CopyIndicationFrom(toothInfo);
      }
    }

    public static Jaw CreateUpper()
    {
      return new Jaw(m_upperTeethIsoNumbers);
    }

    public static Jaw CreateLower()
    {
      return new Jaw(m_lowerTeethIsoNumbers);
    }

    private Jaw(int[] isoNumbers)
    {
      for (int i = 0; i < 16; i++)
      {
        Teeth[i] = new ToothInfo { IsoNumber = isoNumbers[i] };
      }
    }

    /// <summary>
    /// All alone would be true for a jaw with no reconstructions at all, so the Any clause also
    /// requires at least one tooth of the requested type.
    /// </summary>
    private bool IsPure(ReconstructionType reconstructionType)
    {
      return Teeth.All(t => t.Reconstruction == ReconstructionType.None ||
                            t.Reconstruction == reconstructionType) &&
             Teeth.Any(t => t.Reconstruction == reconstructionType);
    }
  }
}
