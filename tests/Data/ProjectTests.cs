/*
 * Saves and loads dental projects through Activity.ProjectIO and DentalProjectModel and checks
 * what comes back. SaveProject writes a .sop file, which is read again by
 * CreateDentalProjectModelFromSelnoTiaProjectFormat, MeasurementSerializer.Import or
 * TryingToLoadNSWProject. Hand-written .sop and .dentalProject files test the readers on their
 * own. The constructor sets the session-wide SO_App.Current once and creates the DeviceInfo
 * instance on the test folder, since project code needs both. Tests that make measurements attach
 * StatusUpdate to the static Measurement.StatusUpdateRequested event only while they work and
 * detach it afterwards, so no handler stays attached across tests. The file cache test changes a
 * global setting and restores it in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using BelvoVex;
using DentInfoModul;
using Tools;
using TorneLin;
using Xunit;

namespace Activity.Tests.Data
{
    public class ProjectTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "DataProjectTests_" + Guid.NewGuid().ToString("N"));

        public ProjectTests()
        {
            Directory.CreateDirectory(m_folder);
            // The program starts its session and reads the scanner's description before it opens a project.
            if (SO_Reflection.SO_App.Current == null)
                SO_Reflection.SO_App.Current = new SO_Reflection.SO_ActivityApp((FolderPath)null);
            // The DeviceInfo instance is created on this test's folder each time.
            SO.ScannerInfo.DeviceInfo.CreateInstance(m_folder);
        }
        public void Dispose() { Directory.Delete(m_folder, true); }

        private string InFolder(string name) { return Path.Combine(m_folder, name); }
        /// <summary>
        /// Does nothing; it is attached as the handler of Measurement.StatusUpdateRequested while
        /// measurements are made.
        /// </summary>
        private static void StatusUpdate() { }

        private static DentalDefinition DefinitionWithCrownOn(int isoNumber)
        {
            // TwoJaws scan mode with a single stump-prepared anatomic crown.
            var definition = new DentalDefinition { ScanMode = ScanModeTypes.TwoJaws };
            var tooth = new ToothInfo { IsoNumber = isoNumber, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
            // The tooth always goes into the upper jaw, whatever its number, so callers pass upper
            // iso numbers such as 14.
            definition.Jaws.Upper.Teeth[tooth.Index] = tooth;
            return definition;
        }

        [Fact]
        public void SopProjectSavedAndLoadedAgainKeepsItsDefinition()
        {
            var model = new DentalProjectModel("Case 7", "notes", new FolderPath(m_folder), DefinitionWithCrownOn(14), DentalProjectProvider.SelnoTia) { Patient = "Doe, Jane" };
            // saved as the main window saves a workflow project
            var workflowGuide = new Activity.Workflow.WorkflowGuide(DentalArch.CreateDentalArchesFrom(model.DentalDefinition), model);
            // SaveProject writes the project name plus .sop into the project folder, here Case
            // 7.sop, which is loaded below.
            Assert.True(Activity.ProjectIO.SaveProject(model, new Activity.ViewModels.Osw.TabListVm(), workflowGuide));

            DentalProjectModel loaded = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(new SopFilePath(InFolder("Case 7.sop")));

            Assert.Equal("Case 7", loaded.ProjectName);
            Assert.Equal("Doe, Jane", loaded.Patient);
            Assert.Equal(ScanModeTypes.TwoJaws, loaded.DentalDefinition.ScanMode);
            // A fresh ToothInfo with only IsoNumber set yields the slot index of tooth 14.
            ToothInfo tooth = loaded.DentalDefinition.Jaws.Upper.Teeth[new ToothInfo { IsoNumber = 14 }.Index];
            Assert.Equal(PreparationType.Stump, tooth.Preparation);
            Assert.Equal(ReconstructionType.AnatomicCrown, tooth.Reconstruction);
        }

        /// <summary>
        /// A saved project whose tab was scanned, its point clouds named as the scanner names them (.PCM), is not
        /// empty: opened again it is asked whether to continue or start over, not restarted with its scans deleted.
        /// </summary>
        [Fact]
        public void SavedProjectWithScansOfItsTabIsNotEmpty()
        {
            var model = new DentalProjectModel("Case 28", "", new FolderPath(m_folder), DefinitionWithCrownOn(14), DentalProjectProvider.SelnoTia);
            var arches = DentalArch.CreateDentalArchesFrom(model.DentalDefinition);
            var workflowGuide = new Activity.Workflow.WorkflowGuide(arches, model);
            // The first measurement instruction of the workflow guide gives the first scan tab.
            var firstTab = workflowGuide.Instructions.First(i => i.Type == Activity.Workflow.WorkflowInstruction.InstructionType.Measurement);
            // the test plays the main window's part: it takes the measurement's status update requests
            Measurement.StatusUpdateRequested += StatusUpdate;
            // The measurement is created while the handler is attached, and the handler is
            // detached right after.
            Measurement measurement = Activity.Workflow.MeasurementFactory.CreateMeasurement(model, arches, new List<Measurement>(), firstTab, false);
            Measurement.StatusUpdateRequested -= StatusUpdate;
            var tabs = new Activity.ViewModels.Osw.TabListVm();
            tabs.AddTabVm(new Activity.ViewModels.Osw.TabVm(measurement));
            // The project is saved with the one scan tab.
            Assert.True(Activity.ProjectIO.SaveProject(model, tabs, workflowGuide));
            // The file is empty; its name, built from the measurement's BaseFileName and the scan
            // file extension, is what makes the project count as scanned.
            File.WriteAllText(InFolder(measurement.BaseFileName + "_#A261214011754_Tooth_w45h90_0" + ActivityControl.Data3D.ScanFileExtension), "");

            // The check works on the project folder alone.
            Assert.False(Activity.ProjectIO.IsProjectEmpty(new FolderPath(m_folder)));
        }

        /// <summary>
        /// A project saved with its combine tab open (a measurement of none of the types that are read back)
        /// opens again with its scan tab; before, the import threw on the combine tab.
        /// </summary>
        [Fact]
        public void SavedProjectWithItsCombineTabOpensWithItsScanTab()
        {
            var model = new DentalProjectModel("Case 29", "", new FolderPath(m_folder), DefinitionWithCrownOn(14), DentalProjectProvider.SelnoTia);
            var arches = DentalArch.CreateDentalArchesFrom(model.DentalDefinition);
            var workflowGuide = new Activity.Workflow.WorkflowGuide(arches, model);
            var firstTab = workflowGuide.Instructions.First(i => i.Type == Activity.Workflow.WorkflowInstruction.InstructionType.Measurement);
            Measurement.StatusUpdateRequested += StatusUpdate;
            Measurement measurement = Activity.Workflow.MeasurementFactory.CreateMeasurement(model, arches, new List<Measurement>(), firstTab, false);
            // the combine tab, as the combine operation makes it
            var combine = new Measurement("Combine", "Combination", null, model, ActivityControl.Scanner.Instance)
                { DentalArch = new DentalArch(JawType.Both), MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.CombineMeshRegistration) };
            var tabs = new Activity.ViewModels.Osw.TabListVm();
            tabs.AddTabVm(new Activity.ViewModels.Osw.TabVm(measurement));
            tabs.AddTabVm(new Activity.ViewModels.Osw.TabVm(combine));
            Assert.True(Activity.ProjectIO.SaveProject(model, tabs, workflowGuide));
            // The saved .sop is parsed into an XmlDocument because Import takes the parsed
            // document together with the model.
            var sop = new XmlDocument();
            sop.Load(InFolder("Case 29.sop"));

            List<Measurement> loaded = Activity.Workflow.MeasurementSerializer.Import(sop, model);
            // Import builds Measurement objects too, so the handler is removed only after it
            // returns.
            Measurement.StatusUpdateRequested -= StatusUpdate;

            // Only the scan tab comes back; the combine tab is left out, and no exception is
            // thrown.
            Assert.Equal(new[] { measurement.BaseFileName }, loaded.Select(m => m.BaseFileName));
        }

        [Fact]
        public void SopOfThePlainScanTypeIsAPatientsProject()
        {
            // A .sop with project type Scan and nothing else.
            File.WriteAllText(InFolder("scan.sop"), "<ActivityProject><DentalProject><ProjectType>Scan</ProjectType></DentalProject></ActivityProject>");

            // The Scan type is read as DentalJobType.Patient.
            Assert.Equal(DentalJobType.Patient, DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(new SopFilePath(InFolder("scan.sop"))).DentalDefinition.ProjectType);
        }

        [Fact]
        public void SopWithoutDentalProjectIsRefused()
        {
            // The root holds a ProjectName but no DentalProject element.
            File.WriteAllText(InFolder("empty.sop"), "<ActivityProject><ProjectName Value=\"x\" /></ActivityProject>");

            Assert.Throws<ArgumentException>(() => DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(new SopFilePath(InFolder("empty.sop"))));
        }

        /// <summary>
        /// A project of the new scan workflow is saved without a workflow guide (its Workflow value is false), as
        /// the main window saves it, and opens again in the new scan workflow with its teeth.
        /// </summary>
        [Fact]
        public void NewScanWorkflowProjectSavedReadsBackAsOne()
        {
            DentalDefinition definition = DefinitionWithCrownOn(14);
            // AllIn scan mode replaces the TwoJaws mode set by the helper.
            definition.ScanMode = ScanModeTypes.AllIn;
            var model = new DentalProjectModel("Case 34", "", new FolderPath(m_folder), definition, DentalProjectProvider.SelnoTia);
            // No workflow guide is passed, which is how a project of the new scan workflow is
            // saved.
            Assert.True(Activity.ProjectIO.SaveProject(model, new Activity.ViewModels.Osw.TabListVm(), null));

            // The saved .sop is recognised as a project of the new scan workflow before it is
            // loaded as a model.
            Assert.True(Activity.ProjectHandling.TryingToLoadNSWProject(new FilePath(InFolder("Case 34.sop"))));
            DentalProjectModel loaded = DentalProjectModel.CreateDentalProjectModelFromSelnoTiaProjectFormat(new SopFilePath(InFolder("Case 34.sop")));
            Assert.Equal(ScanModeTypes.AllIn, loaded.DentalDefinition.ScanMode);
            Assert.Equal(PreparationType.Stump, loaded.DentalDefinition.Jaws.Upper.Teeth[new ToothInfo { IsoNumber = 14 }.Index].Preparation);
        }

        [Fact]
        public void DentalProjectFileIsLoadedIntoTheModel()
        {
            // The project name comes from the file name without its extension, Case 8, and the
            // patient is built as last name, comma, first name.
            File.WriteAllText(InFolder("Case 8.dentalProject"),
                "<Treatment><Patient><PatientFirstName>Jane</PatientFirstName><PatientName>Doe</PatientName></Patient>" +
                "<Teeth><Tooth><Number>36</Number><PreparationType>Stump</PreparationType><ReconstructionType>AnatomicCrown</ReconstructionType></Tooth></Teeth></Treatment>");

            DentalProjectModel loaded = DentalProjectModel.CreateDentalProjectModelFromWelnodorProjectFormat(new DentalProjectFilePath(InFolder("Case 8.dentalProject")));

            Assert.Equal("Case 8", loaded.ProjectName);
            Assert.Equal("Doe, Jane", loaded.Patient);
            // Tooth 36 has an iso number above 30, so it lands in the lower jaw.
            Assert.Equal(ReconstructionType.AnatomicCrown, loaded.DentalDefinition.Jaws.Lower.Teeth[new ToothInfo { IsoNumber = 36 }.Index].Reconstruction);
        }

        [Fact]
        public void DentalArchSavedAndLoadedAgainKeepsItsTeeth()
        {
            DentalArch upper = DentalArch.CreateDentalArchesFrom(DefinitionWithCrownOn(14)).Upper;
            int index = new ToothInfo { IsoNumber = 14 }.Index;
            // Save writes the given name plus .xml into the folder, here upper.xml.
            upper.Save(m_folder, "upper");

            // The arch is made as LowerJaw, so the assertion below shows that the jaw type is
            // taken from the file.
            var loaded = new DentalArch(JawType.LowerJaw);
            loaded.Load(new FilePath(InFolder("upper.xml")));

            Assert.Equal(JawType.UpperJaw, loaded.JawType);
            // A stump with an anatomic crown is stored as emt_SIMPLECOPING, and the next slot
            // stays emt_EMPTY, so no other tooth was filled.
            Assert.Equal(eMType.emt_SIMPLECOPING, loaded.GetSingleTooth(index).Type);
            Assert.Equal(eMType.emt_EMPTY, loaded.GetSingleTooth(index + 1).Type);
        }

        [Fact]
        public void ProjectBackFromTheFileCacheKeepsTheHiddenFilesOfItsSubfolders()
        {
            // FileCachePath is a global setting, so its old value is kept and restored in finally
            // even if an assertion fails.
            DirectoryInfo cacheBefore = SO.ApplicationSettings.Properties.Settings.Default.FileCachePath;
            try
            {
                SO.ApplicationSettings.Properties.Settings.Default.FileCachePath = new DirectoryInfo(InFolder("cache"));
                Directory.CreateDirectory(InFolder(Path.Combine("case", "scans")));
                // A file with a dot name and known text, one subfolder down inside the project.
                File.WriteAllText(InFolder(Path.Combine("case", "scans", ".hidden")), "kept");
                var model = new DentalProjectModel("Case 5", "", new FolderPath(InFolder("case")), DefinitionWithCrownOn(14), DentalProjectProvider.SelnoTia);

                // Load into the cache and then retrieve from it, in that order, so the project
                // folder makes a full round trip through the cache folder.
                model.LoadIntoCache(null);
                model.RetrieveFromCache(null);

                Assert.Equal("kept", File.ReadAllText(InFolder(Path.Combine("case", "scans", ".hidden"))));
            }
            finally
            {
                SO.ApplicationSettings.Properties.Settings.Default.FileCachePath = cacheBefore;
            }
        }
    }
}
