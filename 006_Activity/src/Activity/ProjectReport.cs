/*
 * Builds an XML summary of a dental scan project and saves it as ProjectReport.xml in the project
 * directory. CreateProjectReport gathers software and device identifiers, project metadata, the
 * monitored duration and history, then asks CreateScanTabsReport for the scan tab elements.
 * CreateScanTabsReport groups the workflow guide's instructions into upper jaw, lower jaw and
 * vestibular tabs and turns each measurement type into an element through ReportForType.
 * ReportForType looks up the first existing measurement of that type to derive its state and
 * presentation mode. Occlusal contact measurements are reported separately, one tab element each.
 */
using ActivityControl;
using SO;
using TorneLin;
using SO.Version;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Activity.Workflow;
using SO_ScanPlanning;
using Tools;
using Res = SO.Resources.ResourceManager;
using ScanInfo = SO.ScannerInfo.DeviceInfo;
using MeasurementType = TorneLin.MeasurementDescription.MeasurementType;

namespace Activity
{
    internal static class ProjectReport
    {
        /// <summary>
        /// Generates and saves the ProjectReport.xml file.
        /// </summary>
        /// <param name="projectModel">The projectmodel beeing the base for the report.</param>
        /// <param name="workflowGuide">The WorkflowGuide beeing the base for the report.</param>
        /// <param name="newScanWorkflow">The NewScanWorkflow beeing the base for the report.</param>
        /// <param name="existingMeasurements">All measurements.</param>
        /// <param name="scanner">The scanner beeing the base for the report.</param>
        /// <param name="projectFinished">A bool indicating, if the project is finished.</param>
        public static void CreateProjectReport(DentalProjectModel projectModel, WorkflowGuide workflowGuide, NewScanWorkflow newScanWorkflow, IEnumerable<Measurement> existingMeasurements, Scanner scanner, bool projectFinished)
        {
            // With no project model there is nothing to name or save, so no report file is
            // written.
            if (projectModel == null)
            {
                return;
            }

            // TotalDuration stays an empty element unless Monitoring reports the project as
            // closed, so a report for an open project carries no duration.
            string projectDuration = string.Empty;
            if (Monitoring.isProjectClosed())
            { 
                projectDuration = Monitoring.getTotalProjectTime();
            }

            // The device type and the sensor id both fall back to the text NoScannerMode when no
            // value is available, so the report can still be written without hardware identifiers.
            string device = ScanInfo.Current.getScannerName() ?? "NoScannerMode";
            string sensor = scanner.GetEEPROMSensorID() != null
                                ? scanner.GetEEPROMSensorID().ToString()
                                : "NoScannerMode";

            // Element layout is Report with Version, SoftwareVersion, DeviceUsed/Sensor, Project
            // (including ScanTabs) and History, and Version is the literal 1 for every report.
            // SoftwareVersion prefers the OEM product version setting and uses VersionProvider
            // only when that setting is null or empty.
            XElement projectReport = new XElement("Report",
            new XElement("Version", "1"),
            new XElement("SoftwareVersion", (string.IsNullOrEmpty(SystemSettings.Instance.OemProductVersion) ? VersionProvider.GetVersionNumberString() : SystemSettings.Instance.OemProductVersion)),
                    new XElement("DeviceUsed",
                        new XAttribute("type", device),
                        new XElement("Sensor",
                            new XAttribute("id", sensor))),
                new XElement("Project",
                        new XElement("Name", projectModel.ProjectName),
                        new XElement("Procedure", projectModel.Procedure),
                        new XElement("ScanMode", projectModel.DentalDefinition.ScanMode),
                        new XElement("Complete", projectFinished ? "true" : "false"),
                        new XElement("TotalDuration", projectDuration),
                        new XElement("ScanTabs",
                                     CreateScanTabsReport(projectModel, existingMeasurements, workflowGuide, newScanWorkflow)
                                          .Select(scanTab => new XElement(scanTab)))),
                new XElement("History", Monitoring.getLogEntries())
           );

            // XElement.Save overwrites an existing file, so each call replaces the previous report
            // with the current state.
            projectReport.Save(projectModel.ProjectDirectory + @"ProjectReport.xml");
        }

