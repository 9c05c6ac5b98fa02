/*
 * Writes one measurement's settings into a project XML stream and rebuilds all measurements from a
 * project document. Export emits one child element per property, each holding its value in a Value
 * attribute, inside an element named by the caller. Import walks the children of the project's
 * Measurements element, reads the same element paths and creates Measurement objects from them.
 * Both sides share conventions: the type name without namespace selects the class, enums travel as
 * integers or names, booleans as text compared ignoring case, and the articulation matrix as
 * sixteen semicolon-separated numbers. Import also loads each arch from name.xml, finds the 2D
 * image as name.jpg in the project directory, and writes project-wide articulator values into
 * system settings.
 */
using ActivityControl;
using ActivityGUIElements;
using DentInfoModul;
using ScanModeling.Objects;
using SO.Logging;
using SO.ScannerInfo;
using TorneLin.Articulation;
using SO.Resources;
using BelvoVex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Tools;
using RaltaTor;
using MelbeRix;
using SO_Text;
using TorneLin;
using Logger = SO.Logging.Logger;
using TConvert = Tools.TConvert;

namespace Activity.Workflow
{
    /// <summary>
    /// Implements (de)serialization of measurements from project.patxml.
    /// </summary>
    internal static class MeasurementSerializer
    {
        /// <summary>
        /// Shared logger for both directions: Export logs a failed write before rethrowing, and
        /// Import logs unparsable ScanZPosition and HolderType entries and then carries on.
        /// </summary>
        private static readonly Logger log = Logger.GetLogger(nameof(MeasurementSerializer));
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        /// <summary>
        /// Exports the given measurement to the given project file as pat xml.
        /// </summary>
        /// <param name="xmlWriter"> A writer to the project file.</param>
        /// <param name="measurement">The measurement that will be saved.</param>
        /// <param name="articulation">The articulation.</param>
        /// <param name="startTag">The start tag for the measurement.</param>
        /// <returns>Whether the export was successful.</returns>
        public static bool Export(
            XmlTextWriter xmlWriter,
            Measurement measurement,
            Articulation articulation,
            string startTag)
        {
            // A missing writer is the only case that returns false; once writing starts the method
            // either returns true or rethrows.
            if (xmlWriter == null)
            {
                return false;
            }

            // Opened before the try and closed only after every property is written, so all
            // elements below become its children; Import addresses each measurement by the name of
            // such an element under Measurements.
            xmlWriter.WriteStartElement(startTag);

            try
            {
                // Write the name of the mesh files.
                xmlWriter.WriteStartElement("Name");
                xmlWriter.WriteAttributeString("Value", measurement.BaseFileName);
                xmlWriter.WriteEndElement();

                // Write the title of the measurement.
                xmlWriter.WriteStartElement("Title");
                // Every "..." sequence is removed before saving, e.g. the title "Upper jaw..." is
                // stored as "Upper jaw".
                xmlWriter.WriteAttributeString(
                    "Value",
                    measurement.Title.Replace("...", ""));
                xmlWriter.WriteEndElement();

                // Write the type of the measurement.
                string mClassName = measurement.GetClassTypeName();
                // Only the part after the last dot is kept, e.g.
                // "Activity.Workflow.DentDefineMeasurement" becomes "DentDefineMeasurement", the
                // form Import compares against; a name without a dot is written unchanged.
                if (mClassName != null)
                {
                    int iPos = mClassName.LastIndexOf('.');
                    if (iPos >= 0)
                    {
                        mClassName = mClassName.Substring(iPos + 1);
                    }
                }

                xmlWriter.WriteStartElement("Type");
                xmlWriter.WriteAttributeString("Value", mClassName);
                xmlWriter.WriteEndElement();

                // Write the measurement-type of the measurement.
                xmlWriter.WriteStartElement("MeasurementType");
                // The category enum is stored as its integer value; Import turns an empty entry or
                // "-1" into a default description and casts any other number back to the enum.
                xmlWriter.WriteAttributeString(
                    "Value",
                    ((int)measurement.MeasurementCategory.Type).ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("ScanLayerType");
                // Stored as an integer; Import casts the parsed number straight back to
                // Tools.ScanLayerType.
                xmlWriter.WriteAttributeString("Value", ((int)measurement.ScanInfo.ScanLayer).ToString());
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("UsedTextureScanMode");
                // Written by enum name, which Import parses ignoring case, keeping the default
                // texture mode if the name is not recognised.
                xmlWriter.WriteAttributeString("Value", measurement.ScanInfo.TextureMode.ToString());
                xmlWriter.WriteEndElement();

                // Write the file names of the mesh files.
                xmlWriter.WriteStartElement("Scan3DFilename");
                xmlWriter.WriteAttributeString(
                    "Value",
                    Path.GetFileName(measurement.MeshFileName));
                xmlWriter.WriteEndElement();

                xmlWriter.WriteStartElement("ScanState");
                xmlWriter.WriteAttributeString("Value", measurement.ScanState.ToString());
                xmlWriter.WriteEndElement();

                // Written only when a 2D file is set; Import does not read this entry and instead
                // looks for name.jpg in the project directory.
                if (measurement.Scan2DFilename != null)
                {
                    xmlWriter.WriteStartElement("Scan2DFilename");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        Path.GetFileName(measurement.Scan2DFilename));
                    xmlWriter.WriteEndElement();
                }

                // Write, whether the measurement can be scanned in 2D mode.
                xmlWriter.WriteStartElement("CanScan2D");
                xmlWriter.WriteAttributeString("Value", Convert.ToString(measurement.CanScan2D));
                xmlWriter.WriteEndElement();

                // Write the name of the articulation.
                xmlWriter.WriteStartElement("ArticulatorName");
                // Taken from the articulation argument, not from the measurement; Import copies
                // the stored name back onto the project model's articulation.
                xmlWriter.WriteAttributeString("Value", articulation.ArticulatorName);
                xmlWriter.WriteEndElement();

                // Write the z position of this scan if motorized stage scanning is active.
                if (measurement.ScanInfo.ScanZPosition.HasValue)
                {
                    // Written with the float's ToString and read back by Import with float.Parse,
                    // where this entry overrides any spacer-plate value.
                    xmlWriter.WriteStartElement("ScanZPosition");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        measurement.ScanInfo.ScanZPosition.Value.ToString());
                    xmlWriter.WriteEndElement();
                }

                if (measurement.ScanInfo.HolderType.HasValue)
                {
                    // Omitted when null; Import leaves HolderType null when the entry is empty or
                    // its name does not parse.
                    xmlWriter.WriteStartElement("HolderType");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        measurement.ScanInfo.HolderType.Value.ToString());
                    xmlWriter.WriteEndElement();
                }

