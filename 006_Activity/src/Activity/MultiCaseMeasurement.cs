/*
 * Represents a multi-die holder scan as one measurement whose data is split per slot: each slot of
 * the holder has its own target mesh file, processing chain and display color. Construction fixes
 * the category to MultiScan, names each slot's mesh file and builds a read-only display panel.
 * StartCreateMesh collects each slot's .pcm files from the mesh directory, first cropping raw
 * whole-holder files into slot files when any exist, and then runs one chain for each slot that
 * has data. FinishCreateMesh lists and shows every slot mesh that was written, and the abort and
 * liveness checks cover all slot chains.
 */
using ActivityControl;
using DentInfoModul;
using TorneLin;
using SO_DentalControls;
using SO_DentalInterface;
using ScanModeling.Objects;
using SO.ApplicationSettings.Runtime;
using SO.ApplicationSettings.Properties;
using SO.ScannerInfo;
using AlneVik;
using BelvoVex;
using RaltaTor;
using Tools;
using System.Xml;
using System.Windows.Forms;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using ActivityGUIElements;
using Activity.Workflow;

namespace Activity
{
    internal sealed class MultiCaseMeasurement : Measurement
    {
        /// <summary>
        /// Supplies the slots, their chains, mesh paths, colors and patient names; most members
        /// below work through it.
        /// </summary>
        public MultiDieHolder Holder { get; }

        /// <summary>
        /// Built once in the constructor and returned as is by GetGUIElement, so every caller gets
        /// the same control instance.
        /// </summary>
        private readonly Control myDisplayContainer;

        /// <summary>
        /// Path.GetExtension keeps the leading dot, and string equality is case-sensitive, so an
        /// extension that differs only in letter case does not match.
        /// </summary>
        public static bool IsInternalMeshFileFormat(string fileName)
        {
            return Path.GetExtension(fileName) == RuntimeSettings.Instance.InternalMeshFormat.getExtension();
        }

        /// <summary>
        /// The base receives no processing chain. The category and scan layer are set before the
        /// slot loop because each slot file name uses BaseFileName and an upper-jaw flag taken from
        /// ScanInfo.ScanLayer.
        /// </summary>
        public MultiCaseMeasurement(string mainName, string title, MultiDieHolder holder, DentalProjectModel projectModel, Scanner scanner, ScanLayerType scanLayerType, Measurement referenceMeasurement = null, bool showSlotLabels = true)
            : base(mainName, title, referenceMeasurement, projectModel, scanner, null)
        {
            Holder = holder;
            // The category is always MultiScan, whatever the caller passes in. The title lookup and
            // the processing parameters both depend on this.
            MeasurementCategory = new MeasurementDescription(MeasurementDescription.MeasurementType.MultiScan);
            // The measurement itself has no chain; the slot chains do the work in
            // GetProcessingChains, and the abort and liveness checks look at them.
            ProcessingChain = null;
            myDisplayContainer = CreateGUIElement(holder, showSlotLabels);
            ScanInfo.ScanLayer = scanLayerType;

            foreach (var item in Holder.MultiDieSlots)
            {
                // Slot indices are passed minus one, so a slot with Index 1 yields file number 0;
                // the last argument is true only for an upper-jaw layer.
                item.MeshFileToBeCreated = new FilePath(MultiScanNotation.CreateMultiCaseSlotFileName(ProjectModel.ProjectDirectory.Path, BaseFileName, (int)item.Index - 1, ScanInfo.ScanLayer == ScanLayerType.UPPER_JAW));
            }
        }

        public override bool Active
        {
            set
            {
                // Setting Active to true makes the holder the scanner's scan object; setting it to
                // false clears the scan object.
                base.Active = value;
                Scanner.ScanObject = value ? Holder : null;
            }
        }

        public Control GetGUIElement()
        {
            return myDisplayContainer;
        }