        /// <summary>
        /// Builds the element for one measurement type. Its name is a shortened form of the type
        /// name. A State child tells whether the first existing measurement of that type shows a
        /// mesh, point cloud files or nothing. Only jaw, waxup and scan body elements also get a
        /// PresentationMode child.
        /// </summary>
        private static XElement ReportForType(MeasurementType type, IEnumerable<Measurement> existingMeasurement)
        {
            // Only the first measurement of the type is considered, so later measurements of the
            // same type do not affect the reported state.
            Measurement measurement = existingMeasurement.GetFirstOfType(type);
            // Mesh takes priority over point cloud files, so a measurement showing both is
            // reported as Meshed. A missing measurement is reported as Empty.
            string scanMode = measurement != null
                        ? measurement.IsShowingMeshFile()
                            ? "Meshed"
                            : measurement.IsShowingPcmFiles()
                                ? "Scanned"
                                : "Empty"
                        : "Empty";
            // Without a measurement the mode is Undefined. With one it is the enum name, which the
            // checks below rename for two values.
            string presentationMode = measurement != null
                        ? measurement.ScanInfo.PresentationMode.ToString()
                        : "Undefined";

            // Every2ndTooth is reported as SecondDie and EveryTooth as SingleTooth. Every other
            // mode keeps its enum name unchanged.
            if (presentationMode.Equals(nameof(PresentationType.Every2ndTooth)))
            {
                presentationMode = "SecondDie";
            }
            else if (presentationMode.Equals(nameof(PresentationType.EveryTooth)))
            {
                presentationMode = "SingleTooth";
            }

            // The jaw suffix is removed so that upper and lower variants share one element name.
            // For example, a type named AbutmentOfLowerJaw becomes Abutment here and Scanbody
            // below. Replace removes every occurrence of the text, not only the trailing one.
            string type_name = type.ToString();
            if (type_name.EndsWith("OfUpperJaw"))
            { 
                type_name = type_name.Replace("OfUpperJaw", "");
            }else if (type_name.EndsWith("OfLowerJaw"))
            { 
                type_name = type_name.Replace("OfLowerJaw", "");
            }

            // Antagonist and Abutment are reported as Mushbite and Scanbody. The renaming must
            // happen before the list check below, which tests for Scanbody rather than Abutment.
            if (type_name.Equals("Antagonist"))
            {
                type_name = "Mushbite";
            }
            if (type_name.Equals("Abutment"))
            {
                type_name = "Scanbody";
            }

            XElement resultingXML = new XElement(type_name,
                            new XElement("State", scanMode));

            // The comparison uses the renamed name, so abutment types qualify through Scanbody.
            // Every other name, Mushbite included, gets only the State child.
            if (new[] { nameof(MeasurementDescription.MeasurementType.UpperJaw), nameof(MeasurementDescription.MeasurementType.LowerJaw), nameof(MeasurementDescription.MeasurementType.Waxup), "Scanbody"}.Contains(type_name))
            {
                resultingXML.Add(new XElement("PresentationMode", presentationMode));
            }

            return resultingXML;
        }

