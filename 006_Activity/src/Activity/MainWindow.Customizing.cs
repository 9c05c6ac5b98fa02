/*
 * Builds the main window's controls, dialogs and colours from customization data, and formats the
 * instruction text shown when teeth are presented for scanning. Each customize method creates
 * controls, names them and passes them to Customization.Apply, either with an explicit key string
 * or with the name set just before. Values the form needs later, such as the 3D viewer geometry
 * and colours, the scan panel distance and the status LED colours, are copied into fields,
 * properties or the runtime settings singleton. The layout style held in m_layoutStyle decides
 * which side bar controls and menus are created and which ones getFormParentingRequiredControls
 * returns. That method only collects controls that were assigned earlier, so it is meaningful only
 * after the controls have been created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using ActivityGUIElements.FlatGUI;
using ActivityControl;
using FlatGUIFramework;
using DentInfoModul;
using Tools;

using Automation;
using SO.ApplicationSettings.Oem;

namespace Activity
{
    internal partial class MainWindow : WindowStateHandledForm, IAutomationClient, IProjectFolderProjectExecutorClient, IProjectExecutorClient, IDentalProjectExecutorClient, INorviZaProjectExecutorClient, ISelnoTiaProjectExecutorClient, SO.SocketCommunication.ISocketCommunicationClient
    {
        /// <summary>
        /// Constructs the tooth name list to be considered within one presentation
        /// </summary>
        /// <remarks>
        /// Within a segment only the last tooth produces an entry, which names the whole segment, e.g.
        /// <para>
        /// a single tooth is shown by its own name (e.g. '33')
        /// </para>
        /// <para>
        /// a segment is shown as first and last tooth (e.g. '32-41')
        /// </para>
        /// </remarks>
        /// <param name="dentalArch">corresponding dentalArch instance</param>
        /// <param name="group">the current presentation group</param>
        /// <returns>a string decsribing the concatenated teeth names</returns>
        private static String ConstructToothNameList(DentalArch dentalArch, SO_ScanPlanning.ToothPresentationGroup group)
        {
            // Entries are collected in the order the presentation group holds its teeth, so the
            // joined text follows that order and not the order of the arch.
            var s_toothNameList = new List<String>();
            for (var i = 0; i < group.getNumberOfTeeth(); ++i)
            {
                // The group tooth supplies only its index; the name and segment data come from the
                // dental arch, so the index must be valid for that arch.
                var any_tth = group.getTooth(i).Index;
                var any_sngltth = dentalArch.GetSingleTooth(any_tth);
                // A segmented tooth adds an entry only when it is its segment's last tooth. For a
                // segment from 32 to 41, teeth 32 and 31 add nothing and tooth 41 adds '32-41'. If
                // the group lacks a segment's last tooth, that segment produces no entry at all.
                if (any_sngltth.IsSegmented())
                {
                    var any_segment = dentalArch.Segments[any_sngltth.GetSegmentNumber()];
                    if (any_segment.IndexOfLastTooth == any_tth)
                    {
                        // The first tooth is looked up in the arch and not in the group, so it is
                        // named even when the group does not contain it.
                        var any_first_tth = dentalArch.GetSingleTooth(any_segment.IndexOfFirstTooth);
                        var s_name = string.Format("{0}-{1}", any_first_tth.GetMedicalName(), any_sngltth.GetMedicalName());
                        s_toothNameList.Add(s_name);
                    }
                }
                else
                {
                    // An unsegmented tooth always adds its own name, so a tooth that appears twice
                    // in the group is listed twice.
                    s_toothNameList.Add(any_sngltth.GetMedicalName());
                }
            }
            // For a group holding 33 and then a full segment 32 to 41, this returns "33, 32-41".
            // An empty group returns an empty string.
            return string.Join(", ", s_toothNameList);
        }

        /// <summary>
        /// Returns the instruction text for a presentation step. It picks the singular or plural
        /// resource by layer type and puts the tooth list text after it.
        /// </summary>
        private static string GetPresentationInstructions(ScanLayerType scanLayerType, string teethToPresent, bool usePlural)
        {
            // For the AG OEM, the layer type and usePlural are ignored. The tooth list is inserted
            // through the format placeholders of ToothFreeMSG and not appended after a blank line.
            if (OemSettings.IsAG)
                return string.Format(s_resources.ToothFreeMSG, teethToPresent);

            string text;
            switch (scanLayerType)
            {
                case ScanLayerType.Waxup:
                    text = usePlural
                               ? s_resources.Waxup_Presentation_Instructions_Plural
                               : s_resources.Waxup_Presentation_Instructions_Singular;
                    break;

                case ScanLayerType.ScanBody:
                    text = usePlural
                               ? s_resources.Scanbody_Presentation_Instructions_Plural
                               : s_resources.Scanbody_Presentation_Instructions_Singular;
                    break;

                case ScanLayerType.Gingiva:
                    text = usePlural
                               ? s_resources.Gingiva_Presentation_Instructions_Plural
                               : s_resources.Gingiva_Presentation_Instructions_Singular;
                    break;

                // Any layer type other than Waxup, ScanBody and Gingiva falls back to the tooth
                // instructions.
                default:
                    text = usePlural
                               ? s_resources.Tooth_Presentation_Instructions_Plural
                               : s_resources.Tooth_Presentation_Instructions_Singular;
                    break;
            }
            // The two line breaks put the tooth list in its own paragraph, for example
            // "<instructions>\n\n33, 32-41".
            return text + "\n\n" + teethToPresent;
        }

        #region Properties

        /// <summary>
        /// Assigned by customizeMainForm from the customization data.
        /// </summary>
        public MainFormConfiguration MainFormConfig { get; set; }

        /// <summary>
        /// Created by customize2DPanel with fixed geometry rather than customized values.
        /// </summary>
        public FlatPanel View2DPanel { get; set; }

        /// <summary>
        /// These viewer colours have private setters and are filled only by customize3DViewer, from
        /// the configuration that Customization.Apply fills in.
        /// </summary>
        public Color Viewer3DTopLeftColor { get; private set; }
        public Color Viewer3DTopRightColor { get; private set; }
        public Color Viewer3DBottomLeftColor { get; private set; }
        public Color Viewer3DBottomRightColor { get; private set; }
        public Color Viewer3DClipPlaneColor { get; private set; }
        public Color Viewer3DClipPlaneHandleColor { get; private set; }
        public Color Viewer3DClipPlaneOutlineColor { get; private set; }

        public FlatLabel ProjectIDLabel { get; private set; }

        public FlowLayoutPanel ScanPanel { get; private set; }

        public FlatImageButtonLinked ButtonShowResult { get; private set; }

        protected FlatImageButton ButtonAbortWithDynamicVisibility { get; private set; }

        public FlatImageButton ButtonTrashBin { get; private set; }

        public Viewer3DControl Viewer { get; set; }

        #endregion

        /// <summary>
        /// Collects the controls that need the form as parent. The list starts from a freshly built
        /// context menu list, so adding to it changes no shared list. In the AG layout it holds 5
        /// menus, 3 window buttons, 4 AG panels and 6 further controls, 18 in all. In other layouts
        /// it holds 6 menus, 3 window buttons and 6 further controls, 15 in all.
        /// </summary>
        public IList<Control> getFormParentingRequiredControls()
        {
            var controls = usedContextMenus();
            controls.Add(ButtonMinimizeApp);
            controls.Add(ButtonMaximizeApp);
            controls.Add(ButtonCloseApp);

            // The AG panels are added here, and the AG branch of the next test adds more.
            // SideBarPanel and View2DPanel are added in both layouts.
            if (isLayoutAG)
            {
                controls.Add(ScanTabsContainer);
                controls.Add(ActionsPanel);
                controls.Add(ShowActionsTriggerPanel);
                controls.Add(ScanPanelContainer);
            }

            if (!isLayoutAG)
            {
                controls.Add(ToothBowButtonSlidePanel);
                controls.Add(FlatProgress);
                controls.Add(SelnoTiaWizardAreaPanel);
                controls.Add(SideBarPanel);
                controls.Add(View2DPanel);
                controls.Add(ViewerToolbar);
            }
            else
            {
                controls.Add(SideBarPanel);
                controls.Add(View2DPanel);
                controls.Add(InfoButtonTaskFinished);
                controls.Add(InfoButtonHints);
                controls.Add(InfoButtonNextStep);
                controls.Add(InfoButtonWait);
            }
            return controls;
        }


        /// <summary>
        /// Each flag compares the same m_layoutStyle field with one layout constant.
        /// </summary>
        public bool isLayoutAG { get { return m_layoutStyle == LayoutTypes.LAYOUT_AG; } }
        public bool isLayoutSO { get { return m_layoutStyle == LayoutTypes.LAYOUT_SO; } }
        public bool isLayoutGC { get { return m_layoutStyle == LayoutTypes.LAYOUT_GC; } }

        /// <summary>
        /// Builds a new list on each call. The three options menus are always present, and the
        /// layout adds either the perspectives, modify mesh and additional scans menus or the
        /// render and scan tab menus.
        /// </summary>
        private List<Control> usedContextMenus()
        {
            var controls = new List<Control>() {
                    FlatToolMenuApplicationOptions,
                    FlatToolMenuProjectOptions,
                    FlatToolMenuScannerOptions
                };
            if (!isLayoutAG)
            {
                controls.Add(FlatToolMenuPerspectives);
                controls.Add(FlatToolMenuModifyMesh);
                controls.Add(FlatToolMenuAdditionalScans);
            }
            // The render options menu is created in every layout by customizeSideBarMenus, but it
            // is listed here only for AG.
            if (isLayoutAG)
            {
                // Controls only needed for AG
                controls.Add(FlatToolMenuRenderOptions);
                controls.Add(FlatToolMenuScanTabsOptions);
            }
            return controls;
        }
        private void customizeMainForm()
        {
            // The single-argument Apply overload receives no separate key, so the name set in the
            // initializer is the only identifying string it gets.
            MainFormConfig = new MainFormConfiguration { Name = "MainFormConfiguration" };
            Customization.Apply(MainFormConfig);
        }

        private void customizeDialogBoxes()
        {
            // Only this dialog is passed an explicit key string to Apply. The three dialogs below
            // go through the overload without a key.
            ProjectDefinitionDialog = GUIFactory.CreateNewProjectBox();
            ProjectDefinitionDialog.Name = "ProjectDefinitionDialog";
            Customization.Apply("ProjectDefinitionDialog", ProjectDefinitionDialog);

            ToothPresentationDialog = GUIFactory.CreateToothPresentationBox();
            ToothPresentationDialog.Name = "ToothPresentationDialog";
            Customization.Apply(ToothPresentationDialog);

            ScannerCalibrationDialog = GUIFactory.CreateScannerCalibrationBox();
            ScannerCalibrationDialog.Name = "ScannerCalibrationDialog";
            Customization.Apply(ScannerCalibrationDialog);

            AbortScanningDialog = GUIFactory.CreateSelectionBox();
            AbortScanningDialog.Name = "AbortScanningDialog";
            Customization.Apply(AbortScanningDialog);
        }

        private void customize3DViewer()
        {
            // Location, anchor and size are kept in fields rather than applied to a control here.
            // The colours are published through the Viewer3D colour properties.
            var config = new Viewer3DConfiguration { Name = "Viewer3DConfiguration" };
            Customization.Apply(config);
            m_viewer3DLocation = config.Location;
            m_viewer3DAnchor = config.Anchor;
            m_viewer3DSize = config.Size;
            Viewer3DTopLeftColor = config.TopLeftColor;
            Viewer3DTopRightColor = config.TopRightColor;
            Viewer3DBottomLeftColor = config.BottomLeftColor;
            Viewer3DBottomRightColor = config.BottomRightColor;
            Viewer3DClipPlaneColor = config.ClipPlaneColor;
            Viewer3DClipPlaneHandleColor = config.ClipPlaneHandleColor;
            Viewer3DClipPlaneOutlineColor = config.ClipPlaneOutlineColor;
        }

        private void customize2DPanel()
        {
            // The position 420,191 and the size 549 by 595 are fixed in code. With the anchor set
            // to None, the panel keeps its size when the form resizes.
            View2DPanel = new FlatPanel
            {
                    Location = new Point(420, 191),
                    Anchor = AnchorStyles.None,
                    Size = new Size(549, 595),
                    BorderSizes = BorderSizes.AllZero
                };
        }

        /// <summary>
        /// Each label is named first and then passed with its resource text. The patient, dentist,
        /// technician and project ID value labels start with empty text.
        /// </summary>
        private void customizeProjectPanel()
        {
            ProjectPanel = new FlatPanel { Name = "ProjectPanel" };
            Customization.Apply(ProjectPanel);

            ProjectPanelHeaderLabel = new FlatLabel { Name = "ProjectPanelHeaderLabel" };
            Customization.Apply(ProjectPanelHeaderLabel, s_resources.Project);

            PatientTitleLabel = new FlatLabel { Name = "PatientTitleLabel" };
            Customization.Apply(PatientTitleLabel, s_resources.PatientLabel);

            PatientNameLabel = new FlatLabel { Name = "PatientNameLabel" };
            Customization.Apply(PatientNameLabel, string.Empty);

            DentistTitleLabel = new FlatLabel { Name = "DentistTitleLabel" };
            Customization.Apply(DentistTitleLabel, s_resources.DentistLabel);

            DentistNameLabel = new FlatLabel { Name = "DentistNameLabel" };
            Customization.Apply(DentistNameLabel, string.Empty);

            TechnicianTitleLabel = new FlatLabel { Name = "TechnicianTitleLabel" };
            Customization.Apply(TechnicianTitleLabel, s_resources.DentalTechnicianLabel);

            TechnicianNameLabel = new FlatLabel { Name = "TechnicianNameLabel" };
            Customization.Apply(TechnicianNameLabel, string.Empty);

            ProjectTitleIDLabel = new FlatLabel { Name = "ProjectTitleIDLabel", };
            Customization.Apply(ProjectTitleIDLabel, s_resources.TID_PROJECTID);
            ProjectIDLabel = new FlatLabel { Name = "ProjectIDLabel" };
            Customization.Apply(ProjectIDLabel, string.Empty);
        }

        private void customizeScanPanel()
        {
            ScanPanelContainer = new FlatPanel { Name = "ScanPanelContainer" };
            Customization.Apply(ScanPanelContainer);
            // The distance is read from the ScanPanelContainer section and comes back as -1 when
            // the key is missing.
            m_scanPanel_distanceFromBottom = Customization.GetInteger("ScanPanelContainer", "DistanceFromBottomPanel", -1);

            ScanPanel = new FlowLayoutPanel { Name = "ScanPanel" };
            // The cast selects the Panel overload of Apply for the FlowLayoutPanel.
            Customization.Apply((Panel)ScanPanel);
            // Both layout settings are assigned after Apply, so at this point they hold whatever
            // the customization did: no wrapping and a top-down flow.
            ScanPanel.WrapContents = false;
            ScanPanel.FlowDirection = FlowDirection.TopDown;

            ScanPanelHeaderLabel = new FlatLabel { Name = "ScanPanelHeaderLabel" };
            // The cast selects the Control overload, so the header label gets no resource text
            // here, unlike the project panel labels.
            Customization.Apply((Control)ScanPanelHeaderLabel);

            // Visible is set to false in the initializer, before Apply runs.
            MultiCaseContainerPanel = new FlatPanel
            {
                Name = "MultiCaseContainerPanel",
                Visible = false
            };
            Customization.Apply(MultiCaseContainerPanel);

            // The cast selects the FlatPanel overload, and the key comes from the name passed to
            // the constructor.
            ToothbowPanel = new ToothBowPanel("ScanPanelToothBowPanel", null);
            Customization.Apply((FlatPanel)ToothbowPanel);

            // The overlay is created disabled and gets empty text and tooltip.
            ScanPanelImageOverlay = new FlatImageButton { Name = "ScanPanelImageOverlay", Enabled = false };
            Customization.Apply("ScanPanelImageOverlay", ScanPanelImageOverlay, string.Empty, string.Empty);

            // This button gets no Name from an initializer; the key string passed to Apply names
            // its customization.
            ButtonTrashBin = new FlatImageButton();
            Customization.Apply("ButtonTrashBin", ButtonTrashBin, string.Empty, s_resources.TrashBinToolTip);

            ButtonToggleShowHideScanTabs = new FlatToggleImageButton();
            Customization.Apply("ButtonToggleShowHideScanTabs", ButtonToggleShowHideScanTabs, string.Empty, s_resources.WorkflowButtonTooltip);
        }

        /// <summary>
        /// The method is static because it writes only to the runtime settings singleton. Any state
        /// colour missing from the StatusLED section falls back to black.
        /// </summary>
        private static void customizeStatusLED()
        {
            SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedWaitingStateColor =
                Customization.GetColorOrDefault("StatusLED", "WaitingState", Color.Black);
            SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedIdleStateColor =
                Customization.GetColorOrDefault("StatusLED", "IdleState", Color.Black);
            SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedOffStateColor =
                Customization.GetColorOrDefault("StatusLED", "OffState", Color.Black);
            SO.ApplicationSettings.Runtime.RuntimeSettings.Instance.StatusLedBusyStateColor =
                Customization.GetColorOrDefault("StatusLED", "BusyState", Color.Black);
        }

        /// <summary>
        /// The minimize, maximize and close buttons exist in every layout. The mesh, additional
        /// scan, tooth bow and side bar button controls are created only outside the AG layout.
        /// </summary>
        private void customizeSideBar()
        {
            SideBarPanel = new FlatPanel { Name = "SideBarPanel" };
            Customization.Apply(SideBarPanel);

            ButtonMinimizeApp = new MinimizeButton();
            Customization.Apply("ButtonMinimizeApp", ButtonMinimizeApp, string.Empty, string.Empty);

            ButtonMaximizeApp = new MaximizeButton();
            Customization.Apply("ButtonMaximizeApp", ButtonMaximizeApp, string.Empty, string.Empty);

            ButtonCloseApp = new CloseButton();
            Customization.Apply("ButtonCloseApp", ButtonCloseApp, string.Empty, string.Empty);
            if (!isLayoutAG)
            {
                ButtonModifyMesh = new FlatImageButton();
                Customization.Apply("ButtonModifyMesh", ButtonModifyMesh, s_resources.ModifyMeshMenuButtonText, s_resources.ModifyMeshMenuButton_Tooltip);

                ButtonAdditionalScans = new FlatImageButton();
                Customization.Apply("ButtonAdditionalScans", ButtonAdditionalScans, s_resources.AdditionalScansMenu, s_resources.AdditionalScansMenu_Tooltip);

                // The rows, columns and button width are set before Apply, so the customization
                // receives a panel that is already set up and can override those values.
                ToothBowButtonSlidePanel = new FlatButtonSlidePanel(DockStyle.Left, "ToothBowButtonSlidePanel");
                ToothBowButtonSlidePanel.InnerPanel.RowCount = 2;
                ToothBowButtonSlidePanel.InnerPanel.ColumnCount = 1;
                ToothBowButtonSlidePanel.ButtonWidth = 30;
                Customization.Apply(ToothBowButtonSlidePanel);
                ToothBowButtonSlidePanelButton = new FlatButtonSlideButton();
                Customization.Apply("ToothBowButtonSlidePanelButton", ToothBowButtonSlidePanelButton, string.Empty, string.Empty);
                // The toggle button is attached only after both the panel and the button have been
                // customized.
                ToothBowButtonSlidePanel.ToggleButton = ToothBowButtonSlidePanelButton;

                SideBarButtonsPanel = new MinimalTableLayout(-1, 1) { Name = "SideBarLayoutPanel" };
                Customization.Apply(SideBarButtonsPanel);

                SideBarSmallButtonsPanel = new FlatPanel
                {
                    Name = "SideBarSmallButtonsPanel",
                };
                Customization.Apply(SideBarSmallButtonsPanel);
            }
        }
        /// <summary>
        /// Most items are linked image buttons keyed by their own field name. Only the settings
        /// item changes its text with the layout, showing the dots text in AG and no text
        /// otherwise.
        /// </summary>
        private void customizeSideBarMenus()
        {
            MenuItemSettings = new FlatImageButtonLinked();
            Customization.Apply("MenuItemSettings", MenuItemSettings, isLayoutAG ? s_resources.SettingsDots : string.Empty, s_resources.SettingsButtonToolTip);

            MenuItemAddActivationCode = new FlatImageButtonLinked();
            Customization.Apply("MenuItemAddActivationCode", MenuItemAddActivationCode, s_resources.A_miExtrasAccessAddActivationCode, string.Empty);

            MenuItemRemoveActivationCodes = new FlatImageButtonLinked();
            Customization.Apply("MenuItemRemoveActivationCodes", MenuItemRemoveActivationCodes, s_resources.ResetActivationId, string.Empty);

            MenuItemClearOldMeasurements = new FlatImageButtonLinked();
            Customization.Apply("MenuItemClearOldMeasurements", MenuItemClearOldMeasurements, s_resources.miProjectMaintenanceClearOldMeasurements, string.Empty);

            MenuItemInfo = new FlatImageButtonLinked();
            Customization.Apply("MenuItemInfo", MenuItemInfo, s_resources.A_miAbout, string.Empty);

            MenuItemNew = new FlatImageButtonLinked();
            Customization.Apply("MenuItemNew", MenuItemNew, s_resources.NewProject, string.Empty);

            MenuItemLoad = new FlatImageButtonLinked();
            Customization.Apply("MenuItemLoad", MenuItemLoad, s_resources.LoadProjectMenuItem, string.Empty);

            MenuItemExport = new FlatImageButtonLinked();
            Customization.Apply("MenuItemExport", MenuItemExport, s_resources.ZIP_PROJECT, string.Empty);

            MenuItemClose = new FlatImageButtonLinked();
            Customization.Apply("MenuItemClose", MenuItemClose, s_resources.CloseProject, string.Empty);

            MenuItemMoveToService = new FlatImageButtonLinked();
            Customization.Apply("MenuItemMoveToService", MenuItemMoveToService, s_resources.Move2Service_Text, s_resources.Move2Service_Tooltip);

            MenuItemCalibration = new FlatImageButtonLinked();
            Customization.Apply("MenuItemCalibration", MenuItemCalibration, s_resources.AxisCalibration, string.Empty);

            MenuItemTrafo = new FlatImageButtonLinked();
            Customization.Apply("MenuItemTrafo", MenuItemTrafo, s_resources.A_miDeleteTrafos, string.Empty);

            MenuItemCorrectionScan = new FlatImageButtonLinked();
            Customization.Apply("MenuItemCorrectionScan", MenuItemCorrectionScan, s_resources.CorrectionScanMenuItem, s_resources.A_CorrectionScan);

            // Unlike the lines around it, this call creates no button, so ButtonOpenAddScanMenu
            // must already hold a control when this method runs.
            Customization.Apply("ButtonOpenAddScanMenu", ButtonOpenAddScanMenu, s_resources.A_tsbAdditionalScan, string.Empty);

            MenuItemGoInStandBy = new FlatImageButton();
            Customization.Apply("MenuItemGoInStandBy", MenuItemGoInStandBy, s_resources.A_ButtonActivateStandby, string.Empty);

            MenuItemDrawModePoints = new FlatImageButton();
            Customization.Apply("MenuItemDrawModePoints", MenuItemDrawModePoints, s_resources.VIEWER_DRAWMODE_POINTS, s_resources.VIEWER_DRAWMODE_POINTS_TOOLTIP);

            MenuItemDrawModeTriangles = new FlatImageButton();
            Customization.Apply("MenuItemDrawModeTriangles", MenuItemDrawModeTriangles, s_resources.VIEWER_DRAWMODE_WIREFRAME, s_resources.VIEWER_DRAWMODE_WIREFRAME_TOOLTIP);

            MenuItemDrawModeFlatShaded = new FlatImageButton();
            Customization.Apply("MenuItemDrawModeFlatShaded", MenuItemDrawModeFlatShaded, s_resources.VIEWER_DRAWMODE_FLATSHADED, s_resources.VIEWER_DRAWMODE_FLATSHADED_TOOLTIP);

            MenuItemDrawModeGouraudShaded = new FlatImageButton();
            Customization.Apply("MenuItemDrawModeGouraudShaded", MenuItemDrawModeGouraudShaded, s_resources.VIEWER_DRAWMODE_GOURAUDSHADED, s_resources.VIEWER_DRAWMODE_GOURAUDSHADED_TOOLTIP);

            // Each options button is paired with a FlatToolMenu customized under a ContextMenu
            // key. These menus are the ones usedContextMenus lists for every layout.
            ButtonApplicationOptions = new FlatImageButton();
            Customization.Apply("ButtonApplicationOptions", ButtonApplicationOptions, string.Empty, s_resources.Tooltip_ExtrasMenu);
            FlatToolMenuApplicationOptions = new FlatToolMenu();
            Customization.Apply("ContextMenuApplicationOptions", FlatToolMenuApplicationOptions);

            ButtonProjectOptions = new FlatImageButton();
            Customization.Apply("ButtonProjectOptions", ButtonProjectOptions, string.Empty, s_resources.Tooltip_ProjectMenu);
            FlatToolMenuProjectOptions = new FlatToolMenu();
            Customization.Apply("ContextMenuProjectOptions", FlatToolMenuProjectOptions);

            ButtonScannerOptions = new FlatImageButton();
            Customization.Apply("ButtonScannerOptions", ButtonScannerOptions, string.Empty, s_resources.ScannerMenu_ToolTip);
            FlatToolMenuScannerOptions = new FlatToolMenu();
            Customization.Apply("ContextMenuScannerOptions", FlatToolMenuScannerOptions);

            // The render options button and menu are created in every layout, although only the AG
            // layout lists the menu as a parent-required control.
            ButtonRenderOptions = new FlatImageButton();
            Customization.Apply("ButtonRenderOptions", ButtonRenderOptions, string.Empty, s_resources.Tooltip_ViewMenu);
            FlatToolMenuRenderOptions = new FlatToolMenu();
            Customization.Apply("ContextMenuRenderOptions", FlatToolMenuRenderOptions);
            // These three menus are the non-AG entries of usedContextMenus. In the AG layout their
            // fields are not assigned by this method.
            if (!isLayoutAG)
            {
                ButtonPerspectives = new FlatImageButton();
                Customization.Apply("ButtonPerspectives", ButtonPerspectives, s_resources.ViewMenusButtonText, s_resources.Tooltip_ViewMenu);
                FlatToolMenuPerspectives = new FlatToolMenu();
                Customization.Apply("ContextMenuPerspectives", FlatToolMenuPerspectives);

                FlatToolMenuModifyMesh = new FlatToolMenu();
                Customization.Apply("ContextMenuCuttingTools", FlatToolMenuModifyMesh);

                FlatToolMenuAdditionalScans = new FlatToolMenu();
                Customization.Apply("ContextMenuAdditionalScans", FlatToolMenuAdditionalScans);
            }
        }
    }
}