                // Write, whether the measurement's visibility is true.
                xmlWriter.WriteStartElement("Visible");
                // bool.ToString yields "True" or "False", and Import compares with "true" ignoring
                // case, so the flag round-trips.
                xmlWriter.WriteAttributeString("Value", measurement.Visible.ToString());
                xmlWriter.WriteEndElement();

                // Write, whether the measurement is articulated.
                xmlWriter.WriteStartElement("Verzahnt");
                xmlWriter.WriteAttributeString("Value", measurement.MeshIsArticulated.ToString());
                xmlWriter.WriteEndElement();

                // Write the transformation matrix for the articulation.
                if (measurement.MeshIsArticulated)
                {
                    // The transform is flattened to its first 16 doubles and joined with
                    // semicolons, then the trailing semicolon is cut, e.g. an identity matrix
                    // becomes "1;0;0;0;0;1;0;0;0;0;1;0;0;0;0;1".
                    double[] MVMatrix = measurement.ArticulationTrafo.toDoubleArray();
                    string strVMatrix = String.Empty;
                    for (int i = 0; i < 16; i++)
                    {
                        strVMatrix +=
                            String.Format("{0}", MVMatrix[i].ToString()) + ";";
                    }

                    strVMatrix = strVMatrix.Substring(0, strVMatrix.Length - 1);
                    xmlWriter.WriteStartElement("TrafoVerzahnung");
                    xmlWriter.WriteAttributeString("Value", strVMatrix);
                    xmlWriter.WriteEndElement();
                }
                else
                {
                    // A non-articulated measurement still gets the element, but empty; Import only
                    // builds a transform when the stored text is non-empty.
                    xmlWriter.WriteStartElement("TrafoVerzahnung");
                    xmlWriter.WriteAttributeString("Value", "");
                    xmlWriter.WriteEndElement();
                }

