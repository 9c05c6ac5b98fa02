/*
 * Describes one step of a scan workflow: its kind, titles, measurement type and scan layer, plus a
 * briefing text derived from them. The constructor fixes all values. Briefing is computed on each
 * read: the AG OEM build gets a per-measurement hint, and other builds get a generic next-step
 * text. The hint uses one format string, with the Continue button's label as the first argument
 * and the item to insert as the second.
 */
using System;
using Tools;
using SO.Logging;
using ActivityControl.Actions;
using SO.Resources;
using SO.ApplicationSettings.Oem;
using SO;
using TorneLin;
using static TorneLin.MeasurementDescription.MeasurementType;

namespace Activity.Workflow 
{
    internal sealed class WorkflowInstruction
    {
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Ordinal values start at 0 with Measurement, and the rest follow in declaration order.
        /// </summary>
        public enum InstructionType
        {
            Measurement = 0,
            Processing,
            Universal,
            End
        }

        public InstructionType Type { get; }

        public string MeasurementName { get; }

        public string MeasurementTitle { get; }

        public MeasurementDescription MeasurementType { get; }

        public ScanLayerType ScanLayer { get; }

        /// <summary>
        /// The value is not cached; OemSettings.IsAG and the resource texts are read again on every
        /// access.
        /// </summary>
        public string Briefing
        {
            get
            {
                if (OemSettings.IsAG)
                {
                    return this.generateBriefingForAG();
                }
                return s_resources.NextStep_Generic;
            }
        }

        /// <summary>
        /// Only type and measurementTitle are required; the name defaults to empty and the scan
        /// layer to the enum's default value.
        /// </summary>
        public WorkflowInstruction(InstructionType type, string measurementTitle, string measurementName = "",
            MeasurementDescription.MeasurementType? measurementType = null, ScanLayerType scanLayer = default(ScanLayerType))
        {
            this.Type              = type;
            this.MeasurementTitle  = measurementTitle;
            this.MeasurementName   = measurementName;
            // A null measurement type yields a MeasurementDescription from its parameterless
            // constructor rather than null, so MeasurementType is never null after construction.
            this.MeasurementType   = ((measurementType == null) ? new MeasurementDescription() : new MeasurementDescription(measurementType.Value));
            this.ScanLayer         = scanLayer;
        }

        private string generateBriefingForAG()
        {
            string hintNextStep = s_resources.TutorAdvice_HintNextStep;
            string continueButtonName = s_resources.Continue;
            // Several measurement types share one hint; for example, Maxillar and Maxillar30 both
            // format the hint with the UpperJaw text.
            switch (this.MeasurementType.Type)
            {
                // maxilla
                case Maxillar:
                case Maxillar30:
                    return string.Format(hintNextStep, continueButtonName, s_resources.UpperJaw);
                // mandibula
                case Mandibular:
                case Mandibular30:
                    return string.Format(hintNextStep, continueButtonName, s_resources.LowerJaw);
                case Occlusion30:
                case Occlusion:
                    return string.Format(hintNextStep, continueButtonName, s_resources.Mushbite);
                case SituMax:
                case SituMand:
                    return string.Format(hintNextStep, continueButtonName, s_resources.VestibularTab);
                case Stone:
                    return string.Format(hintNextStep, continueButtonName, s_resources.AestheticPlate);
                case Mydent:
                case MydentOpen:
                    return string.Format(hintNextStep, continueButtonName, s_resources.Gingiva);
                case AmeScanMax:
                    return string.Format(hintNextStep, continueButtonName, s_resources.SituScanUpperJaw);
                case AmeScanMand:
                    return string.Format(hintNextStep, continueButtonName, s_resources.SituScanLowerJaw);
                case AmeScanMaxet:
                case AmeScanMandet:
                    return string.Format(hintNextStep, continueButtonName, s_resources.WaxUp);
                case AmeScanScanbodysSGM:
                case AmeScanScanbodysDCM:
                    return string.Format(hintNextStep, continueButtonName, s_resources.ScanbodyScan);
                case MovementMarkerScan:
                    return string.Format(hintNextStep, continueButtonName, s_resources.MovementMarkerScan);
                // For MultiCase the scan layer picks the text: First gives the literal MultiCase,
                // Additional gives MultiCase Waxup, and any other layer gives an empty briefing.
                case MultiCase:
                    if (this.ScanLayer == ScanLayerType.First)
                    {
                        return string.Format(hintNextStep, continueButtonName, "MultiCase");
                    }
                    if (this.ScanLayer == ScanLayerType.Additional)
                    {
                        return string.Format(hintNextStep, continueButtonName, "MultiCase Waxup");
                    }
                    return string.Empty;
                // Triple and Invert return fixed literals without using the hint format or the
                // resources.
                case Triple:
                    return "?Insert lower triple tray jaw";
                case Invert:
                    return "?Insert upper triple tray upper";
                // Universal scans
                case Neutral:
                case Setup:
                case ProjectBox:
                case Impression:
                case ImageSurvey:
                case JawCross:
                case ToothPrep:
                    return ResourceManager.Instance.NextStep_Generic;
                // Any measurement type not listed above yields an empty briefing.
                default:
                    return string.Empty;
            }
        }

    }
}
