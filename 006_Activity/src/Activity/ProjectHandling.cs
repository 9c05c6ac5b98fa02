/*
 * Holds the checks and decisions made while a dental project is opened, driven by the project
 * model, scanner capabilities, OEM flags and user settings. TryingToLoadNSWProject probes the
 * files next to a project path to find a new-scan-workflow project. ValidateProject runs a fixed
 * series of checks; the first that fails shows its dialog to the owner form and returns false, so
 * the order decides which message the user sees. It ends with ArticulatorIsSupportedAndUnlocked.
 * Other helpers map ambiguous scan modes through the saved defaults and classify the project's
 * context.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DentInfoModul;
using FlatGUIFramework;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using BelvoVex;
using TorneLin;
using Tools;
using Articulation = TorneLin.Articulation;

namespace Activity
{
    internal static class ProjectHandling
    {
        /// <summary>
        /// Returns true if a .sop or a dental project file with the same base name loads as a
        /// new-scan-workflow model, or, failing both, if a file named STARTEDALLIN is in the
        /// project directory. The .sop file is checked first. A model that is not new-workflow does
        /// not end the search.
        /// </summary>
        public static bool TryingToLoadNSWProject(FilePath pathToProjectFile)
        {
            var soProjectFilePath = new SopFilePath(Path.ChangeExtension(pathToProjectFile.Path, SopFilePath.Extension));
            if (File.Exists(soProjectFilePath.Path))
            {
                var soDentalProjectModel = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(soProjectFilePath);
                if (soDentalProjectModel.IsNewScanWorkflow())
                {
                    return true;
                }
            }

            var dpProjectFilePath = new DentalProjectFilePath(Path.ChangeExtension(pathToProjectFile.Path, DentalProjectFilePath.Extension));
            if (File.Exists(dpProjectFilePath.Path))
            {
                var dpDentalProjectModel = DentalProjectModel.CreateDentalProjectModelFromWelnodorProjectFormat(dpProjectFilePath);
                if (dpDentalProjectModel.IsNewScanWorkflow())
                {
                    return true;
                }
            }

            // This is the last check, reached only when neither project file exists or neither
            // reports the new workflow.
            return File.Exists(Path.Combine(pathToProjectFile.Directory.Path, "STARTEDALLIN"));
        }

        /// <summary>
        /// Returns true only when every check passes. Each failing check shows its own dialog
        /// before it returns false. The last check is delegated to
        /// ArticulatorIsSupportedAndUnlocked, so articulator dialogs can appear only after all the
        /// checks above have passed.
        /// </summary>
        public static bool ValidateProject(Form owner, DentalProjectModel project)
        {
            // Baltic denture and triple tray need both jaws defined
            if (OemSettings.IsAG && project.Provider == DentalProjectProvider.WelnodorProjectFile)
            {
                if (project.DentalDefinition.IsBalticDenture || project.DentalDefinition.IsTripleTrayProject)
                {
                    if (project.DentalDefinition.Jaws.Upper.IsEmpty || project.DentalDefinition.Jaws.Lower.IsEmpty)
                    {
                        Dialogs.ScanModeRequiresBothJawsDefined.Show(owner);
                        return false;
                    }
                }
            }

            // Four modes count as impressions: the two full impression modes and the close-denture
            // value that CreateCloseDentureValue makes from each, compared as integers.
            bool isImpression = (project.DentalDefinition.ScanMode == ScanModeTypes.PostbuiltFullImpression ||
                                 project.DentalDefinition.ScanMode == ScanModeTypes.FullImpression ||
                                 (int) project.DentalDefinition.ScanMode == ScanModeTypesExtension.CreateCloseDentureValue(ScanModeTypes.PostbuiltFullImpression) ||
                                 (int) project.DentalDefinition.ScanMode == ScanModeTypesExtension.CreateCloseDentureValue(ScanModeTypes.FullImpression));

            // All modes other than impression can't have additional layers
            if (!isImpression && DentalExpert.ContainsAdditionalScanLayersOtherThanSitu(project.DentalDefinition))
            {
                Dialogs.ScanModeDoesNotSupportAdditionalScanLayers.Show(owner);
                return false;
            }

            // For using anything other than FullScan, digital impression has to be full scan
            if ((project.DentalDefinition.Jaws.Upper.Contains(ReconstructionType.DigitalImpression) ||
                 project.DentalDefinition.Jaws.Lower.Contains(ReconstructionType.DigitalImpression)) &&
                project.DentalDefinition.ScanMode != ScanModeTypes.FullImpression)
            {
                Dialogs.UseDigitalImpressionFullScan.Show(owner);
                return false;
            }

            // Don't scan articulated jobs if there's no fixator or articulator available
            if (DentalExpert.IsArticulated(project.DentalDefinition.ScanMode))
            {
                if (!DeviceInfo.Current.getCanUseFixatorForArticulation())
                {
                    Dialogs.NoFixatorOrArticulatorWithThisScanner.Show(owner);
                    return false;
                }
            }

            // Full dentures with aesthetic plate must fulfil one of the supported requirements
            if (OemSettings.IsAG && DentalExpert.IsWithAestheticPlate(project.DentalDefinition)
                                 && !DentalExpert.FulfillsAestheticPlateRequirements(project.DentalDefinition)
                                 && !DentalExpert.FulfillsBalticDentureRequirements(project.DentalDefinition)
                                 && !DentalExpert.FulfillsFullImpressionRequirements(project.DentalDefinition))
            {
                Dialogs.NoFullDentureWithThisScanMode.Show(owner);
                return false;
            }

            // Check available features on the scanner
            if (DeviceInfo.Current.IsSoMini)
            {
                if (project.DentalDefinition.ProjectType == DentalJobType.MultiCase && !DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature)
                {
                    Dialogs.FeatureNotAvailable.Show(owner, new SO.Licensing.MultiCaseFeature().Name);
                    return false;
                }

                // Reuses the impression flag computed above, so close-denture impression modes
                // also need the impression feature.
                if (isImpression && !DeviceInfo.Current.ActivatedFeatures.ImpressionScanFeature)
                {
                    Dialogs.FeatureNotAvailable.Show(owner, new SO.Licensing.ImpressionScanFeature().Name);
                    return false;
                }
            }

            // Check available upgrades
            if (DeviceInfo.Current.IsCeramillMapFX)
            {
                // This check reads the definition's IsImpressionProject property, not the
                // isImpression flag computed above.
                if (project.DentalDefinition.IsImpressionProject && !DeviceInfo.Current.MapFxImpressionUpgradeAvailable)
                {
                    Dialogs.ActivationCodeMissingForMapFxImpressionUpgrade.Show(owner);
                    return false;
                }

                // Multi-case jobs and a secondary telescope in either jaw all need the same pro
                // upgrade.
                if (project.DentalDefinition.ProjectType == DentalJobType.MultiCase || project.DentalDefinition.Jaws.Upper.ContainsSecondaryTelescope || project.DentalDefinition.Jaws.Lower.ContainsSecondaryTelescope)
                {
                    if (!DeviceInfo.Current.MapFxProUpgradeAvailable)
                    {
                        Dialogs.ActivationCodeMissingForMapFxProUpgrade.Show(owner);
                        return false;
                    }
                }
            }

            return ArticulatorIsSupportedAndUnlocked(owner, project);
        }

        /// <summary>
        /// Ambiguous as same scan mode is used for job with and without prefabricated base
        /// </summary>
        public static ScanModeTypes ResolveAmbiguousFullImpressionOrFullImpressionInOcclusion(Form owner)
        {
            // Maps the saved default to a scan mode. FullImpressionInOcclusion yields
            // FullImpression and FullImpression yields PostbuiltFullImpression. AlwaysAsk returns
            // whatever the user picks in the dialog. A setting value not handled here throws.
            switch (SO.ApplicationSettings.Properties.Settings.Default.DefaultFullImpressionScanType)
            {
                case DefaultFullImpressionScanTypes.FullImpressionInOcclusion:
                    return ScanModeTypes.FullImpression;
                case DefaultFullImpressionScanTypes.FullImpression:
                    return ScanModeTypes.PostbuiltFullImpression;
                case DefaultFullImpressionScanTypes.AlwaysAsk:
                    return Dialogs.ChooseAFullImpressionScanMode.Show(owner);
                default:
                    throw new NotImplementedException("Add switch case for DefaultFullImpressionScanType in ResolveAmbiguousFullImpressionOrFullImpressionInOcclusion");
            }
        }

        /// <summary>
        /// Ambiguous as the same scan mode is used for job with and without prefabricated base
        /// </summary>
        public static ScanModeTypes ResolveAmbiguousAllInOrRegisteredJaws(Form owner, ScanModeTypes currentScanMode)
        {
            // RegisteredJaws and AllIn map to the scan mode of the same name. AlwaysAsk passes
            // currentScanMode to the dialog and returns the user's choice. Any other setting value
            // throws.
            switch (SO.ApplicationSettings.Properties.Settings.Default.DefaultPlasterModelScanType)
            {
                case DefaultPlasterModelScanTypes.AlwaysAsk:
                    return Dialogs.ChooseAPlasterModelScanMode.Show(owner, currentScanMode);
                case DefaultPlasterModelScanTypes.RegisteredJaws:
                    return ScanModeTypes.RegisteredJaws;
                case DefaultPlasterModelScanTypes.AllIn:
                    return ScanModeTypes.AllIn;
                default:
                    throw new NotImplementedException("Add switch case for DefaultPlasterModelScanType in ResolveAmbiguousAllInOrRegisteredJaws");
            }
        }

        /// <summary>
        /// Returns false only when a project needs an articulator the scanner cannot use. Both
        /// failing paths show a dialog first.
        /// </summary>
        public static bool ArticulatorIsSupportedAndUnlocked(Form owner, DentalProjectModel project)
        {

            if (DeviceInfo.Current.isArticulatorScanningSupported())
            {
                if (project.DentalDefinition.WelnodorCategory == WelnodorScanModeCategory.ArticulatorNdh1)
                {
                    Dialogs.ArticulatorNotSupported.Show(owner);
                }
                else
                {

                    // Check if articulator is unlocked
                    string articulatorOfProject = ScanModeUtility.InternalArticulatorName(project.DentalDefinition.ScanMode);
                    // A null or empty name means the scan mode maps to no internal articulator, so
                    // no unlock check is made.
                    if (!string.IsNullOrEmpty(articulatorOfProject))
                    {
                        if (!DeviceInfo.Current.IsArticulatorAvailable(articulatorOfProject, false))
                        {
                            Dialogs.ArticulatorNotUnlocked.Show(owner);
                            return false;
                        }
                    }
                }
            }
            else
            {
                // Without articulator scanning support, only these three categories block the
                // project; every other category passes.
                if (project.DentalDefinition.WelnodorCategory == WelnodorScanModeCategory.ArticulatorNdh1 ||
                    project.DentalDefinition.WelnodorCategory == WelnodorScanModeCategory.ArticulatorOnCam ||
                    project.DentalDefinition.WelnodorCategory == WelnodorScanModeCategory.Articulator038Pmma)
                {
                    Dialogs.ArticulatorNotSupportedExit.Show(owner);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true only when both a .sop and a dental project file are found, both models are
        /// created, and DoProjectDefinitionsConflict reports a conflict. With only one of the
        /// files, the result is false.
        /// </summary>
        public static bool CheckForConflictingProjectDefinitions(FilePath pathToProjectFile)
        {
            var sopFilePath = ProjectIO.FindSopFile(pathToProjectFile);
            var dpFilePath = ProjectIO.FindDpFile(pathToProjectFile);

            if (sopFilePath != null && dpFilePath != null)
            {
                var sopModel = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(sopFilePath);
                var dpModel = DentalProjectModel.CreateDentalProjectModelFromWelnodorProjectFormat(dpFilePath);
                // Guards against either model factory returning null before their definitions are
                // compared.
                if (sopModel is { } && dpModel is { })
                {
                    if (DentalExpert.DoProjectDefinitionsConflict(sopModel.DentalDefinition, dpModel.DentalDefinition))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only articulation-independent and multi-die projects keep their mesh file names; every
        /// other articulation mode returns true.
        /// </summary>
        public static bool AreMeshFilesToBeRenamed(DentalProjectModel projectModel)
        {
            if (projectModel.Articulation.Mode == Articulation.ArticulationMode.ArticulationIndependent)
            {
                return false;
            }
            if (projectModel.Articulation.Mode == Articulation.ArticulationMode.MultiDies)
            {
                return false;
            }

            return true;
        }

        public static NewProjectBox.ProjectContextType GetProjectContextType(DentalProjectModel project)
        {
            // A project folder with no content is new unless it came from an welnodor project file,
            // in which case it is predefined.
            if (ProjectIO.IsProjectEmpty(project.ProjectDirectory))
            {
                if (project.Provider == DentalProjectProvider.WelnodorProjectFile)
                {
                    return NewProjectBox.ProjectContextType.Predefined;
                }

                return NewProjectBox.ProjectContextType.New;
            }

            // A folder with any content counts as existing, whatever the provider.
            return NewProjectBox.ProjectContextType.Existing;
        }

        /// <summary>
        /// Returns true for every provider other than the welnodor project file, and for every OEM
        /// other than Talroto.
        /// </summary>
        public static bool ShowProjectDialogForProviderAndOemCombination(DentalProjectProvider provider, OemTypes oem)
        {
            // The dialog is skipped only for the welnodor project file and the Talroto edition
            // together.
            return provider != DentalProjectProvider.WelnodorProjectFile || oem != OemTypes.Talroto;
        }
    }
}
