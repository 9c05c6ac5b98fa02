/*
 * Picks a tab icon for a scan and returns it as a pair of resource directory and relative file
 * name. GetTabIconForProjection chooses the source. It uses the current measurement type when one
 * is known and the action args do not ask to ignore the current scan tab, and the args' scan
 * target otherwise. Target icons always come from the framework resource directory under
 * TabIcons/. Measurement icons mostly come from the activity task panel directory, and can be null
 * for a UI selection. The class holds no state, so the methods can be called in any order.
 */
using ActivityControl.Actions;
using SO.ApplicationSettings.Oem;
using static TorneLin.MeasurementDescription;
using static Tools.ResourceDirectories;

namespace ActivityGUIElements
{
    public static class IconProvider
    {
        /// <summary>
        /// The result is nullable because the measurement path can return null. The target path
        /// never does. isUniversal is only passed through, and it changes the result only for
        /// MeasurementType.UniversalJob.
        /// </summary>
        public static (ImageSourceDirectory, string)? GetTabIconForProjection(ActionEventArgs args, MeasurementType? currentMeasurementType,bool isUniversal = false)
        {
            // Both conditions must hold. For example, with IgnoreCurrentScanTab true and a
            // measurement of UpperJaw, the target icon is used even though a measurement type is
            // known.
            if (!args.IgnoreCurrentScanTab && currentMeasurementType != null)
            {
                // The cast unwraps the nullable, which the check above has already shown to be
                // non-null.
                return TabIconFromMeasurementType((MeasurementType)currentMeasurementType, isUniversalJob: isUniversal);
            }
            else
            {
                // This is reached when the tab is to be ignored or no measurement type is known.
                // The pair returned here is never null.
                return TabIconFromScanTarget(args.ScanTarget);
            }
        }
        /// <summary>
        /// Every branch, the default included, returns FrameworkResource with a path under the
        /// TabIcons/ folder. The result is never null.
        /// </summary>
        public static (ImageSourceDirectory, string) TabIconFromScanTarget(Target scanTarget)
        {
            switch (scanTarget)
            {
                case Target.UpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/UpperJaw.png");
                case Target.LowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/LowerJaw.png");
                case Target.Fixator: return (ImageSourceDirectory.FrameworkResource, "TabIcons/Fixator.png");
                case Target.Vestibular: return (ImageSourceDirectory.FrameworkResource, "TabIcons/Vestibular.png");
                case Target.Articulator: return (ImageSourceDirectory.FrameworkResource, "TabIcons/Articulator.png");
                case Target.AestheticPlateInArticulator: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AestheticPlateInArticulator.png");
                case Target.AestheticPlateUpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AestheticPlateUpperJaw.png");
                case Target.AestheticPlateLowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AestheticPlateLowerJaw.png");
                case Target.MultiCase: return (ImageSourceDirectory.FrameworkResource, "TabIcons/MultiCase.png");
                case Target.TripleTrayLowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/TripleTrayLowerJaw.png");
                case Target.TripleTrayUpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/TripleTrayUpperJaw.png");
                // UniversalPlate uses the AllInTray image rather than a file named after the
                // target.
                case Target.UniversalPlate: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AllInTray.png");
                case Target.UniversalScan: return (ImageSourceDirectory.FrameworkResource, "TabIcons/UniversalScan.png");
                case Target.ImpressionUpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/ImpressionUpperJaw.png"); 
                case Target.ImpressionLowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/ImpressionLowerJaw.png");
                case Target.BalticDentureUpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/BalticDentureUpperJaw.png");
                case Target.BalticDentureLowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/BalticDentureLowerJaw.png");
                // AllInVestibular has its own tab image here, separate from the
                // AllInVestibular_88x88 image used on the measurement path.
                case Target.AllInVestibular: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AllInVestibular.png");
                case Target.HybridScanUpperJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/HybridScanUpperJaw.png");
                case Target.HybridScanLowerJaw: return (ImageSourceDirectory.FrameworkResource, "TabIcons/HybridScanLowerJaw.png");
                case Target.AdditionalSingle: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AdditionalSingle.png");
                case Target.AdditionalOcclusion: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AdditionalOcclusion.png");
                case Target.AdditionalArticulator: return (ImageSourceDirectory.FrameworkResource, "TabIcons/AdditionalArticulator.png");
                // Any target value not listed above falls back to this placeholder. It is the only
                // SVG this method returns; every other branch yields a PNG.
                default: return (ImageSourceDirectory.FrameworkResource, "TabIcons/insert-icon.svg");
            }
        }

