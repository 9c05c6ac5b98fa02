/*
 * Main test window that lets the user run one of several multi-view registration modes, each
 * started from the mode radio buttons and the Start button. BT_Start_Click cleans up any previous
 * task and resets the shared ResourcePool, then dispatches to one Start* method. Each Start*
 * method builds registration object descriptors from file dialogs, puts them into a task
 * description, creates the matching task over the shared TestAppUi, subscribes TaskCompleted and
 * calls Start. TaskCompleted logs the summary and exports it, and the interaction panel's Finalize
 * button switches the running task to auto-finalize. Three more buttons run standalone PCM
 * subtraction, largest-region extraction and MultiDie slot extraction without any task.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using MultiViewRegistration;

namespace SO.MvrTestApp
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// Shared logger named "MVR.Test"; TaskCompleted uses it to write the per-object result
        /// lines.
        /// </summary>
        private static readonly Tools.Logger m_logger = Tools.Logger.GetLogger("MVR.Test");

        /// <summary>
        /// Interaction panel window created and shown by the constructor; it feeds FinalizeClicked
        /// and is also the panel half of m_ui.
        /// </summary>
        private readonly InteractionPanel m_panel;
        /// <summary>
        /// User interface handed to every task created here; it combines the interaction panel with
        /// a view provider built on MVRPanel.
        /// </summary>
        private readonly TestAppUi m_ui;
        /// <summary>
        /// The task currently running, or null before the first start; BT_Start_Click replaces it,
        /// and FinalizeClicked and MainForm_FormClosing check it for null.
        /// </summary>
        private RegistrationTask m_regTask;

        public MainForm()
        {
            InitializeComponent();
            // CheckedChanged fires only on a change, so the initial enabled state of the flip
            // checkbox has to be copied here once.
            CB_FlipImpressionScan.Enabled = RB_HybridScan.Checked;

            m_regTask = null;

            //Set up info panel
            m_panel = new InteractionPanel();
            // Finalize on the panel goes to FinalizeClicked, which turns on auto-finalize for the
            // running task.
            m_panel.FinalizeClicked += FinalizeClicked;
            m_panel.Show();

            //Create UI
            m_ui = new TestAppUi(m_panel, new MyViewControlProvider(MVRPanel));
        }

        /// <summary>
        /// Asks for two PLY files in the order Jaw, then Snag1; cancelling either dialog returns
        /// before anything is built or started.
        /// </summary>
        private void StartCorrectionScanRegistration()
        {
            var msr = CreatePLYRODFromFileDialog("Jaw");
            if (msr == null)
                return;

            var msr2 = CreatePLYRODFromFileDialog("Snag1");
            if (msr2 == null)
                return;

            var desc = new CorrectionScanTaskDesc {AutoFinalize = CB_AutoFinalize.Checked};

            desc.MasterObject = msr;
            desc.AddObject(msr2);

            // Both centers are computed, and Snag1's center is set to their sum, e.g. Jaw (1,2,3)
            // and Snag1 (4,5,6) give (5,7,9).
            float centerX = 0f, centerY = 0f, centerZ = 0f;
            msr.CalcCenter(ref centerX, ref centerY, ref centerZ);

            float centerX2 = 0f, centerY2 = 0f, centerZ2 = 0f;
            msr2.CalcCenter(ref centerX2, ref centerY2, ref centerZ2);

            msr2.CenterX = centerX + centerX2;
            msr2.CenterY = centerY + centerY2;
            msr2.CenterZ = centerZ + centerZ2;

            // Colors indices 0 to count-2 with a ramp of 180 + 70·i/(count-1); with 3 objects i=1
            // gives val 215 and color (215,107,100). With a single object the loop does not run,
            // so the division by zero is never reached.
            for (int i = 0; i < desc.GetNumberOfRegistrationObjects() - 1; ++i)
            {
                float val = 180 + (70f * i) / (desc.GetNumberOfRegistrationObjects() - 1);
                desc.get_Object(i).NormalColor = RegistrationObjectDesc.MakeColor((int) val, (int) (val * 0.5f), 100);
                desc.get_Object(i).RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);
            }

            // Auto-registration follows the auto-finalize checkbox, so both are on or both are
            // off.
            desc.EnableAutoRegistration = CB_AutoFinalize.Checked;

            m_regTask = new CorrectionScanTask(m_ui, desc);
            m_regTask.TaskCompleted += TaskCompleted;

            m_regTask.Start();

            // Because of the assignment above, this branch runs whenever auto-finalize is
            // unchecked. Selecting Snag1 and starting manual registration must come after Start.
            if (!desc.EnableAutoRegistration && !CB_AutoFinalize.Checked)
            {
                var task = (CorrectionScanTask) m_regTask;
                task.SelectObject("Snag1");
                task.BeginManualRegistration();
            }
        }

        /// <summary>
        /// Chooses the master name, the file loaders, the description type and the task type in
        /// StartMultiObjectRegistration.
        /// </summary>
        private enum MultiObjectRegType
        {
            MultiDie,
            SubtractionDie,
            AllIn,
            HybridScan,
            AnyObjects
        };

        /// <summary>
        /// Loads a master object and the additional objects for the given type, registers them in
        /// the ResourcePool, runs the MultiDie dirt filter, colors the objects and starts the
        /// matching task. autoDetectUpsideDown is applied only to slot scans loaded one by one. Any
        /// cancelled master dialog, empty object list or Cancel in the dirt filter returns without
        /// starting a task.
        /// </summary>
        private void StartMultiObjectRegistration(bool autoDetectUpsideDown, MultiObjectRegType type, bool plyMode)
        {
            string masterName = null;
            switch (type)
            {
                case MultiObjectRegType.MultiDie:
                    masterName = "Jaw_MD";
                    break;
                case MultiObjectRegType.SubtractionDie:
                    masterName = "Jaw_SD";
                    break;
                case MultiObjectRegType.AllIn:
                    masterName = "Vest_AllIn";
                    break;
                case MultiObjectRegType.HybridScan:
                    masterName = "ModelScan";
                    break;
                case MultiObjectRegType.AnyObjects:
                    masterName = "MasterObject";
                    break;
            }

            // HybridScan always loads its master as PCM without flip or feature generation. The
            // other types load PLY or PCM (with features) depending on plyMode.
            RegistrationObjectDesc msr =
                type == MultiObjectRegType.HybridScan
                    ? CreatePCMRODFromFileDialog(masterName, false, false)
                    : (plyMode ? (RegistrationObjectDesc) CreatePLYRODFromFileDialog(masterName) : CreatePCMRODFromFileDialog(masterName));

            if (msr == null)
                return;

            var list = new List<RegistrationObjectDesc>();
            // Hybrid scan takes exactly one impression object; it is flipped on load if the
            // checkbox is set, and it may always be upside down. Cancelling leaves the list empty,
            // and the method ends at the count check.
            if (type == MultiObjectRegType.HybridScan)
            {
                RegistrationObjectDesc scan =
                    CreatePCMRODFromFileDialog("impression", CB_FlipImpressionScan.Checked, false);
                if (scan != null)
                {
                    scan.CouldBeUpsideDown = true;
                    list.Add(scan);
                }
            }
            else if (!plyMode && (type == MultiObjectRegType.MultiDie || type == MultiObjectRegType.SubtractionDie))
            {
                // Opens one dialog per slot, named Slot1, Slot2, …, until the user cancels. The
                // name uses list.Count + 1, so numbering follows the accepted scans only.
                if (CB_SelectSlotBySlot.Checked)
                {
                    RegistrationObjectDesc scan;
                    do
                    {
                        scan = CreatePCMRODFromFileDialog(string.Format("Slot{0}", list.Count + 1));
                        if (scan != null)
                        {
                            scan.CouldBeUpsideDown = autoDetectUpsideDown;
                            list.Add(scan);
                        }
                    } while (scan != null);
                }
                else
                {
                    // A single multi-select dialog whose files are grouped into objects by the
                    // slot number in their names; CouldBeUpsideDown is not set on these objects.
                    var scans = CreatePCMRODsFromFileDialog(false, true);
                    foreach (var scan in scans)
                    {
                        list.Add(scan);
                    }
                }
            }
            else if (type == MultiObjectRegType.MultiDie)
            {
                RegistrationObjectDesc scan;
                do
                {
                    scan = CreatePLYRODFromFileDialog(string.Format("Slot{0}", list.Count + 1));
                    if (scan != null)
                    {
                        scan.CouldBeUpsideDown = autoDetectUpsideDown;
                        list.Add(scan);
                    }
                } while (scan != null);
            }
            else if (type == MultiObjectRegType.AnyObjects || type == MultiObjectRegType.AllIn)
            {
                RegistrationObjectDesc scan;
                do
                {
                    scan = plyMode
                               ? (RegistrationObjectDesc) CreatePLYRODFromFileDialog(string.Format("Object{0}", list.Count + 1))
                               : CreatePCMRODFromFileDialog(string.Format("Object{0}", list.Count + 1));
                    if (scan != null)
                    {
                        // NOTE: hack for the single object scans.
                        scan.CouldBeUpsideDown = true;
                        list.Add(scan);
                    }
                } while (scan != null);
            }

            // Returns before the ResourcePool is touched when no additional object was chosen.
            if (list.Count == 0)
                return;

            // The master is added first, then every additional object. The wait blocks until
            // queued background commands finish, before the descriptors are inspected and filtered
            // below.
            ResourcePool.Instance().AddPagodaObject(msr);
            foreach (var item in list)
                ResourcePool.Instance().AddPagodaObject(item);
            ResourcePool.Instance().WaitForBackgroundCommands();

            // AnyObjects reuses the MultiDie description here and the MultiDie task below; the two
            // switches must stay in step, or the casts there fail.
            MultiObjectRegistrationTaskDesc desc = null;
            switch (type)
            {
                case MultiObjectRegType.MultiDie:
                case MultiObjectRegType.AnyObjects:
                    desc = new MultiDieRegistrationTaskDesc();
                    break;
                case MultiObjectRegType.SubtractionDie:
                    desc = new SubtractionDieRegistrationTaskDesc();
                    break;
                case MultiObjectRegType.AllIn:
                    desc = new AllInRegistrationTaskDesc();
                    break;
                case MultiObjectRegType.HybridScan:
                    desc = new HybridScanAlgorithmTaskDesc();
                    break;
            }

            desc.AutoFinalize = CB_AutoFinalize.Checked;

            desc.MasterObject = msr;
            // Collects the objects flagged by the dirt filter so the coloring loop can give them a
            // darker shade; flagged objects the user dropped are never added to desc.
            HashSet<RegistrationObjectDesc> plasticineUnderground = new HashSet<RegistrationObjectDesc>();
            foreach (var scan in list)
            {
                // - check components' size
                if (type == MultiObjectRegType.MultiDie && scan is PCMRegistrationObjectDesc)
                {
                    var pcmScan = scan as PCMRegistrationObjectDesc;
                    pcmScan.AddFilesToCache();

                    if ((!CB_Plasticine.Checked && scan.IsTinyFragment()) ||
                        (CB_Plasticine.Checked && scan.IsPlasticineUnderground()))
                    {
                        plasticineUnderground.Add(scan);
                        MessageBoxButtons btns = MessageBoxButtons.YesNoCancel;
                        DialogResult res = MessageBox.Show(
                            "Object \"" + scan.ObjectName + "\" looks like a tiny fragment or plasticine. Keep object?",
                            "Dirt filter", btns);
                        // No removes just this object from the pool and the cache and skips it.
                        // Cancel (also returned when the box is closed) clears every pool object
                        // and returns with m_regTask still null. Yes falls through and keeps the
                        // object.
                        if (res == DialogResult.No)
                        {
                            ResourcePool.Instance().RemovePagodaObject(scan.ObjectName);
                            pcmScan.RemoveFilesFromCache();
                            continue;
                        }

                        if (res == DialogResult.Cancel)
                        {
                            ResourcePool.Instance().ClearPagodaObjects();
                            return;
                        }
                    }
                }

                desc.AddObject(scan);
            }


            // Same ramp as the correction scan. With 3 objects, i=1 gives val 215, so a flagged
            // object gets (215,43,0) and any other gets (215,193,0). The last index is skipped and
            // keeps the white color set when it was loaded.
            for (int i = 0; i < desc.GetNumberOfRegistrationObjects() - 1; ++i)
            {
                float val = 180 + (70f * i) / (desc.GetNumberOfRegistrationObjects() - 1);
                if (plasticineUnderground.Contains(desc.get_Object(i)))
                {
                    desc.get_Object(i).NormalColor = RegistrationObjectDesc.MakeColor((int) val, (int) (val * 0.2f), 0);
                }
                else
                {
                    desc.get_Object(i).NormalColor = RegistrationObjectDesc.MakeColor((int) val, (int) (val * 0.9f), 0);
                }

                desc.get_Object(i).RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);
            }

            // Each cast matches the description type created by the first switch for the same enum
            // value.
            switch (type)
            {
                case MultiObjectRegType.MultiDie:
                case MultiObjectRegType.AnyObjects:
                    m_regTask = new MultiDieRegistrationTask(m_ui, (MultiDieRegistrationTaskDesc) desc);
                    break;
                case MultiObjectRegType.SubtractionDie:
                    m_regTask = new SubtractionDieRegistrationTask(m_ui, (SubtractionDieRegistrationTaskDesc) desc);
                    break;
                case MultiObjectRegType.AllIn:
                    m_regTask = new AllInRegistrationTask(m_ui, (AllInRegistrationTaskDesc) desc);
                    break;
                case MultiObjectRegType.HybridScan:
                    m_regTask = new HybridScanAlgorithmTask(m_ui, (HybridScanAlgorithmTaskDesc) desc);
                    break;
            }

            m_regTask.TaskCompleted += TaskCompleted;
            // For hybrid scan, auto-registration is turned off on the task's own description
            // before Start. After Start, the impression is selected and manual registration
            // begins.
            if (type == MultiObjectRegType.HybridScan)
                ((m_regTask as HybridScanAlgorithmTask).Description as HybridScanAlgorithmTaskDesc)
                    .EnableAutoRegistration = false;
            m_regTask.Start();

            if (type == MultiObjectRegType.HybridScan)
            {
                var task = m_regTask as HybridScanAlgorithmTask;
                task.SelectObject("impression");
                task.BeginManualRegistration();
            }
        }

        /// <summary>
        /// MultiDie runs without upside-down detection for slot scans loaded one by one.
        /// </summary>
        private void StartMultiDieRegistration()
        {
            StartMultiObjectRegistration(false, MultiObjectRegType.MultiDie, CB_PLYMode.Checked);
        }

        /// <summary>
        /// Refuses PLY mode up front, because the object loading for SubtractionDie handles PCM
        /// only.
        /// </summary>
        private void StartSubtractionDieRegistration()
        {
            if (CB_PLYMode.Checked)
            {
                MessageBox.Show("PLY mode not supported by subtraction die.");
                return;
            }

            StartMultiObjectRegistration(false, MultiObjectRegType.SubtractionDie, false);
        }

        private void StartAnyObjectsRegistration()
        {
            // Upside-down detection is on here, although the AnyObjects branch forces it on for
            // each object anyway.
            StartMultiObjectRegistration(true, MultiObjectRegType.AnyObjects, CB_PLYMode.Checked);
        }

        private void StartAllInRegistration()
        {
            StartMultiObjectRegistration(true, MultiObjectRegType.AllIn, CB_PLYMode.Checked);
        }

        /// <summary>
        /// Loads lower jaw, upper jaw and vestibular scan in that order, all as PLY or all as PCM
        /// per the checkbox. Cancelling any dialog returns before a task is built.
        /// </summary>
        private void StartVestScanRegistration_DoubleView()
        {
            RegistrationObjectDesc lowerJaw, upperJaw, vestScan;

            if (CB_PLYMode.Checked)
            {
                lowerJaw = CreatePLYRODFromFileDialog("LowerJaw");
                if (lowerJaw == null)
                    return;

                upperJaw = CreatePLYRODFromFileDialog("UpperJaw");
                if (upperJaw == null)
                    return;

                vestScan = CreatePLYRODFromFileDialog("Vestibular");
                if (vestScan == null)
                    return;
            }
            else
            {
                lowerJaw = CreatePCMRODFromFileDialog("LowerJaw");
                if (lowerJaw == null)
                    return;

                upperJaw = CreatePCMRODFromFileDialog("UpperJaw");
                if (upperJaw == null)
                    return;

                vestScan = CreatePCMRODFromFileDialog("Vestibular");
                if (vestScan == null)
                    return;
            }

            // The upper jaw is always treated as upside down.
            upperJaw.IsUpsideDown = true;

            // The vestibular scan gets a fixed color (180,180,255), and its vertex colors are
            // ignored.
            vestScan.NormalColor = RegistrationObjectDesc.MakeColor(180, 180, 255);
            vestScan.IgnoreVertexColors = true;

            // PreMatchScans exists only on PCM descriptors; the cast is valid because the non-PLY
            // branch created PCM objects.
            if (!CB_PLYMode.Checked)
            {
                ((PCMRegistrationObjectDesc) vestScan).PreMatchScans = true;
            }

            var desc = new VestScanRegistrationTaskDesc2V();
            desc.AutoFinalize = CB_AutoFinalize.Checked;
            desc.LowerJaw = lowerJaw;
            desc.UpperJaw = upperJaw;
            desc.VestScan = vestScan;
            // ICP is on for both jaws and auto-registration is always on with BreakTies, so,
            // unlike the correction scan and hybrid scan, no manual registration step follows
            // Start.
            desc.LowerJawICP = true;
            desc.UpperJawICP = true;

            desc.EnableAutoRegistration = true;
            desc.ExtraJawICPMode = VestScanRegistrationTaskDesc2V.ExtraJawICPModeEnum.BreakTies;

            m_regTask = new VestScanRegistrationTask2V(m_ui, desc);
            m_regTask.TaskCompleted += TaskCompleted;

            m_regTask.Start();
        }

        /// <summary>
        /// Refuses PLY mode, because hybrid scan loads its master and impression as PCM only.
        /// </summary>
        private void StartHybridScanRegistration()
        {
            if (CB_PLYMode.Checked)
            {
                MessageBox.Show("PLY mode not supported by hybrid-scan task.");
                return;
            }

            StartMultiObjectRegistration(false, MultiObjectRegType.HybridScan, false);
        }

        /// <summary>
        /// Logs every object in the summary, then either saves a test case or exports to a folder,
        /// never both. Cancelling a dialog skips that output.
        /// </summary>
        private void TaskCompleted(RegistrationTask sender, RegistrationSummary summary)
        {
            // Save result summary as test case
            m_logger.Info("Task completed!");
            m_logger.Info("Result:");
            for (int i = 0; i < summary.NumberOfObjects; ++i)
            {
                m_logger.Info("- {0}:", summary[i].ObjectName);
                m_logger.Info("  -  Reg. succeeded: {0}", summary[i].HasRegSucceeded);
                m_logger.Info("  - Number of scans: {0}", summary[i].NumberOfScans);
                m_logger.Info("  -  Rough transfo.: {0}", summary[i].RoughTrafo.ToString());
            }

            if (CB_ExportTestCase.Checked)
            {
                var saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = "Test files (*.test)|*.test";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = "Save as SO_Registration test case";

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    summary.SaveAsTestCase(saveFileDialog.FileName);
                }

                // The return skips the folder export whenever test-case export is checked, even if
                // the save dialog was cancelled.
                return;
            }

            var dialog = new FolderBrowserDialog();
            dialog.Description = "Export results";
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // FALCON-2192 Save the HybridScanAlgorythm task summary with model scan and patch names
                if (sender is HybridScanAlgorithmTask task)
                {
                    // Object 0 is the model scan and object 1 is the impression/patch, in the
                    // order the hybrid description was filled. Each file of an object gets its own
                    // numbered name, e.g. a two-file model scan becomes ModelScan_1.PCM and
                    // ModelScan_2.PCM.
                    var rodmodelScan = task.Description.GetRegistrationObject(0) as PCMRegistrationObjectDesc;
                    var modelFiles = new List<string>();

                    for (int j = 0; j < rodmodelScan.Count; j++)
                    {
                        modelFiles.Add(Path.Combine(dialog.SelectedPath, $"ModelScan_{j + 1}.PCM"));
                    }

                    rodmodelScan.ExportTo(modelFiles);

                    var rodPatchScan = task.Description.GetRegistrationObject(1) as PCMRegistrationObjectDesc;
                    var patchFiles = new List<string>();

                    for (int j = 0; j < rodPatchScan.Count; j++)
                    {
                        patchFiles.Add(Path.Combine(dialog.SelectedPath, $"Patch_{j + 1}.PCM"));
                    }

                    rodPatchScan.ExportTo(patchFiles);
                }
                else
                    summary.Export(dialog.SelectedPath);
            }
        }

        /// <summary>
        /// Convenience overload with no flip and with feature generation on.
        /// </summary>
        PCMRegistrationObjectDesc CreatePCMRODFromFileDialog(string name)
        {
            return CreatePCMRODFromFileDialog(name, false, true);
        }

        PCMRegistrationObjectDesc CreatePCMRODFromFileDialog(string name, bool flip)
        {
            return CreatePCMRODFromFileDialog(name, flip, true);
        }

        /// <summary>
        /// Builds one PCM descriptor from a multi-select dialog: every chosen file is added with
        /// the given flip and feature flags, and resampling is taken from the Resample checkbox.
        /// The result is colored white, or red when registration fails; null is returned on cancel.
        /// </summary>
        PCMRegistrationObjectDesc CreatePCMRODFromFileDialog(string name, bool flip, bool genFeatures)
        {
            var rod = new PCMRegistrationObjectDesc(name);

            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Title = name;
            openFileDialog.Filter = "Pcm files (*.pcm)|*.pcm";
            DialogResult dlgResult = openFileDialog.ShowDialog();
            if (DialogResult.OK == dlgResult)
            {
                for (int i = 0; i < openFileDialog.FileNames.Length; i++)
                {
                    rod.AddPCMFile(openFileDialog.FileNames[i], genFeatures, false, flip, CB_Resample.Checked);
                }

                rod.NormalColor = RegistrationObjectDesc.MakeColor(255, 255, 255);
                rod.RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);

                return rod;
            }

            return null;
        }

        /// <summary>
        /// Groups the chosen files into one descriptor per slot number. Files whose names give no
        /// slot are skipped, so cancel or no matching names returns an empty list, never null.
        /// Names are unpadded: Slot03.pcm and Slot03_multidie_2.pcm give objects "Slot3" and
        /// "Slot23".
        /// </summary>
        List<PCMRegistrationObjectDesc> CreatePCMRODsFromFileDialog(bool flip, bool genFeatures)
        {
            List<PCMRegistrationObjectDesc> rods = new List<PCMRegistrationObjectDesc>();

            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Title = "Select PCM files of one or more slots";
            openFileDialog.Filter = "Pcm files (*.pcm)|*.pcm";
            DialogResult dlgResult = openFileDialog.ShowDialog();
            if (DialogResult.OK == dlgResult)
            {
                Dictionary<int, List<string>> slotFiles = new Dictionary<int, List<string>>();
                for (int i = 0; i < openFileDialog.FileNames.Length; i++)
                {
                    var filename = openFileDialog.FileNames[i];
                    int slot = ExtractSlotFromFileName(filename);
                    if (slot > -1)
                    {
                        if (!slotFiles.ContainsKey(slot))
                        {
                            slotFiles.Add(slot, new List<string>());
                        }

                        slotFiles[slot].Add(filename);
                    }
                }

                if (slotFiles.Count > 0)
                {
                    foreach (var slot in slotFiles.Keys)
                    {
                        var rod = new PCMRegistrationObjectDesc($"Slot{Convert.ToString(slot)}");
                        rod.NormalColor = RegistrationObjectDesc.MakeColor(255, 255, 255);
                        rod.RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);

                        foreach (var file in slotFiles[slot])
                        {
                            rod.AddPCMFile(file, genFeatures, false, flip, CB_Resample.Checked);
                        }

                        rods.Add(rod);
                    }
                }
            }

            return rods;
        }

        /// <summary>
        /// Example: "Slot03_multidie_2.pcm" gives 3 + 20×1 = 23, and "Slot03.pcm" gives 3. The
        /// search runs over the whole lower-cased path and takes the last "slot". Exactly two
        /// characters after it are parsed, and -1 is returned if they are not a number.
        /// </summary>
        static int ExtractSlotFromFileName(string fileName)
        {
            // NOTE: this method assumes that slot extraction is done from MultiDie scan files
            // NOTE: slotName must follow the convention SlotSS<_multidie_N>: SS is the slot number from 01 to 20, -multidie_N is optional (but it's present in FilterCLI export and contains the stone number from 1 to 4 for multi-scanned molds)
            var index = fileName.ToLower().LastIndexOf("slot");
            // No "slot" anywhere in the path means no slot.
            if (index == -1)
            {
                return -1;
            }

            int stoneNumber = 0;
            var multiDieIndex = fileName.ToLower().LastIndexOf("_multidie_");
            if (multiDieIndex > -1)
            {
                // Reads the single character right after "_multidie_" (10 characters) and turns it
                // into a zero-based stone number; a value of 0 is clamped to 0 rather than going
                // negative.
                if (Int32.TryParse(fileName.Substring(multiDieIndex + 10, 1), out int multiDie))
                {
                    stoneNumber = Math.Max(0, multiDie - 1);
                }
            }

            if (!Int32.TryParse(fileName.Substring(index + 4, 2), out int slotNumber))
            {
                return -1;
            }

            var slot = slotNumber + 20 * stoneNumber;

            // Rejects zero, e.g. "Slot00.pcm" gives 0 and so -1.
            if (slot <= 0)
            {
                return -1;
            }

            return slot;
        }

        /// <summary>
        /// Builds a PLY descriptor from a single-file dialog, colored white, or red on failure, and
        /// returns null on cancel.
        /// </summary>
        PLYRegistrationObjectDesc CreatePLYRODFromFileDialog(string name)
        {
            var rod = new PLYRegistrationObjectDesc(name);

            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Title = name;
            openFileDialog.Filter = "Ply files (*.ply)|*.ply";
            DialogResult dlgResult = openFileDialog.ShowDialog();
            if (DialogResult.OK == dlgResult)
            {
                rod.FileName = openFileDialog.FileName;

                rod.NormalColor = RegistrationObjectDesc.MakeColor(255, 255, 255);
                rod.RegFailedColor = RegistrationObjectDesc.MakeColor(255, 0, 0);

                return rod;
            }

            return null;
        }

        private void BT_Start_Click(object sender, EventArgs e)
        {
            // The previous task is cleaned up before any new dialog opens, so it is gone even if
            // the new start is later cancelled.
            if (m_regTask != null)
            {
                m_regTask.Cleanup(false);
                m_regTask = null;
                m_regTask = null;
            }

            // Resetting the pool here, before dispatch, keeps objects of the previous run out of
            // the new one. The radio buttons are checked in this fixed order.
            ResourcePool.Instance().Reset();
            if (RB_CorrectionScan.Checked)
            {
                StartCorrectionScanRegistration();
            }
            else if (RB_MultiDie.Checked)
            {
                StartMultiDieRegistration();
            }
            else if (RB_SubtractionDie.Checked)
            {
                StartSubtractionDieRegistration();
            }
            else if (RB_AnyObjects.Checked)
            {
                StartAnyObjectsRegistration();
            }
            else if (RB_VestScan.Checked)
            {
                StartVestScanRegistration_DoubleView();
            }
            else if (RB_AllIn.Checked)
            {
                StartAllInRegistration();
            }
            else if (RB_HybridScan.Checked)
            {
                StartHybridScanRegistration();
            }
        }

        private void FinalizeClicked(object sender, EventArgs e)
        {
            // Acts only when a task exists and is not yet auto-finalizing: it turns auto-finalize
            // on and simulates the panel's Next click. Later clicks do nothing, because the flag
            // stays set.
            if (m_regTask != null && !m_regTask.Description.AutoFinalize)
            {
                m_regTask.Description.AutoFinalize = true;
                m_panel.BT_Next_Click(this, e);
            }
        }

        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Unlike the interaction panel, the main form always allows closing. A running task is
            // cleaned up first, with a status hint shown through the UI.
            e.Cancel = false;
            if (m_regTask != null)
            {
                m_ui.ShowStatus(AbstractUserInterface.MessageType.Hint, "About to quit...");
                m_regTask.Cleanup(false);
            }
        }

        private void RB_HybridScan_CheckedChanged(object sender, EventArgs e)
        {
            // The flip option applies only to the hybrid-scan impression, so the checkbox is
            // enabled only in that mode.
            CB_FlipImpressionScan.Enabled = RB_HybridScan.Checked;
        }

        /// <summary>
        /// Subtracts one set of PCMs from another and writes one result per minuend file.
        /// Cancelling any of the three dialogs does nothing.
        /// </summary>
        private void BT_Subtract_Click(object sender, EventArgs e)
        {
            var minuend = CreatePCMRODFromFileDialog("Select PCMs to be subtracted from (minuend)");
            if (minuend == null)
                return;
            var subtrahend = CreatePCMRODFromFileDialog("Select PCMs to subtract (subtrahend)");
            if (subtrahend == null)
                return;

            var dialog = new FolderBrowserDialog();
            dialog.Description = "Save difference PCMs to folder";

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                // Output names come from the minuend file list, e.g. "C:\in\scan1.pcm" becomes
                // "<folder>\scan1_subtracted.PCM", one per minuend file in the same order.
                List<string> diffFileNames = new List<string>();
                minuend.AddFileNamesToList(diffFileNames);
                for (int i = 0; i < diffFileNames.Count; i++)
                {
                    var file = diffFileNames[i];
                    file = Path.GetFileNameWithoutExtension(file);
                    diffFileNames[i] = Path.Combine(dialog.SelectedPath, file + "_subtracted.PCM");
                }

                List<PCMRegistrationObjectDesc> subtrahends = new List<PCMRegistrationObjectDesc>() {subtrahend};
                // Both objects are loaded into the cache before Subtract runs; 0.3f is passed
                // through as the subtraction parameter.
                minuend.LoadFilesIntoCache();
                subtrahend.LoadFilesIntoCache();
                minuend.Subtract(subtrahends, 0.3f, diffFileNames);
            }
        }

        private void BT_Extract_Click(object sender, EventArgs e)
        {
            var rod = CreatePCMRODFromFileDialog("Select PCMs for largest-region extraction");
            if (rod == null)
                return;

            // The files leave the cache, each file's indexed flag is set to false, and then the
            // files are loaded again so that extraction runs on the reloaded data.
            rod.RemoveFilesFromCache();
            for (int i = 0; i < rod.Count; i++)
            {
                rod[i] = false;
            }

            rod.LoadFilesIntoCache();
            rod.ExtractLargestRegion();
        }

        /// <summary>
        /// NOTE: extract individual MD slots from a merged PCM file 
        /// </summary>
        private void BT_ExtractMDSlots_Click(object sender, EventArgs ea)
        {
            // Splits a MultiDie holder scan into per-slot output in a chosen folder. Files are
            // added without features or flip, and cancelling either dialog returns before anything
            // is loaded.
            var openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Title = "Select all PCM files of MultiDieHolder scan";
            openFileDialog.Filter = "Pcm files (*.pcm)|*.pcm";
            if (openFileDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var rod = new PCMRegistrationObjectDesc("MDHolder");
            for (int i = 0; i < openFileDialog.FileNames.Length; i++)
            {
                rod.AddPCMFile(openFileDialog.FileNames[i], false, false, false, CB_Resample.Checked);
            }

            var dialog = new FolderBrowserDialog();
            dialog.Description = "Output directory";
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            rod.LoadFilesIntoCache();

            // The stopwatch starts after loading, so the reported time covers only the extraction;
            // it is shown as days:hours:minutes:seconds.hundredths.
            var sw = Stopwatch.StartNew();
            try
            {
                // The binary slot mask and label image paths point into the chosen output folder.
                PCMRegistrationObjectDesc.ExtractMultiDieSlotParameters param =
                    new PCMRegistrationObjectDesc.ExtractMultiDieSlotParameters
                    {
                        BinarySlotMask = Path.Combine(dialog.SelectedPath, "BinaryMask.pgm"),
                        LabelImage = Path.Combine(dialog.SelectedPath, "LabelImage.ppm")
                    };
                rod.ExtractMultiDieSlots(dialog.SelectedPath, param);
            }
            catch (Exception ex)
            {
                // Any exception ends with its message and no completion message.
                MessageBox.Show("Operation failed: " + ex.Message);
                return;
            }

            MessageBox.Show($"Finished MultiDie extraction in {sw.Elapsed:dd\\:hh\\:mm\\:ss\\.ff}");
        }
    }
}