        /// <summary>
        /// takes a folder and scans it for PCM files
        /// </summary>
        public (IList<IList<string>> multiCaseSlotFiles, IList<string> rawMultiCaseMeasurementFiles) searchDirectoryForPCMFiles(
            FolderPath directory)
        {
            List<IList<string>> multiCaseSlotFiles = new List<IList<string>>();
            // Matches every .pcm file whose name contains BaseFileName; for example, base name M1
            // gives the pattern *M1*.pcm. Files whose path contains Slot count as already split
            // per slot, and all others are raw files.
            string[] allPCMFiles = directory.FindAll("*" + BaseFileName + "*.pcm").ToArray();
            // Get all singluar multi die PCMFiles inside the directory
            List<string> rawMultiCaseMeasurementFiles =
                allPCMFiles.Where(file => !file.Contains("Slot")).ToList();

            // Gather the PCMFiles per slot
            foreach (MultiDieSlot slot in Holder.MultiDieSlots)
            {
                // The outer list follows MultiDieSlots order and holds one list per slot, possibly
                // empty; callers index it with the same positions they pass to Holder.GetSlot.
                multiCaseSlotFiles.Add(allPCMFiles.Where(file => file.Contains(slot.Identifier)).ToList());
            }

            return (multiCaseSlotFiles, rawMultiCaseMeasurementFiles);
        }

        public override void WriteCustomPropertiesToXML(XmlWriter xmlWriter)
        {
            // Wraps the holder's own XML in a MultiDie element, which stores it as this
            // measurement's custom properties.
            xmlWriter.WriteStartElement("MultiDie");
            Holder.ToXml(xmlWriter);
            xmlWriter.WriteEndElement();
        }

        public void killAllChainProcesses()
        {
            foreach (var item in Holder.MultiDieSlots)
            {
                // Aborts every slot's chain, including slots that got no data in this run.
                Scanner.ProcessingManager.abortProcessingChain(item.ProcessingChain);
            }
        }

