/*
 * Static, stateless helpers that copy dental data into GUI controls and derive scan settings from
 * it. The tooth-bow methods write colours, labels and hooked define-controls onto a panel with 16
 * buttons per jaw, indexed 0 to 15. The full-definition update goes through the per-jaw method
 * once for each jaw. The other methods map an arch's flags to a scan mode, build colours for
 * multi-die slots, turn a scan height into a spacer count and fill a new-project box from a
 * project model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;

using Tools;
using FlatGUIFramework;
using TorneLin;
using ActivityGUIElements;

public class FlatGUIActivityInterfacer
{
    public static void UpdateToothBowPanel(FlatGUIFramework.ToothBowPanel toothBowPanel, DentControlModul.DentDefineControl dentDefineControl)
    {
        // A null control unhooks every button on both jaws. Otherwise all 16 buttons of the
        // control's own jaw get it, and the other jaw is unhooked, so only one jaw is ever hooked.
        if (dentDefineControl != null)
        {
            bool isUpperJaw = dentDefineControl.getDentalArch().JawType == DentInfoModul.JawType.UpperJaw;

            for (int index = 0; index < 16; index++)
            {
                toothBowPanel.UpperJawTeeth[index].SetDentDefineControlToBeHookedOn(isUpperJaw ? dentDefineControl : null);
                toothBowPanel.LowerJawTeeth[index].SetDentDefineControlToBeHookedOn(isUpperJaw ? null : dentDefineControl);
            }
        }
        else
        {
            for (int index = 0; index < 16; index++)
            {
                toothBowPanel.UpperJawTeeth[index].SetDentDefineControlToBeHookedOn(null);
                toothBowPanel.LowerJawTeeth[index].SetDentDefineControlToBeHookedOn(null);
            }
        }
    }

    public static void UpdateToothBowPanel(FlatGUIFramework.ToothBowPanel toothBowPanel, DentControlModul.DentDefineControl dentDefineControl, List<int> teeth)
    {
        // Every button is unhooked first and none is hooked again, so after this call only colour
        // and text reflect the listed teeth.
        for (int index = 0; index < 16; index++)
        {
            toothBowPanel.UpperJawTeeth[index].SetDentDefineControlToBeHookedOn(null);
            toothBowPanel.LowerJawTeeth[index].SetDentDefineControlToBeHookedOn(null);
        }

        bool isUpperJaw = dentDefineControl.getDentalArch().JawType == DentInfoModul.JawType.UpperJaw;
        // Each entry in teeth is used directly as the button index, so it must lie in 0 to 15.
        // Buttons not in the list keep their earlier colour and text. A null dentDefineControl
        // throws here, unlike the other overload.
        for (int toothIndex = 0; toothIndex < teeth.Count; toothIndex++)
        {
            int toothNumber = teeth[toothIndex];
            DentInfoModul.SingleTooth singleTooth = dentDefineControl.getDentalArch().GetSingleTooth(toothNumber);
            Color color = ToothColorProvider.GetToothColor(singleTooth.ScanLayer, singleTooth.ReconstructionType, singleTooth.Type);
            string text = singleTooth.GetMedicalName();
            if (isUpperJaw)
            {
                toothBowPanel.UpperJawTeeth[toothNumber].SetBackColor(color);
                toothBowPanel.UpperJawTeeth[toothNumber].SetText(text);
            }
            else
            {
                toothBowPanel.LowerJawTeeth[toothNumber].SetBackColor(color);
                toothBowPanel.LowerJawTeeth[toothNumber].SetText(text);
            }
        }
    }

    public static void UpdateToothBowPanelFromDentalDefinition(FlatGUIFramework.ToothBowPanel toothBowPanel, DentInfoModul.DentalDefinition def)
    {
        if (def == null)
            return;
        UpdateToothBowPanelJawFromDentalDefinition(toothBowPanel, def, DentInfoModul.JawType.UpperJaw, true);
        UpdateToothBowPanelJawFromDentalDefinition(toothBowPanel, def, DentInfoModul.JawType.LowerJaw, true);
    }

    /// <summary>
    /// FilterModes runs last, after the dental definition has been set on the box.
    /// </summary>
    public static void SetDentalProject(DentalProjectModel model, NewProjectBox box)
    {
        box.ID = model.ProjectName;
        box.Notes = model.Notes;
        box.ProjectName = model.Patient;
        box.DentistName = model.Dentist;
        box.SetDentalDefinition(model.DentalDefinition);
        box.FilterModes();
    }

    /// <summary>
    /// The checks run in order and the first flag that is set wins. For example, an arch that is
    /// both Baltic and triple-tray gives DentureBaltic.
    /// </summary>
    public static ScanModeTypes GetScanModeFromUpperArch(DentInfoModul.DentalArch arch)
    {
        if (arch.IsBalticDenture)
            return ScanModeTypes.DentureBaltic;
        if (arch.IsTripleTrayScan)
            return ScanModeTypes.DentureTripleScan;
        if (arch.IsAllInScan)
            return ScanModeTypes.DentureAllInOne;
        if (arch.IsFullImpressionInOcclusion)
            return ScanModeTypes.DentureOcclusion;

        // An empty ArticulatorName also takes this branch. When RegisterJaws is false, an empty
        // name matches no case below and ends in MultiDieHolder.
        if (arch.RegisterJaws && string.IsNullOrEmpty(arch.ArticulatorName))
        {
            if (arch.RegisterJawsWithArticulator)
                return ScanModeTypes.DentureRegisterWithArticulator;
            else
                return ScanModeTypes.DentureRegisterMesh;
        }
        // A null ArticulatorName falls back to MultiDieHolder. A known name
        // without UseFixatorOrArticulator also falls through to MultiDieHolder.
        if (arch.ArticulatorName == null)
            return ScanModeTypes.MultiDieHolder;
        // Names are compared exactly and case-sensitively, and each also needs
        // UseFixatorOrArticulator. For example, "GAMMA" with the flag gives
        // DentureArticulatorGAMMA, and "GAMMA" without it gives MultiDieHolder.
        if (arch.ArticulatorName.Equals("ARTICULATORPFORZHEIM") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorARTEXC;
        else if (arch.ArticulatorName.Equals("ARTICULATORARTEXCN") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorARTEXCN;
        else if (arch.ArticulatorName.Equals("ARTICULATORPFORZHEIMOTHER") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorPFORZHEIMOTHER;
        else if (arch.ArticulatorName.Equals("ARTICULATORMUNICH") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorMUNICH;
        else if (arch.ArticulatorName.Equals("ARTICULATORGAUTING") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorGAUTING;
        else if (arch.ArticulatorName.Equals("GAMMA") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorGAMMA;
        else if (arch.ArticulatorName.Equals("ARTICULATORBIBERACH") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorBIBERACH;
        else if (arch.ArticulatorName.Equals("ARTICULATORKOBLACH") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorKOBLACH;
        else if (arch.ArticulatorName.Equals("DENAR MARK 330") && arch.UseFixatorOrArticulator)
            return ScanModeTypes.DentureArticulatorDENAR;


        return ScanModeTypes.MultiDieHolder;
    }

    public static Color[] GenerateMultiDieColors(int slotCount)
    {
        Color[] result = new Color[slotCount];
        for (int i = 0; i < slotCount; i++)
        {
            // The setting is read on every slot. With random colours, value is i/slotCount, and
            // even indices are flipped. For 4 slots this gives 1.0, 0.25, 0.5 and 0.75, so
            // neighbouring slots get values that are far apart.
            if (ActivityRegKey.bMultiDieHolderUsesRandomColors)
            {
                double value = (double)(i) / slotCount;
                if (i % 2 == 0)
                    value = 1.0 - value;
                result[i] = MelbeRix.ColorUtils.fixedVariation(Settings.ViewerSegmentationColor2, 0.04f, 0.2f, 0.2f, value);
            }
            else
            {
                // Customization keys are one-based, so slot 0 reads "SlotColor1". A missing entry
                // gives white.
                result[i] = FlatGUI.Customization.GetColorOrDefault("MultiDieSlotColors", "SlotColor" + (i + 1), Color.White);
            }
        }
        return result;
    }

    /// <summary>
    /// Basic Height in Scan was 20mm. With new Z offset as offset to spacer7N, it is 10mm.
    /// So 10 mm corresponds to 1 spacer7 position in offset, but zero in absolute height.
    /// </summary>
    public static int ConvertScanZPositionToNumOfSpacers(float heightInMilliMeters)
    {
        // Math.Round with no mode rounds halves to the even number. So 25 mm gives 2 spacers, 35
        // mm gives 4 and 14 mm gives 1.
        return (int)Math.Round(heightInMilliMeters / 10.0f, 0);
    }

    public static void UpdateToothBowPanelJawFromDentalDefinition(FlatGUIFramework.ToothBowPanel toothBowPanel, DentInfoModul.DentalDefinition dentalDefinition, DentInfoModul.JawType jaw, bool showToothIndices)
    {
        DentInfoModul.ToothInfo[] Teeth = dentalDefinition.Jaws.GetJaw(jaw).Teeth;

        List<ToothButtonLinked> jawTeeth = toothBowPanel.get_JawTeeth(jaw);
        // Both the jaw's Teeth array and the panel's button list must have at least 16 entries.
        // Colours are always rewritten, but labels are set only when showToothIndices is true, so
        // otherwise the earlier text stays.
        for (int index = 0; index < 16; index++)
        {
            // Für die Zähne im Bildbereich wird die Farbe aus der Zahndatenbank gelesen
            Color color = ToothColorProvider.GetToothColor(Teeth[index].Reconstruction, Teeth[index].Preparation);
            jawTeeth[index].SetBackColor(color);
            if (showToothIndices)
            {
                string toothLabel = DentInfoModul.ToothNames.GetToothLabel(jaw, index);
                jawTeeth[index].SetText(toothLabel);
            }
        }
    }
}
