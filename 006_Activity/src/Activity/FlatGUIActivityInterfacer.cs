/*
 * Maps the dental data model onto the flat GUI's tooth bow panel and new-project dialog. It hooks
 * arches to tooth buttons, colors and labels buttons per tooth, picks a scan mode from an upper
 * arch's flags and articulator name, and builds per-slot colors for a multi-die holder. Each panel
 * method walks a jaw's 16 buttons by index, so tooth indices and numbers must lie in 0–15.
 * UpdateToothBowPanelFromDentalDefinition fills both jaws by calling
 * UpdateToothBowPanelJawFromDentalDefinition once per jaw.
 */
using DentInfoModul;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ActivityGUIElements;
using SO_Drawing;
using SO.ApplicationSettings.Properties;
using SO.ApplicationSettings;
using Tools;
using SO.Logging;
using System;
using FlatGUIFramework;
using SO.Licensing;
using SO_ScanPlanning;
using TorneLin;

using WpfColor = System.Windows.Media.Color;
using WpfColors = System.Windows.Media.Colors;
using DrawingColor = System.Drawing.Color;
using DrawingColors = System.Drawing.Color;

namespace Activity
{
    static class FlatGUIActivityInterfacer
    {
        /// <summary>
        /// Hooks the arch onto the 16 buttons of its own jaw and unhooks the other jaw, so only one
        /// jaw is linked at a time; a null arch unhooks both jaws.
        /// </summary>
        public static void UpdateToothBowPanel(FlatGUIFramework.ToothBowPanel toothBowPanel, DentalArch dentalArch)
        {
            if (dentalArch != null)
            {
                bool upperJaw = dentalArch.JawType == JawType.UpperJaw;

                for (int i = 0; i < 16; i++)
                {
                    toothBowPanel.UpperJawTeeth[i].SetDentDefineControlToBeHookedOn(upperJaw ? dentalArch : null);
                    toothBowPanel.LowerJawTeeth[i].SetDentDefineControlToBeHookedOn(upperJaw ? null : dentalArch);
                }
            }
            else
            {
                for (int i = 0; i < 16; i++)
                {
                    toothBowPanel.UpperJawTeeth[i].SetDentDefineControlToBeHookedOn(null);
                    toothBowPanel.LowerJawTeeth[i].SetDentDefineControlToBeHookedOn(null);
                }
            }
        }

        /// <summary>
        /// Only buttons whose index is absent from the group change, taking the fallback color;
        /// buttons in the group and the whole other jaw keep their current look.
        /// </summary>
        public static void UpdateToothBowPanelForPresentationGroup(ToothBowPanel toothBowPanel, ToothPresentationGroup group)
        {
            List<ToothButtonLinked> teethArchPanel = group.JawType == JawType.UpperJaw
                ? toothBowPanel.UpperJawTeeth
                : toothBowPanel.LowerJawTeeth;

            for (int i = 0; i < 16; i++)
            {
                if (!group.getTeethIndices().Contains(i))
                {
                    teethArchPanel[i].SetBackColor(ToothColorProvider.FallBackColor);
                }
            }
        }

        /// <summary>
        /// Unhooks every button on both jaws first, then colors and labels only the listed teeth on
        /// the arch's own jaw. Each entry in teeth serves both as the arch's tooth number and as
        /// the button index, so it must lie in 0–15, and neither dentalArch nor teeth may be null.
        /// </summary>
        public static void UpdateToothBowPanel(FlatGUIFramework.ToothBowPanel toothBowPanel, DentalArch dentalArch, List<int> teeth)
        {
            for (int i = 0; i < 16; i++)
            {
                toothBowPanel.UpperJawTeeth[i].SetDentDefineControlToBeHookedOn(null);
                toothBowPanel.LowerJawTeeth[i].SetDentDefineControlToBeHookedOn(null);
            }

            var upperJaw = dentalArch.JawType == JawType.UpperJaw;
            for (var i = 0; i < teeth.Count; i++)
            {
                var toothNumber = teeth[i];

                var tooth = dentalArch.GetSingleTooth(toothNumber);
                DrawingColor itemColor = ToothColorProvider.GetToothColor(tooth.ScanLayer, tooth.ReconstructionType, tooth.Type);
                string itemText = tooth.GetMedicalName();

                if (upperJaw)
                {
                    toothBowPanel.UpperJawTeeth[toothNumber].SetBackColor(itemColor);
                    toothBowPanel.UpperJawTeeth[toothNumber].SetText(itemText);
                }
                else
                {
                    toothBowPanel.LowerJawTeeth[toothNumber].SetBackColor(itemColor);
                    toothBowPanel.LowerJawTeeth[toothNumber].SetText(itemText);
                }
            }
        }

        public static void UpdateToothBowPanelFromDentalDefinition(ToothBowPanel toothBowPanel, DentalDefinition def)
        {
            // A null definition leaves the panel untouched.
            if (def == null) { return; }
            UpdateToothBowPanelJawFromDentalDefinition(toothBowPanel, def, JawType.UpperJaw, true);
            UpdateToothBowPanelJawFromDentalDefinition(toothBowPanel, def, JawType.LowerJaw, true);
            
        }