        private List<ProcessingChain> GetProcessingChains()
        {
            List<ProcessingChain> chains = new List<ProcessingChain>();
            // Each device value is divided by 1000, so 250 becomes 0.25; the resulting point goes
            // to the scaling job below.
            Point3D pmtCorrection = new Point3D(DeviceInfo.Current.getPmtX() / 1000f, DeviceInfo.Current.getPmtY() / 1000f, DeviceInfo.Current.getPmtZ() / 1000f);
            // All three values come from the provider for the MultiScan category set in the
            // constructor, adjusted by whether the dental arch counts as an antagonist jaw.
            int skip = ProcessingParameterProvider.GetImportSkipValue(MeasurementCategory, DentalArch.ClassifiesAsAntagonistJaw());
            float meshingRadius = ProcessingParameterProvider.GetMeshingRadius(MeasurementCategory, ScanInfo, DentalArch.ClassifiesAsAntagonistJaw());
            float holeFillingValue = ProcessingParameterProvider.GetHoleFillingValue(MeasurementCategory, DentalArch.ClassifiesAsAntagonistJaw());

            // Slot .pcm files are searched for in the mesh file's directory, not in the project
            // directory that refreshStatusInfo receives.
            FolderPath directory = new FolderPath(Path.GetDirectoryName(MeshFileName));
            (IList<IList<string>> multiCaseSlotFiles, IList<string> rawMultiCaseMeasurementFiles) = searchDirectoryForPCMFiles(directory);

            // When raw files exist, the existing slot files are deleted and replaced by slot files
            // extracted from the raw ones, so the per-slot lists from the search are discarded.
            if (rawMultiCaseMeasurementFiles.Count > 0)
            {
                // raw multi die-files exist -> cropping necessary
                MultiDiePresentationController.deleteSlotPCMFiles(this);
                multiCaseSlotFiles = MultiDiePresentationController.extractMultiDieSlotsFromRawPCMs(rawMultiCaseMeasurementFiles, this);
            }
            // Slots without files are skipped, so the returned list can be shorter than the slot
            // count, or empty.
            for (int i = 0; i < multiCaseSlotFiles.Count; i++)
            {
                if (multiCaseSlotFiles[i].Count != 0)
                {
                    MultiDieSlot slot = Holder.GetSlot(i);
                    ProcessingChain filteredDataChain = slot.ProcessingChain;

                    for (int j = 0; j < multiCaseSlotFiles[i].Count; j++)
                    {
                        // Every file of the slot goes into that slot's chain with the shared skip
                        // value.
                        filteredDataChain.add3DData(new FilePath(multiCaseSlotFiles[i][j]), false, skip, SO_3DData.Classification._NONE);
                    }

                    // The slot chain is reused across runs, so its job list is cleared and rebuilt
                    // here in a fixed order that ends with export.
                    filteredDataChain.clearJobs();
                    // PGDMatching
                    filteredDataChain.addProcessingJob(new ProcessingJob_PagodaPureMatching(10, false));
                    // PGDMeshing
                    filteredDataChain.addProcessingJob(new ProcessingJob_PagodaPureMeshing(meshingRadius, 2.0f, false, -1, 1, false));
                    // PGDFilling
                    filteredDataChain.addProcessingJob(new ProcessingJob_PagodaHoleFilling(holeFillingValue, -1));
                    // PGDFilter
                    filteredDataChain.addProcessingJob(new ProcessingJob_PagodaStrongArtefactFiltering(65.0f, 2, 1.0f));
                    // Thinning
                    filteredDataChain.addProcessingJob(new ProcessingJob_PagodaThinning(RuntimeSettings.Instance.ThinningTolerance));
                    // Exporting
                    filteredDataChain.addProcessingJob(new ProcessingJob_SelnoTiaScaling((float)DeviceInfo.Current.Correction.MeshScaleFactor, pmtCorrection));
                    // Export writes to the path set for the slot in the constructor;
                    // FinishCreateMesh later checks whether that file exists.
                    filteredDataChain.addProcessingJob(new ProcessingJob_Exporting(slot.MeshFileToBeCreated));
                    chains.Add(filteredDataChain);
                }
            }

            return chains;
        }
        public void refreshStatusInfo(FolderPath projectDirectory)
        {
            // Uses three sources in order of preference: slot meshes that already exist, otherwise
            // raw holder files, otherwise per-slot files.
            if (Holder.SlotsWithMeshes.Count > 0)
            {
                // Mesh files already exist -> take them to create the status info
                foreach (MultiDieSlot item in Holder.SlotsWithMeshes)
                {
                    StatusInfo.Objects.Add(new ListType(item.MeshFileToBeCreated.Path, Viewer3DControl.GetPagodaColor(item.DisplayColor)));
                }
            }
            else
            {
                (IList<IList<string>> multiCaseSlotFiles, IList<string> rawMultiCaseMeasurementFiles) = searchDirectoryForPCMFiles(projectDirectory);
                if (rawMultiCaseMeasurementFiles.Count > 0)
                {
                    foreach (string item in rawMultiCaseMeasurementFiles)
                    {
                        // Raw files do not belong to a slot yet, so they all get the default
                        // viewer object color.
                        StatusInfo.Objects.Add(new ListType(item, Viewer3DControl.GetPagodaColor(SO.ApplicationSettings.Properties.Settings.Default.ViewerObjectColor)));
                    }
                }
                else
                {
                    for (int i = 0; i < Holder.SlotCount; ++i)
                    {
                        MultiDieSlot slot = Holder.GetSlot(i);
                        foreach (string item in multiCaseSlotFiles[i])
                        {
                            // Slot files found here are also registered on the slot, not only
                            // listed in the status info.
                            slot.AddMeasurement(new PcmFilePath(item));
                            StatusInfo.Objects.Add(new ListType(item, Viewer3DControl.GetPagodaColor(slot.DisplayColor)));
                        }
                    }
                }
            }
        }

        public override List<string> GetAllMeshFilenames()
        {
            var fileNames = base.GetAllMeshFilenames();

            // Without a holder, only the base file names are returned.
            if (Holder == null)
            {
                return fileNames;
            }

            foreach (var slot in Holder.SlotsWithMeshes)
            {
                fileNames.Add(slot.MeshFileToBeCreated.Path);
            }

            return fileNames;
        }

