using MelbeRix;
using System;
using System.Linq;
using System.Windows.Forms;
using Tools;
using BelvoVex;
using RaltaTor;

namespace Activity
{
    /// <summary>
    /// Gathers the parts of one library's licence notice into display lines.
    /// </summary>
    public sealed class CopyRightInformation
    {
        public string ApplicationName { get; set; }
        public string LibraryName { get; set; }
        public string LicenseText { get; set; }
        public string LicenseFile { get; set; }
        public string[] CopyRightEntries { get; set; }
        public string[] Placeholders { get; set; }
        public System.Collections.Generic.List<string> GenerateLicenseText()
        {
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
            list.Add("");
            list.Add("");
            list.Add(string.Format(LicenseText, ApplicationName, LibraryName));
            list.Add("");
            list.Add(s_resources.OriginalCopyrightNotice);
            list.Add("");
            foreach (string text in CopyRightEntries)
            {
                list.Add(text);
            }
            list.Add("");
            // The file is read as UTF-8 from the resources directory.
            string text2 = BelvoVex.SO_TextFile.ObtainContents(new BelvoVex.FilePath(Tools.ResourceDirectories.ResourcesDir, LicenseFile), new System.Text.UTF8Encoding());
            if (Placeholders != null && Placeholders.Length != 0)
            {
                // If the file has stray braces that break string.Format, the FormatException is
                // caught and the unformatted text is kept.
                try
                {
                    text2 = string.Format(text2, Placeholders);
                }
                catch (FormatException)
                {
                }
            }
            list.Add(text2);
            list.Add("==========================");
            return list;
        }
        /// <summary>
        /// The texts of all licence files in the given folder, one after the other; empty when there is none.
        /// </summary>
        public static string ListAllLicenseFiles(string directory)
        {
            if (!System.IO.Directory.Exists(directory))
                return string.Empty;
            return string.Join(Environment.NewLine, System.IO.Directory.GetFiles(directory).OrderBy(f => f).Select(f => System.IO.File.ReadAllText(f, new System.Text.UTF8Encoding())));
        }
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
    }

    public static class GlobalMembers
    {
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// HD is enabled when the sensor cannot bin at all, or when the stored binning is high
        /// resolution. A null stored mode counts as disabled only on binning sensors.
        /// </summary>
        public static HDScanMode CurrentSettingsHDScanMode(SensorInfo info)
        {
            if (!info.isBinningAvailable() || (Settings.CameraBinningMode != null && Settings.CameraBinningMode.Equals(new HighResCameraMode())))
            {
                return HDScanMode.Enabled;
            }
            return HDScanMode.Disabled;
        }

        /// <summary>
        /// Comparison relies on Equals of fresh instances, so the binning types must compare by
        /// value. Any other binning throws.
        /// </summary>
        public static HDScanMode CameraBinningToHDMode(CameraBinning binning)
        {
            if (binning.Equals(new HighResCameraMode()))
            {
                return HDScanMode.Enabled;
            }
            if (binning.Equals(new LowResCameraMode()))
            {
                return HDScanMode.Disabled;
            }
            throw new System.NotImplementedException("Unknown Camera Binning Mode!");
        }

        public static CameraBinning HDModeToCameraBinning(HDScanMode hdMode)
        {
            switch (hdMode)
            {
                case HDScanMode.Disabled:
                    return new LowResCameraMode();
                case HDScanMode.Enabled:
                    return new HighResCameraMode();
                default:
                    throw new System.NotImplementedException("Unknown HDScanMode!");
            }
        }

        /// <summary>
        /// Scanned and meshed-with-rescan share blue. An unlisted state falls through to OrangeRed.
        /// </summary>
        public static System.Drawing.Color ColorForCurrentMeasurementState(SO.ViewUI.State state)
        {
            switch (state)
            {
                case SO.ViewUI.State.Unprocessed:
                    return System.Drawing.Color.Silver;

                case SO.ViewUI.State.Scanned:
                case SO.ViewUI.State.MeshedWithRescan:
                    return System.Drawing.Color.DodgerBlue;

                case SO.ViewUI.State.Meshed:
                    return System.Drawing.Color.Gold;

                default:
                    return System.Drawing.Color.OrangeRed;
            }
        }

