/*
 * Saves a dental project as an indented XML ".sop" file and reads its articulation data back into
 * the project model. SaveProject writes the sections in a fixed order: version and OEM info,
 * project name, sensor, workflow flag, the model's own XML, articulation transforms and names,
 * articulator settings, the measurement tabs, and finally the ExportFiles list built by
 * WriteExportFileSectionIntoSop. ParseSelnoTiaProjectFile reads back only the articulation mode,
 * transforms, timestamps, jaw measurement names and the current measurement. The remaining helpers
 * inspect or change a project folder: they count tabs, detect workflow projects, test for
 * emptiness, delete or rename files and make backups.
 */
#region UsingDirectives

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Activity.ViewModels.Osw;
using Activity.Workflow;
using DentInfoModul;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO.Resources;
using SO.Version;
using TorneLin;
using BelvoVex;
using MelbeRix;
using RaltaTor;
using Tools;
using WorkflowMeasurement = Activity.Measurement;
using TConvert = Tools.TConvert;

#endregion UsingDirectives

namespace Activity
{
  /// <summary>
  /// Stateless helper class. Its only field is the shared resource manager used for the save error
  /// dialog. Every method takes the paths and models it works on as arguments.
  /// </summary>
  internal static class ProjectIO
  {
    /// <summary>
    /// Supplies the localized text and title of the message box that SaveProject shows when saving
    /// fails.
    /// </summary>
    private static readonly ResourceManager s_resources = ResourceManager.Instance;