        public static Control CreateGUIElement(MultiDieHolder holder, bool showSlotLabels)
        {
            Panel containerPanel = new Panel();
            ActivityGUIElements.FlatGUI.Customization.Apply("MultiCaseContainer", containerPanel);
            containerPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            containerPanel.AutoSize = false;

            // The selection control only displays the holder: it is made non-selectable below, and
            // its circles mirror each slot's IsToBeScanned flag.
            var circularControl = new MultiDieSelectionControl(new VisualizedMultiDieHolder(holder))
            {
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                SlotSelectedColors = holder.SlotColors
            };

            circularControl.SetSelectable(false);
            circularControl.SetSlotIndexColor(MultiCaseMultiDieSelectionForm.ControlSlotIndexColor);
            ActivityGUIElements.FlatGUI.Customization.Apply(nameof(MultiDieSelectionControl), circularControl);
            ActivityGUIElements.FlatGUI.Customization.Apply("MultiCaseContainer", circularControl);

            containerPanel.Controls.Add(circularControl);

            // Labels stack downward from the bottom of the circle control, each one placed 2
            // pixels below the previous one.
            Point labelPos = new Point(0, circularControl.Height);
            for (var index = 0; index < holder.SlotCount; index++)
            {
                var slot = holder.GetSlot(index);
                circularControl.SlotCircles[index].IsSelected = slot.IsToBeScanned;

                // Label text is the 1-based slot number followed by the patient name; for example,
                // slot index 0 shows 1. and then the name.
                if (slot.IsToBeScanned && showSlotLabels)
                {
                    Label label = new Label
                    {
                        AutoSize = true,
                        Location = labelPos,
                        Text = $"{index + 1}. {slot.RelatedPatientName}",
                        ForeColor = MultiCaseMultiDieSelectionForm.ControlSlotIndexColor,
                        BackColor = containerPanel.BackColor
                    };

                    containerPanel.Controls.Add(label);
                    labelPos.Y += label.Height + 2;
                }
            }

            // The height ends at the running label position. With no labels it equals the circle
            // control's height. Example: a control height of 200 and two labels of height 13 give
            // 200 + 15 + 15 = 230.
            containerPanel.Size = new Size(circularControl.Width, labelPos.Y);
            return containerPanel;
        }

        protected override void StartCreateMesh()
        {
            // Throws instead of starting a second set of chains while a previous run is still
            // marked as running.
            if (CreateMeshIsRunning)
            {
                throw new InvalidOperationException($"Matching for measurement {BaseFileName} can not be triggered because it seems like its currently being matched already!");
            }
            CreateMeshIsRunning = true;

            List<ProcessingChain> chains = GetProcessingChains();
            // Sets the simultaneous chain limit to the number of chains built, one for each slot
            // with data.
            Scanner.ProcessingManager.setNumberOfSimultaneousChains(chains.Count);
            chains.ForEach(chain =>
            {
                Scanner.ProcessingManager.startProcessingChain(chain);
                chain.startProcessingJobs();
            });
        }

        protected override bool FinishCreateMesh()
        {
            // The guard resets CreateMeshIsRunning on every exit path, including the early returns
            // and exceptions, so StartCreateMesh can run again.
            using (new Tools.ScopeGuard(() => CreateMeshIsRunning = false))
            {
                RecoverTabTitleFromBusyMode();
                if (Scanner.IsAborted())
                {
                    // On abort, all slot chains are stopped and no results are shown.
                    killAllChainProcesses();
                    return false;
                }

                // A slot counts only if its mesh file exists on disk; slots whose chain wrote
                // nothing or had no data are left out.
                var slotsWithMeshFiles = Holder.MultiDieSlots.Where(slot => slot.MeshFileToBeCreated != null && File.Exists(slot.MeshFileToBeCreated.ToString()));
                if (!slotsWithMeshFiles.Any())
                {
                    // When no mesh was written, the status info and the viewer keep their previous
                    // contents.
                    return false;
                }

                StatusInfo.Objects.Clear();
                // The viewer changes only for the active measurement; an inactive one gets only
                // its status info refreshed.
                if (Active)
                {
                    Viewer3D.RemoveAllMeasurements();
                }

                foreach (var slot in slotsWithMeshFiles)
                {
                    StatusInfo.AddToObjectList(slot.MeshFileToBeCreated.ToString(), Viewer3DControl.GetPagodaColor(slot.DisplayColor));
                    if (Active)
                    {
                        Viewer3D.ImportMesh(slot.MeshFileToBeCreated.ToString(), Viewer3DControl.GetPagodaColor(slot.DisplayColor));
                    }
                }

                ReevaluateState();
                return true;
            }
        }

        /// <summary>
        /// True while any slot's chain is alive, including chains of slots that were skipped for
        /// lack of data.
        /// </summary>
        protected override bool IsMatchingChainAlive => Holder.MultiDieSlots.ToList().Exists(slot => Scanner.ProcessingManager.isChainAlive(slot.ProcessingChain));
    }
}
