/*
 * Tests two things. The first is Monitoring's project event log, which lives in static state
 * shared by every test and is therefore cleared in the constructor. The second is the dental case
 * logic that turns a DentalDefinition into a scan order, an articulation mode or an All-In
 * decision. The constructor also creates the DeviceInfo instance on the test folder before any
 * test runs. WithCrownsOn gives every case the same tooth setup, stump preparation with an
 * anatomic crown, on the teeth it is given.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BelvoVex;
using DentInfoModul;
using Tools;
using TorneLin;
using Xunit;
using static TorneLin.MeasurementDescription.MeasurementType;

namespace Activity.Tests.Data
{
    public class ProjectDataTests : IDisposable
    {
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "ProjectDataTests_" + Guid.NewGuid().ToString("N"));

        public ProjectDataTests()
        {
            Directory.CreateDirectory(m_folder);
            // The DeviceInfo instance is created on this test's folder before each test.
            SO.ScannerInfo.DeviceInfo.CreateInstance(m_folder);
            // The log is static, so without clearing it, entries left by an earlier test would be
            // counted here.
            Monitoring.clearLog();
        }
        public void Dispose() { Directory.Delete(m_folder, true); }

        [Fact]
        public void HistoryOfTheReportIsTakenOverWhenTheProjectIsOpenedAgain()
        {
            Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_START);
            Monitoring.add(Monitoring.ProjectEvent.close);
            // ProjectReport writes the history this way into ProjectReport.xml.
            new XElement("Report", new XElement("History", Monitoring.getLogEntries())).Save(Path.Combine(m_folder, "ProjectReport.xml"));
            // The log is cleared before importing, so the two entries counted afterwards must come
            // from the file.
            Monitoring.clearLog();

            // Reads ProjectReport.xml from the folder, with the History element inside Report as
            // it was saved above.
            Monitoring.importLogEntries(m_folder);

            Assert.Equal(2, Monitoring.getLogEntries().Count());
            // The imported close event is what marks the project closed.
            Assert.True(Monitoring.isProjectClosed());
        }

        [Fact]
        public void OpenProjectHasNoTotalTime()
        {
            Monitoring.add(Monitoring.ProjectEvent.DATACAPTURING_3DSCAN_START);

            Assert.False(Monitoring.isProjectClosed());
            // Without a close event the total time is an empty string, not a zero duration.
            Assert.Equal(string.Empty, Monitoring.getTotalProjectTime());
        }

        private static DentalDefinition WithCrownsOn(DentalDefinition definition, params int[] isoNumbers)
        {
            foreach (int isoNumber in isoNumbers)
            {
                // A tooth with an iso number below 30 goes into the upper jaw and any other into
                // the lower, so 14 goes up while 36 and 46 go down; tooth.Index picks the slot in
                // that jaw's Teeth.
                var tooth = new ToothInfo { IsoNumber = isoNumber, Preparation = PreparationType.Stump, Reconstruction = ReconstructionType.AnatomicCrown };
                (isoNumber < 30 ? definition.Jaws.Upper : definition.Jaws.Lower).Teeth[tooth.Index] = tooth;
            }
            // The definition is changed in place and returned, so the call can be used inside an
            // object initializer expression.
            return definition;
        }

        [Fact]
        public void FullbiteCaseDropsTheBiteScansAndIsArticulatedOnThePhysicalArticulator()
        {
            var definition = WithCrownsOn(new DentalDefinition { ScanMode = ScanModeTypes.TwoJaws }, 14, 36);
            // Only the upper jaw gets FULLBITE presentation, and that is enough for neither bite
            // scan to appear.
            definition.Jaws.Upper.PresentationMode = PresentationType.FULLBITE;
            var model = new DentalProjectModel("Case 8", "", new FolderPath(m_folder), definition, DentalProjectProvider.SelnoTia);

            // The order is checked as a collection of measurement types with DoesNotContain.
            var order = ScanOrderFactory.CreateScanOrder(DentalArch.CreateDentalArchesFrom(definition), model);

            Assert.DoesNotContain(AllCasesBiteUpper, order);
            Assert.DoesNotContain(AllCasesBiteLower, order);
            Assert.Equal(TorneLin.Articulation.ArticulationMode.BasedOnPhysicalArticulator, model.Articulation.Mode);
        }

        /// <summary>
        /// Crowns on 14 and 46 fit the All-In universal plate the shipped hardware file holds, so DentalExpert offers
        /// All-In for them; before, the file held no plate and the look-up threw, and no project with teeth in both
        /// jaws opened.
        /// </summary>
        [Fact]
        public void CrownsInBothJawsFitTheAllInUniversalPlate()
        {
            // Crowns on 14 and 46 put one tooth in each jaw of a patient project.
            var definition = WithCrownsOn(new DentalDefinition { ProjectType = DentalJobType.Patient }, 14, 46);

            Assert.True(DentalExpert.FulfillsAllInRequirements(definition));
        }
    }
}