        /// <summary>
        /// Paths here are bare file names with no subfolder, and the pixel sizes in the names vary
        /// (48, 64, 88, 96). Several measurement types share one image, such as GingivaLowerJaw and
        /// GingivaLowerJawNoMesh.
        /// </summary>
        public static (ImageSourceDirectory, string)? TabIconFromMeasurementType(MeasurementType measurement, bool isUniversalJob = false)
        {
            switch (measurement)
            {
                case MeasurementType.UISelection:
                    // UISelection is the only case that yields no icon. GetTabIconForProjection
                    // passes this null straight on to its caller without falling back to the
                    // target icon.
                    return new (ImageSourceDirectory, string)?();
                case MeasurementType.MushRegLowerJawBite:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawMushBite_64x64.png");
                case MeasurementType.WaxupLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawWaxup_64x64.png");
                case MeasurementType.GingivaLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawGingiva_64x64.png");
                case MeasurementType.ScanbodyLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawScanbody_64x64.png");
                case MeasurementType.UpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJaw_64x64.png");
                case MeasurementType.LowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJaw_64x64.png");
                case MeasurementType.MushRegUpperJawBite:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawMushBite_64x64.png");
                // This shares the lower-jaw mush bite image with MushRegLowerJawBite.
                case MeasurementType.MushRegLowerJawBiteEvvino:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawMushBite_64x64.png");
                case MeasurementType.Vestibular:
                    // Vestibular and Aesthetic3DVestibular both map to the same 96x96 vestibular
                    // image.
                    return (ImageSourceDirectory.ActivityTaskPanel, "VestibularScan_96x96.png");
                case MeasurementType.GingivaUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawGingiva_64x64.png");
                case MeasurementType.GingivaLowerJawNoMesh:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawGingiva_64x64.png");
                case MeasurementType.ExportSituUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawSitu_64x64.png");
                case MeasurementType.ExportSituLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawSitu_64x64.png");
                case MeasurementType.WaxupUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawWaxup_64x64.png");
                case MeasurementType.WaxupLowerJawWithAntagonist:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawWaxup_64x64.png");
                case MeasurementType.ScanbodyUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UperJawScanbody_64x64.png");
                case MeasurementType.ScanbodyLowerJawWithAntagonist:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawScanbody_64x64.png");
                case MeasurementType.ExportSituLoverJawWithAntagonist:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawSitu_64x64.png");
                case MeasurementType.LowerJawWithAntagonist:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJaw_64x64.png");
                case MeasurementType.MultiCaseTray:
                    return (ImageSourceDirectory.ActivityTaskPanel, "MultiCaseTray_64x64.png");
                case MeasurementType.ToothlessJaws:
                    return (ImageSourceDirectory.ActivityTaskPanel, "ToothlessJaws_96x96.png");
                case MeasurementType.BalticDentureJawUpper:
                    return (ImageSourceDirectory.ActivityTaskPanel, "BalticDentureUJ_64x64.png");
                case MeasurementType.BalticDentureJawLower:
                    return (ImageSourceDirectory.ActivityTaskPanel, "BalticDentureLJ_64x64.png");
                case MeasurementType.CommonMovementMarker:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawMovementMarker_64x64.png");
                case MeasurementType.UniversalMeasurement:
                    return (ImageSourceDirectory.ActivityTaskPanel, "AllInTray_96x96.png");
                case MeasurementType.AllInVestibular:
                    return (ImageSourceDirectory.ActivityTaskPanel, "AllInVestibular_88x88.png");
                // Registration uses the 48x48 image, while RegistrationCloud uses a 64x64
                // Registration image and Registration3D a blue variant.
                case MeasurementType.Registration:
                    return (ImageSourceDirectory.ActivityTaskPanel, "Registration_48x48.png");
                case MeasurementType.UpperJawImpression:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawImpression_64x64.png");
                case MeasurementType.LowerJawImpression:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawImpression_64x64.png");
                case MeasurementType.CorrectionScan:
                    return (ImageSourceDirectory.ActivityTaskPanel, "CorrectionScan_64x64.png");
                case MeasurementType.UpperJawTripleTray:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawTripleTray_64x64.png");
                case MeasurementType.LowerJawTripleTray:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawTripleTray_64x64.png");
                case MeasurementType.Registration3D:
                    return (ImageSourceDirectory.ActivityTaskPanel, "RegistrationBlue_64x64.png");
                // The DS variants of the upper and lower denture jaws reuse the same images as
                // their plain counterparts.
                case MeasurementType.BalticDentureJawUpperDS:
                    return (ImageSourceDirectory.ActivityTaskPanel, "BalticDentureUJ_64x64.png");
                case MeasurementType.BalticDentureJawLowerDS:
                    return (ImageSourceDirectory.ActivityTaskPanel, "BalticDentureLJ_64x64.png");
                case MeasurementType.RegistrationCloud:
                    return (ImageSourceDirectory.ActivityTaskPanel, "Registration_64x64.png");
                case MeasurementType.Combine3DToothlessContours:
                    // This is the only case that reads global settings. When OemSettings.IsAG is
                    // true, the icon is Combine.png from the OemResource directory. Otherwise it
                    // is the same Registration_48x48 image that Registration uses. The result
                    // therefore follows that setting at the time of the call.
                    return OemSettings.IsAG ? (ImageSourceDirectory.OemResource, "Combine.png") : (ImageSourceDirectory.ActivityTaskPanel, "Registration_48x48.png");
                case MeasurementType.UniversalJob:
                    // When isUniversalJob is true, the icon is the universal scan image. When it
                    // is false, which is the default, it is the additional scan image also used by
                    // OwnContentUpperJaw and OwnContentLowerJaw. For example,
                    // GetTabIconForProjection(args, UniversalJob, isUniversal: true) gives
                    // UniversalScan_64x64.png.
                    return isUniversalJob ? (ImageSourceDirectory.ActivityTaskPanel, "UniversalScan_64x64.png") : (ImageSourceDirectory.ActivityTaskPanel, "AdditionalScan_64x64.png");
                case MeasurementType.OwnContentUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "AdditionalScan_64x64.png");
                case MeasurementType.OwnContentLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "AdditionalScan_64x64.png");
                case MeasurementType.MultiCaseTraySingle:
                    return (ImageSourceDirectory.ActivityTaskPanel, "MultiCaseTray_64x64.png");
                case MeasurementType.HybridScanUpperJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "UpperJawHybridScanImpression_64x64.png");
                case MeasurementType.HybridScanLowerJaw:
                    return (ImageSourceDirectory.ActivityTaskPanel, "LowerJawHybridScanImpression_64x64.png");
                case MeasurementType.Aesthetic3DVestibular:
                    return (ImageSourceDirectory.ActivityTaskPanel, "VestibularScan_96x96.png");
                default:
                    // Unlisted measurement types get a non-null Undefined.png, unlike UISelection,
                    // which gets null.
                    return (ImageSourceDirectory.ActivityTaskPanel, "Undefined.png");
            }
        }
    }
}