        public static System.Drawing.Color ColorForCurrentMeasurementState(Measurement m)
        {
            return ColorForCurrentMeasurementState(m.State == State.Empty ? SO.ViewUI.State.Unprocessed : m.State == State.MSH ? SO.ViewUI.State.Meshed : SO.ViewUI.State.Scanned);
        }

        /// <summary>
        /// Paths that no longer exist are skipped. Other IO errors from Delete propagate and stop
        /// the loop.
        /// </summary>
        public static void deleteFiles(System.Collections.Generic.IList<string> files)
        {
            for (int index = 0; index < files.Count; ++index)
                if (System.IO.File.Exists(files[index]))
                    System.IO.File.Delete(files[index]);
        }

        /// <summary>
        /// Compares references, not Equals, so an equal but distinct measurement is not found.
        /// </summary>
        public static bool MeasurementListContainsReference(System.Collections.Generic.IList<Measurement> list, Measurement measurement)
        {
            for (int index = 0; index < list.Count; ++index)
                if ((object)list[index] == (object)measurement)
                    return true;
            return false;
        }

        public static CameraBinning CurrentSettingsHDMode()
        {
            return Settings.getCameraBinningMode();
        }

        public static void SetSettingsHDMode(CameraBinning mode)
        {
            Settings.CameraBinningMode = mode;
        }

        public static System.Collections.Generic.IList<CameraBinning> AvailableHDModes()
        {
            return new System.Collections.Generic.List<CameraBinning> { new HighResCameraMode(), new LowResCameraMode() };
        }

        /// <summary>
        /// The folder name must match the sensor-id pattern in full, not just contain it, and must
        /// equal the EEPROM id. idFromCalibration is set whenever the pattern is found, even if the
        /// result is false.
        /// </summary>
        public static bool eepromSensorIdMatchesCalibrationFolder(ActivityControl.EEPROMSensorID eepromId, string calibrationFolder, ref IxbeLix.SO_SensorID idFromCalibration)
        {
            idFromCalibration = null;
            // A trailing separator is removed first, otherwise GetFileName would return an empty
            // name.
            string fileName = System.IO.Path.GetFileName(BelvoVex.FolderPath.RemoveDirectorySeparatorAtEnd(calibrationFolder));
            System.Text.RegularExpressions.Match match = IxbeLix.SO_SensorID.regex().Match(fileName);
            if (match.Success)
            {
                idFromCalibration = new IxbeLix.SO_SensorID(match.Value);

                return match.Value.Equals(fileName) && eepromId.Equals(idFromCalibration);
            }
            return false;
        }

        /// <summary>
        /// Any failure reading SensorId yields an empty string rather than an exception.
        /// </summary>
        public static string parseSensorId(System.Xml.XmlDocument xmlDocument)
        {
            string id = "";
            try
            {
                XmlInterface xml = new XmlInterface(xmlDocument);
                id = xml.get_Value("SensorId");
            }
            catch
            {
                // Do nothing in a case that just the Id is wrong.
                // Return empty string if error
            }
            return id;
        }

        /// <summary>
        /// Parsed with en-US culture so the result does not depend on the machine locale. A missing
        /// attribute or a non-numeric value throws.
        /// </summary>
        public static SO.Version.SoftwareVersion readVersion(XmlInterface xml, System.Xml.XmlNode node)
        {
            int major = System.Int32.Parse(XmlInterface.getAttribute(node, "Major").Value, System.Globalization.NumberStyles.Integer, new System.Globalization.CultureInfo("en-US"));
            int patch = System.Int32.Parse(XmlInterface.getAttribute(node, "Patch").Value, System.Globalization.NumberStyles.Integer, new System.Globalization.CultureInfo("en-US"));
            return new SO.Version.SoftwareVersion(major, patch);
        }