    /// <summary>
    /// Writes the "ExportFiles" element: one child per exported mesh, named after the measurement
    /// type, with the bare file name in "Value". The caller must have an element open, because this
    /// method opens and closes only its own element. The articulation jaw meshes are written last,
    /// in a separate step, so the measurement loop skips any measurement that refers to the same
    /// scan.
    /// </summary>
    private static void WriteExportFileSectionIntoSop(
      DentalProjectModel projectModel, XmlTextWriter xmlWriter, IList<WorkflowMeasurement> measurements, FolderPath projectDirectory)
    {
      xmlWriter.WriteStartElement("ExportFiles");

      // Write upper- and/or lowerjaw-info, that was saved in the trafo-step
      var lowerJawMeshFileSopName = projectModel.Articulation.LowerJawMeshFileName;
      // Keeps only the file name of the articulation's lower jaw mesh, and only if that file still
      // exists. Otherwise the value is empty, and the lower jaw block near the end is skipped.
      var lowerJawMeshFile = !string.IsNullOrEmpty(lowerJawMeshFileSopName) && File.Exists(lowerJawMeshFileSopName)
        ? Path.GetFileName(lowerJawMeshFileSopName)
        : string.Empty;

      var upperJawMeshFileSopName = projectModel.Articulation.UpperJawMeshFileName;
      var upperJawMeshFile = !string.IsNullOrEmpty(upperJawMeshFileSopName) && File.Exists(upperJawMeshFileSopName)
        ? Path.GetFileName(upperJawMeshFileSopName)
        : string.Empty;

      // A vestibular tab is left out of the export list. Its presence also switches off the
      // jaw-type naming of undefined measurements further down.
      var vestibularTab = measurements.FirstOrDefault(m => m.MeasurementCategory.IsVestibular);
      foreach (var measurement in measurements.Where(m => m != vestibularTab).ToList())
      {
        // A multi-case measurement writes one element per holder slot that has a mesh, each named
        // after the category and holding the name of the mesh file to be created. It is not
        // filtered against the jaw meshes.
        if (measurement.MeasurementCategory.IsMultiCase)
        {
          var multiCaseMeasurement = measurement as MultiCaseMeasurement;
          // The "as" cast gives null if an IsMultiCase measurement is not a MultiCaseMeasurement,
          // and the next line then throws.
          foreach (var dieSlot in multiCaseMeasurement.Holder.SlotsWithMeshes)
          {
            xmlWriter.WriteStartElement(multiCaseMeasurement.MeasurementCategory.ToString());
            xmlWriter.WriteAttributeString("Value", dieSlot.MeshFileToBeCreated.Filename);
            xmlWriter.WriteEndElement();
          }
        }
        else
        {
          // The four stems are compared case-insensitively below. If a jaw mesh name is empty, its
          // stem is empty and StartsWith/EndsWith with a non-empty stem return false, so that test
          // does not exclude anything.
          var meshFileWithoutPath = Path.GetFileName(measurement.MeshFileName);
          var measurementFileNameWithoutPathWithoutExtension = Path.GetFileNameWithoutExtension(meshFileWithoutPath);
          var upperJawMeshFileNameWithoutPathWithoutExtension = Path.GetFileNameWithoutExtension(upperJawMeshFile);
          var lowerJawMeshFileNameWithoutPathWithoutExtension = Path.GetFileNameWithoutExtension(lowerJawMeshFile);

          // Xml-Export: ExportFiles
          if (!string.IsNullOrEmpty(meshFileWithoutPath) &&
              !upperJawMeshFileNameWithoutPathWithoutExtension.StartsWith(measurementFileNameWithoutPathWithoutExtension, StringComparison.OrdinalIgnoreCase) &&
              !upperJawMeshFileNameWithoutPathWithoutExtension.EndsWith(measurementFileNameWithoutPathWithoutExtension, StringComparison.OrdinalIgnoreCase) &&
              !lowerJawMeshFileNameWithoutPathWithoutExtension.StartsWith(measurementFileNameWithoutPathWithoutExtension, StringComparison.OrdinalIgnoreCase) &&
              !lowerJawMeshFileNameWithoutPathWithoutExtension.EndsWith(measurementFileNameWithoutPathWithoutExtension, StringComparison.OrdinalIgnoreCase) &&
              !measurementFileNameWithoutPathWithoutExtension.Equals(projectModel.Articulation.UpperJawMeasurementName, StringComparison.OrdinalIgnoreCase) &&
              !measurementFileNameWithoutPathWithoutExtension.Equals(projectModel.Articulation.LowerJawMeasurementName, StringComparison.OrdinalIgnoreCase) &&
              File.Exists(Path.Combine(projectDirectory.Path, meshFileWithoutPath)))
          {
            // An upper or lower jaw measurement is left out here when the matching articulation
            // mesh exists, because that mesh is written as the jaw entry after the loop.
            // CongruentPair_LowerJaw measurements are never listed.
            if (!(measurement.MeasurementCategory == MeasurementDescription.MeasurementType.UpperJaw &&
                  upperJawMeshFile != string.Empty))
            {
              if (!(measurement.MeasurementCategory == MeasurementDescription.MeasurementType.LowerJaw &&
                    lowerJawMeshFile != string.Empty))
              {
                if (!(measurement.MeasurementCategory == MeasurementDescription.MeasurementType.CongruentPair_LowerJaw))
                {
                  // An undefined measurement that has a dental arch, in a project without a
                  // vestibular tab, is named UpperJaw or LowerJaw after its arch's jaw type. Any
                  // other jaw type keeps the undefined category's name.
                  if (measurement.MeasurementCategory.IsUndefined && measurement.DentalArch != null && vestibularTab == null)
                  {
                    xmlWriter.WriteStartElement(
                      (measurement.DentalArch.JawType == JawType.UpperJaw ? new MeasurementDescription(MeasurementDescription.MeasurementType.UpperJaw) : measurement.DentalArch.JawType == JawType.LowerJaw ? new MeasurementDescription(MeasurementDescription.MeasurementType.LowerJaw) : measurement.MeasurementCategory).Type.ToString());
                  }
                  else
                  {
                    xmlWriter.WriteStartElement(measurement.MeasurementCategory.Type.ToString());
                  }
                  xmlWriter.WriteAttributeString("Value", meshFileWithoutPath);
                  xmlWriter.WriteEndElement();
                }
              }
            }
          }
        }
      }

      // The lower jaw entry is written only when the articulation lower jaw mesh file exists. It
      // is written before the upper jaw entry.
      if (lowerJawMeshFile.Length > 0)
      {
        // Once articulation is finished, the workflow XML named after the lower jaw measurement is
        // copied to a name matching the mesh. For example, "UK1.xml" becomes "<mesh stem>.xml",
        // and an existing target is deleted first so File.Copy cannot fail on it. The source file
        // is kept.
        if (projectModel.Articulation.IsFinished)
        {
          // rename the lowerjaw xml file
          if (projectModel.Articulation.LowerJawMeasurementName.Length > 0)
          {
            var wfXmlNameLowerJaw = Path.Combine(projectDirectory.Path, projectModel.Articulation.LowerJawMeasurementName + ".xml");
            var newXmlNameLowerJaw = Path.Combine(projectDirectory.Path, Path.GetFileNameWithoutExtension(lowerJawMeshFile) + ".xml");
            // String.Equals is ordinal and case-sensitive here, so two paths that differ only in
            // case still lead to a copy.
            if (!wfXmlNameLowerJaw.Equals(newXmlNameLowerJaw))
            {
              if (File.Exists(wfXmlNameLowerJaw))
              {
                if (File.Exists(newXmlNameLowerJaw))
                {
                  File.Delete(newXmlNameLowerJaw);
                }
                File.Copy(wfXmlNameLowerJaw, newXmlNameLowerJaw);
              }
            }
          }
        }

        xmlWriter.WriteStartElement(MeasurementDescription.MeasurementType.LowerJaw.ToString());
        xmlWriter.WriteAttributeString("Value", lowerJawMeshFile);
        xmlWriter.WriteEndElement();
      }

      // Same steps as the lower jaw block, using the upper jaw mesh and measurement name.
      if (upperJawMeshFile.Length > 0)
      {
        if (projectModel.Articulation.IsFinished)
        {
          // rename the upperjaw xml file
          if (projectModel.Articulation.UpperJawMeasurementName.Length > 0)
          {
            var wfXmlNameUpperJaw = Path.Combine(projectDirectory.Path, projectModel.Articulation.UpperJawMeasurementName + ".xml");
            var newXmlNameUpperJaw = Path.Combine(projectDirectory.Path, Path.GetFileNameWithoutExtension(upperJawMeshFile) + ".xml");
            if (!wfXmlNameUpperJaw.Equals(newXmlNameUpperJaw))
            {
              if (File.Exists(wfXmlNameUpperJaw))
              {
                if (File.Exists(newXmlNameUpperJaw))
                {
                  File.Delete(newXmlNameUpperJaw);
                }
                File.Copy(wfXmlNameUpperJaw, newXmlNameUpperJaw);
              }
            }
          }
        }

        xmlWriter.WriteStartElement(MeasurementDescription.MeasurementType.UpperJaw.ToString());
        xmlWriter.WriteAttributeString("Value", upperJawMeshFile);
        xmlWriter.WriteEndElement();
      }

      xmlWriter.WriteEndElement(); // ExportFiles
    }

