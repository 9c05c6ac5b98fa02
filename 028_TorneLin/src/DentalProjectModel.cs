/*
 * Builds a dental scan project from either of two XML project formats and writes it back out as a
 * DentalProject element. One factory reads a Treatment document into jaws, holder slots, scan mode
 * and the people fields. The other reads an ActivityProject document, walking the DentalProject
 * children in order; for versions 1 and 2 it may defer to, or mark itself as coming from, a
 * treatment file with the same base name beside it. Both factories start from the folder
 * constructor, so provider SelnoTia, empty names and the current file version are the defaults
 * they overwrite. SerializeToXml writes child element names that the ActivityProject reader
 * recognizes, so a saved project can be read back child by child.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using DentInfoModul;
using ScanModeling.Objects;
using SO.ApplicationSettings.Oem;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using SO.SensorInfo;
using BelvoVex;
using Tools;
using Settings = SO.ApplicationSettings.Properties.Settings;

namespace TorneLin
{
    /// <summary>
    /// Scan job that can be loaded from an welnodor treatment file or from the scanner's own project
    /// file, and written back as a DentalProject XML element.
    /// </summary>
    public sealed class DentalProjectModel : ProjectModel
    {
        /// <summary>
        /// Version written by SerializeToXml and given to every new model. A file read with a lower
        /// version goes through the legacy checks in the SelnoTia reader.
        /// </summary>
        public const int SopXmlFileVersion = 5;

        /// <summary>
        /// Loads the treatment XML from the path and returns a WelnoDor model. XmlDocument.Load
        /// throws on a missing file or malformed XML, and an ArgumentException follows when the
        /// root is not Treatment. Each optional child that is absent leaves the constructor default
        /// in place.
        /// </summary>
        public static DentalProjectModel CreateDentalProjectModelFromWelnodorProjectFormat(DentalProjectFilePath dentalProjectFilePath)
        {
            var doc = new XmlDocument();
            doc.Load(dentalProjectFilePath.Path);

            var model = new DentalProjectModel(dentalProjectFilePath.Directory) { Provider = DentalProjectProvider.WelnoDor};

            var definition = model.DentalDefinition;
            var jaws = definition.Jaws;

            // The model is already built at this point, but it is discarded when the exception is
            // thrown.
            if (doc.SelectSingleNode("Treatment") == null)
            {
                throw new ArgumentException("The given welnodor project xml does not contain a treatment node");
            }

            var antagonistTypeNode = doc.SelectSingleNode("Treatment/AntagonistType");
            if(antagonistTypeNode != null)
            {
                // The AntagonistType node gives both the category that drives the Transfer and
                // SinterFrame blocks below and the initial scan mode, which those blocks may
                // replace.
                var (category, mode) = WelnodorInterface.ReadAntagonistType(antagonistTypeNode);
                definition.WelnodorCategory = category;
                definition.ScanMode = mode;
            }

            var movementMarkerScanNode = doc.SelectSingleNode("Treatment/MovementMarkerScan");
            if (movementMarkerScanNode != null)
            {
                // Compares the upper-cased text with "TRUE", so "true" or "True" gives true and
                // any other text, including "1", gives false.
                definition.MovementMarkerScan = movementMarkerScanNode.InnerText.ToUpperInvariant().Equals("TRUE");
            }

            // A treatment is a patient's job, unless a multicase tooth below makes it Multicase.
            definition.ProjectType = DentalJobType.Patient;
            // Each tooth goes either to a holder slot or to a jaw, by its own index. A later tooth
            // with the same index replaces the earlier one.
            var toothNodes = doc.SelectNodes("Treatment/Teeth/Tooth");
            foreach (XmlNode toothNode in toothNodes)
            {
                var toothInfo = WelnodorInterface.GetToothInfoFromToothNode(toothNode);

                // A single multicase tooth turns the whole project into MultiCase, and nothing
                // later in the loop resets it to Patient.
                if (toothInfo.IsMulticase())
                {
                    definition.Holder.GetSlot(toothInfo.Index).IsToBeScanned = true;
                    definition.Holder.GetSlot(toothInfo.Index).RelatedPatientName = toothInfo.Description;
                    definition.ProjectType = DentalJobType.MultiCase;
                }
                else if (toothInfo.IsUpperTooth())
                {
                    jaws.Upper.Teeth[toothInfo.Index] = toothInfo;
                }
                else
                {
                    jaws.Lower.Teeth[toothInfo.Index] = toothInfo;
                }
            }

            // For Transfer, both presentation modes are set to the same raw value. The scan mode
            // read from AntagonistType is replaced by Disclusion when both jaws are full dentures,
            // otherwise by FullContour under the AG OEM setting. In any other case it is kept.
            if (definition.WelnodorCategory == WelnodorScanModeCategory.Transfer)
            {
                jaws.Upper.PresentationMode = (PresentationType)(-99);
                jaws.Lower.PresentationMode = (PresentationType)(-99);

                if (jaws.Upper.IsFullDenture && jaws.Lower.IsFullDenture)
                {
                    definition.ScanMode = ScanModeTypes.Disclusion;
                }
                else if (OemSettings.IsAG)
                {
                    definition.ScanMode = ScanModeTypes.FullContour;
                }
            }

            // Applies only to SinterFrame under AG, and since the category is a single value it
            // never runs together with the Transfer block. Each jaw is decided on its own: an
            // empty or copy-denture jaw gets the raw value, any other gets UseCompletelyDigitized.
            if (definition.WelnodorCategory == WelnodorScanModeCategory.SinterFrame && OemSettings.IsAG)
            {
                jaws.Upper.PresentationMode = jaws.Upper.IsEmpty || jaws.Upper.IsCopyDenture ? (PresentationType)(-99) : PresentationType.UseCompletelyDigitized;
                jaws.Lower.PresentationMode = jaws.Lower.IsEmpty || jaws.Lower.IsCopyDenture ? (PresentationType)(-99) : PresentationType.UseCompletelyDigitized;
            }

            // The project name comes from the file name, not from the XML. For example, a path
            // ending in "Case12" plus the extension gives "Case12".
            model.ProjectName = dentalProjectFilePath.FilenameWithoutExtension;

            var practiceNodes = doc.SelectSingleNode("Treatment/Practice/PracticeName");
            if (practiceNodes != null)
            {
                model.Dentist = practiceNodes.InnerText;
            }

            var patientFirstNameNode = doc.SelectSingleNode("Treatment/Patient/PatientFirstName");
            var patientSecondNameNode = doc.SelectSingleNode("Treatment/Patient/PatientName");

            // Family name first: PatientName "Lastname" and PatientFirstName "Firstname" give
            // "Lastname, Firstname". When only one node exists, its text is used alone. When
            // neither exists, Patient stays the empty string set by the constructor.
            if (patientFirstNameNode != null && patientSecondNameNode != null)
            {
                model.Patient = patientSecondNameNode.InnerText + ", " + patientFirstNameNode.InnerText;
            }
            else if (patientSecondNameNode != null)
            {
                model.Patient = patientSecondNameNode.InnerText;
            }
            else if (patientFirstNameNode != null)
            {
                model.Patient = patientFirstNameNode.InnerText;
            }

            var technicianFirstNameNode = doc.SelectSingleNode("Treatment/Technician/TechnicianFirstName");
            var technicianSecondNameNode = doc.SelectSingleNode("Treatment/Technician/TechnicianName");

            // Same combining rule as for the patient: TechnicianName, then a comma, then
            // TechnicianFirstName.
            if (technicianFirstNameNode != null && technicianSecondNameNode != null)
            {
                model.Technician = technicianSecondNameNode.InnerText + ", " + technicianFirstNameNode.InnerText;
            }
            else if (technicianSecondNameNode != null)
            {
                model.Technician = technicianSecondNameNode.InnerText;
            }
            else if (technicianFirstNameNode != null)
            {
                model.Technician = technicianFirstNameNode.InnerText;
            }

            var notesNode = doc.SelectSingleNode("Treatment/Notes");
            if(notesNode != null)
            {
                model.Notes = notesNode.InnerText;
            }

            var sensorIdNode = doc.SelectSingleNode("Treatment/SensorId");
            if(sensorIdNode != null)
            {
                model.SensorId = sensorIdNode.InnerText;
            }

            return model;
        }

        /// <summary>
        /// Reads an ActivityProject file. It returns null when the Workflow child says false, and
        /// callers must handle that. The Workflow check runs before the DentalProject check, so a
        /// non-workflow file without a DentalProject returns null instead of throwing.
        /// </summary>
        public static DentalProjectModel CreateDentalProjectModelFromSelnoTiaProjectFormat(SopFilePath sopFilePath)
        {
            var model = new DentalProjectModel(sopFilePath.Directory);
            var dentalDefinition = model.DentalDefinition;
            var jaws = dentalDefinition.Jaws;

            var doc = new XmlDocument();
            doc.Load(sopFilePath.Path);

            var workflowNode = doc.SelectSingleNode("ActivityProject/Workflow");
            if (workflowNode != null)
            {
                if (workflowNode.InnerText.ToUpperInvariant().Equals("FALSE"))
                {
                    return null;
                }
            }

            var projectNode = doc.SelectSingleNode("ActivityProject/DentalProject");
            if (projectNode == null)
            {
                throw new ArgumentException("The given document does not contain a dental workflow definition");
            }

            var versionNode = doc.SelectSingleNode("ActivityProject/DentalProject/Version");
            // A missing Version counts as 1. Non-numeric text makes Convert.ToInt32 throw, and
            // nothing here catches it.
            model.XmlVersion = versionNode == null ? 1 : Convert.ToInt32(versionNode.InnerText);

            if (model.XmlVersion < SopXmlFileVersion)
            {
                // Only versions 1 and 2 have legacy handling, and only when an welnodor file with
                // the same base name lies next to this file.
                if (model.XmlVersion <= 2)
                {
                    //Version 2 ***************************************************
                    var welnodorFilename = new DentalProjectFilePath(Path.ChangeExtension(sopFilePath.Path, DentalProjectFilePath.Extension));
                    // The sibling has the same folder and base name with
                    // DentalProjectFilePath.Extension. A version of 0 or below also reaches this
                    // branch but matches neither case, so it is read like a current file.
                    if (welnodorFilename.FileExists())
                    {
                        if (model.XmlVersion == 1)
                        {
                            // A version 1 file is replaced completely by its welnodor sibling.
                            // Nothing else in this document is read.
                            return CreateDentalProjectModelFromWelnodorProjectFormat(welnodorFilename);
                        }

                        if (model.XmlVersion == 2)
                        {
                            // A version 2 file is still read from this document, but it is marked
                            // as welnodor. A Provider child further down can override this.
                            model.Provider = DentalProjectProvider.WelnoDor;
                        }
                    }
                }
            }

            var patientNode = doc.SelectSingleNode("ActivityProject/PatientPrename");
            if (patientNode != null)
            {
                // The node must carry a Value attribute, since the indexer result is dereferenced
                // directly. A Patient child inside DentalProject, read later in the loop,
                // overwrites this value.
                model.Patient = patientNode.Attributes["Value"].Value;
            }

            var dentistNode = doc.SelectSingleNode("ActivityProject/Dentist");
            if (dentistNode != null)
            {
                // Read before the child loop, so a Dentist child inside DentalProject takes
                // precedence.
                model.Dentist = dentistNode.Attributes["Value"].Value;
            }

            var technicianNode = doc.SelectSingleNode("ActivityProject/DentalTechnician");
            if (technicianNode != null)
            {
                model.Technician = technicianNode.Attributes["Value"].Value;
            }

            // Children are handled in document order and matched by upper-cased name. Names not
            // listed are skipped, and a later child overwrites an earlier one. For example, a
            // ProjectType child placed after Holder replaces the MultiCase set by Holder.
            // SerializeToXml writes ProjectType before Holder.
            for (var i = 0; i < projectNode.ChildNodes.Count; i++)
            {
                var nodeName = projectNode.ChildNodes.Item(i).Name;

                if (nodeName.ToUpperInvariant().Equals("PROVIDER"))
                {
                    try
                    {
                        // An unknown provider name keeps the current provider: either the SelnoTia
                        // default or the WelnoDor value set above.
                        model.Provider = (DentalProjectProvider)Enum.Parse(typeof(DentalProjectProvider), projectNode.ChildNodes.Item(i).InnerText, true);
                    }
                    catch
                    {
                        // ignored
                    }
                }
                else if (nodeName.ToUpperInvariant().Equals("SCANMODE"))
                {
                    // Text that is not a number leaves 0. That value is cast to ScanModeTypes
                    // without checking that it names a defined member.
                    var scanMode = 0;
                    try
                    {
                        scanMode = Convert.ToInt32(projectNode.ChildNodes.Item(i).InnerText);
                    }
                    catch
                    {
                        // ignored
                    }

                    dentalDefinition.ScanMode = (ScanModeTypes)scanMode;
                }
                else if (nodeName.ToUpperInvariant().Equals("CAMERABINNINGMODE"))
                {
                    // Binning is rebuilt from the node against the current sensor properties, so
                    // the result can depend on the sensor in use at load time.
                    dentalDefinition.CameraBinningMode = CameraBinning.Deserialize(projectNode.ChildNodes.Item(i), SensorProperties.Current);
                }
                else if (nodeName.ToUpperInvariant().Equals("CAMERASCANMODE"))
                {
                    // An unknown or missing name falls back to the camera scan type from the
                    // application settings.
                    if (!Enum.TryParse(projectNode.ChildNodes.Item(i).InnerText, true, out CameraScanMode cameraScanMode))
                    {
                        cameraScanMode = CameraScanModeExtension.AsCameraScanMode(Settings.Default.DefaultCameraScanType);
                    }

                    dentalDefinition.CameraMode = cameraScanMode;
                }
                else if (nodeName.ToUpperInvariant().Equals("PROJECTTYPE"))
                {
                    // Text that cannot be parsed leaves Scan, which the step after the loop turns
                    // into Patient.
                    var projectType = DentalJobType.Scan;
                    try
                    {
                        projectType = (DentalJobType)Enum.Parse(typeof(DentalJobType), projectNode.ChildNodes.Item(i).InnerText, true);
                    }
                    catch
                    {
                        // ignore
                    }

                    dentalDefinition.ProjectType = projectType;
                }
                else if (nodeName.ToUpperInvariant().Equals("UPPERPRESENTATIONMODE"))
                {
                    // Text that is not a number gives 0, cast to PresentationType as it is. The
                    // lower jaw below follows the same rule.
                    var presMode = 0;
                    try
                    {
                        presMode = Convert.ToInt32(projectNode.ChildNodes.Item(i).InnerText);
                    }
                    catch
                    {
                        // ignore
                    }

                    jaws.Upper.PresentationMode = (PresentationType)presMode;
                }
                else if (nodeName.ToUpperInvariant().Equals("LOWERPRESENTATIONMODE"))
                {
                    var presMode = 0;
                    try
                    {
                        presMode = Convert.ToInt32(projectNode.ChildNodes.Item(i).InnerText);
                    }
                    catch
                    {
                        // ignore
                    }

                    jaws.Lower.PresentationMode = (PresentationType)presMode;
                }
                else if (nodeName.ToUpperInvariant().Equals("TEXTUREMODE"))
                {
                    // Starts from the extension's default, so a texture name that cannot be parsed
                    // keeps that default.
                    var textureMode = TextureScanModeExtension.GetDefault();
                    try
                    {
                        textureMode = (TextureScanMode)Enum.Parse(typeof(TextureScanMode), projectNode.ChildNodes.Item(i).InnerText, true);
                    }
                    catch
                    {
                        // ignored
                    }

                    dentalDefinition.TextureMode = textureMode;
                }
                else if (nodeName.ToUpperInvariant().Equals("TOOTH"))
                {
                    // The tooth parses its own node. A later tooth with the same index replaces
                    // the earlier one in that jaw.
                    var toothInfo = new ToothInfo(projectNode.ChildNodes.Item(i));

                    if (toothInfo.IsUpperTooth())
                    {
                        jaws.Upper.Teeth[toothInfo.Index] = toothInfo;
                    }
                    else
                    {
                        jaws.Lower.Teeth[toothInfo.Index] = toothInfo;
                    }
                }
                else if (nodeName.ToUpperInvariant().Equals("NAME"))
                {
                    model.ProjectName = projectNode.ChildNodes.Item(i).InnerText;
                }
                else if (nodeName.ToUpperInvariant().Equals("NOTES"))
                {
                    model.Notes = projectNode.ChildNodes.Item(i).InnerText;
                }
                else if (nodeName.ToUpperInvariant().Equals("HOLDER"))
                {
                    // A Holder child marks the job MultiCase whatever ProjectType said before it.
                    // Its SelectedSlots child is handed to the holder, even when that child is
                    // missing and the lookup returns null.
                    dentalDefinition.ProjectType = DentalJobType.MultiCase;
                    var selectedNodes = projectNode.ChildNodes.Item(i).SelectSingleNode("SelectedSlots");
                    dentalDefinition.Holder.SelectSlots(selectedNodes);
                }
                else if (nodeName.ToUpperInvariant().Equals("MOVEMENTMARKERSCAN"))
                {
                    // Matches bool.TrueString ignoring case, so the lowercase "true" written by
                    // SerializeToXml reads back as true.
                    dentalDefinition.MovementMarkerScan = string.Equals(projectNode.ChildNodes.Item(i).InnerText, bool.TrueString, StringComparison.CurrentCultureIgnoreCase);
                }
                else if (nodeName.ToUpperInvariant().Equals("PATIENT"))
                {
                    // Overrides the PatientPrename attribute read before the loop. Dentist and
                    // Technician below do the same.
                    model.Patient = projectNode.ChildNodes.Item(i).InnerText;
                }
                else if (nodeName.ToUpperInvariant().Equals("DENTIST"))
                {
                    model.Dentist = projectNode.ChildNodes.Item(i).InnerText;
                }
                else if (nodeName.ToUpperInvariant().Equals("TECHNICIAN"))
                {
                    model.Technician = projectNode.ChildNodes.Item(i).InnerText;
                }
            }

            // A job left at the plain Scan type (none or Scan written) is a patient's job of its teeth.
            if (dentalDefinition.ProjectType == DentalJobType.Scan)
                dentalDefinition.ProjectType = DentalJobType.Patient;

            // A patient job without a patient shows the dentist as the patient. This runs after all
            // children are read, so it sees the final values.
            if (dentalDefinition.ProjectType == DentalJobType.Patient && string.IsNullOrEmpty(model.Patient))
            {
                // For example, an empty Patient with Dentist "X" becomes Patient "X".
                // SerializeToXml then writes "X" as the Patient, so the fallback is not needed on
                // the next load.
                model.Patient = model.Dentist;
            }

            try
            {
                // A missing SensorId node or Value attribute throws inside the try. The exception
                // is swallowed and SensorId keeps its prior value.
                model.SensorId = doc.SelectSingleNode("ActivityProject/SensorId").Attributes["Value"].Value;
            }
            catch
            {
                // ignored
            }

            return model;
        }

        #region Ctor(s)
        /// <summary>
        /// Takes the definition as given. When it is null, SerializeToXml still writes the name,
        /// notes and people fields but skips everything that depends on the definition.
        /// </summary>
        public DentalProjectModel(string name, string notes, FolderPath projectDirectory, DentalDefinition dentalDefinition, DentalProjectProvider provider) : 
            base(name, notes, projectDirectory)
        {
            DentalDefinition = dentalDefinition;
            Provider = provider;

            Dentist = string.Empty;
            Patient = string.Empty;
            Technician = string.Empty;
            XmlVersion = SopXmlFileVersion;

            Articulation = new TorneLin.Articulation.Articulation();
        }

        /// <summary>
        /// Both factories start here, so a fresh definition, the SelnoTia provider and the current
        /// version are the defaults any file value overwrites.
        /// </summary>
        public DentalProjectModel(FolderPath folderPath) : base(folderPath)
        {
            DentalDefinition = new DentalDefinition();
            Provider = DentalProjectProvider.SelnoTia;
            Dentist = string.Empty;
            Patient = string.Empty;
            Technician = string.Empty;
            XmlVersion = SopXmlFileVersion;

            Articulation = new TorneLin.Articulation.Articulation();
        }
        #endregion

        /// <summary>
        /// Only this class and types derived from it can replace the definition. Callers change its
        /// contents instead.
        /// </summary>
        public DentalDefinition DentalDefinition { get; protected set; }

        public string Dentist
        {
            get;
            set;
        }

        public string Technician
        {
            get;
            set;
        }

        public string Patient
        {
            get;
            set;
        }

        /// <summary>
        /// Set only by the constructors and the two factories in this class.
        /// </summary>
        public DentalProjectProvider Provider
        {
            get;
            private set;
        }

        public TorneLin.Articulation.Articulation Articulation
        {
            get;
            private set;
        }

        /// <summary>
        /// Holds the version read from a file, which drives the legacy branch. SerializeToXml
        /// writes SopXmlFileVersion rather than this value, so saving upgrades the stored version.
        /// </summary>
        protected int XmlVersion
        {
            get;
            set;
        }

        /// <summary>
        /// The modes the new scan workflow builds a graph for (SO.DependencyGraphFactory) use it.
        /// Every other mode, including values outside the named members, does not.
        /// </summary>
        public override bool IsNewScanWorkflow()
        {
            switch (DentalDefinition.ScanMode)
            {
                case ScanModeTypes.TripleTray:
                case ScanModeTypes.BalticDenture:
                case ScanModeTypes.AllIn:
                case ScanModeTypes.FullImpression:
                case ScanModeTypes.FullImpressionInOcclusion:
                    {
                        return true;
                    }
            }

            return false;
        }

        /// <summary>
        /// Builds a new document whose root element is DentalProject, with the same child names
        /// that the ActivityProject reader looks for under ActivityProject/DentalProject.
        /// </summary>
        public XmlDocument SerializeToXml()
        {
            var doc = new XmlDocument();
            XmlNode dentalProject = doc.CreateElement("DentalProject");
            doc.AppendChild(dentalProject);

            // Without a definition, no Version element is written. A reader would then treat the
            // content as version 1.
            if (DentalDefinition != null)
            {
                var versionNode = doc.CreateElement("Version");
                versionNode.InnerText = SopXmlFileVersion.ToString();
                dentalProject.AppendChild(versionNode);

                var providerNode = doc.CreateElement("Provider");
                providerNode.InnerText = Provider.ToString("G");
                dentalProject.AppendChild(providerNode);

                var scanModeNode = doc.CreateElement("ScanMode");
                // ScanMode is written as an integer to match Convert.ToInt32 on read. TextureMode,
                // CameraScanMode and ProjectType are written as names for the case-insensitive
                // enum parsing.
                scanModeNode.InnerText = ((int)DentalDefinition.ScanMode).ToString();
                dentalProject.AppendChild(scanModeNode);

                var textureMode = doc.CreateElement("TextureMode");
                textureMode.InnerText = DentalDefinition.TextureMode.ToString("G");
                dentalProject.AppendChild(textureMode);

                // The binning object appends its own element to dentalProject through the passed
                // references.
                DentalDefinition.CameraBinningMode.Serialize(ref doc, ref dentalProject);

                var cameraMode = doc.CreateElement("CameraScanMode");
                cameraMode.InnerText = DentalDefinition.CameraMode.ToString("G");
                dentalProject.AppendChild(cameraMode);

                var projectType = doc.CreateElement("ProjectType");
                projectType.InnerText = DentalDefinition.ProjectType.ToString("G");
                dentalProject.AppendChild(projectType);

                var upperPresentationModeNode = doc.CreateElement("UpperPresentationMode");
                upperPresentationModeNode.InnerText = ((int)DentalDefinition.Jaws.Upper.PresentationMode).ToString();
                dentalProject.AppendChild(upperPresentationModeNode);

                var lowerPresentationModeNode = doc.CreateElement("LowerPresentationMode");
                lowerPresentationModeNode.InnerText = ((int)DentalDefinition.Jaws.Lower.PresentationMode).ToString();
                dentalProject.AppendChild(lowerPresentationModeNode);

                // Writes upper teeth, then lower teeth, skipping empty ones. On read each tooth is
                // sent back to its jaw through IsUpperTooth, so this order is not needed to
                // restore them.
                var notEmptyToothInfos = DentalDefinition.Jaws.Upper.Teeth.Concat(DentalDefinition.Jaws.Lower.Teeth.ToList()).Where(x => !x.IsEmpty);
                foreach (var toothInfo in notEmptyToothInfos)
                {
                    var sopDoc = toothInfo.SerializeToXml();
                    // The tooth XML belongs to its own document, and XmlDocument refuses to append
                    // a node from another document, so it is imported first.
                    var toothNode = doc.ImportNode(sopDoc.DocumentElement, true);
                    dentalProject.AppendChild(toothNode);
                }

                // Only a MultiCase job writes a Holder element. Reading that element back sets
                // MultiCase again, even if the ProjectType text failed to parse.
                if (DentalDefinition.ProjectType == DentalJobType.MultiCase)
                {
                    // The writer from the navigator appends under dentalProject. It is closed
                    // before the next elements are appended directly, so the holder content lands
                    // ahead of MovementMarkerScan.
                    var writer = dentalProject.CreateNavigator().AppendChild();
                    DentalDefinition.Holder.ToXml(writer);
                    writer.Close();
                }

                var movementMarkerScanNode = doc.CreateElement("MovementMarkerScan");
                // Written in lowercase. The reader compares without case, so either form loads.
                movementMarkerScanNode.InnerText = DentalDefinition.MovementMarkerScan ? bool.TrueString.ToLowerInvariant() : bool.FalseString.ToLowerInvariant();
                dentalProject.AppendChild(movementMarkerScanNode);
            }

            var nameNode = doc.CreateElement("Name");
            nameNode.InnerText = ProjectName;
            dentalProject.AppendChild(nameNode);

            var notesNode = doc.CreateElement("Notes");
            notesNode.InnerText = Notes;
            dentalProject.AppendChild(notesNode);

            var patientNode = doc.CreateElement("Patient");
            patientNode.InnerText = Patient;
            dentalProject.AppendChild(patientNode);

            var dentistNode = doc.CreateElement("Dentist");
            dentistNode.InnerText = Dentist;
            dentalProject.AppendChild(dentistNode);

            var technicianNode = doc.CreateElement("Technician");
            technicianNode.InnerText = Technician;
            dentalProject.AppendChild(technicianNode);

            return doc;
        }
    }
}