        public static string readFullSoftwareVersionString(XmlInterface xml)
        {
            string text = "";
            try
            {
                text = xml.get_Value("SoftwareVersion");
            }
            catch
            {
            }
            return text;
        }

        /// <summary>
        /// The InternalVersion node is preferred. Otherwise the text is split on dots and spaces.
        /// For example, "v3.12.4 build" gives [3, 12, 4], and the result uses 12 and 4, dropping
        /// the first component. Returns null if this parse fails.
        /// </summary>
        public static SO.Version.SoftwareVersion parseInternalVersion(XmlInterface xml)
        {
            System.Xml.XmlNode version = xml.findNode("SoftwareVersion/InternalVersion");
            if (version != null)
            {
                return readVersion(xml, version);
            }
            try
            {
                string fullVersionString = readFullSoftwareVersionString(xml);
                if (fullVersionString.StartsWith("v"))
                    fullVersionString = fullVersionString.Substring(1);
                // Split is capped at 4 parts so trailing text stays in one piece that Take(3)
                // drops.
                var versionComponents = fullVersionString.Split(". ".ToCharArray(), 4).Take(3).Select(a => Convert.ToInt32(a)).ToList();
                return new SO.Version.SoftwareVersion(versionComponents[1], versionComponents[2]);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Returns null when there is no OEM node or when it names a different reseller.
        /// </summary>
        public static string readResellerVersionString(XmlInterface xml, ActivityRegKey.ResellerName reseller)
        {
            System.Xml.XmlNode oem = xml.findNode("SoftwareVersion/OEM");
            if (oem == null)
            {
                return null;
            }
            if (reseller != Settings.resellerFromCompanyMode(XmlInterface.getAttribute(oem, "Name").Value))
            {
                return null;
            }
            return XmlInterface.getAttribute(oem, "Version").Value;
        }

        internal static bool notEndsWithCustomTransform(string s)
        {
            return !s.EndsWith(ActivityControl.Viewer3DControl.customTransformSuffix + ".ply");
        }

        /// <summary>
        /// Writes the first three entries of one row, assuming a row-major 4x4 matrix. "Before"
        /// means the negated axis. Columns 3 and other rows are left as they are, and an unlisted
        /// axis leaves the row unchanged.
        /// </summary>
        public static void setRowByAxisMapping(SimpleTrafo trafo, int row, Settings.OutputTransformation.MappedAxis axis)
        {
            switch (axis)
            {
                case Settings.OutputTransformation.MappedAxis.X:
                    trafo.getRawTrafo()[4 * row + 0] = 1;
                    trafo.getRawTrafo()[4 * row + 1] = 0;
                    trafo.getRawTrafo()[4 * row + 2] = 0;
                    break;
                case Settings.OutputTransformation.MappedAxis.NegativeX:
                    trafo.getRawTrafo()[4 * row + 0] = -1;
                    trafo.getRawTrafo()[4 * row + 1] = 0;
                    trafo.getRawTrafo()[4 * row + 2] = 0;
                    break;
                case Settings.OutputTransformation.MappedAxis.Y:
                    trafo.getRawTrafo()[4 * row + 0] = 0;
                    trafo.getRawTrafo()[4 * row + 1] = 1;
                    trafo.getRawTrafo()[4 * row + 2] = 0;
                    break;
                case Settings.OutputTransformation.MappedAxis.NegativeY:
                    trafo.getRawTrafo()[4 * row + 0] = 0;
                    trafo.getRawTrafo()[4 * row + 1] = -1;
                    trafo.getRawTrafo()[4 * row + 2] = 0;
                    break;
                case Settings.OutputTransformation.MappedAxis.Z:
                    trafo.getRawTrafo()[4 * row + 0] = 0;
                    trafo.getRawTrafo()[4 * row + 1] = 0;
                    trafo.getRawTrafo()[4 * row + 2] = 1;
                    break;
                case Settings.OutputTransformation.MappedAxis.NegativeZ:
                    trafo.getRawTrafo()[4 * row + 0] = 0;
                    trafo.getRawTrafo()[4 * row + 1] = 0;
                    trafo.getRawTrafo()[4 * row + 2] = -1;
                    break;
            }
        }

        public static SimpleTrafo trafoFromAxisMapping(Settings.OutputTransformation mapping)
        {
            // Starting from identity keeps the fourth row and column intact.
            SimpleTrafo result = SimpleTrafo.getIdentityTransformationMatrix();

            setRowByAxisMapping(result, 0, mapping.xAs);
            setRowByAxisMapping(result, 1, mapping.yAs);
            setRowByAxisMapping(result, 2, mapping.zAs);

            return result;
        }

        /// <summary>
        /// With the AG reseller, every physical articulator except ARTEXC uses the standard
        /// strategy.
        /// </summary>
        public static string determineVestibularScanStrategy(ScanModeTypes scanMode, bool basedOnPhysicalArticulator)
        {
            if (!basedOnPhysicalArticulator)
            {
                return "Vestibular";
            }
            else
            {
                if (Settings.isResellerAG && scanMode != ScanModeTypes.DentureArticulatorARTEXC)
                {
                    return "ArticulatorStandard";
                }

                return scanModeToArticulatorName(scanMode);
            }
        }

        public static string scanModeToArticulatorName(ScanModeTypes scanMode)
        {
            switch (scanMode)
            {
                case ScanModeTypes.DentureArticulatorARTEXC:
                    return "ArticulatorArtexCR";
                case ScanModeTypes.DentureArticulatorARTEXCN:
                    return "ArticulatorArtexCN";
                case ScanModeTypes.DentureArticulatorMUNICH:
                    return "ArticulatorSAM";
                case ScanModeTypes.DentureArticulatorGAUTING:
                    return "ArticulatorSAM3";
                case ScanModeTypes.DentureArticulatorGAMMA:
                    return "ArticulatorGamma";
                case ScanModeTypes.DentureArticulatorBIBERACH:
                    return "ArticulatorTypeP";
                case ScanModeTypes.DentureArticulatorKOBLACH:
                    return "ArticulatorAdessoSplit";
                case ScanModeTypes.DentureArticulatorDENAR:
                    return "ArticulatorDenarMark";
                default:
                    return "ArticulatorStandard";
            }
        }

        /// <summary>
        /// Must stay in step with scanModeToArticulatorName: the same modes map to the matching
        /// Registrar names.
        /// </summary>
        public static string determineRegistrarToothlessScanStrategy(ScanModeTypes scanMode, bool basedOnPhysicalArticulator)
        {
            if (!basedOnPhysicalArticulator)
            {
                return "RegistrarToothless";
            }
            else
            {
                if (Tools.Settings.isResellerAG && scanMode != ScanModeTypes.DentureArticulatorARTEXC)
                {
                    return "RegistrarToothlessArticulatorStandard";
                }

                switch (scanMode)
                {
                    case ScanModeTypes.DentureArticulatorARTEXC:
                        return "RegistrarToothlessArtexCR";
                    case ScanModeTypes.DentureArticulatorARTEXCN:
                        return "RegistrarToothlessArtexCN";
                    case ScanModeTypes.DentureArticulatorMUNICH:
                        return "RegistrarToothlessSAM";
                    case ScanModeTypes.DentureArticulatorGAUTING:
                        return "RegistrarToothlessSAM3";
                    case ScanModeTypes.DentureArticulatorGAMMA:
                        return "RegistrarToothlessGamma";
                    case ScanModeTypes.DentureArticulatorBIBERACH:
                        return "RegistrarToothlessTypeP";
                    case ScanModeTypes.DentureArticulatorKOBLACH:
                        return "RegistrarToothlessAdessoSplit";
                    case ScanModeTypes.DentureArticulatorDENAR:
                        return "RegistrarToothlessDenarMark";
                    default:
                        return "RegistrarToothlessArticulatorStandard";
                }
            }
        }

        /// <summary>
        /// None means no fixed height for non-articulator scans. The same AG-reseller rule as the
        /// strategy methods applies.
        /// </summary>
        public static Optional<float> determineScanHeight(ScanModeTypes scanMode, bool basedOnPhysicalArticulator)
        {
            if (!basedOnPhysicalArticulator)
            {
                return Optional<float>.None;
            }
            else
            {
                if (Tools.Settings.isResellerAG && scanMode != ScanModeTypes.DentureArticulatorARTEXC)
                {
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorStandardZ);
                }

                return determineScanHeightByScanMode(scanMode);
            }
        }

        /// <summary>
        /// Heights come from registry settings. Unlisted modes get the standard articulator height.
        /// </summary>
        public static Optional<float> determineScanHeightByScanMode(ScanModeTypes scanMode)
        {
            switch (scanMode)
            {
                case ScanModeTypes.DentureArticulatorARTEXC:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorArtexCarbonZ);
                case ScanModeTypes.DentureArticulatorARTEXCN:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorArtexCNZ);
                case ScanModeTypes.DentureArticulatorMUNICH:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorSAMZ);
                case ScanModeTypes.DentureArticulatorGAUTING:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorSAM3Z);
                case ScanModeTypes.DentureArticulatorGAMMA:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorGammaZ);
                case ScanModeTypes.DentureArticulatorBIBERACH:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorTypePZ);
                case ScanModeTypes.DentureArticulatorKOBLACH:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorAdessoSplitZ);
                case ScanModeTypes.DentureArticulatorDENAR:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorDenarMarkZ);
                default:
                    return Optional<float>.Some((float)Tools.ActivityRegKey.dArticulatorStandardZ);
            }
        }
    }

    // The tab states below belong to the older scan tab (Activity/Tab.cs), which stays out of
    // the build; the tabs in use have theirs in ViewModels/Nsw/States.cs.
