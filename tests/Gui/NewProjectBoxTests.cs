using System;
using System.IO;
using System.Reflection;
using ActivityGUIElements.FlatGUI;
using BelvoVex;
using DentInfoModul;
using FlatGUIFramework;
using TorneLin;
using Xunit;

namespace Activity.Tests.Gui
{
    [Collection(nameof(ProgramSettingsCollection))]
    public class NewProjectBoxTests
    {
        /// <summary>
        /// A project with a crown defined and no scan mode yet, loaded into the box as the main window does
        /// (behind the licence check: no feature granted, scan options initialized by the start), gets a valid
        /// scan mode for its jaw and passes the box's validation.
        /// </summary>
        public NewProjectBoxTests()
        {
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures = new SO.Licensing.FeatureList();
            DentalScanOptions.InitializeScanOptions(SO.ScannerInfo.DeviceInfo.Current, SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures, false);
        }

        [Fact]
        public void ProjectWithACrownGetsAScanModeAndIsAccepted()
        {
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = Tools.ScanModeTypes.Undefined };
            var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            var project = new DentalProjectModel("Case 8", "", new FolderPath(Path.GetTempPath()), definition, DentalProjectProvider.SelnoTia);

            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                FlatGUIActivityInterfacer.SetDentalProject(project, box);

                Assert.Null(box.GetValidationError());
            }
        }

        /// <summary>
        /// A new patient project with nothing chosen is refused with the message asking for a scan mode or an
        /// indication.
        /// </summary>
        [Fact]
        public void NewPatientProjectWithNothingChosenIsRefused()
        {
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                box.JobType = DentalJobType.Patient;

                Assert.Equal(SO.Resources.ResourceManager.Instance.NEW_PROJECT_DEFINE_SCANMODE_OR_INDICATION, box.GetValidationError());
            }
        }

        /// <summary>
        /// An orthodontic project on the upper jaw, chosen with the box's own button, keeps the one-jaw scan mode
        /// the button sets and is accepted.
        /// </summary>
        [Fact]
        public void OrthodonticUpperJawProjectKeepsItsScanModeAndIsAccepted()
        {
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                box.JobType = DentalJobType.Orthodontic;
                var upperJaw = (FlatRadioButton)typeof(NewProjectBox).GetProperty("ButtonOrthoProjectUpper", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box, null);
                upperJaw.Toggled = true;

                Assert.Equal(Tools.ScanModeTypes.OneJaw, box.CurrentScanMode);
                Assert.Null(box.GetValidationError());
            }
        }
    }
}