    /// <summary>
    /// Writes the whole project to "&lt;trimmed project name&gt;.sop" in the project directory and
    /// overwrites any existing file. Returns false for a null model or on any exception; the
    /// exception is logged and shown in a message box. Returns true otherwise. The writer is closed
    /// in every case.
    /// </summary>
    public static bool SaveProject(DentalProjectModel projectModel, TabListVm tabListVm, WorkflowGuide workflowGuide)
    {
      if (projectModel == null)
      {
        return false;
      }

      var measurements = tabListVm.Measurements;

      // The name is trimmed here and again in the ProjectName element, so surrounding spaces never
      // reach the file name or the XML.
      var filePathToProjectFile = Path.Combine(projectModel.ProjectDirectory.Path, projectModel.ProjectName.Trim() + ".sop");

      XmlTextWriter xmlWriter = null;
      try
      {
        var fi = new FileInfo(filePathToProjectFile);
        // The XML declaration is written by hand to the StreamWriter before the XmlTextWriter
        // wraps it. The writer therefore never calls WriteStartDocument, and the declaration
        // always says UTF-8.
        var sw = fi.CreateText();
        var xmlHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        sw.WriteLine(xmlHeader);
        xmlWriter = new XmlTextWriter(sw) { Formatting = Formatting.Indented };

        xmlWriter.WriteStartElement("ActivityProject");

        // Project Export enhanced with OEM Settings
        try
        {
          xmlWriter.WriteStartElement("SoftwareVersion");
          xmlWriter.WriteAttributeString("Value", VersionProvider.GetCompleteInternalVersionString() + "_" + VersionProvider.GetCommitHashString());
          xmlWriter.WriteStartElement("InternalVersion");
          xmlWriter.WriteAttributeString("Major", VersionProvider.GetMajorVersionNumber().ToString());
          xmlWriter.WriteAttributeString("Patch", VersionProvider.GetPatchNumber().ToString());
          xmlWriter.WriteEndElement(); // end InternalVersion
          xmlWriter.WriteStartElement("OEM");
          xmlWriter.WriteAttributeString("Name", OemSettings.GetCompanyMode(SO.ApplicationSettings.Properties.Settings.Default.OEM));
          // The OEM product version from system settings is used when set; otherwise the
          // application's version number string.
          xmlWriter.WriteAttributeString("Version", string.IsNullOrEmpty(SystemSettings.Instance.OemProductVersion) ? VersionProvider.GetVersionNumberString() : SystemSettings.Instance.OemProductVersion);
          xmlWriter.WriteEndElement(); // end OEM
          xmlWriter.WriteEndElement(); // end Version
        }
        catch (Exception)
        {
        }

        xmlWriter.WriteStartElement("ProjectName");
        xmlWriter.WriteAttributeString("Value", projectModel.ProjectName.Trim());
        xmlWriter.WriteEndElement(); // ProjectName

        if (projectModel != null && !string.IsNullOrEmpty(projectModel.SensorId))
        {
          //xml-Export for "Sensor":
          xmlWriter.WriteStartElement("SensorId");
          xmlWriter.WriteAttributeString("Value", projectModel.SensorId);
          xmlWriter.WriteEndElement(); // SensorId
        }

        //Xml-Export for "Workflow":
        if (workflowGuide != null)
        {
          xmlWriter.WriteStartElement("Workflow");
          xmlWriter.WriteAttributeString("Value", "true");
          xmlWriter.WriteEndElement(); // Workflow
        }
        else
        {
          xmlWriter.WriteStartElement("Workflow");
          xmlWriter.WriteAttributeString("Value", "false");
          xmlWriter.WriteEndElement(); // Workflow
        }

        projectModel?.SerializeToXml().WriteTo(xmlWriter);

        //Xml-Export for "UpperJaw-LowerJaw-Transformation":
        xmlWriter.WriteStartElement("UpperJaw-LowerJaw-Transformation");
        xmlWriter.WriteStartElement("Trafoparams");
        xmlWriter.WriteAttributeString("Value", SystemSettings.Instance.AntagonistArticulatorTrafo);
        xmlWriter.WriteEndElement(); // Trafoparams
        xmlWriter.WriteEndElement(); // UpperJaw-LowerJaw-Transformation

        // The Verzahnung section is always written with two empty values.
        xmlWriter.WriteStartElement("Verzahnung");
        xmlWriter.WriteStartElement("TrafoOK");
        xmlWriter.WriteAttributeString("Value", string.Empty);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("TrafoUK");
        xmlWriter.WriteAttributeString("Value", string.Empty);
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement(); // Verzahnung

        //Xml-Export für ArticulationInfo:
        xmlWriter.WriteStartElement("ArticulationInfo");
        // Each transform below is written only if it is not null. Its first 16 entries are joined
        // with ";" and the trailing separator is removed. For example, an identity matrix becomes
        // "1;0;0;0;0;1;0;0;0;0;1;0;0;0;0;1". ParseSelnoTiaProjectFile turns these strings back
        // into arrays with TConvert.GetTrafoFromString.
        var trafoString = String.Empty;
        //Wenn die UpperJaw gescannt wurde:
        //Xml-Export "AvgFineTrafo2OK":
        if (projectModel.Articulation.UpperJawAverageFineMatchingTrafo != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.UpperJawAverageFineMatchingTrafo[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("AvgFineTrafo2OK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // AvgFineTrafo2OK
        }
        //Xml-Export "RoughTrafo2OK":
        if (projectModel.Articulation.UpperJawRoughTrafoToArticulator != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.UpperJawRoughTrafoToArticulator[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("RoughTrafo2OK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // RoughTrafo2OK
        }
        //Xml-Export "PreciseTrafo2OK":
        if (projectModel.Articulation.UpperJawPreciseTrafoToArticulator != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.UpperJawPreciseTrafoToArticulator[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("PreciseTrafo2OK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // PreciseTrafo2OK
        }

        //Wenn die LowerJaw gescannt wurde:
        //Xml-Export "AvgFineTrafo2UK":
        if (projectModel.Articulation.LowerJawAverageFineMatchingTrafo != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.LowerJawAverageFineMatchingTrafo[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("AvgFineTrafo2UK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // AvgFineTrafo2UK
        }
        //Xml-Export "RoughTrafo2UK":
        if (projectModel.Articulation.LowerJawRoughTrafoToArticulator != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.LowerJawRoughTrafoToArticulator[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("RoughTrafo2UK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // RoughTrafo2UK
        }
        //Xml-Export "PreciseTrafo2UK":
        if (projectModel.Articulation.LowerJawPreciseTrafoToArticulator != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.LowerJawPreciseTrafoToArticulator[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("PreciseTrafo2UK");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // PreciseTrafo2UK
        }

        //Wenn Transformationsmatrix zu einem vorhandenen virtuellen Artikulator gespeichert wurde:
        //Xml-Export "Trafo2VirtualArticulator":
        if (projectModel.Articulation.TrafoToVirtualArticulator != null)
        {
          trafoString = string.Empty;
          for (var j = 0; j < 16; j++)
            trafoString += string.Format("{0}", projectModel.Articulation.TrafoToVirtualArticulator[j].ToString()) + ";";
          trafoString = trafoString.Substring(0, trafoString.Length - 1);
          xmlWriter.WriteStartElement("Trafo2VirtualArticulator");
          xmlWriter.WriteAttributeString("Value", trafoString);
          xmlWriter.WriteEndElement(); // Trafo2VirtualArticulator
        }

        //Xml-Export "OberkiefernMeasurement-Name":
        if (projectModel.Articulation.UpperJawMeasurementName.Length > 0)
        {
          xmlWriter.WriteStartElement("NameOK");
          xmlWriter.WriteAttributeString("Value", projectModel.Articulation.UpperJawMeasurementName);
          xmlWriter.WriteEndElement(); // NameOK
        }
        //Xml-Export "UnterkiefernMeasurement-Name":
        if (projectModel.Articulation.LowerJawMeasurementName.Length > 0)
        {
          xmlWriter.WriteStartElement("NameUK");
          xmlWriter.WriteAttributeString("Value", projectModel.Articulation.LowerJawMeasurementName);
          xmlWriter.WriteEndElement(); // NameUK
        }

        //Xml-Export "TimeStampOK":
        var ticks = projectModel.Articulation.UpperJawTimestamp;
        if (ticks > 0)
        {
          xmlWriter.WriteStartElement("TimeStampOK");
          xmlWriter.WriteAttributeString("Value", ticks.ToString());
          xmlWriter.WriteEndElement(); // TimeStampOK
        }
        //Xml-Export "TimeStampUK":
        ticks = projectModel.Articulation.LowerJawTimeStamp;
        if (ticks > 0)
        {
          xmlWriter.WriteStartElement("TimeStampUK");
          xmlWriter.WriteAttributeString("Value", ticks.ToString());
          xmlWriter.WriteEndElement(); // TimeStampUK
        }

        //Xml-Export "ArticulationMode":
        xmlWriter.WriteStartElement("ArticulationMode");
        xmlWriter.WriteAttributeString("Value", projectModel.Articulation.Mode.ToString());
        xmlWriter.WriteEndElement(); // ArticulationMode

        xmlWriter.WriteEndElement(); // ArticulationInfo

        //Xml-Export für Articulator:
        var Type = "";
        try
        {
          var name = String.Format("Activity102/Articulator/{0}/Type", projectModel.Articulation.ArticulatorName);
          //Wurde der Type bereits in den erweiterten Einstellung von Activity102 definiert:
          if (SystemSettings.Instance.DeviceInterface.TryReadValueFromXml(name, ref Type) && Type != null)
          {
          }
          else
          {
            Type = "";
          }
        }
        catch
        {
        }

        xmlWriter.WriteStartElement("Articulator");
        xmlWriter.WriteStartElement("Type");
        xmlWriter.WriteAttributeString("Value", Type);
        xmlWriter.WriteEndElement(); // Type
        // The axis points are copied as strings from system settings. The three mechanical
        // reference points below always get the same fixed value.
        var antagonistArticulatorAxisPoint1 = SystemSettings.Instance.AntagonistArticulatorAxisPoint1;
        var antagonistArticulatorAxisPoint2 = SystemSettings.Instance.AntagonistArticulatorAxisPoint2;
        xmlWriter.WriteStartElement("AxisPoint1");
        xmlWriter.WriteAttributeString("Value", antagonistArticulatorAxisPoint1);
        xmlWriter.WriteEndElement(); // AxisPoint1
        xmlWriter.WriteStartElement("AxisPoint2");
        xmlWriter.WriteAttributeString("Value", antagonistArticulatorAxisPoint2);
        xmlWriter.WriteEndElement(); // AxisPoint2
        xmlWriter.WriteEndElement(); // Articulator
        xmlWriter.WriteStartElement("MechanicalReference");
        var point = "0,00;0,00;0,00";
        xmlWriter.WriteStartElement("Point1");
        xmlWriter.WriteAttributeString("Value", point);
        xmlWriter.WriteEndElement(); // Point1
        xmlWriter.WriteStartElement("Point2");
        xmlWriter.WriteAttributeString("Value", point);
        xmlWriter.WriteEndElement(); // Point2
        xmlWriter.WriteStartElement("Point3");
        xmlWriter.WriteAttributeString("Value", point);
        xmlWriter.WriteEndElement(); // Point3
        xmlWriter.WriteEndElement(); // MechanicalReference

        // The current tab is stored by its base file name. ParseSelnoTiaProjectFile returns it
        // through its out parameter.
        if (tabListVm.CurrentMeasurement != null)
        {
          xmlWriter.WriteStartElement("CurrentMeasurement");
          xmlWriter.WriteAttributeString("Value", tabListVm.CurrentMeasurement.BaseFileName);
          xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement("Measurements");
        // Each measurement is exported with the tag "TAB<index>", starting at TAB0 and following
        // list order. CountMeasurementsTabInSOPFile later counts the child nodes of this
        // Measurements element.
        for (var i = 0; i < measurements.Count; i++)
        {
          MeasurementSerializer.Export(xmlWriter, measurements[i], projectModel.Articulation, string.Format("TAB{0}", i));
        }
        xmlWriter.WriteEndElement(); // Measurements

        // Called after Measurements is closed and before the root element is closed, so
        // ExportFiles is the last child of ActivityProject.
        WriteExportFileSectionIntoSop(projectModel, xmlWriter, measurements, projectModel.ProjectDirectory);

        xmlWriter.WriteEndElement(); // ActivityProject
      }
      catch (Exception exe)
      {
        // The error dialog includes the exception message and stack trace. It blocks the calling
        // thread until the user closes it.
        SO.Logging.Logger.GetLogger("Project").Error(exe, "Exception in SaveProject()");
        MessageBox.Show(
          string.Format(s_resources.ProjectSaveError, ("\n\n" + exe.Message + "\n\n" + exe.StackTrace)),
          s_resources.ProjectSaveErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return false;
      }
      finally
      {
        // Closing the XmlTextWriter also closes the StreamWriter created above, which flushes and
        // releases the file.
        xmlWriter?.Close();
      }

      return true;
    }

    /// <summary>
    /// Loads the .sop XML and copies articulation settings into the existing projectModel. Entries
    /// that are missing or empty leave the model's current values as they are. The current
    /// measurement's base file name comes back through the out parameter, which is set to empty
    /// first. Measurement tabs and export files are not read here. A missing or malformed file
    /// makes doc.Load throw to the caller.
    /// </summary>
    public static void ParseSelnoTiaProjectFile(DentalProjectModel projectModel, FilePath pathToSopFile, out string baseFileNameOfCurrentMeasurement)
    {
      baseFileNameOfCurrentMeasurement = string.Empty;

      var doc = new XmlDocument();
      doc.Load(pathToSopFile.Path);
      var xml = new XmlInterface(doc);

      if (xml != null)
      {
        try
        {
          var text = xml.get_Value("ArticulationInfo/ArticulationMode");
          // The mode name is parsed case-insensitively. If the element is missing or holds an
          // unknown name, the catch block below falls back to the IntercuspArticulation flag.
          var mode = (TorneLin.Articulation.ArticulationMode)Enum.Parse(typeof(TorneLin.Articulation.ArticulationMode), text, true);
          projectModel.Articulation.Mode = mode;
        }
        catch
        {
          //Articulation Mode ist erst seit 05.2013 drinnen:

          //Wenn alle entsprechenden Dateien, die zu "IntercuspArticulation" gehören, vorhanden sind, dann muss das IA-Mode sein:
          try
          {
            var intercuspStr = xml.get_Value("ArticulationInfo/IntercuspArticulation");
            // Files without ArticulationMode may carry a boolean IntercuspArticulation entry
            // instead. If it is "true", the mode becomes IntercuspArticulation; any other value or
            // any error leaves the mode unchanged.
            if (bool.Parse(intercuspStr))
            {
              projectModel.Articulation.Mode = TorneLin.Articulation.ArticulationMode.IntercuspArticulation;
            }
          }
          catch
          {
          }
        }

        //Workflow-Matrizen:
        var trafoString = xml.get_Value("ArticulationInfo/AvgFineTrafo2OK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.UpperJawAverageFineMatchingTrafo = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/AvgFineTrafo2UK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.LowerJawAverageFineMatchingTrafo = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/RoughTrafo2OK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.UpperJawRoughTrafoToArticulator = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/RoughTrafo2UK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.LowerJawRoughTrafoToArticulator = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/PreciseTrafo2OK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.UpperJawPreciseTrafoToArticulator = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/PreciseTrafo2UK", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.LowerJawPreciseTrafoToArticulator = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        trafoString = xml.get_Value("ArticulationInfo/Trafo2VirtualArticulator", false);
        if (trafoString.Length > 0)
        {
          projectModel.Articulation.TrafoToVirtualArticulator = new SimpleTrafo(TConvert.GetTrafoFromString(trafoString)).ToFloatArray();
        }

        //Zeitstempel:
        var culture = new CultureInfo("");
        var ticksString = xml.get_Value("ArticulationInfo/TimeStampUK", false);
        if (ticksString.Length > 0)
        {
          try
          {
            projectModel.Articulation.LowerJawTimeStamp = Convert.ToInt64(ticksString, culture.NumberFormat);
          }
          catch
          {
          }
        }
        ticksString = xml.get_Value("ArticulationInfo/TimeStampOK", false);
        if (ticksString.Length > 0)
        {
          try
          {
            projectModel.Articulation.UpperJawTimestamp = Convert.ToInt64(ticksString, culture.NumberFormat);
          }
          catch
          {
          }
        }

        //Measurement-Namen:
        var measurementName = xml.get_Value("ArticulationInfo/NameOK", false);
        if (measurementName.Length > 0)
        {
          projectModel.Articulation.UpperJawMeasurementName = measurementName;
        }

        measurementName = xml.get_Value("ArticulationInfo/NameUK", false);
        if (measurementName.Length > 0)
        {
          projectModel.Articulation.LowerJawMeasurementName = measurementName;
        }

        baseFileNameOfCurrentMeasurement = xml.get_Value("CurrentMeasurement", false);
      }
    }

    /// <summary>
    /// Returns the number of child nodes under the Measurements element. The extension test ignores
    /// case, so ".sop" and ".SOP" both pass. Any other extension throws ArgumentException. A file
    /// without a Measurements element makes the node lookup null, and the count then throws.
    /// </summary>
    public static int CountMeasurementsTabInSOPFile(FilePath pathToSOPFile)
    {
      if (pathToSOPFile.Extension.ToUpperInvariant().Equals(".SOP"))
      {
        var doc = new XmlDocument();
        doc.Load(pathToSOPFile.Path);
        var xml = new XmlInterface(doc);

        var result = (xml.Document.DocumentElement.SelectSingleNode(XmlInterface.getElementSearchPath("Measurements"))).ChildNodes.Count;
        return result;
      }
      throw new ArgumentException("The given argument " + pathToSOPFile.Path + " is not a sop project file");
    }

    /// <summary>
    /// A ".dentalproject" file is always a workflow project and is not opened. For a ".sop" file
    /// the Workflow value is compared case-insensitively to "true"; a missing entry or a read error
    /// counts as false. Any other extension throws ArgumentException.
    /// </summary>
    public static bool IsWorkflowProject(FilePath pathToSOPFile)
    {
      if (pathToSOPFile.Extension.ToUpperInvariant().Equals(".DENTALPROJECT"))
      {
        return true;
      }

      if (pathToSOPFile.Extension.ToUpperInvariant().Equals(".SOP"))
      {
        var doc = new XmlDocument();
        doc.Load(pathToSOPFile.Path);
        var xml = new XmlInterface(doc);

        var result = false;
        try
        {
          result = xml.get_Value("Workflow").ToUpperInvariant().Equals("TRUE");
        }
        catch
        {
        }

        return result;
      }
      throw new ArgumentException("The given argument " + pathToSOPFile.Path + " is not a project file");
    }

    /// <summary>
    /// True as soon as one .ply, .pcm or .stl file is found in the folder.
    /// </summary>
    public static bool ContainsScannedFiles(FolderPath path)
    {
      var plysearch = path.FindFirst("*.ply", false);
      var pcmsearch = path.FindFirst("*.pcm", false);
      var stlsearch = path.FindFirst("*.stl", false);

      return plysearch != null || pcmsearch != null || stlsearch != null;
    }

    /// <summary>
    /// A folder counts as empty when it has no .sop file, or when its single .sop lists no
    /// measurement tabs, or when it holds no scan files. More than one .sop throws instead of
    /// choosing one. For example, one .sop with two tabs but no mesh files gives true.
    /// </summary>
    public static bool IsProjectEmpty(FolderPath projectFolder)
    {
      var sopFiles = Directory.GetFiles(projectFolder.Path, "*.sop");

      if (sopFiles.Length == 0)
      {
        // There are no sop-files in the folder => the folder is empty
        return true;
      }

      // This is not expected. It indicates a serious error.
      if (sopFiles.Length > 1)
      {
        throw new InvalidOperationException("Project directories that contain more than 1 sop-project files are not supported.");
      }

      // The tab count is checked first, so the folder is only searched for scan files when the
      // .sop has at least one tab.
      return CountMeasurementsTabInSOPFile(new FilePath(sopFiles[0])) <= 0 || !ContainsScannedFiles(projectFolder);
    }

    /// <summary>
    /// Deletes the .sop that shares the given file's path and stem, whatever extension the given
    /// path has. For example, "p.dentalproject" leads to deleting "p.sop". Afterwards it logs a
    /// warning if any .sop file is still left in that directory.
    /// </summary>
    public static void DeleteSOPFile(FilePath pathToProjectFile)
    {
      var sopPath = Path.ChangeExtension(pathToProjectFile.ToString(), ".sop");

      if (File.Exists(sopPath))
      {
        SO.Logging.Logger.GetLogger("Project").Debug("Deleting SOP file: [{0}]", sopPath);
        File.Delete(sopPath);
      }

      if (Directory.GetFiles(pathToProjectFile.Directory.Path, "*.sop").Length != 0)
      {
        SO.Logging.Logger.GetLogger("Project").Warn(
          "After deletion of the project's SOP file there is at least one other SOP! This will distort the next steps. Suggestions: check the origin of SOP, maybe you can delete it; use another (empty) project folder.");
      }
    }

    /// <summary>
    /// Copies the parent of the folder that holds the project file. For example, a file at
    /// R\A\B\p.sop copies R\A to R\&lt;projectBackupName&gt;. If that copy throws, the method
    /// retries into the extended project repository path. It returns true on the first success and
    /// false after logging both failures.
    /// </summary>
    public static bool BackupProject(FilePath pathToProjectFile, string projectBackupName)
    {
      var projectdir = Directory.GetParent(pathToProjectFile.Directory.Path);
      var backupdir = new FolderPath(Path.Combine(projectdir.Parent.FullName, projectBackupName));

      try
      {
        SO_Folder.CopyDirectory(new FolderPath(projectdir), backupdir);
        return true;
      }
      catch (Exception exe)
      {
        SO.Logging.Logger.GetLogger("Startup").Error(exe, "Backup of '{0}' to '{1}' failed", projectdir.FullName, backupdir);
      }

      try
      {
        backupdir = new FolderPath(Path.Combine(SO.ApplicationSettings.Properties.Settings.Default.ProjectRepositoryExtendedPath.FullName, projectBackupName));

        SO_Folder.CopyDirectory(new FolderPath(projectdir), backupdir);
        return true;
      }
      catch (Exception exe)
      {
        SO.Logging.Logger.GetLogger("Startup").Error(exe, "Backup of '{0}' to Project Repository '{1}'", projectdir.FullName, backupdir);
      }

      return false;
    }

    /// <summary>
    /// The matches are copied into an array before deleting, so deleting files does not affect the
    /// list being looped over.
    /// </summary>
    public static void DeletePcmFilesInFolder(FolderPath projectFolder)
    {
      foreach (var fileToDelete in projectFolder.FindAll("*.pcm").ToArray())
      {
        if (File.Exists(fileToDelete))
        {
          File.Delete(fileToDelete);
        }
      }
    }

    /// <summary>
    /// Renames every .ply and .stl file in projectPath whose full path contains "from", replacing
    /// every occurrence in the whole path with "to". For example, from "TAB1" to "TAB2" turns
    /// "...\TAB1_up.ply" into "...\TAB2_up.ply". The match is case-sensitive and also applies to
    /// the directory part of the path. With force, an existing target is deleted first; without it,
    /// that file is left unrenamed.
    /// </summary>
    public static void RenameMeshFiles(string projectPath, string from, string to, bool force)
    {
      var files = new List<string>(Directory.GetFiles(projectPath, "*.ply"));
      files.AddRange(new List<string>(Directory.GetFiles(projectPath, "*.stl")));

      foreach (var originalPath in files.Where(mesh => mesh.Contains(from)).ToList())
      {
        var outputPath = originalPath.Replace(from, to);
        if (force)
        {
          if (File.Exists(outputPath))
          {
            File.Delete(outputPath);
          }
          File.Move(originalPath, outputPath);
        }
        else
        {
          if (!File.Exists(outputPath))
          {
            File.Move(originalPath, outputPath);
          }
        }
      }
    }

    /// <summary>
    /// Sucht eine sop-Datei im Verzeichnis des <paramref name="pathToProjectFile"/>.
    /// </summary>
    /// <param name="pathToProjectFile"></param>
    /// <returns>Gibt null zurück, wenn diees nicht vorhanden ist.</returns>
    public static SopFilePath FindSopFile(FilePath pathToProjectFile)
    {
      // Only the same folder is searched, for the project file's stem with ".sop". For example,
      // "Case.dentalproject" looks for "Case.sop".
      var searchResult = pathToProjectFile.Directory.FindFirst(pathToProjectFile.FilenameWithoutExtension + ".sop", false);
      if (searchResult != null)
      {
        return new SopFilePath(searchResult.Path);
      }

      return null;
    }

    /// <summary>
    /// Sucht einen dentalproject-File im Verzeichnis des <paramref name="pathToProjectFile"/>.
    /// </summary>
    /// <param name="pathToProjectFile"></param>
    /// <returns>Gibt null zurück, wenn dieser nicht vorhanden ist.</returns>
    public static DentalProjectFilePath FindDpFile(FilePath pathToProjectFile)
    {
      // The same lookup as FindSopFile, but for the ".dentalproject" file with the same stem. For
      // example, "Case.sop" looks for "Case.dentalproject".
      var searchResult = pathToProjectFile.Directory.FindFirst(pathToProjectFile.FilenameWithoutExtension + ".dentalproject", false);
      if (searchResult != null)
      {
        return new DentalProjectFilePath(searchResult.Path);
      }

      return null;
    }
  }
}