#if OLDER_SCAN_TABS
    public class TabStateMachine : StateMachine
    {
        public TabStateMachine() { }
    }

    public abstract class TabState : MachineState
    {
        protected Tab m_tab;
        protected MainWindow m_mainWindow;

        public TabState(Tab tab)
            : base(tab)
        {
            this.m_tab = tab;
            this.m_mainWindow = tab.getMainWindow();
        }

        /// <summary>
        /// Leaves the window in a neutral state so the next state's enter only has to switch on
        /// what it needs. It enables project options and the service move, and disables the tab
        /// control.
        /// </summary>
        public override void exit()
        {
            log.Trace("TabState::exit()");

            m_mainWindow.Viewer3D.disableAll();
            m_mainWindow.Viewer3D.disableClipPlane();
            m_mainWindow.enableMatchingButton(false);
            m_mainWindow.enableAbortButton(false);
            m_mainWindow.enableRescanModeButton(false);
            m_mainWindow.enableFinalizeButton(false);
            m_mainWindow.enableTrashBin(false);
            m_mainWindow.manuallyEnableContinueButton(false);
            m_mainWindow.enableContinueButton(false);
            m_mainWindow.enableFillHolesButton(false);

            m_mainWindow.Viewer3D.SetRescanModeAndToggleButtonIfNecessary(false);
            m_mainWindow.EnableRescanButtons(false);
            m_mainWindow.Viewer3D.enableCuttingMenu(false);
            m_mainWindow.enableProjectOptions(true);
            m_mainWindow.enableMove2Service(true);
            m_mainWindow.setCursorArrow();
            m_mainWindow.enableTabControl(false);
        }

        protected void enableContinueOrFinalizeButton()
        {
            // A tab whose approval finalizes the project shows Finalize instead of Continue.
            if (!m_tab.getApproveFinalizesProject())
            {
                m_mainWindow.manuallyEnableContinueButton(true);
                m_mainWindow.enableContinueButton(true);
            }
            else
                m_mainWindow.enableFinalizeButton(true);
        }

        protected static Tools.Logger log = Tools.Logger.GetLogger("Logic");

    }//end class TabState

    public class TabStateDisabled : TabState
    {
        public TabStateDisabled(Tab tab) : base(tab) { }

        public override void enter()
        {
            log.Trace("TabStateDisabled::enter()");

            m_mainWindow.enableProjectOptions(false);
            m_mainWindow.enableMove2Service(false);
            m_mainWindow.Viewer3D.enable3DView(true);
            m_mainWindow.setCursorWait();
        }

        /// <summary>
        /// States are equal by type only, so re-entering the same state type counts as no change.
        /// </summary>
        public override bool isNotEqual(MachineState other)
        {
            return null == other as TabStateDisabled;
        }
    }//end class TabStateDisabled

    public class TabStateBusy : TabState
    {
        public TabStateBusy(Tab tab) : base(tab) { }
        public override void enter()
        {
            log.Trace("TabStateBusy::enter()");

            m_mainWindow.Viewer3D.enable3DView(true);
            m_mainWindow.enableAbortButton(true);
            m_mainWindow.enableProjectOptions(false);
            m_mainWindow.enableMove2Service(false);
            m_mainWindow.setCursorWait();
            m_mainWindow.enableTabControl(true);
        }

        public override bool isNotEqual(MachineState other)
        {
            return null == other as TabStateBusy;
        }
    }

    public class TabStatePCMInteraction : TabState
    {
        public TabStatePCMInteraction(Tab tab) : base(tab) { }

        public override void enter()
        {
            log.Trace("TabStatePCMInteraction::enter()");

            // This is set before enableAll so that enableAll can honour the cutting restriction.
            m_mainWindow.Viewer3D.m_bCuttingButtonsDisabled = !m_tab.getUI().CuttingAllowed;
            m_mainWindow.Viewer3D.enableAll();
            m_mainWindow.enableRescanModeButton(m_tab.getUI().RescanEnabled && m_tab.isRescanAvailable());

            if (m_tab.getUI().UseClipPlane)
                m_mainWindow.Viewer3D.enableClipPlane(true);

            m_mainWindow.enableMatchingButton(m_tab.getUI().MatchingEnabled);
            m_mainWindow.enableDeleteMeshButton(false);
            m_mainWindow.enableTrashBin(m_tab.getUI().StartOverAllowed);
            enableContinueOrFinalizeButton();
            m_mainWindow.enableTabControl(true);
        }

        public override bool isNotEqual(MachineState other)
        {
            return null == other as TabStatePCMInteraction;
        }
    }

    public class TabStateMeshInteraction : TabState
    {
        public TabStateMeshInteraction(Tab tab) : base(tab) { }

        public override void enter()
        {
            log.Trace("TabStateMeshInteraction::enter()");

            m_mainWindow.Viewer3D.m_bCuttingButtonsDisabled = !m_tab.getUI().CuttingAllowed;
            m_mainWindow.Viewer3D.enableAll();
            m_mainWindow.enableRescanModeButton(m_tab.getUI().RescanEnabled && m_tab.isRescanAvailable());
            m_mainWindow.enableDeleteMeshButton(false);
            m_mainWindow.enableFillHolesButton(true);
            m_mainWindow.enableTrashBin(m_tab.getUI().StartOverAllowed);
            enableContinueOrFinalizeButton();
            m_mainWindow.enableTabControl(true);
        }

        public override bool isNotEqual(MachineState other)
        {
            return null == other as TabStateMeshInteraction;
        }
    }
#endif
}
