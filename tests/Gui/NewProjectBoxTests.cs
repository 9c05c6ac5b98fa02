using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ActivityControl.Actions;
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
        /// <summary>Behind the licence check: no feature granted, scan options initialized by the start.</summary>
        public NewProjectBoxTests()
        {
            Customization.LoadCustomGuiSettings(new FolderPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources")), "Default");
            SO.ScannerInfo.DeviceInfo.CreateInstance(Tools.SystemSettings.Instance.CalibrationDirectory);
            SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures = new SO.Licensing.FeatureList();
            DentalScanOptions.InitializeScanOptions(SO.ScannerInfo.DeviceInfo.Current, SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures, false);
        }

        /// <summary>
        /// A project with a crown defined and no scan mode yet, loaded into the box as the main window does
        /// (behind the licence check: no feature granted, scan options initialized by the start), gets a valid
        /// scan mode for its jaw and passes the box's validation.
        /// </summary>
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
        /// A project's crown (Stump with AnatomicCrown) on 22, loaded into the box as the main window loads a handed-over
        /// one, is drawn in the box's bow in the colour the main window's bow gives it; before, it was white, as not chosen.
        /// </summary>
        [Fact]
        public void CrownOfALoadedProjectIsDrawnInTheMainWindowsColour()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient };
            var tooth = new ToothInfo { IsoNumber = 22, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            var project = new DentalProjectModel("Case 72", "", new FolderPath(Path.GetTempPath()), definition, DentalProjectProvider.SelnoTia);

            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                FlatGUIActivityInterfacer.SetDentalProject(project, box);
                box.ProjectContext = NewProjectBox.ProjectContextType.New;
                var bow = (ToothBowPanel)typeof(NewProjectBox).GetProperty("ToothBow", members).GetValue(box, null);

                Assert.Equal(ActivityGUIElements.ToothColorProvider.GetToothColor(tooth.Reconstruction, tooth.Preparation), bow.UpperJawTeeth[tooth.Index].BackColorNormal);
                Assert.NotEqual(System.Drawing.Color.White, bow.UpperJawTeeth[tooth.Index].BackColorNormal);
            }
        }

        /// <summary>
        /// A dental project (.dentalproject) of one crown, imported and loaded into the new project box as the main
        /// window opens one handed over, is a patient's project.
        /// </summary>
        [Fact]
        public void DentalProjectOfACrownOpensAsAPatientsProject()
        {
            string file = Path.Combine(Path.GetTempPath(), "Case9.dentalproject");
            File.WriteAllText(file, "<Treatment><Teeth><Tooth><Number>14</Number><ReconstructionType>AnatomicCrown</ReconstructionType></Tooth></Teeth></Treatment>");
            var project = DentalProjectModel.CreateDentalProjectModelFromWelnodorProjectFormat(new DentalProjectFilePath(file));

            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                FlatGUIActivityInterfacer.SetDentalProject(project, box);

                Assert.Equal(DentalJobType.Patient, box.GetDentalDefinition().ProjectType);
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
        /// A crown preparation on 36 and a pontic on 35, chosen in the box's tooth pop-up, stay when "one stone model"
        /// is then chosen from the scan-mode menu, and when the project is opened again in a new box; before, the
        /// ortho options the box derives from a one-jaw mode acted as the user's click and made the jaw all Healthy.
        /// </summary>
        [Fact]
        public void TeethChosenInThePopUpStayWithOneStoneModel()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            MethodInfo onClick = typeof(System.Windows.Forms.Control).GetMethod("OnClick", members);
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                box.JobType = DentalJobType.Patient;
                object popUp = typeof(NewProjectBox).GetField("ToothDefinition", members).GetValue(box);
                var bow = (ToothBowPanel)typeof(NewProjectBox).GetProperty("ToothBow", members).GetValue(box, null);
                foreach (var (tooth, button) in new[] { (bow.LowerJawTeeth[2], "_ButtonStump"), (bow.LowerJawTeeth[3], "_ButtonPontic") })
                {
                    popUp.GetType().GetMethod("SetTooth").Invoke(popUp, new object[] { tooth });
                    onClick.Invoke(popUp.GetType().GetField(button, members).GetValue(popUp), new object[] { EventArgs.Empty });
                }
                onClick.Invoke(typeof(NewProjectBox).GetField("ScanModeJustOneJaw", members).GetValue(box), new object[] { EventArgs.Empty });

                var project = new DentalProjectModel("Case 27", "", new FolderPath(Path.GetTempPath()), box.GetDentalDefinition(), DentalProjectProvider.SelnoTia);
                using (var reopened = GUIFactory.CreateNewProjectBox())
                {
                    reopened.Reset();
                    FlatGUIActivityInterfacer.SetDentalProject(project, reopened);
                    DentalDefinition definition = reopened.GetDentalDefinition();

                    Assert.Equal(Tools.ScanModeTypes.OneJaw, definition.ScanMode);
                    Assert.Equal(PreparationType.Stump, definition.Jaws.Lower.Teeth[2].Preparation);
                    Assert.Equal(PreparationType.Pontic, definition.Jaws.Lower.Teeth[3].Preparation);
                    Assert.True(definition.Jaws.Lower.Teeth[4].IsEmpty);
                }
            }
        }

        /// <summary>
        /// The box's tooth pop-up, set to a tooth of its bow as a click on the tooth sets it, is titled with the tooth's label.
        /// </summary>
        [Fact]
        public void ThePopUpIsTitledWithTheToothsLabel()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                object popUp = typeof(NewProjectBox).GetField("ToothDefinition", members).GetValue(box);
                var bow = (ToothBowPanel)typeof(NewProjectBox).GetProperty("ToothBow", members).GetValue(box, null);
                popUp.GetType().GetMethod("SetTooth").Invoke(popUp, new object[] { bow.LowerJawTeeth[2] });

                // 36, or its label in the notation the settings hold
                Assert.Equal("Tooth " + bow.LowerJawTeeth[2].Text, ((FlatLabel)popUp.GetType().GetField("_TitleLabel", members).GetValue(popUp)).Text);
            }
        }

        /// <summary>
        /// The tooth pop-up opened by a click on tooth 36 takes the pointer in the second box shown, as in the
        /// first: under Mono the box's modal loop disabled the window of the pop-up kept from the first box.
        /// </summary>
        [Fact]
        public void ThePopUpTakesThePointerInTheSecondBoxToo()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodInfo isEnabled = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsEnabled", members);
            MethodInfo onMouseDown = typeof(Control).GetMethod("OnMouseDown", members);
            var windowEnabled = new System.Collections.Generic.List<bool>();
            // Mono's WinForms posts every await's continuation to the thread that made its first control: the test's own, which goes on
            _ = new WindowsFormsSynchronizationContext();
            var uiThread = new System.Threading.Thread(() =>
            {
                using (var owner = new Form())
                using (var box = GUIFactory.CreateNewProjectBox())
                using (var timer = new Timer { Interval = 200 })
                {
                    var popUp = (Form)typeof(NewProjectBox).GetField("ToothDefinition", members).GetValue(box);
                    var bow = (ToothBowPanel)typeof(NewProjectBox).GetProperty("ToothBow", members).GetValue(box, null);
                    timer.Tick += (s, e) =>
                    {
                        timer.Stop();
                        onMouseDown.Invoke(bow.LowerJawTeeth[2], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0) });
                        windowEnabled.Add((bool)isEnabled.Invoke(null, new object[] { popUp.Handle }));
                        box.CloseWithSelectedAction(ActionType.Cancel);
                    };
                    owner.Show();
                    for (int i = 0; i < 2; i++)
                    {
                        box.Reset();
                        timer.Start();
                        box.ShowModal(owner);
                    }
                }
            }) { IsBackground = true };
            uiThread.SetApartmentState(System.Threading.ApartmentState.STA);
            uiThread.Start();
            uiThread.Join();

            Assert.Equal(new[] { true, true }, windowEnabled);
        }

        /// <summary>
        /// A Full impression project with crowns in both jaws (the impression feature granted): the upper jaw's
        /// presentation menu offers the impression, and with it chosen there, as a click on the item chooses it, the
        /// project is accepted; before, the menus' items and the valid lists named the presentations differently and
        /// none was enabled.
        /// </summary>
        [Fact]
        public void FullImpressionWithBothJawsIsAcceptedWithTheImpressionChosen()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Instance;
            SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures = new SO.Licensing.FeatureList(new SO.Licensing.Feature[] { new SO.Licensing.ImpressionScanFeature() });
            DentalScanOptions.InitializeScanOptions(SO.ScannerInfo.DeviceInfo.Current, SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures, false);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = Tools.ScanModeTypes.FullImpression };
            foreach (int isoNumber in new[] { 14, 36 })
            {
                var tooth = new ToothInfo { IsoNumber = isoNumber, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                (isoNumber < 30 ? definition.Jaws.Upper : definition.Jaws.Lower).Teeth[tooth.Index] = tooth;
            }
            var project = new DentalProjectModel("Case 49", "", new FolderPath(Path.GetTempPath()), definition, DentalProjectProvider.SelnoTia);

            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                FlatGUIActivityInterfacer.SetDentalProject(project, box);
                Assert.Equal(SO.Resources.ResourceManager.Instance.NEW_PROJECT_IMPRESSION_PROJECT_MUST_HAVE_IMPRESSION, box.GetValidationError());
                var impression = (FlatImageButton)typeof(NewProjectBox).GetProperty("PresentationModeButtonImpressionUpperJaw", members).GetValue(box, null);
                Assert.True(impression.Enabled);
                typeof(Control).GetMethod("OnClick", members).Invoke(impression, new object[] { EventArgs.Empty });

                Assert.Equal(Tools.PresentationType.Impression, box.PresentationModeUpperJaw);
                Assert.Null(box.GetValidationError());
            }
        }

        /// <summary>
        /// A project saved with the hybrid presentation of its jaw (the hybrid feature granted) holds 128, the number
        /// the workflow guide compares with, and opened again as the main window opens a saved project (checked,
        /// then loaded into the box) keeps it; before, the box's hybrid item and the valid list had other values and
        /// the check put every tooth presentation back.
        /// </summary>
        [Fact]
        public void SavedHybridProjectOpensWithItsHybridJaw()
        {
            SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures = new SO.Licensing.FeatureList(new SO.Licensing.Feature[] { new SO.Licensing.HybridScanFeature() });
            DentalScanOptions.InitializeScanOptions(SO.ScannerInfo.DeviceInfo.Current, SO.ScannerInfo.DeviceInfo.Current.ActivatedFeatures, false);
            string folder = Path.Combine(Path.GetTempPath(), "hybrid-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var definition = new DentalDefinition { ProjectType = DentalJobType.Patient, ScanMode = Tools.ScanModeTypes.OneJaw };
            var tooth = new ToothInfo { IsoNumber = 14, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            definition.Jaws.Upper.PresentationMode = Tools.PresentationType.HybridScan;
            var saved = new DentalProjectModel("Case 51", "", new FolderPath(folder), definition, DentalProjectProvider.SelnoTia);
            Assert.True(Activity.ProjectIO.SaveProject(saved, new Activity.ViewModels.Osw.TabListVm(), null));
            Assert.Contains("<UpperPresentationMode>128</UpperPresentationMode>", File.ReadAllText(Path.Combine(folder, "Case 51.sop")));

            var project = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(new SopFilePath(Path.Combine(folder, "Case 51.sop")));
            if (!DentalExpert.IsDentalDefinitionValid(project.DentalDefinition))
                DentalExpert.EnsureValidityOfDefinition(project.DentalDefinition);
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                FlatGUIActivityInterfacer.SetDentalProject(project, box);

                Assert.Equal(Tools.PresentationType.HybridScan, box.PresentationModeUpperJaw);
                Assert.Null(box.GetValidationError());
            }
        }

        /// <summary>
        /// A multi case project: the box shows the holder's twelve slots (HardwareDB.xml), refuses OK while no die
        /// is chosen and accepts two dies clicked on the holder; the project's first tab, as the window makes it
        /// from the workflow guide, is the multi-die scan of those two slots, which the scan procedure starts as
        /// such and the guide counts as done (the guide, the measurement factory and the tab named the multi case
        /// WAXUP, MultiCaseMasterlayer and MultiDie, the multi-case checks MultiScan: no tab was made).
        /// </summary>
        [Fact]
        public void MultiCaseProjectWithTwoDiesGetsItsMultiDieTab()
        {
            const BindingFlags members = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            using (var box = GUIFactory.CreateNewProjectBox())
            {
                box.Reset();
                box.JobType = DentalJobType.MultiCase;
                var holder = (SO_DentalControls.MultiDieSelectionControl)typeof(NewProjectBox).GetProperty("MultiDieSelection", members).GetValue(box, null);
                Assert.Equal(SO.Resources.ResourceManager.Instance.NEW_PROJECT_DEFINE_MULTICASE, box.GetValidationError());

                typeof(SO_DentalControls.MultiDieSelectionControl).GetMethod("PlaceSlots", members).Invoke(holder, null);
                foreach (int slot in new[] { 0, 1 })
                {
                    var midpoint = holder.SlotCircles[slot].Midpoint;
                    typeof(Control).GetMethod("OnMouseClick", members).Invoke(holder, new object[] { new MouseEventArgs(MouseButtons.Left, 1, (int)midpoint.X, (int)midpoint.Y, 0) });
                }

                Assert.Equal(12, holder.SlotCircles.Length);
                Assert.Null(box.GetValidationError());
                var project = new DentalProjectModel("Case 49", "", new FolderPath(Path.GetTempPath()), box.GetDentalDefinition(), DentalProjectProvider.SelnoTia);
                var arches = DentalArch.CreateDentalArchesFrom(project.DentalDefinition);
                var guide = new Activity.Workflow.WorkflowGuide(arches, project);
                var tabs = new System.Collections.Generic.List<Measurement>();
                tabs.Add(Activity.Workflow.MeasurementFactory.CreateMeasurement(project, arches, tabs, guide.GetNextWorkflowInstruction(tabs), false));

                var tab = Assert.IsType<Activity.MultiCaseMeasurement>(tabs[0]);
                Assert.True(tab.MeasurementCategory.IsMultiCase);
                Assert.Equal(2, tab.Holder.SlotCountToBeScanned);
                Assert.Equal(Activity.Workflow.WorkflowInstruction.InstructionType.End, guide.GetNextWorkflowInstruction(tabs).Type);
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

                // Opened again, as the main window loads a saved project into a new box, it keeps its upper jaw.
                var project = new DentalProjectModel("Case 10", "", new FolderPath(Path.GetTempPath()), box.GetDentalDefinition(), DentalProjectProvider.SelnoTia);
                using (var reopened = GUIFactory.CreateNewProjectBox())
                {
                    reopened.Reset();
                    FlatGUIActivityInterfacer.SetDentalProject(project, reopened);
                    reopened.ProjectContext = NewProjectBox.ProjectContextType.Existing;

                    Assert.False(reopened.GetDentalDefinition().Jaws.Upper.IsEmpty);
                    Assert.Null(reopened.GetValidationError());
                }
            }
        }
    }
}