                // Projection plane.
                if (measurement.ClipPlaneDefined)
                {
                    // Center and normal are nested under ClipPlane using their own ToString;
                    // Import parses them with Point3D.FromString and Vector3D.FromString.
                    xmlWriter.WriteStartElement("ClipPlane");
                    xmlWriter.WriteStartElement("Center");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        measurement.ClipPlane.center.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement("Normal");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        measurement.ClipPlane.normal.ToString());
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }

                // Projection plane suspended.
                if (measurement.ClipPlaneUsageSuspended)
                {
                    // Written only while suspended, so a missing element means not suspended;
                    // Import sets the flag only when the stored text equals "true" ignoring case.
                    xmlWriter.WriteStartElement("ClippingSuspended");
                    xmlWriter.WriteAttributeString(
                        "Value",
                        measurement.ClipPlaneUsageSuspended.ToString());
                    xmlWriter.WriteEndElement();
                }

                // now write any additional properties specific to Activity extensions
                measurement.WriteCustomPropertiesToXML(xmlWriter);
            }
            catch (Exception ex)
            {
                // The error is logged with the measurement's base file name and rethrown with its
                // original stack, so the closing WriteEndElement below is not reached.
                string sText = String.Format(
                    SO.Resources.Properties.Texts.MeasurementSerializationError,
                    measurement.BaseFileName,
                    ex.Message);
                log.Error(ex, sText);
                throw;
            }

            xmlWriter.WriteEndElement();
            return true;
        }

        /// <summary>
        /// Imports measurements from the project file.
        /// </summary>
        /// <param name="doc">The xml document storing the project.</param>
        /// <param name="projectModel">The current project model.</param>
        public static List<Measurement> Import(XmlDocument doc, TorneLin.DentalProjectModel projectModel)
        {
            // All lookups below go through XmlInterface with slash-separated element paths such as
            // Measurements/<element>/Name.
            XmlInterface xi = new XmlInterface(doc);

            XmlElement root = xi.Document.DocumentElement;

            // version check: only pat projects are valid
            if (!root.LocalName.Equals("ActivityProject"))
            {
                // A document whose root is not ActivityProject yields null rather than an empty
                // list, so callers must tell the two apart.
                return null;
            }

            // Each child element of Measurements describes one measurement; its element name
            // builds every lookup path in the loop.
            XmlNode measurements = root.SelectSingleNode(
                XmlInterface.getElementSearchPath("Measurements"));
            int measnum = measurements.ChildNodes.Count;

            List<Measurement> result = new List<Measurement>();

            // These project-level articulator values go into the global system settings as a side
            // effect, before any measurement is read.
            Tools.SystemSettings.Instance.AntagonistArticulatorTrafo =
                xi.get_Value("Trafoparams", false);
            Tools.SystemSettings.Instance.AntagonistArticulatorAxisPoint1 =
                xi.get_Value("Articulator/AxisPoint1", false);
            Tools.SystemSettings.Instance.AntagonistArticulatorAxisPoint2 =
                xi.get_Value("Articulator/AxisPoint2", false);

            for (int i = 0; i < measnum; i++)
            {
                string sname = measurements.ChildNodes.Item(i).Name;
                string name = xi.get_Value("Measurements/" + sname + "/Name");
                string title = xi.get_Value("Measurements/" + sname + "/Title", false);
                string type = xi.get_Value("Measurements/" + sname + "/Type");
                string measType = xi.get_Value("Measurements/" + sname + "/MeasurementType", "0");
                string scanLayerType = xi.get_Value("Measurements/" + sname + "/ScanLayerType", "0");
                string usedTextureScanMode = xi.get_Value(
                    "Measurements/" + sname + "/UsedTextureScanMode", (string)null);
                string articulatorName = xi.get_Value("Measurements/" + sname + "/ArticulatorName", false);
                float? numberOfSpacerPlates = null;
                string numberOfSpacerPlatesString = xi.get_Value(
                    "Measurements/" + sname + "/NumberOfSpacerPlates", (string)null);
                // The spacer-plate value is scaled by ten and becomes ScanInfo.ScanZPosition
                // unless a ScanZPosition entry replaces it below.
                if (numberOfSpacerPlatesString != null)
                {
                    double numberOfSpacerPlatesDouble = TConvert.ToDouble(numberOfSpacerPlatesString, ",");
                    numberOfSpacerPlates = (float)numberOfSpacerPlatesDouble * 10.0f; // Convert cm to mm
                }

                string scanZPositionString = xi.get_Value("Measurements/" + sname + "/ScanZPosition", (string)null);
                // When present, ScanZPosition overrides the spacer-plate value: "None" clears it
                // to null, a number replaces it, and an unparsable string is logged while the
                // earlier value stays.
                if (scanZPositionString != null)
                {
                    try
                    {
                        numberOfSpacerPlates = scanZPositionString == "None"
                            ? (float?)null
                            : float.Parse(scanZPositionString);
                    }
                    catch (Exception ex)
                    {
                        log.Error($"Could not parse scanZPosition '{scanZPositionString}' to float: {ex.Message}");
                    }
                }

                SO.ScannerInfo.HolderTypes? holderType = null;
                string holderTypeString = xi.get_Value(
                    "Measurements/" + sname + "/HolderType", false);
                if (!string.IsNullOrEmpty(holderTypeString))
                {
                    // Enum.TryParse with this overload compares names case-sensitively; a name it
                    // rejects is logged and the holder type stays null.
                    if (Enum.TryParse(holderTypeString, out SO.ScannerInfo.HolderTypes ht))
                    {
                        holderType = ht;
                    }
                    else
                    {
                        log.Error($"Invalid HolderType entry '{holderTypeString}'");
                    }
                }

                // Both flags compare the stored text with "true" ignoring case, matching the
                // "True" that bool.ToString produces in Export.
                bool vis = (xi.get_Value(
                                "Measurements/" + sname + "/Visible", "true")).Equals(
                    "true", StringComparison.InvariantCultureIgnoreCase);

                bool verz =
                    (xi.get_Value(
                        "Measurements/" + sname + "/Verzahnt",
                        "true")).Equals(
                        "true",
                        StringComparison.InvariantCultureIgnoreCase);

                // Raw semicolon-separated transform text; it is only turned into a matrix later
                // when it is non-empty.
                string ttt = xi.get_Value(
                    "Measurements/" + sname + "/TrafoVerzahnung",
                    false);

                Measurement m = null;
                //Determine measurement type
                bool bTypeDefMeasurementOccl = type.Equals("DentDefineMeasurement");
                bool bTypeDefBiteMeasurement = type.Equals("DentDefineBiteMeasurement");
                bool bTypeDefWaxupMeasurement = type.Equals("DentDefineWaxUpMeasurement");
                bool bTypeSingleScanMeasurement = type.Equals("SingleScanMeasurement");

                // An empty title falls back to the Name entry, which Export fills from the base
                // file name.
                if (title.Equals(""))
                {
                    title = name;
                }

                // Only the four known type names and multi-case categories create a measurement;
                // any other type leaves m null and the entry is skipped further down.
                if (bTypeDefMeasurementOccl)
                {
                    m = new DentDefineMeasurement(
                            name,
                            title,
                            null,
                            projectModel,
                            ActivityControl.Scanner.Instance,
                            null);
                }

                if (bTypeDefBiteMeasurement)
                {
                    // The bite and wax-up variants build the same class as the occlusion type and
                    // differ only in the initial category, which the stored MeasurementType
                    // replaces further down.
                    m = new DentDefineMeasurement(
                            name,
                            title,
                            null,
                            projectModel,
                            ActivityControl.Scanner.Instance,
                            null)
                        {
                            MeasurementCategory =
                                new TorneLin.MeasurementDescription(
                                    TorneLin.MeasurementDescription.MeasurementType.MAXI_BITE),
                        };
                }

                if (bTypeDefWaxupMeasurement)
                {
                    m = new DentDefineMeasurement(
                            name,
                            title,
                            null,
                            projectModel,
                            ActivityControl.Scanner.Instance,
                            null)
                        {
                            MeasurementCategory =
                                new TorneLin.MeasurementDescription(
                                    TorneLin.MeasurementDescription.MeasurementType.MAXI_WAXUP),
                        };
                }

                if (bTypeSingleScanMeasurement)
                {
                    m = new Measurement(
                        name,
                        title,
                        null,
                        projectModel,
                        ActivityControl.Scanner.Instance,
                        null)
                    {
                        DentalArch = new DentalArch(JawType.None),
                    };
                    // Single scans are treated as additional scans on an arch with no jaw.
                    m.ScanInfo.ScanStrategy = "AdditionalScan";
                }

                // A null layer text maps to 0; a non-numeric text makes int.Parse throw out of
                // Import.
                int sli = scanLayerType != null ? int.Parse(scanLayerType) : 0;
                Tools.ScanLayerType scanLayerEnum = (Tools.ScanLayerType)sli;
                // Starts from the default texture mode; an unknown or malformed name is swallowed
                // by the empty catch and the default remains.
                SO.ScannerInfo.TextureScanMode textureMode = SO.ScannerInfo.TextureScanModeExtension.GetDefault();
                try
                {
                    if (usedTextureScanMode != null)
                    {
                        textureMode = (SO.ScannerInfo.TextureScanMode)Enum.Parse(typeof(SO.ScannerInfo.TextureScanMode), usedTextureScanMode, true);
                    }
                }
                catch { }

                // An empty or "-1" entry gives a default description; any other text must be an
                // integer, which is cast to the enum as is.
                TorneLin.MeasurementDescription measurementDescription = 
                    string.IsNullOrEmpty(measType) || measType == "-1"
                        ? new TorneLin.MeasurementDescription()
                        : new TorneLin.MeasurementDescription((MeasurementDescription.MeasurementType)int.Parse(measType));

                // A multi-case category replaces whatever the type name created: the holder is
                // rebuilt from the Type attribute and SelectedSlots children of the
                // MultiDie/Holder node, given the global multi-case scan strategy and one
                // generated colour per slot.
                if (measurementDescription.IsMultiCase)
                {
                    XmlNode node = xi.findNode(string.Format("Measurements/{0}/MultiDie/Holder", sname));
                    ScanModeling.Objects.MultiDieHolder holder = new ScanModeling.Objects.MultiDieHolder(node.Attributes.GetNamedItem("Type").Value);
                    holder.SelectSlots(SO_XML.SearchChildren(node, "SelectedSlots"));
                    ((ScanModeling.Objects.ScanObject)holder).ScanStrategy = ScanStrategyExpert.GetMultiCaseGlobalScanStrategy();
                    holder.SlotColors = FlatGUIActivityInterfacer.GenerateMultiDieColors(holder.SlotCount);
                    // The last argument is true only when the project type is
                    // DentalJobType.MultiCase.
                    m = new MultiCaseMeasurement(
                        name,
                        title,
                        holder,
                        projectModel,
                        ActivityControl.Scanner.Instance,
                        scanLayerEnum,
                        null,
                        projectModel.DentalDefinition.ProjectType == DentalJobType.MultiCase);
                }

                // Entries whose type matched none of the cases produced no measurement and are
                // skipped without logging.
                if (m == null)
                {
                    continue;
                }

                // Replaces any category set by the constructors above, e.g. a
                // DentDefineBiteMeasurement entry with MeasurementType "0" ends up with enum value
                // 0 rather than MAXI_BITE.
                m.MeasurementCategory = measurementDescription;
                m.ScanInfo.ScanLayer = scanLayerEnum;
                // Holds the spacer-plate or ScanZPosition value read above, or null when neither
                // entry exists or the entry reads "None".
                m.ScanInfo.ScanZPosition = numberOfSpacerPlates;
                m.ScanInfo.TextureMode = textureMode;
                m.ScanInfo.HolderType = holderType;

                Point3D cP = Point3D.FromString(xi.get_Value(
                    "Measurements/" + sname + "/ClipPlane/Center", false));
                Vector3D nP = Vector3D.FromString(xi.get_Value(
                    "Measurements/" + sname + "/ClipPlane/Normal", false));
                // The plane is restored only when both center and normal parse; otherwise an older
                // ClipHeight entry, if present, gives a horizontal plane at that height with
                // normal (0,0,1).
                if (cP != null && nP != null)
                {
                    m.ClipPlane = new ClipPlaneDef(cP, nP);
                }
                else
                {
                    // Backwards compatibility.
                    string height = xi.get_Value(
                        string.Format("Measurements/{0}/ClipHeight", sname), false);
                    if (!String.IsNullOrEmpty(height))
                    {
                        m.ClipPlane = new ClipPlaneDef(
                            new Point3D(0, 0, (float)TConvert.ToDouble(height, ",")),
                            new Vector3D(0, 0, 1));
                    }
                }

                m.ClipPlaneUsageSuspended = xi.get_Value(
                    "Measurements/" + sname + "/ClippingSuspended",
                    false)
                    .Equals("true", StringComparison.InvariantCultureIgnoreCase);

                try
                {
                    // The state is stored by enum name; if that text is not a valid name,
                    // Enum.Parse throws and the older IsScan3DOk flag chooses between Finished and
                    // Undefined.
                    m.ScanState = (ScanState)Enum.Parse(
                        typeof(ScanState),
                        xi.get_Value(string.Format("Measurements/{0}/ScanState", sname)));
                }
                catch
                {
                    bool isScan3DOk = xi.get_Value(string.Format("Measurements/{0}/IsScan3DOk", sname))
                            .ToUpperInvariant().Equals("TRUE");
                    m.ScanState = (isScan3DOk ? ScanState.Finished : ScanState.Undefined);
                }

                // Side files share the base name in the project directory, e.g. base name "Scan1"
                // gives Scan1.xml for the dental arch and Scan1.jpg for the 2D image.
                string fileName = Path.Combine(projectModel.ProjectDirectory.Path, name);
                string fileNamePat = fileName + ".xml";
                string fileNameDental = fileName + ".jpg";

                if (bTypeDefMeasurementOccl || bTypeDefBiteMeasurement ||
                    bTypeDefWaxupMeasurement || bTypeSingleScanMeasurement ||
                    measurementDescription.IsMultiCase)
                {
                    // Without the arch file, the arch keeps what the constructor gave it and none
                    // of the tooth adjustments below run.
                    if (File.Exists(fileNamePat))
                    {
                        m.DentalArch.Load(new FilePath(fileNamePat));
                        DentalArchScanType scanType = m.DentalArch.ScanType;

                        // For PLICATEI_REOCCL and PLICATEN arches, except in
                        // MANDI_STATIC_TRIPLE_SCAN measurements, all 16 tooth slots are reset to
                        // UNKNOWN and editing is disabled.
                        if ((m.MeasurementCategory.Type != MeasurementDescription.MeasurementType.MANDI_STATIC_TRIPLE_SCAN)
                            && ((scanType == DentalArchScanType.PLICATEI_REOCCL)
                                || (scanType == DentalArchScanType.PLICATEN))
                            )
                        {
                            for (int k = 0; k < 16; k++)
                            {
                                m.DentalArch.GetSingleTooth(k).Type = eMType.UNKNOWN;
                            }

                            m.CanEdit = false;
                        }

                        if (scanType == DentalArchScanType.PLICATEN
                            || (m.MeasurementCategory.IsVestibular))
                        {
                            // Make sure that all the teeth are activated for vestibular scans.
                            m.DentalArch.SetVestibularDentalArchProperty();
                        }

                        // An arch with any implant tooth switches the scan strategy to
                        // AdditionalScan, the same strategy single scans receive.
                        if (m.DentalArch.AnyToothOf(eMType.IMPLANT))
                        {
                            m.ScanInfo.ScanStrategy = "AdditionalScan";
                        }

                        // Segments are built after the tooth changes above, with the wax-up state
                        // of the category passed in.
                        m.DentalArch.CreateSegments(m.MeasurementCategory.IsWaxUp);
                    }
                    if (File.Exists(fileNameDental))
                    {
                        m.Scan2DFilename = fileNameDental;
                    }

                    // Every imported measurement writes its name to the shared project
                    // articulation, so the last measurement in document order decides the final
                    // value.
                    projectModel.Articulation.ArticulatorName = articulatorName;
                    m.Visible = vis;
                    m.MeshIsArticulated = verz;
                    // An empty string, as Export writes for non-articulated measurements, leaves
                    // ArticulationTrafo untouched; otherwise 16 values are parsed into a new
                    // transform.
                    if (ttt.Length > 0)
                    {
                        double[] ddd = new double[16];
                        TConvert.GetTrafoFromString(ttt, ref ddd);
                        m.ArticulationTrafo = new SimpleTrafo(ddd);
                    }

                    // Measurements are returned in the order of the Measurements children, leaving
                    // out the skipped ones.
                    result.Add(m);
                }
            }

            return result;
        }
    }
}