        /// <summary>
        /// Creates the scanTabs for the report.
        /// </summary>
        /// <param name="projectModel">The projectmodel beeing the base for the report.</param>
        /// <param name="workflowGuide">The WorkflowGuide beeing the base for the report.</param>
        /// <param name="newScanWorkflow">The NewScanWorkflow beeing the base for the report.</param>
        /// <param name="existingMeasurements">All measurements.</param>
        private static List<XElement> CreateScanTabsReport(DentalProjectModel projectModel,
                                               IEnumerable<Measurement> existingMeasurements,
                                               WorkflowGuide workflowGuide,
                                               NewScanWorkflow newScanWorkflow)
        {
            // In the workflow guide case, tabs come out in the order upper jaw, lower jaw,
            // vestibular, then one element per occlusal contact measurement. With a null project
            // model the list is returned empty.
            List<XElement> scanTabsXml = new List<XElement>();

            if (projectModel == null)
                return scanTabsXml;

            List<MeasurementType> additionalMeasurementTypes = new List<MeasurementType>();

            if (projectModel.IsNewScanWorkflow() && newScanWorkflow != null)
            {
                foreach (ViewUI uiVm in newScanWorkflow.UserInteractionUserInterfaces)
                {
                    var tabType = uiVm.MeasurementType;
                }
            }
            else if (workflowGuide != null)
            {
                // The tab element takes the type of the first upper jaw main instruction. The
                // query is lazy, so Any and First each run it over the instructions again.
                var upperJawMainMeasurement = workflowGuide.Instructions.Where((WorkflowInstruction i) => (i.MeasurementType.IsUpperJaw && i.MeasurementType.IsMainJaw)).Select<WorkflowInstruction, MeasurementType>((WorkflowInstruction i) => i.MeasurementType.Type);
                if (upperJawMainMeasurement.Any())
                {
                    XElement upperJawTabXml = ReportForType(upperJawMainMeasurement.First(), existingMeasurements);
                    // Every non-main upper jaw instruction becomes a child of the tab element, in
                    // instruction order. Without a main upper jaw instruction these are not
                    // reported at all.
                    foreach (MeasurementType type in workflowGuide.Instructions.Where((WorkflowInstruction i) => i.MeasurementType.IsUpperJaw && !i.MeasurementType.IsMainJaw).Select<WorkflowInstruction, MeasurementType>((WorkflowInstruction i) => i.MeasurementType.Type))
                    {
                        XElement measurementXml = ReportForType(type, existingMeasurements);
                        upperJawTabXml.Add(measurementXml);
                    }
                    scanTabsXml.Add(upperJawTabXml);
                }
                // The lower jaw is handled the same way: the main instruction forms the tab and
                // non-main instructions are nested inside it.
                var lowerJawMainMeasurement = workflowGuide.Instructions.Where((WorkflowInstruction i) => (i.MeasurementType.IsLowerJaw && i.MeasurementType.IsMainJaw)).Select((WorkflowInstruction i) => i.MeasurementType.Type);
                if (lowerJawMainMeasurement.Any())
                {
                    XElement lowerJawTabXml = ReportForType(lowerJawMainMeasurement.First(), existingMeasurements);
                    foreach (MeasurementType type in workflowGuide.Instructions.Where((WorkflowInstruction i) => i.MeasurementType.IsLowerJaw && !i.MeasurementType.IsMainJaw).Select((WorkflowInstruction i) => i.MeasurementType.Type))
                    {
                        XElement measurementXml = ReportForType(type, existingMeasurements);
                        lowerJawTabXml.Add(measurementXml);
                    }

                    scanTabsXml.Add(lowerJawTabXml);
                }
                // The first vestibular instruction names the tab, and the loop below nests an
                // element for each vestibular instruction, that first one included.
                var vestibularMainMeasurement = workflowGuide.Instructions.Where((WorkflowInstruction i) => (i.MeasurementType.IsVestibular)).Select((WorkflowInstruction i) => i.MeasurementType.Type);
                if (vestibularMainMeasurement.Any())
                {
                    XElement vestibularTabXml = ReportForType(vestibularMainMeasurement.First(), existingMeasurements);
                    foreach (MeasurementType type in workflowGuide.Instructions.Where((WorkflowInstruction i) => (i.MeasurementType.IsVestibular)).Select((WorkflowInstruction i) => i.MeasurementType.Type))
                    {
                        XElement measurementXml = ReportForType(type, existingMeasurements);
                        vestibularTabXml.Add(measurementXml);
                    }

                    scanTabsXml.Add(vestibularTabXml);
                }
                // Occlusal contact is taken from the existing measurements rather than from the
                // instructions. Each measurement becomes its own top-level tab with an empty Cut
                // child.
                foreach (Measurement existingMeasurement in existingMeasurements.GetAllOfType(MeasurementType.OcclusalContact))
                {
                    string scanMode =
                        (existingMeasurement != null
                            ? existingMeasurement.IsShowingMeshFile()
                                ? "Meshed"
                                : existingMeasurement.IsShowingPcmFiles()
                                    ? "Scanned"
                                    : "Empty"
                            : "Empty");

                    // Unlike ReportForType, a missing measurement gives an empty presentation mode
                    // here. The enum name is written without the SecondDie or SingleTooth
                    // renaming.
                    string presentationMode = existingMeasurement != null
                        ? existingMeasurement.ScanInfo.PresentationMode.ToString()
                        : "";

                    XElement occlusionTabXml = new XElement(MeasurementType.OcclusalContact.ToString(),
                            new XElement("State", scanMode),
                            new XElement("PresentationMode", presentationMode),
                            new XElement("Cut", ""));

                    scanTabsXml.Add(occlusionTabXml);
                }
            }

            // A tab is written for each type whether or not a measurement exists. With at least
            // one measurement, State and PresentationMode come from the first. With none, State is
            // Empty and PresentationMode is blank.
            foreach (MeasurementType type in additionalMeasurementTypes)
            {
                var allAdditionalWithTypeType = existingMeasurements.GetAllOfType(type);
                if (allAdditionalWithTypeType.Count > 0)
                {
                    Measurement firstMeasurementWithType = allAdditionalWithTypeType[0];
                    string scanMode = firstMeasurementWithType.IsShowingMeshFile()
                              ? "Meshed"
                              : firstMeasurementWithType.IsShowingPcmFiles()
                                  ? "Scanned"
                                  : "Empty";

                    XElement addXml = new XElement(type.ToString(),
                            new XElement("State", scanMode),
                            new XElement("PresentationMode", firstMeasurementWithType.ScanInfo.PresentationMode.ToString()),
                            new XElement("Cut", "")
                        );
                    scanTabsXml.Add(addXml);
                }
                else
                {
                    XElement addXml = new XElement(type.ToString(),
                            new XElement("State", "Empty"),
                            new XElement("PresentationMode", ""),
                            new XElement("Cut", "")
                        );
                    scanTabsXml.Add(addXml);
                }
            }

            return scanTabsXml;
        }
    }
}