        /// <summary>
        /// The project name goes to box.ID and the patient to box.ProjectName; FilterModes runs
        /// after the dental definition is set.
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
        /// Checks run in a fixed order and the first match wins: denture, triple tray, all-in, full
        /// impression in occlusion, bite registration, then articulator names. For example,
        /// RegisterJaws set with an empty ArticulatorName gives BiteRegistration, or
        /// RegisterJawsWithArticulator when that flag is also set.
        /// </summary>
        public static ScanModeTypes GetScanModeFromUpperArch(DentalArch arch)
        {
            if (arch.IsBalticDenture)
            {
                return ScanModeTypes.Prosthesis;
            }

            if (arch.IsTripleTrayScan)
            {
                return ScanModeTypes.TripleTray;
            }

            if (arch.IsAllInScan)
            {
                return ScanModeTypes.AllInScanMode;
            }

            if (arch.IsFullImpressionInOcclusion)
            {
                return ScanModeTypes.FullImpressionInOcclusion;
            }

            if (arch.RegisterJaws && string.IsNullOrEmpty(arch.ArticulatorName))
            {
                if (!arch.RegisterJawsWithArticulator)
                {
                    return ScanModeTypes.BiteRegistration; 
                }
                else
                {
                    return ScanModeTypes.RegisterJawsWithArticulator;
                }
            }

            // A null name that gets past the registration branch returns Regular here, which also
            // keeps the Equals calls below from running on null.
            if (arch.ArticulatorName == null)
            {
                return ScanModeTypes.Regular;
            }

            // Each articulator match also needs UseFixatorOrArticulator; without it, or with an
            // unknown name, the method falls through to Regular. Two names map to Articulator and
            // two to Sendling, and Biberach matches by prefix.
            if (arch.ArticulatorName.Equals("ARTICULATORPFORZHEIM") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Articulator;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORARTEXCN") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Artex;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORPFORZHEIMOTHER") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.PFZOther;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORPFORZHEIMFULLDENTURESINGLEARCH") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Articulator;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORMUNICH") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Sendling; 
            }

            if (arch.ArticulatorName.Equals("ARTICULATORSENDLING") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Sendling;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORGAUTING") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Gauting;
            }

            if (arch.ArticulatorName.Equals("GAMMA") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Gamma;
            }

            if (arch.ArticulatorName.StartsWith("ARTICULATORBIBERACH") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Biberach;
            }

            if (arch.ArticulatorName.Equals("ARTICULATORKOBLACH") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.Koblach;
            }

            if (arch.ArticulatorName.Equals("DENAR MARK 330") && arch.UseFixatorOrArticulator)
            {
                return ScanModeTypes.DenarMark330;
            }
            

            return ScanModeTypes.Regular;
        }

        /// <summary>
        /// Returns one color per slot; a slotCount of 0 gives an empty array. Otherwise slot i
        /// takes the customized SlotColor{i+1} entry, defaulting to white.
        /// </summary>
        public static DrawingColor[] GenerateMultiDieColors(int slotCount)
        {
            var colors = new DrawingColor[slotCount];

            for (int i = 0; i < slotCount; i++)
            {
                if (SystemSettings.Instance.MultiDieHolderUsesRandomColors)
                {
                    // For slotCount 4 the fractions 0, .25, .5, .75 become 1, .25, .5, .75 after
                    // even indices are flipped, which pushes neighbouring slots further apart in
                    // the variation.
                    double fValue = (double)i / (double)slotCount;
                    // fix the distribution
                    if (i % 2 == 0)
                    {
                        fValue = 1d - fValue;
                    }
                    colors[i] = MelbeRix.ColorUtils.fixedVariation(SO.ApplicationSettings.Properties.Settings.Default.ViewerSegmentationColor, 0.04f, 0.2f, 0.2f, fValue);
                }
                else
                {
                    colors[i] = ActivityGUIElements.FlatGUI.Customization.GetColorOrDefault("MultiDieSlotColors", $"SlotColor{i + 1}", DrawingColors.White);
                }
            }

            return colors;
        }

        /// <summary>
        /// Convert the ZPosition to match the number of spacers.
        /// </summary>
        public static int ConvertScanZPositionToNumOfSpacers(float heightInMilliMeters)
        {
            // Math.Round here rounds halves to even: 25 mm gives 2.5 and becomes 2, 35 mm gives
            // 3.5 and becomes 4, 26 mm becomes 3.
            return (int)System.Math.Round((heightInMilliMeters / 10f), 0);
        }
        #region DentalMapping
        /// <summary>
        /// Colors each of the jaw's 16 buttons from that tooth's reconstruction and preparation
        /// and, when showToothIndices is set, labels it with the tooth label for that index. The
        /// jaw's Teeth array needs at least 16 entries.
        /// </summary>
        public static void UpdateToothBowPanelJawFromDentalDefinition(ToothBowPanel toothBowPanel, DentalDefinition dentalDefinition, JawType jaw, bool showToothIndices)
        {

            ToothInfo[] teethInfo = dentalDefinition.Jaws.GetJaw(jaw).Teeth;
            List<ToothButtonLinked> ccButtonArray = toothBowPanel.get_JawTeeth(jaw);


            for (int i = 0; i < 16; i++)
            {

                DrawingColor c = ToothColorProvider.GetToothColor(teethInfo[ i].Reconstruction, teethInfo[i].Preparation);
                
                ccButtonArray[i].SetBackColor(c);
                if (showToothIndices)
                {
                    var toothString = ToothNames.GetToothLabel(jaw, i);
                    ccButtonArray[i].SetText(toothString);
                }
            }


        }
        #endregion

    }
}
