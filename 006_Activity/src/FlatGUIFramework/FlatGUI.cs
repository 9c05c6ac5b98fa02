/*
 * Builds the flat-style interface of the main form in one constructor. It loads the GUI
 * customization data, reads the layout type, creates and customizes each panel, button, menu and
 * dialog, nests them into containers, and finally wires the menu events. The layout value only
 * matters as Ag versus any other value, and it decides which controls exist and where they go.
 * Settings.isResellerAG separately gates the viewer toolbar, the two rescan sequence buttons, the
 * actions panel repositioning and the settings dialog type. After construction, public helpers
 * toggle the context menus so at most one listed menu stays open, swap a multi-case control into
 * the scan panel, and keep the scan panel and scan tabs fitted between the actions panel and the
 * form.
 */
namespace FlatGUIFramework
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;

  using ActivityGUIElements.FlatGUI;
  using SO.Resources;
  using Activity;

  using ActivityControl;

  using Tools;

  using ScanModeling.Objects;
  using ActivityGUIElements;


  /// <summary>
  /// Holds every control of the flat GUI as a public field, and the constructor creates nearly all
  /// of them. Which fields stay null depends on the layout read there. With layout Ag, the mesh,
  /// additional-scans and perspectives buttons and menus, the tooth bow slide panel,
  /// SelnoTiaWizardAreaPanel, ButtonFinalizeNew, ButtonAbortOrRestartScan and InfoPanel are never
  /// assigned. In the other layouts, FlatToolMenuScanTabsOptions stays null.
  /// </summary>
  public class FlatGUI
  {
    /// <summary>
    /// Shared source of the display texts and tooltips handed to Customization.Apply below.
    /// PatientLabel serves both as the project panel's patient title and as the scan tabs title.
    /// </summary>
    static readonly ResourceManager s_resources = ResourceManager.Instance;

    /// <summary>
    /// The constructor only sets this flag to false, and nothing in this class reads or writes the
    /// two drag points.
    /// </summary>
    public bool MainFormIsDragging;
    public Point MainFormDragCursorPoint;
    public Point MainFormDragFormPoint;

    /// <summary>
    /// Read once from the customization data in the constructor. isLayoutAG, isLayoutSO and
    /// isLayoutGC compare against it, but every branch in this class only tells Ag apart from all
    /// other values.
    /// </summary>
    public LayoutTypes Layout;

    ///
    /// MAIN FORM
    /// 
    public MainFormConfiguration MainFormConfig;

    ///
    /// ANY FORM CONTROLS
    /// 
    public Viewer3DControl Viewer { get; set; }


    /// <summary>
    /// The control currently shown inside MultiCaseContainerPanel, or null. Only
    /// SetMulticaseInScanPanel and RemoveMulticaseFromScanPanel change it, and they keep it in step
    /// with the panel's child list.
    /// </summary>
    public Control MultiCaseContainer;
    /// <summary>
    /// Built with literal position and size in customize2DPanel instead of through Customization.
    /// It is one of the controls returned by getFormParentingRequiredControls in every layout.
    /// </summary>
    public FlatPanel View2DPanel;

    // VIEWER 3D
    public Point Viewer3DLocation;
    /// <summary>
    /// These viewer values, like Viewer3DLocation above, are copied out of a Viewer3DConfiguration
    /// in customize3DViewer; this class applies none of them to a control itself.
    /// </summary>
    public AnchorStyles Viewer3DAnchor;
    public Size Viewer3Size;
    public Color Viewer3DTopLeftColor;
    public Color Viewer3DTopRightColor;
    public Color Viewer3DBottomLeftColor;
    public Color Viewer3DBottomRightColor;
    public Color Viewer3DClipPlaneColor;
    public Color Viewer3DClipPlaneHandleColor;
    public Color Viewer3DClipPlaneOutlineColor;

    /// 
    /// DIALOG BOXES
    /// 
    public NewProjectBox ProjectDefinitionDialog;
    /// <summary>
    /// All four dialogs come from GUIFactory in customizeDialogBoxes and are only created and
    /// customized here, not nested or shown.
    /// </summary>
    public ToothPresentationBox ToothPresentationDialog;
    public ScannerCalibrationBox ScannerCalibrationDialog;
    public SelectActionBox AbortScanningDialog;


    /// 
    /// PROJECT PANEL
    /// 
    public FlatPanel ProjectPanel;
    /// <summary>
    /// Title labels get fixed text from s_resources, while the matching name and ID labels start
    /// with String.Empty. layoutProjectPanel adds the technician pair only in layout Ag.
    /// </summary>
    public FlatLabel ProjectPanelHeaderLabel;

    public FlatLabel PatientTitleLabel;
    public FlatLabel PatientNameLabel;

    public FlatLabel DentistTitleLabel;
    public FlatLabel DentistNameLabel;

    public FlatLabel TechnicianTitleLabel;
    public FlatLabel TechnicianNameLabel;

    public FlatLabel ProjectTitleIDLabel;
    public FlatLabel ProjectIDLabel;


    /// 
    /// SCAN PANEL
    /// 
    public FlatPanel ScanPanelContainer;
    /// <summary>
    /// A top-down, non-wrapping flow panel, so its children stack in one column in the order
    /// layoutScanPanel adds them.
    /// </summary>
    public FlowLayoutPanel ScanPanel;
    public FlatToolBar ViewerToolbar;
    /// <summary>
    /// Gap kept between the bottom of ScanPanelContainer and the top of the actions or trigger
    /// panel below it. It is read from the ScanPanelContainer customization with -1 as fallback and
    /// used by UpdateScanPanelContainerPosition.
    /// </summary>
    int scanPanel_distanceFromBottom;

    public FlatLabel ScanPanelHeaderLabel;
    public FlatPanel MeasurementTabSelectionContainer;
    public FlatPanel MultiCaseContainerPanel;
    public FlatImageButton ScanPanelImageOverlay;
    /// <summary>
    /// These measurement tab values are copied from a MeasurementTabConfiguration at the end of
    /// customizeProjectPanel and are not applied to any control in this class.
    /// </summary>
    public Point MeasurementTabsLocation;
    public AnchorStyles MeasurementTabsAnchor;
    public Size MeasurementTabsSize;
    public Color MeasurementTabsForeColor;
    public Color MeasurementTabsBackColor;
    public Color MeasurementTabsLineColor;
    public Color MeasurementTabsSelectedTextColor;
    public Color MeasurementTabsUnselectedTextColor;
    public Color MeasurementTabsMouseOverTextColor;

    public ToothBowPanel ToothbowPanel;
    /// <summary>
    /// Set by CreateMulticaseProjectElement. Creating it does not place it anywhere;
    /// SetMulticaseInScanPanel places whatever control it is given.
    /// </summary>
    public Control MulticaseProjectControl;

    /// <summary>
    /// Put into WizardPanel in layout Ag, and returned as a top-level control in the other layouts.
    /// </summary>
    public FlatProgressBar FlatProgress;
    
    /// <summary>
    /// When Settings.isResellerAG is true, each change of its visibility moves ScanPanelContainer
    /// so it sits just above this panel or above ShowActionsTriggerPanel.
    /// </summary>
    public FlatPanel ActionsPanel;

    /// 
    /// SIDEBAR PANEL
    /// 
    public FlatPanel ShowActionsTriggerPanel;
    public FlatPanel WizardPanel;
    public FlatPanel SideBarPanel;

    public FlatImageButton ButtonApplicationOptions;
    public FlatImageButton ButtonProjectOptions;
    public FlatImageButton ButtonScannerOptions;
    public FlatImageButton ButtonRenderOptions;

    public FlatImageButtonLinked ButtonShowResult;
    /// <summary>
    /// A plain panel added to WizardPanel right after ButtonShowResult outside layout Ag.
    /// </summary>
    public FlatPanel ButtonShowResultBorderedDummy;

    public FlatImageButton ButtonMatching;
    public FlatImageButton ButtonFinishProject;
    public FlatImageButton ButtonContinue;
    public FlatImageButton ButtonAbort;
    public FlatImageButton ButtonDeleteMesh;
    public FlatImageButton ButtonAddScan;
    public FlatImageButton ButtonAddOcclusionScan;
    public FlatImageButton ButtonAddArticulatorScan;
    public FlatImageButton ButtonAddMultiCaseScan;
    public FlatImageButton ButtonCombineMesh;

    public FlatImageButtonLinked ButtonUndo;
    public FlatImageButtonLinked ButtonCutInner;
    public FlatImageButtonLinked ButtonCutOuter;
    public FlatImageButtonLinked ButtonCutInsideDepth;
    public FlatImageButtonLinked ButtonSave;

    public FlatImageButton ButtonRescanMode;

    public FlatImageButton ButtonMeasurement;
    public FlatImageButton ButtonPerformRescanSequence;
    public FlatImageButton ButtonPerform360DegreeRescan;

    public FlatImageButton ButtonViewCube;
    public FlatImageButton ButtonFillHoles;

    public FlatImageButton ButtonStartArticulation;

    public FlatImageButton ButtonViewFront;
    public FlatImageButton ButtonViewBack;
    public FlatImageButton ButtonViewLeft;
    public FlatImageButton ButtonViewRight;
    public FlatImageButton ButtonViewTop;
    public FlatImageButton ButtonViewBottom;

    public FlatRadioButton ButtonRotateAroundXAxis;
    public FlatRadioButton ButtonRotateAroundYAxis;
    public FlatRadioButton ButtonRotateAroundZAxis;
    public FlatRadioButton ButtonRotateAroundAllAxis;

    public FlatImageButton ButtonTrashBin;

    public FlatImageButton ButtonCloseApp;
    /// <summary>
    /// Window buttons created in every layout. ForceToolButtonsForeground raises these three above
    /// their siblings outside Ag.
    /// </summary>
    public MinimizeButton ButtonMinimizeApp;
    public MaximizeButton ButtonMaximizeApp;

    public FlatImageButtonLinked MenuItemSettings;
    public FlatImageButtonLinked MenuItemAddActivationCode;
    public FlatImageButtonLinked MenuItemRemoveActivationCodes;
    public FlatImageButtonLinked MenuItemClearOldMeasurements;
    public FlatImageButtonLinked MenuItemInfo;
    public FlatImageButtonLinked MenuItemNew;
    public FlatImageButtonLinked MenuItemLoad;
    public FlatImageButtonLinked MenuItemExport;
    public FlatImageButtonLinked MenuItemClose;
    public FlatImageButtonLinked MenuItemMoveToService;
    public FlatImageButtonLinked MenuItemCalibration;
    public FlatImageButtonLinked MenuItemTrafo;
    public FlatImageButtonLinked MenuItemCorrectionScan;
    /// <summary>
    /// Created by its field initializer rather than in a customize method, so
    /// customizeNewScanTabPanel can attach an EnabledChanged handler before customizeSideBarMenus
    /// customizes it. The field type is FlatImageButton while the instance is a
    /// FlatImageButtonLinked.
    /// </summary>
    public FlatImageButton MenuItemAdditionalScan = new FlatImageButtonLinked();
    public FlatImageButton MenuItemGoInStandBy;

    public FlatImageButton MenuItemDrawModePoints;
    public FlatImageButton MenuItemDrawModeTriangles;
    public FlatImageButton MenuItemDrawModeFlatShaded;
    public FlatImageButton MenuItemDrawModeGouraudShaded;

    /// <summary>
    /// Menus opened next to their buttons through defaultShowHide. usedContextMenus lists which of
    /// them exist for the current layout.
    /// </summary>
    public FlatToolMenu FlatToolMenuApplicationOptions;
    public FlatToolMenu FlatToolMenuProjectOptions;
    public FlatToolMenu FlatToolMenuScannerOptions;
    public FlatToolMenu FlatToolMenuRenderOptions;
    public FlatToolMenu FlatToolMenuScanTabsOptions;

    /// <summary>
    /// Holds a FlatToggleImageButton created in customizeScanPanel; it is not put into any
    /// container here.
    /// </summary>
    public FlatImageButton ButtonToggleShowHideScanTabs;

    public Panel SideBarButtonsPanel;
    public Panel SideBarSmallButtonsPanel;

    /// <summary>
    /// Added to SelnoTiaWizardAreaPanel after WizardPanel in the non-Ag layouts.
    /// </summary>
    public Panel WizardDummyFiller;

    public FlatImageButton ButtonPerspectives;
    public FlatToolMenu FlatToolMenuPerspectives;
    public FlatImageButton ButtonModifyMesh;
    public FlatToolMenu FlatToolMenuModifyMesh;
    public FlatImageButton ButtonAdditionalScans;
    public FlatToolMenu FlatToolMenuAdditionalScans;

    public FlatToolMenu FlatToolMenuAddScans;

    public Panel AddScansButtonsPanel;

    /// <summary>
    /// Outside layout Ag, a one-column, two-row slide panel: ProjectPanel goes into the first row
    /// and ScanPanel into the second, and ToothBowButtonSlidePanelButton is its toggle.
    /// </summary>
    public FlatButtonSlidePanel ToothBowButtonSlidePanel;
    public FlatButtonSlideButton ToothBowButtonSlidePanelButton;



    public FlatPanel SelnoTiaWizardAreaPanel;

    /// <summary>
    /// These three are created by field initializers in every layout. Only layout Ag customizes
    /// them and puts the scan tab panel, title label and options button inside ScanTabsContainer.
    /// </summary>
    public FlatPanel ScanTabsContainer = new FlatPanel();
    public FlatLabel ScanTabsContainerTitleLabel = new FlatLabel();
    public FlatImageButton ButtonScanTabsOptions = new FlatImageButton();
    ///New workflow tabs
    public IWorkflowSelectionControl<SelectFlatImageButton> NewScanTabPanel;

    /// <summary>
    /// ButtonFinalizeNew and ButtonAbortOrRestartScan are created only outside layout Ag, as is
    /// InfoPanel.
    /// </summary>
    public FlatImageButton ButtonFinalizeNew;
    public FlatImageButton ButtonAbortOrRestartScan;
    public NewInfoPanel InfoPanel;
    /// <summary>
    /// False while the constructor runs and set to true as its last step; read through
    /// InitializationDone.
    /// </summary>
    protected bool m_initializationDone;

    /// <summary>
    /// Info panel
    /// </summary>
    public FlatImageButton InfoButtonTaskFinished;
    /// <summary>
    /// The four info buttons are created in every layout, but getFormParentingRequiredControls
    /// returns them only in layout Ag.
    /// </summary>
    public FlatImageButton InfoButtonHints;
    public FlatImageButton InfoButtonNextStep;
    public FlatImageButton InfoButtonWait;
    /// <summary>
    /// Chosen in the constructor by Settings.isResellerAG, not by Layout: AGSettingsDialog when it
    /// is true, SOSettingsDialog otherwise.
    /// </summary>
    public ISettingsDialog SettingsDialog;

    /// <summary>
    /// The form passed to the constructor. In layout Ag, its SizeChanged event recomputes the scan
    /// tab panel's maximum height.
    /// </summary>
    public Form parent;

    /// <summary>
    /// Builds everything in fixed phases: load customization data, create and customize each
    /// control, nest the controls, choose the settings dialog, then wire events. Each layout method
    /// reads fields filled by the customize methods, and registerEvents needs menus and buttons
    /// from both. Reordering the phases would leave fields null when they are used.
    /// </summary>
    public FlatGUI(Form _parent)
    {
      // Cleared first so InitializationDone reports false for anything that runs during
      // construction.
      m_initializationDone = false;
      this.MainFormIsDragging = false;
      parent = _parent;

      // Preload all the FlatGUI settings
      Customization.LoadCustomGuiSettings(
        Tools.ResourceDirectories.ResourcesDir,
        Tools.Settings.Theme
        );

      // Get FlatGUI layout
      this.Layout = (LayoutTypes)Customization.GetInteger("Layout", "Style", 0);

      // customizeActionsPanel must run before customizeViewerToolbar, because the toolbar's button
      // list refers to the rescan, cut, undo, fill-holes and save buttons created there.
      // customizeNewScanTabPanel runs before customizeSideBarMenus, which works only because
      // MenuItemAdditionalScan already exists from its field initializer.
      customizeMainForm();
      customize3DViewer();
      customizeDialogBoxes();
      customize2DPanel();
      customizeProjectPanel();
      customizeScanPanel();
      customizeActionsPanel();
      customizeViewerToolbar();
      customizeWizardPanel();
      customizeNewScanTabPanel();
      customizeSideBar();
      customizeSideBarMenus();
      customizeSideBarViewAndRotationButtons();
      customizeInfoButtons();
      customizeStatusLED();


      // The layout pass only nests controls. layoutActionsPanel runs before layoutWizardPanel, so
      // in the non-Ag layouts SelnoTiaWizardAreaPanel receives InfoPanel and the workflow tabs
      // before WizardPanel and WizardDummyFiller.
      layoutMainForm();
      layoutDialogBoxes();
      layout3DViewer();
      layout2DPanel();
      layoutProjectPanel();
      layoutScanPanel();
      layoutSideBar();
      layoutSideBarMenus();
      layoutSideBarViewAndRotationButtons();
      layoutActionsPanel();
      layoutWizardPanel();
      layoutNewScanTabPanel();
      layoutInfoButtons();
      // The choice follows Settings.isResellerAG, which is independent of the Layout value read
      // above.
      SettingsDialog = Tools.Settings.isResellerAG ? (ISettingsDialog)new AGSettingsDialog() : new SOSettingsDialog();

      // Event wiring comes last because it attaches to menus and buttons created above. It also
      // brings the window buttons to the front after all other controls have been nested.
      registerEvents();

      m_initializationDone = true;
    }

    /// <summary>
    /// Lets callers tell whether the constructor has completed; true only once registerEvents has
    /// returned.
    /// </summary>
    public bool InitializationDone
    {
      get
      {
        return this.m_initializationDone;
      }
    }

    /// <summary>
    /// Builds, on each call, a fresh list of the top-level controls: the layout's context menus,
    /// the three window buttons, then the layout's own panels. Layout Ag gives five menus, three
    /// window buttons, ScanTabsContainer, ActionsPanel, ShowActionsTriggerPanel,
    /// ScanPanelContainer, SideBarPanel, View2DPanel and four info buttons, 18 in all. Other
    /// layouts give six menus, three window buttons and six panels, 15 in all.
    /// </summary>
    public IList<Control> getFormParentingRequiredControls()
    {
      // usedContextMenus returns a new List each time, so adding to it here does not change what
      // HideAllContextMenus or defaultShowHide work with.
      IList<Control> rc = usedContextMenus();

      rc.Add(this.ButtonMinimizeApp);
      rc.Add(this.ButtonMaximizeApp);
      rc.Add(this.ButtonCloseApp);

      // Both checks on isLayoutAG split the same way; SideBarPanel and View2DPanel are added in
      // either branch.
      if (isLayoutAG)
      {
        rc.Add(this.ScanTabsContainer);
        rc.Add(this.ActionsPanel);
        rc.Add(this.ShowActionsTriggerPanel);
        rc.Add(this.ScanPanelContainer);
      }

      if (!isLayoutAG)
      {



        rc.Add(this.ToothBowButtonSlidePanel);
        rc.Add(this.FlatProgress);
        rc.Add(this.SelnoTiaWizardAreaPanel);
        rc.Add(this.SideBarPanel);
        rc.Add(this.View2DPanel);
        rc.Add(this.ViewerToolbar);
      }
      else
      {
        rc.Add(this.SideBarPanel);
        rc.Add(this.View2DPanel);
        rc.Add(this.InfoButtonTaskFinished);
        rc.Add(this.InfoButtonHints);
        rc.Add(this.InfoButtonNextStep);
        rc.Add(this.InfoButtonWait);

      }

      return rc;
    }

    public bool isLayoutAG { get { return this.Layout == LayoutTypes.Ag; } }

    public bool isLayoutSO { get { return this.Layout == LayoutTypes.Standard; } }

    public bool isLayoutGC { get { return this.Layout == LayoutTypes.Gc; } }

    /// <summary>
    /// Lists only the menus that exist for the current layout. The three option menus are always
    /// listed, plus perspectives, modify-mesh and additional-scans outside Ag, or render and
    /// scan-tabs in Ag. FlatToolMenuRenderOptions is created in every layout, but it is listed, and
    /// therefore closed by defaultShowHide, only in Ag.
    /// </summary>
    IList<Control> usedContextMenus()
    {
      List<Control> rc = new List<Control>();


      rc.Add(this.FlatToolMenuApplicationOptions);
      rc.Add(this.FlatToolMenuProjectOptions);
      rc.Add(this.FlatToolMenuScannerOptions);

      if (!isLayoutAG)
      {
        rc.Add(this.FlatToolMenuPerspectives);
        rc.Add(this.FlatToolMenuModifyMesh);
        rc.Add(this.FlatToolMenuAdditionalScans);
      }

      if (isLayoutAG)
      {
        rc.Add(this.FlatToolMenuRenderOptions);
        rc.Add(this.FlatToolMenuScanTabsOptions);
      }
     
      return rc;
    }

    /// <summary>
    /// Only creates the configuration object and lets Customization fill it; the matching layout
    /// step is empty.
    /// </summary>
    void customizeMainForm()
    {
      this.MainFormConfig = new MainFormConfiguration() { Name = "MainFormConfiguration" };
      Customization.Apply(this.MainFormConfig);
    }


    /// <summary>
    /// Each dialog comes from GUIFactory, gets its Name, then is customized. Only
    /// ProjectDefinitionDialog is passed with an explicit key string, which equals the Name it was
    /// just given.
    /// </summary>
    void customizeDialogBoxes()
    {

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


    /// <summary>
    /// Uses a local Viewer3DConfiguration as a carrier: Customization fills it, then its values are
    /// copied into the Viewer3D fields and the object itself is not kept.
    /// </summary>
    void customize3DViewer()
    {
      var customized = new Viewer3DConfiguration() { Name = "Viewer3DConfiguration" };
      Customization.Apply(customized);
      Viewer3DLocation = customized.Location;
      Viewer3DAnchor = customized.Anchor;
      Viewer3Size = customized.Size;
      Viewer3DTopLeftColor = customized.TopLeftColor;
      Viewer3DTopRightColor = customized.TopRightColor;
      Viewer3DBottomLeftColor = customized.BottomLeftColor;
      Viewer3DBottomRightColor = customized.BottomRightColor;
      Viewer3DClipPlaneColor = customized.ClipPlaneColor;
      Viewer3DClipPlaneHandleColor = customized.ClipPlaneHandleColor;
      Viewer3DClipPlaneOutlineColor = customized.ClipPlaneOutlineColor;
    }

    /// <summary>
    /// The only panel built from literal values instead of customization: 549 by 595 at (420, 191),
    /// with no anchor and all border sizes zero.
    /// </summary>
    void customize2DPanel()
    {
      View2DPanel = new FlatPanel();
      View2DPanel.Location = new Point(420, 191);
      View2DPanel.Anchor = AnchorStyles.None;
      View2DPanel.Size = new Size(549, 595);
      View2DPanel.BorderSizes = BorderSizes.AllZero;
    }




    /// <summary>
    /// Each label is named, then given its text through Customization.Apply. Titles take fixed text
    /// from s_resources, and the patient, dentist, technician and project ID values start as
    /// String.Empty. The method also copies the measurement tab settings, which no project panel
    /// control uses.
    /// </summary>
    void customizeProjectPanel()
    {
      ProjectPanel = new FlatPanel();
      ProjectPanel.Name = "ProjectPanel";
      Customization.Apply(ProjectPanel);

      ProjectPanelHeaderLabel = new FlatLabel();
      ProjectPanelHeaderLabel.Name = "ProjectPanelHeaderLabel";
      Customization.Apply(ProjectPanelHeaderLabel, s_resources.Project);

      PatientTitleLabel = new FlatLabel();
      PatientTitleLabel.Name = "PatientTitleLabel";
      Customization.Apply(PatientTitleLabel, s_resources.PatientLabel);

      PatientNameLabel = new FlatLabel();
      PatientNameLabel.Name = "PatientNameLabel";
      Customization.Apply(PatientNameLabel, String.Empty);





      DentistTitleLabel = new FlatLabel();
      DentistTitleLabel.Name = "DentistTitleLabel";
      Customization.Apply(DentistTitleLabel, s_resources.DentistLabel);

      DentistNameLabel = new FlatLabel();
      DentistNameLabel.Name = "DentistNameLabel";
      Customization.Apply(DentistNameLabel, String.Empty);




      TechnicianTitleLabel = new FlatLabel();
      TechnicianTitleLabel.Name = "TechnicianTitleLabel";
      Customization.Apply(TechnicianTitleLabel, s_resources.DentalTechnicianLabel);

      TechnicianNameLabel = new FlatLabel();
      TechnicianNameLabel.Name = "TechnicianNameLabel";
      Customization.Apply(TechnicianNameLabel, String.Empty);





      ProjectTitleIDLabel = new FlatLabel();
      ProjectTitleIDLabel.Name = "ProjectTitleIDLabel";
      Customization.Apply(ProjectTitleIDLabel, s_resources.TID_PROJECTID);

      ProjectIDLabel = new FlatLabel();
      ProjectIDLabel.Name = "ProjectIDLabel";
      Customization.Apply(ProjectIDLabel, String.Empty);

      // Same carrier pattern as customize3DViewer: the configuration object is filled, then copied
      // field by field.
      var customized = new MeasurementTabConfiguration() { Name = "MeasurementTabConfiguration" };
      Customization.Apply(customized);
      MeasurementTabsLocation = customized.Location;
      MeasurementTabsAnchor = customized.Anchor;
      MeasurementTabsSize = customized.Size;
      MeasurementTabsForeColor = customized.TabsForeColor;
      MeasurementTabsBackColor = customized.TabsBackColor;
      MeasurementTabsLineColor = customized.TabsLineColor;
      MeasurementTabsSelectedTextColor = customized.TabsSelectedTextColor;
      MeasurementTabsUnselectedTextColor = customized.TabsUnselectedTextColor;
      MeasurementTabsMouseOverTextColor = customized.TabsMouseOverTextColor;
    }


    /// <summary>
    /// Creates the scan panel parts for every layout; layoutScanPanel later decides which of them
    /// end up where.
    /// </summary>
    void customizeScanPanel()
    {
      ScanPanelContainer = new FlatPanel();
      ScanPanelContainer.Name = "ScanPanelContainer";
      Customization.Apply(ScanPanelContainer);
      // UpdateScanPanelContainerPosition subtracts this value. With the fallback -1, the
      // container's bottom edge ends one pixel below the top of the panel it is placed against: Y
      // = top + 1 - height.
      scanPanel_distanceFromBottom = Customization.GetInteger("ScanPanelContainer", "DistanceFromBottomPanel", -1);

      ScanPanel = new FlowLayoutPanel();
      ScanPanel.Name = "ScanPanel";
      Customization.Apply(ScanPanel);
      // Stacking top-down without wrapping keeps all children in a single column, in the order
      // they are added.
      ScanPanel.WrapContents = false;
      ScanPanel.FlowDirection = FlowDirection.TopDown;
      ScanPanelHeaderLabel = new FlatLabel();
      ScanPanelHeaderLabel.Name = "ScanPanelHeaderLabel";
      // The cast selects the Control overload, so no text argument is passed, unlike the project
      // panel labels.
      Customization.Apply((Control)ScanPanelHeaderLabel);

      MeasurementTabSelectionContainer = new FlatPanel();
      MeasurementTabSelectionContainer.Name = "MeasurementTabSelectionContainer";
      Customization.Apply(MeasurementTabSelectionContainer);

      MultiCaseContainerPanel = new FlatPanel();
      MultiCaseContainerPanel.Name = "MultiCaseContainerPanel";
      MultiCaseContainerPanel.Visible = false;
      Customization.Apply(MultiCaseContainerPanel);

      ToothbowPanel = new ToothBowPanel("ScanPanelToothBowPanel");
      Customization.Apply(ToothbowPanel);

      ScanPanelImageOverlay = new FlatImageButton();
      ScanPanelImageOverlay.Name = "ScanPanelImageOverlay";
      // Disabled, so it does not raise Click events.
      ScanPanelImageOverlay.Enabled = false;
      Customization.Apply("ScanPanelImageOverlay", ScanPanelImageOverlay, String.Empty, String.Empty);

      ButtonTrashBin = new FlatImageButton();
      Customization.Apply("ButtonTrashBin", ButtonTrashBin,
        String.Empty,
        s_resources.TrashBinToolTip);

      // The field is typed FlatImageButton, so the cast is needed to reach the
      // FlatToggleImageButton overload of Apply.
      ButtonToggleShowHideScanTabs = new FlatToggleImageButton();
      Customization.Apply("ButtonToggleShowHideScanTabs", (FlatToggleImageButton)ButtonToggleShowHideScanTabs,
        String.Empty,
        s_resources.WorkflowButtonTooltip);
    }

    /// <summary>
    /// Writes the four LED state colors into the static Settings, with Color.Black as the fallback
    /// for each; unlike the other customize methods, it creates no control.
    /// </summary>
    void customizeStatusLED()
    {
      Settings.StatusLEDWaitingStateColor = Customization.GetColorOrDefault("StatusLED", "WaitingState", Color.Black);
      Settings.StatusLEDIdleStateColor = Customization.GetColorOrDefault("StatusLED", "IdleState", Color.Black);
      Settings.StatusLEDOffStateColor = Customization.GetColorOrDefault("StatusLED", "OffState", Color.Black);
      Settings.StatusLEDBusyStateColor = Customization.GetColorOrDefault("StatusLED", "BusyState", Color.Black);
    }

    /// <summary>
    /// The three window buttons exist in every layout. The mesh and additional-scans buttons, the
    /// tooth bow slide controls and the two sidebar button panels are created only outside layout
    /// Ag, so those fields stay null in Ag.
    /// </summary>
    void customizeSideBar()
    {
      SideBarPanel = new FlatPanel();
      SideBarPanel.Name = "SideBarPanel";
      Customization.Apply(SideBarPanel);

      ButtonMinimizeApp = new MinimizeButton();
      Customization.Apply("ButtonMinimizeApp", ButtonMinimizeApp,
        String.Empty,
        String.Empty);

      ButtonMaximizeApp = new MaximizeButton();
      Customization.Apply("ButtonMaximizeApp", ButtonMaximizeApp,
        String.Empty,
        String.Empty);

      ButtonCloseApp = new CloseButton();
      Customization.Apply("ButtonCloseApp", ButtonCloseApp,
        String.Empty,
        String.Empty);

      if (!isLayoutAG)
      {
        ButtonModifyMesh = new FlatImageButton();
        Customization.Apply("ButtonModifyMesh", ButtonModifyMesh,
          s_resources.ModifyMeshMenuButtonText,
          s_resources.ModifyMeshMenuButton_Tooltip);

        ButtonAdditionalScans = new FlatImageButton();
        Customization.Apply("ButtonAdditionalScans", ButtonAdditionalScans,
          s_resources.AdditionalScansMenu,
          s_resources.AdditionalScansMenu_Tooltip);



        ToothBowButtonSlidePanel = new FlatButtonSlidePanel(DockStyle.Left, "ToothBowButtonSlidePanel");
        // Two rows in one column match layoutScanPanel, which adds ProjectPanel with indices 0, 0
        // and ScanPanel with 0, 1.
        ToothBowButtonSlidePanel.InnerPanel.RowCount = 2;
        ToothBowButtonSlidePanel.InnerPanel.ColumnCount = 1;
        ToothBowButtonSlidePanel.ButtonWidth = 30;
        Customization.Apply(ToothBowButtonSlidePanel);

        ToothBowButtonSlidePanelButton = new FlatButtonSlideButton();
        Customization.Apply("ToothBowButtonSlidePanelButton", ToothBowButtonSlidePanelButton,
          "",
          "");
        // layoutScanPanel assigns this same toggle button again after filling the rows.
        ToothBowButtonSlidePanel.ToggleButton = ToothBowButtonSlidePanelButton;




        SideBarButtonsPanel = new MinimalTableLayout(-1, 1){ Name = "SideBarLayoutPanel" };
        Customization.Apply(SideBarButtonsPanel);

        SideBarSmallButtonsPanel = new FlatPanel();
        SideBarSmallButtonsPanel.Name = "SideBarSmallButtonsPanel";
        Customization.Apply(SideBarSmallButtonsPanel);
      }
    }

    /// <summary>
    /// Creates the menu items and option buttons; layoutSideBarMenus decides which menu each goes
    /// into. MenuItemSettings shows SettingsDots as text only in Ag. The perspectives button and
    /// the perspectives, modify-mesh and additional-scans menus are created only outside Ag.
    /// </summary>
    void customizeSideBarMenus()
    {
      MenuItemSettings = new FlatImageButtonLinked();
      Customization.Apply("MenuItemSettings", MenuItemSettings,
        isLayoutAG ? s_resources.SettingsDots : string.Empty,
        s_resources.SettingsButtonToolTip);

      MenuItemAddActivationCode = new FlatImageButtonLinked();
      Customization.Apply("MenuItemAddActivationCode", MenuItemAddActivationCode,
        s_resources.A_miExtrasAccessAddActivationCode,
        string.Empty);

      MenuItemRemoveActivationCodes = new FlatImageButtonLinked();
      Customization.Apply("MenuItemRemoveActivationCodes", MenuItemRemoveActivationCodes,
        s_resources.ResetActivationId,
        String.Empty);

      MenuItemClearOldMeasurements = new FlatImageButtonLinked();
      Customization.Apply("MenuItemClearOldMeasurements", MenuItemClearOldMeasurements,
        s_resources.miProjectMaintenanceClearOldMeasurements,
        string.Empty);

      MenuItemInfo = new FlatImageButtonLinked();
      Customization.Apply("MenuItemInfo", MenuItemInfo,
        s_resources.A_miAbout,
        String.Empty);



      MenuItemNew = new FlatImageButtonLinked();
      Customization.Apply("MenuItemNew", MenuItemNew,
        s_resources.NewProject,
        String.Empty);

      MenuItemLoad = new FlatImageButtonLinked();
      Customization.Apply("MenuItemLoad", MenuItemLoad,
        s_resources.A_miLoad,
        String.Empty);

      MenuItemExport = new FlatImageButtonLinked();
      Customization.Apply("MenuItemExport", MenuItemExport,
        s_resources.ZIP_PROJECT,
        String.Empty);

      MenuItemClose = new FlatImageButtonLinked();
      Customization.Apply("MenuItemClose", MenuItemClose,
        s_resources.CloseProject,
        String.Empty);

      MenuItemMoveToService = new FlatImageButtonLinked();
      Customization.Apply("MenuItemMoveToService", MenuItemMoveToService,
        s_resources.Move2Service_Text,
        s_resources.Move2Service_Tooltip);

      MenuItemCalibration = new FlatImageButtonLinked();
      Customization.Apply("MenuItemCalibration", MenuItemCalibration,
        s_resources.AxisCalibration,
        String.Empty);

      MenuItemTrafo = new FlatImageButtonLinked();
      Customization.Apply("MenuItemTrafo", MenuItemTrafo,
        s_resources.A_miDeleteTrafos,
        string.Empty);

      MenuItemCorrectionScan = new FlatImageButtonLinked();
      Customization.Apply("MenuItemCorrectionScan", MenuItemCorrectionScan,
        s_resources.CorrectionScan,
        s_resources.A_CorrectionScan);

      // No new instance here: the field initializer already created MenuItemAdditionalScan.
      // customizeNewScanTabPanel, which runs earlier, has attached its EnabledChanged handler to
      // that same instance.
      Customization.Apply("MenuItemAdditionalScan", this.MenuItemAdditionalScan,
        s_resources.A_tsbAdditionalScan,
        String.Empty);

      MenuItemGoInStandBy = new FlatImageButton();
      Customization.Apply("MenuItemGoInStandBy", MenuItemGoInStandBy,
        s_resources.A_ButtonActivateStandby,
        string.Empty);


      MenuItemDrawModePoints = new FlatImageButton();
      Customization.Apply("MenuItemDrawModePoints", MenuItemDrawModePoints,
        s_resources.VIEWER_DRAWMODE_POINTS,
        s_resources.VIEWER_DRAWMODE_POINTS_TOOLTIP);

      MenuItemDrawModeTriangles = new FlatImageButton();
      Customization.Apply("MenuItemDrawModeTriangles", MenuItemDrawModeTriangles,
        s_resources.VIEWER_DRAWMODE_WIREFRAME,
        s_resources.VIEWER_DRAWMODE_WIREFRAME_TOOLTIP);

      MenuItemDrawModeFlatShaded = new FlatImageButton();
      Customization.Apply("MenuItemDrawModeFlatShaded", MenuItemDrawModeFlatShaded,
        s_resources.VIEWER_DRAWMODE_FLATSHADED,
        s_resources.VIEWER_DRAWMODE_FLATSHADED_TOOLTIP);

      MenuItemDrawModeGouraudShaded = new FlatImageButton();
      Customization.Apply("MenuItemDrawModeGouraudShaded", MenuItemDrawModeGouraudShaded,
        s_resources.VIEWER_DRAWMODE_GOURAUDSHADED,
        s_resources.VIEWER_DRAWMODE_GOURAUDSHADED_TOOLTIP);

      ButtonApplicationOptions = new FlatImageButton();
      Customization.Apply("ButtonApplicationOptions", ButtonApplicationOptions,
        String.Empty,
        s_resources.Tooltip_ExtrasMenu);

      // Menu customization keys start with ContextMenu while the fields start with FlatToolMenu;
      // the modify-mesh menu uses the key ContextMenuCuttingTools.
      FlatToolMenuApplicationOptions = new FlatToolMenu();
      Customization.Apply("ContextMenuApplicationOptions", FlatToolMenuApplicationOptions);

      ButtonProjectOptions = new FlatImageButton();
      Customization.Apply("ButtonProjectOptions", ButtonProjectOptions,
        String.Empty,
        s_resources.Tooltip_ProjectMenu);

      FlatToolMenuProjectOptions = new FlatToolMenu();
      Customization.Apply("ContextMenuProjectOptions", FlatToolMenuProjectOptions);

      ButtonScannerOptions = new FlatImageButton();
      Customization.Apply("ButtonScannerOptions", ButtonScannerOptions,
        String.Empty,
        s_resources.ScannerMenu_ToolTip);

      FlatToolMenuScannerOptions = new FlatToolMenu();
      Customization.Apply("ContextMenuScannerOptions", FlatToolMenuScannerOptions);

      ButtonRenderOptions = new FlatImageButton();
      Customization.Apply("ButtonRenderOptions", ButtonRenderOptions,
        String.Empty,
        s_resources.Tooltip_ViewMenu);

      FlatToolMenuRenderOptions = new FlatToolMenu();
      Customization.Apply("ContextMenuRenderOptions", FlatToolMenuRenderOptions);

      if (!isLayoutAG)
      {
        ButtonPerspectives = new FlatImageButton();
        Customization.Apply("ButtonPerspectives", ButtonPerspectives,
          s_resources.ViewMenusButtonText,
          s_resources.Tooltip_ViewMenu);

        FlatToolMenuPerspectives = new FlatToolMenu();
        Customization.Apply("ContextMenuPerspectives", FlatToolMenuPerspectives);

        FlatToolMenuModifyMesh = new FlatToolMenu();
        Customization.Apply("ContextMenuCuttingTools", FlatToolMenuModifyMesh);

        FlatToolMenuAdditionalScans = new FlatToolMenu();
        Customization.Apply("ContextMenuAdditionalScans", FlatToolMenuAdditionalScans);
      }
    }

    /// <summary>
    /// In layout Ag the axis and view buttons get empty text and keep only their tooltips; the
    /// other layouts also show the short texts from s_resources.
    /// </summary>
    void customizeSideBarViewAndRotationButtons()
    {
      ButtonRotateAroundXAxis = new FlatRadioButton();
      Customization.Apply("ButtonRotateAroundXAxis", ButtonRotateAroundXAxis,
      isLayoutAG ? string.Empty : s_resources.VIEWER_AXIS_X,
      s_resources.VIEWER_AXIS_X_TOOLTIP);

      ButtonRotateAroundYAxis = new FlatRadioButton();
      Customization.Apply("ButtonRotateAroundYAxis", ButtonRotateAroundYAxis,
      isLayoutAG ? string.Empty : s_resources.VIEWER_AXIS_Y,
      s_resources.VIEWER_AXIS_Y_TOOLTIP);

      ButtonRotateAroundZAxis = new FlatRadioButton();
      Customization.Apply("ButtonRotateAroundZAxis", ButtonRotateAroundZAxis,
      isLayoutAG ? string.Empty : s_resources.VIEWER_AXIS_Z,
      s_resources.VIEWER_AXIS_Z_TOOLTIP);

      ButtonRotateAroundAllAxis = new FlatRadioButton();
      Customization.Apply("ButtonRotateAroundAllAxis", ButtonRotateAroundAllAxis,
      isLayoutAG ? string.Empty : s_resources.VIEWER_AXIS_ALL,
      s_resources.VIEWER_AXIS_ALL_TOOLTIP);

      // All four axis buttons share the single list returned by CreateGroup, which ties them into
      // one group.
      List<FlatRadioButton> RotationAxisButtonGroup = FlatRadioButton.CreateGroup();
      ButtonRotateAroundXAxis.RadioButtonsGroup = RotationAxisButtonGroup;
      ButtonRotateAroundYAxis.RadioButtonsGroup = RotationAxisButtonGroup;
      ButtonRotateAroundZAxis.RadioButtonsGroup = RotationAxisButtonGroup;
      ButtonRotateAroundAllAxis.RadioButtonsGroup = RotationAxisButtonGroup;

      // Created in every layout but placed only on SideBarPanel in Ag.
      ButtonViewCube = new FlatImageButton();
      Customization.Apply("ButtonViewCube", ButtonViewCube,
        String.Empty,
        String.Empty);

      ButtonViewFront = new FlatImageButton();
      Customization.Apply("ButtonViewFront", ButtonViewFront,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_FRONT,
        s_resources.VIEWMODE_FRONT_TOOLTIP);

      ButtonViewBack = new FlatImageButton();
      Customization.Apply("ButtonViewBack", ButtonViewBack,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_BACK,
        s_resources.VIEWMODE_BACK_TOOLTIP);

      ButtonViewLeft = new FlatImageButton();
      Customization.Apply("ButtonViewLeft", ButtonViewLeft,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_LEFT,
        s_resources.VIEWMODE_LEFT_TOOLTIP);

      ButtonViewRight = new FlatImageButton();
      Customization.Apply("ButtonViewRight", ButtonViewRight,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_RIGHT,
        s_resources.VIEWMODE_RIGHT_TOOLTIP);

      ButtonViewTop = new FlatImageButton();
      Customization.Apply("ButtonViewTop", ButtonViewTop,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_TOP,
        s_resources.VIEWMODE_TOP_TOOLTIP);

      ButtonViewBottom = new FlatImageButton();
      Customization.Apply("ButtonViewBottom", ButtonViewBottom,
        isLayoutAG ? String.Empty : s_resources.VIEWMODE_BOTTOM,
        s_resources.VIEWMODE_BOTTOM_TOOLTIP);
    }

    /// <summary>
    /// Creates the editing, rescan, save and add-scan buttons that the toolbar, the actions panel
    /// and the menus use. The VisibleChanged hook and the skipped customization of the two rescan
    /// sequence buttons follow Settings.isResellerAG rather than Layout.
    /// </summary>
    void customizeActionsPanel()
    {
      ActionsPanel = new FlatPanel();
      ActionsPanel.Name = "ActionsPanel";
      Customization.Apply(ActionsPanel);

      if (Settings.isResellerAG)
      {
        // Repositions ScanPanelContainer whenever ActionsPanel is shown or hidden; see
        // UpdateScanPanelContainerPosition.
        ActionsPanel.VisibleChanged += new EventHandler(this.UpdateScanPanelContainerPosition);
      }

      ShowActionsTriggerPanel = new FlatPanel();
      ShowActionsTriggerPanel.Name = "ShowActionsTriggerPanel";
      Customization.Apply(ShowActionsTriggerPanel);

      WizardDummyFiller = new Panel();
      WizardDummyFiller.Name = "WizardDummyFiller";
      Customization.Apply(WizardDummyFiller);
      ButtonRescanMode = new FlatImageButton();
      Customization.Apply("ButtonRescanMode", ButtonRescanMode,
        s_resources.BUTTONTEXT_RESCANMODE,
        s_resources.START_RESCAN_MODE);

      ButtonMeasurement = new FlatImageButton();
      Customization.Apply("ButtonMeasurement", ButtonMeasurement,
        s_resources.ButtonPerformRescan,
        s_resources.ButtonPerformRescanToolTip);

      // Both buttons are constructed in every case, so the toolbar list in customizeViewerToolbar
      // never holds null. They are customized only when Settings.isResellerAG is false.
      ButtonPerformRescanSequence = new FlatImageButton();
      ButtonPerform360DegreeRescan = new FlatImageButton();
      if (!Settings.isResellerAG)
      {
        Customization.Apply("ButtonPerformRescanSequence", ButtonPerformRescanSequence,
          s_resources.ButtonPerformRescanSequence,
          s_resources.ButtonPerformRescanSequenceToolTip);

        Customization.Apply("ButtonPerform360DegreeRescan", ButtonPerform360DegreeRescan,
          s_resources.ButtonPerform360DegreeRescan,
          s_resources.ButtonPerform360DegreeRescanToolTip);
      }


      ButtonUndo = new FlatImageButtonLinked();
      ButtonUndo.Name = "ButtonUndo";
      Customization.Apply("ButtonUndo", ButtonUndo,
        s_resources.Undo,
        s_resources.UndoToolTip);

      ButtonCutInner = new FlatImageButtonLinked();
      Customization.Apply("ButtonCutInner", ButtonCutInner,
        s_resources.CutInwards,
        s_resources.CutInwardsToolTip);

      ButtonCutOuter = new FlatImageButtonLinked();
      Customization.Apply("ButtonCutOuter", ButtonCutOuter,
        s_resources.CutOutwards, s_resources.CutOutwardsToolTip);

      ButtonCutInsideDepth = new FlatImageButtonLinked();
      Customization.Apply("ButtonCutInsideDepth", ButtonCutInsideDepth,
        s_resources.CutSurface,
        s_resources.CutSurfaceToolTip);

      ButtonFillHoles = new FlatImageButton();
      Customization.Apply("ButtonFillHoles", ButtonFillHoles,
        s_resources.ButtonFillHoles,
        s_resources.ButtonFillHolesToolTip);

      ButtonSave = new FlatImageButtonLinked();
      Customization.Apply("ButtonSave", ButtonSave,
        s_resources.Save,
        s_resources.SaveToolTip);

      //--- begin articulation button
      ButtonStartArticulation = new FlatImageButton();
      Customization.Apply("ButtonStartArticulation", ButtonStartArticulation,
        s_resources.BUTTONTEXT_ARTICULATE,
        s_resources.Articulator);

      ButtonAddScan = new FlatImageButton();
      Customization.Apply("ButtonAddScan", ButtonAddScan,
        s_resources.AdditionalScansMenu_AddScan,
        s_resources.AdditionalScansMenu_AddScan_Tooltip);

      ButtonAddMultiCaseScan = new FlatImageButton();
      Customization.Apply("ButtonAddMultiCaseScan", ButtonAddMultiCaseScan,
        s_resources.AdditionalScansMenu_AddMultiObjectScan,
        s_resources.AdditionalScansMenu_AddMultiObjectScan_Tooltip);

      ButtonAddOcclusionScan = new FlatImageButton();
      Customization.Apply("ButtonAddOcclusionScan", ButtonAddOcclusionScan,
        s_resources.Occlusion,
        s_resources.AdditionalScansMenu_AddOcclusionScan_Tooltip);

      ButtonAddArticulatorScan = new FlatImageButton();
      Customization.Apply("ButtonAddArticulatorScan", ButtonAddArticulatorScan,
        s_resources.Articulator,
        s_resources.AdditionalScansMenu_AddArticulatorScan_Tooltip);


      ButtonCombineMesh = new FlatImageButton();
      Customization.Apply("ButtonCombineMesh", ButtonCombineMesh,
        s_resources.AdditionalScansMenu_CombineMesh,
        s_resources.AdditionalScansMenu_CombineMesh);
    }

    /// <summary>
    /// Fills a left-to-right toolbar with three button groups split by separators. With
    /// Settings.isResellerAG the toolbar is still created, so the field is not null, but it stays
    /// uncustomized and empty.
    /// </summary>
    void customizeViewerToolbar()
    {
      ViewerToolbar = new FlatToolBar(FlowDirection.LeftToRight);

      if (Settings.isResellerAG)
      {
        return;
      }

      Customization.Apply("ViewerToolbar", ViewerToolbar);

      // Each call makes a new separator: a disabled 1 by 30 button colored with the toolbar's
      // BorderColor, read after the Apply above. A control can sit in only one container, so the
      // two separator slots need two separate objects.
      Func<FlatImageButton> aSeparatorFactory = (() =>
      {
        var rc = new FlatImageButton();
        rc.Enabled = false;
        rc.Size = new Size(1, 30);
        rc.BackColor = ViewerToolbar.BorderColor;
        rc.Padding = new Padding(2);
        rc.Margin = new Padding(5);
        rc.Anchor = AnchorStyles.None;

        return rc;
      });

      // Listed in on-screen order: four rescan buttons, separator, three cut buttons, separator,
      // then undo, fill holes and save, 12 controls in all.
      List<FlatImageButton> toolbarButtons = new List<FlatImageButton>() {
        ButtonRescanMode,
        ButtonMeasurement,
        ButtonPerformRescanSequence,
        ButtonPerform360DegreeRescan,


        aSeparatorFactory.Invoke(),

        ButtonCutInner,
        ButtonCutOuter,
        ButtonCutInsideDepth,

        aSeparatorFactory.Invoke(),

        ButtonUndo,
        ButtonFillHoles,
        ButtonSave,
      };

      for (int i = 0; i < toolbarButtons.Count; i++)
      {
        FlatImageButton button = toolbarButtons[i];

        // GUI does not show button text, but tooltip
        button.Text = "";
        // Adding a control to a container removes it from any earlier one. When layout Ag is
        // active, layoutActionsPanel later moves the shared buttons from here into ActionsPanel.
        ViewerToolbar.Controls.Add(button);
      }
    }

    /// <summary>
    /// Creates the wizard controls. SelnoTiaWizardAreaPanel, ButtonFinalizeNew and
    /// ButtonAbortOrRestartScan exist only outside layout Ag, and the matching and continue buttons
    /// get visible text only in Ag.
    /// </summary>
    void customizeWizardPanel()
    {
      WizardPanel = new FlatPanel();
      WizardPanel.Name = "WizardPanel";
      Customization.Apply(WizardPanel);


      if (!isLayoutAG)
      {
        SelnoTiaWizardAreaPanel = new FlatPanel();
        SelnoTiaWizardAreaPanel.Name = "SelnoTiaWizardAreaPanel";
        Customization.Apply(SelnoTiaWizardAreaPanel);

        ButtonFinalizeNew = new FlatImageButton();
        ButtonFinalizeNew.Visible = false;
        ButtonFinalizeNew.Enabled = false;
        Customization.Apply("ButtonFinalizeNew", ButtonFinalizeNew,
          String.Empty,
          s_resources.FinalizeProject);
      }
      FlatProgress = new FlatProgressBar();
      FlatProgress.Name = "FlatProgress";
      Customization.Apply(FlatProgress);

      ButtonMatching = new FlatImageButton();
      Customization.Apply("ButtonMatching", ButtonMatching,
        isLayoutAG ? s_resources.Matching : string.Empty,
        s_resources.StartMatching);

      ButtonShowResult = new FlatImageButtonLinked();
      Customization.Apply("ButtonShowResult", ButtonShowResult,
        String.Empty,
        s_resources.SHOW_RESULT);

      ///new dummy fullscreen view button shadding
      ButtonShowResultBorderedDummy = new FlatPanel();
      Customization.Apply("ButtonShowResultBorderedDummy", ButtonShowResultBorderedDummy);

      ButtonContinue = new FlatImageButton();
      Customization.Apply("ButtonContinue", ButtonContinue,
        isLayoutAG ? s_resources.Continue : string.Empty,
        s_resources.GeneralContinueMessage);
      // Set after Apply, so the button starts disabled whatever the customization set; ButtonAbort
      // below starts hidden the same way.
      ButtonContinue.Enabled = false;

      ButtonAbort = new FlatImageButton();
      Customization.Apply("ButtonAbort", ButtonAbort,
        s_resources.CancelButton,
        s_resources.CancelButton);
      ButtonAbort.Visible = false;

      ButtonDeleteMesh = new FlatImageButton();
      Customization.Apply("ButtonDeleteMesh", ButtonDeleteMesh,
        s_resources.DeleteMatching,
        s_resources.DeleteMatching);


      if (!isLayoutAG)
      {
        ButtonAbortOrRestartScan = new FlatImageButton();
        // The customization key is ButtonAbortOrRescan, which differs from the field name.
        Customization.Apply("ButtonAbortOrRescan", ButtonAbortOrRestartScan,
          String.Empty,
          s_resources.Tooltip_Abort);
      }

      ButtonFinishProject = new FlatImageButton();
      Customization.Apply("ButtonFinishProject", ButtonFinishProject,
        s_resources.FinalizeProject,
        s_resources.PressFinishProject);
    }



    /// <summary>
    /// Creates the workflow tab control for the layout: a WorkflowTabPanel plus InfoPanel outside
    /// Ag, or a top-down scan tabs panel hosted in ScanTabsContainer in Ag. Both are stored in the
    /// IWorkflowSelectionControl field, so later methods use an as cast to tell them apart.
    /// </summary>
    void customizeNewScanTabPanel()
    {
      if (!isLayoutAG)
      {
        NewScanTabPanel = new WorkflowTabPanel<SelectFlatImageButton>();
        Customization.Apply("WorkflowTabPanel", (WorkflowTabPanel<SelectFlatImageButton>)NewScanTabPanel);

        InfoPanel = new NewInfoPanel();
      }

      if (isLayoutAG)
      {
        NewScanTabPanel = new WorkflowScanTabsTopDownLayoutPanel<SelectFlatImageButton>();
        Customization.Apply("WorkflowScanTabsTopDownLayoutPanel", (WorkflowScanTabsTopDownLayoutPanel<SelectFlatImageButton>)NewScanTabPanel);
        // The panel's VerticalScrollbar is customized under its own key.
        Customization.Apply("WorkflowScanTabsTopDownLayoutPanelVerticalScroll", ((WorkflowScanTabsTopDownLayoutPanel<SelectFlatImageButton>)NewScanTabPanel).VerticalScrollbar);

        Customization.Apply("ScanTabsContainer", this.ScanTabsContainer);

        ScanTabsContainerTitleLabel.Name = "ScanTabsContainerTitleLabel";
        Customization.Apply(ScanTabsContainerTitleLabel, s_resources.PatientLabel);

        FlatToolMenuScanTabsOptions = new FlatToolMenu();
        Customization.Apply("FlatToolMenuScanTabsOptions", FlatToolMenuScanTabsOptions);

        // Keeps the scan tabs options button enabled whenever MenuItemAdditionalScan is, since
        // that item is the only entry layoutSideBarMenus puts into FlatToolMenuScanTabsOptions.
        // The handler follows later changes only, not the state at subscription time.
        MenuItemAdditionalScan.EnabledChanged +=
         (object o, EventArgs e) =>
          {
            ButtonScanTabsOptions.Enabled = MenuItemAdditionalScan.Enabled;
          };

        Customization.Apply("ButtonScanTabsOptions", ButtonScanTabsOptions,
          String.Empty,
          s_resources.AdditionalScansMenu_Tooltip);

        // A click toggles the scan tabs menu at this button and closes every other listed context
        // menu.
        ButtonScanTabsOptions.Click +=
     (object a, EventArgs b) =>
     {
       defaultShowHide(FlatToolMenuScanTabsOptions, ButtonScanTabsOptions);
     };


        // The order of these calls sets the child order: tab panel, then title label, then options
        // button.
        this.ScanTabsContainer.Controls.Add((Control)NewScanTabPanel);
        this.ScanTabsContainer.Controls.Add(this.ScanTabsContainerTitleLabel);
        this.ScanTabsContainer.Controls.Add(ButtonScanTabsOptions);

        // Resizing the form recomputes the tab panel's maximum height so the tabs stay above
        // ScanPanelContainer.
        this.parent.SizeChanged +=
        (object a, EventArgs b) =>
        {
          UpdateScanTabsContainerMaximumSize();
        };

      }
    }

    /// <summary>
    /// All four info buttons get empty text and empty tooltips.
    /// </summary>
    void customizeInfoButtons()
    {
      InfoButtonTaskFinished = new FlatImageButton();
      Customization.Apply("InfoButtonTaskFinished", InfoButtonTaskFinished,
        String.Empty,
        String.Empty);

      InfoButtonHints = new FlatImageButton();
      Customization.Apply("InfoButtonHints", InfoButtonHints,
        String.Empty,
        String.Empty);

      InfoButtonNextStep = new FlatImageButton();
      Customization.Apply("InfoButtonNextStep", InfoButtonNextStep,
        String.Empty,
        String.Empty);

      InfoButtonWait = new FlatImageButton();
      Customization.Apply("InfoButtonWait", InfoButtonWait,
        String.Empty,
        String.Empty);
    }

    /// <summary>
    /// Has no body, like the dialog, 3D viewer, 2D panel, scan tab and info button layout steps;
    /// the constructor calls them all anyway.
    /// </summary>
    void layoutMainForm()
    {

    }

    void layoutDialogBoxes()
    {
    }

    void layout3DViewer()
    {
    }

    void layout2DPanel()
    {
    }

    /// <summary>
    /// Adds the labels as title and value pairs in display order. The technician pair is added only
    /// in layout Ag, although both technician labels are created in every layout.
    /// </summary>
    void layoutProjectPanel()
    {
      ProjectPanel.Controls.Add(ProjectPanelHeaderLabel);

      ProjectPanel.Controls.Add(PatientTitleLabel);
      ProjectPanel.Controls.Add(PatientNameLabel);

      ProjectPanel.Controls.Add(DentistTitleLabel);
      ProjectPanel.Controls.Add(DentistNameLabel);

      if (isLayoutAG)
      {
        ProjectPanel.Controls.Add(TechnicianTitleLabel);
        ProjectPanel.Controls.Add(TechnicianNameLabel);
      }

      ProjectPanel.Controls.Add(ProjectTitleIDLabel);
      ProjectPanel.Controls.Add(ProjectIDLabel);
    }

    /// <summary>
    /// In Ag, ScanPanelContainer holds the trash bin, header and ScanPanel, and ScanPanel stacks
    /// the multi-case panel, image overlay, tooth bow panel and WizardPanel. In other layouts
    /// ProjectPanel and ScanPanel fill the slide panel's two rows, the overlay and WizardPanel stay
    /// out of ScanPanel, and the trash bin is hidden.
    /// </summary>
    void layoutScanPanel()
    {
      if (this.isLayoutAG)
      {
        ScanPanelContainer.Controls.Add(this.ButtonTrashBin);
        ScanPanelContainer.Controls.Add(this.ScanPanelHeaderLabel);
        ScanPanelContainer.Controls.Add(this.ScanPanel);



        ScanPanel.Controls.Add(MultiCaseContainerPanel);

        ScanPanel.Controls.Add(this.ScanPanelImageOverlay);
        ScanPanel.Controls.Add(this.ToothbowPanel);
        ScanPanel.Controls.Add(this.WizardPanel);
        return;
      }

      ToothBowButtonSlidePanel.Controls.Add(ProjectPanel, 0, 0);

      ScanPanel.Controls.Add(MultiCaseContainerPanel);
      ScanPanel.Controls.Add(ToothbowPanel);


      ToothBowButtonSlidePanel.Controls.Add(ScanPanel, 0, 1);




      ToothBowButtonSlidePanel.AutoSize = true;

      ToothBowButtonSlidePanel.ToggleButton = ToothBowButtonSlidePanelButton;

      // The trash bin is created in every layout but sits in a container only in Ag.
      this.ButtonTrashBin.Hide();
    }

    /// <summary>
    /// Ag puts the four option buttons directly on SideBarPanel. Other layouts split the sidebar
    /// into a table of large buttons (modify mesh, additional scans, perspectives,
    /// MenuItemMoveToService) and a small panel with project options, application options and
    /// MenuItemSettings. In those layouts, settings and MenuItemMoveToService are reached from the
    /// sidebar instead of from a menu.
    /// </summary>
    void layoutSideBar()
    {
      if (this.isLayoutAG)
      {
        this.SideBarPanel.Controls.Add(this.ButtonApplicationOptions);
        this.SideBarPanel.Controls.Add(this.ButtonProjectOptions);
        this.SideBarPanel.Controls.Add(this.ButtonRenderOptions);
        this.SideBarPanel.Controls.Add(this.ButtonScannerOptions);
        return;
      }

      SideBarPanel.Controls.Add(SideBarButtonsPanel);


      SideBarPanel.Controls.Add(this.SideBarSmallButtonsPanel);



      SideBarSmallButtonsPanel.Controls.Add(ButtonProjectOptions);
      SideBarSmallButtonsPanel.Controls.Add(ButtonApplicationOptions);
      SideBarSmallButtonsPanel.Controls.Add(MenuItemSettings);

      SideBarButtonsPanel.Controls.Add(ButtonModifyMesh);
      SideBarButtonsPanel.Controls.Add(ButtonAdditionalScans);


      SideBarButtonsPanel.Controls.Add(ButtonPerspectives);


      SideBarButtonsPanel.Controls.Add(MenuItemMoveToService);
    }

    /// <summary>
    /// Fills the menus per layout. The application menu gets settings, activation code, clear
    /// measurements and info in Ag, but calibration, MenuItemTrafo, activation code, clear
    /// measurements and info elsewhere. In Ag the scanner menu carries MenuItemMoveToService,
    /// MenuItemCalibration and MenuItemTrafo; elsewhere it holds only MenuItemGoInStandBy. The
    /// project menu always ends with new, load, export and close, in that order.
    /// </summary>
    void layoutSideBarMenus()
    {
      if (isLayoutAG)
      {
        FlatToolMenuApplicationOptions.Add(MenuItemSettings);
        FlatToolMenuApplicationOptions.Add(MenuItemAddActivationCode);
        FlatToolMenuApplicationOptions.Add(MenuItemClearOldMeasurements);
        FlatToolMenuApplicationOptions.Add(MenuItemInfo);
      }
      else
      {
        FlatToolMenuApplicationOptions.Add(MenuItemCalibration);
        FlatToolMenuApplicationOptions.Add(MenuItemTrafo);
        FlatToolMenuApplicationOptions.Add(MenuItemAddActivationCode);
        // Added only when this licensing setting is true, and only outside layout Ag.
        if (Settings.UseFlexeraLicensing)
        {
          FlatToolMenuApplicationOptions.Add(MenuItemRemoveActivationCodes);
        }
        FlatToolMenuApplicationOptions.Add(MenuItemClearOldMeasurements);
        FlatToolMenuApplicationOptions.Add(MenuItemInfo);
      }



      FlatToolMenuProjectOptions.Add(MenuItemNew);
      FlatToolMenuProjectOptions.Add(MenuItemLoad);


      if (!isLayoutAG)
      {
        FlatToolMenuModifyMesh.Add(MenuItemCorrectionScan);
        FlatToolMenuModifyMesh.Add(ButtonCombineMesh);
        FlatToolMenuModifyMesh.Add(ButtonDeleteMesh);



        FlatToolMenuAdditionalScans.Add(ButtonAddScan);
        FlatToolMenuAdditionalScans.Add(ButtonAddMultiCaseScan);
        FlatToolMenuAdditionalScans.Add(ButtonAddOcclusionScan);
        // The articulator scan entry is left out when Tools.DeviceInfo.Current.IsScanBox is true.
        if (!Tools.DeviceInfo.Current.IsScanBox)
        {
          FlatToolMenuAdditionalScans.Controls.Add(ButtonAddArticulatorScan);
        }
      }



      FlatToolMenuProjectOptions.Add(MenuItemExport);
      FlatToolMenuProjectOptions.Add(MenuItemClose);


      if (!isLayoutAG)
      {
        FlatToolMenuScannerOptions.Add(MenuItemGoInStandBy);
      }


      if (isLayoutAG)
      {
        FlatToolMenuScannerOptions.Add(MenuItemMoveToService);
        FlatToolMenuScannerOptions.Add(MenuItemCalibration);
        FlatToolMenuScannerOptions.Add(MenuItemTrafo);



        FlatToolMenuRenderOptions.Add(MenuItemDrawModePoints);
        FlatToolMenuRenderOptions.Add(MenuItemDrawModeTriangles);
        FlatToolMenuRenderOptions.Add(MenuItemDrawModeFlatShaded);
        FlatToolMenuRenderOptions.Add(MenuItemDrawModeGouraudShaded);

        FlatToolMenuScanTabsOptions.Add(MenuItemAdditionalScan);
      }
    }

    /// <summary>
    /// Outside Ag, the view, draw mode and rotation buttons all go into the perspectives menu
    /// opened by ButtonPerspectives. In Ag they sit directly on SideBarPanel together with
    /// ButtonViewCube, and the draw mode items stay in the render menu.
    /// </summary>
    void layoutSideBarViewAndRotationButtons()
    {
      if (!isLayoutAG)
      {
        FlatToolMenuPerspectives.Controls.Add(ButtonViewFront);
        FlatToolMenuPerspectives.Controls.Add(ButtonViewBack);
        FlatToolMenuPerspectives.Controls.Add(ButtonViewLeft);
        FlatToolMenuPerspectives.Controls.Add(ButtonViewRight);
        FlatToolMenuPerspectives.Controls.Add(ButtonViewTop);
        FlatToolMenuPerspectives.Controls.Add(ButtonViewBottom);
        FlatToolMenuPerspectives.Controls.Add(MenuItemDrawModePoints);
        FlatToolMenuPerspectives.Controls.Add(MenuItemDrawModeTriangles);
        FlatToolMenuPerspectives.Controls.Add(MenuItemDrawModeGouraudShaded);
        FlatToolMenuPerspectives.Controls.Add(ButtonRotateAroundXAxis);
        FlatToolMenuPerspectives.Controls.Add(ButtonRotateAroundYAxis);
        FlatToolMenuPerspectives.Controls.Add(ButtonRotateAroundZAxis);
        FlatToolMenuPerspectives.Controls.Add(ButtonRotateAroundAllAxis);
        return;
      }

      SideBarPanel.Controls.Add(ButtonRotateAroundXAxis);
      SideBarPanel.Controls.Add(ButtonRotateAroundYAxis);
      SideBarPanel.Controls.Add(ButtonRotateAroundZAxis);
      SideBarPanel.Controls.Add(ButtonRotateAroundAllAxis);
      SideBarPanel.Controls.Add(ButtonViewCube);
      SideBarPanel.Controls.Add(ButtonViewFront);
      SideBarPanel.Controls.Add(ButtonViewBack);
      SideBarPanel.Controls.Add(ButtonViewLeft);
      SideBarPanel.Controls.Add(ButtonViewRight);
      SideBarPanel.Controls.Add(ButtonViewTop);
      SideBarPanel.Controls.Add(ButtonViewBottom);
    }

    /// <summary>
    /// In Ag, ActionsPanel receives nine buttons: rescan mode, measurement, undo, cut inner, cut
    /// outer, fill holes, combine mesh, start articulation and save. Outside Ag nothing goes into
    /// ActionsPanel; InfoPanel and the workflow tab panel go into SelnoTiaWizardAreaPanel instead.
    /// </summary>
    void layoutActionsPanel()
    {
      if (this.isLayoutAG)
      {
        ActionsPanel.Controls.Add(this.ButtonRescanMode);
        ActionsPanel.Controls.Add(this.ButtonMeasurement);
        ActionsPanel.Controls.Add(this.ButtonUndo);
      }
      else
      {
        SelnoTiaWizardAreaPanel.Controls.Add(InfoPanel);
        // The as cast yields the WorkflowTabPanel that customizeNewScanTabPanel creates for non-Ag
        // layouts.
        WorkflowTabPanel<SelectFlatImageButton> pp = NewScanTabPanel as WorkflowTabPanel<SelectFlatImageButton>;
        SelnoTiaWizardAreaPanel.Controls.Add(pp);
      }


      if (this.isLayoutAG)
      {
        ActionsPanel.Controls.Add(this.ButtonCutInner);
        ActionsPanel.Controls.Add(this.ButtonCutOuter);
        ActionsPanel.Controls.Add(this.ButtonFillHoles);
        ActionsPanel.Controls.Add(this.ButtonCombineMesh);

        ActionsPanel.Controls.Add(this.ButtonStartArticulation);
        ActionsPanel.Controls.Add(this.ButtonSave);
      }
    }

    /// <summary>
    /// In Ag, the progress bar, matching, abort, continue and finish project buttons go into
    /// WizardPanel, which layoutScanPanel already put last in ScanPanel. In other layouts,
    /// WizardPanel gets show result with its bordered dummy, matching, abort-or-restart, finalize
    /// and continue. It then joins SelnoTiaWizardAreaPanel with WizardDummyFiller, after InfoPanel
    /// and the tab panel.
    /// </summary>
    void layoutWizardPanel()
    {
      if (this.isLayoutAG)
      {
        WizardPanel.Controls.Add(this.FlatProgress);
        WizardPanel.Controls.Add(this.ButtonMatching);
        WizardPanel.Controls.Add(this.ButtonAbort);
        WizardPanel.Controls.Add(this.ButtonContinue);
        WizardPanel.Controls.Add(this.ButtonFinishProject);
        return;
      }

      WizardPanel.Controls.Add(ButtonShowResult);
      WizardPanel.Controls.Add(ButtonShowResultBorderedDummy);
      WizardPanel.Controls.Add(ButtonMatching);
      WizardPanel.Controls.Add(ButtonAbortOrRestartScan);
      WizardPanel.Controls.Add(ButtonFinalizeNew);
      WizardPanel.Controls.Add(ButtonContinue);
      SelnoTiaWizardAreaPanel.Controls.Add(WizardPanel);
      SelnoTiaWizardAreaPanel.Controls.Add(WizardDummyFiller);
    }

    void layoutNewScanTabPanel()
    {
    }

    void layoutInfoButtons()
    {
    }

    /// <summary>
    /// Wires the three non-Ag sidebar menus to their buttons. Each menu's SelectorToReset is its
    /// button, its availability drives the button's Enabled, and a click toggles it through
    /// defaultShowHide. Ag returns at once because those buttons and menus are null there; its scan
    /// tabs menu is wired in customizeNewScanTabPanel.
    /// </summary>
    void registerEvents()
    {
      if (isLayoutAG)
      {
        return;
      }

      FlatToolMenuModifyMesh.SelectorToReset = ButtonModifyMesh;
      FlatToolMenuPerspectives.SelectorToReset = ButtonPerspectives;
      FlatToolMenuAdditionalScans.SelectorToReset = ButtonAdditionalScans;

      FlatToolMenuModifyMesh.MenuAvailableChanged += (object s, bool available) =>
      {
        ButtonModifyMesh.Enabled = available;
      };
      FlatToolMenuPerspectives.MenuAvailableChanged += (object s, bool available) =>
      {
        ButtonPerspectives.Enabled = available;
      };
      FlatToolMenuAdditionalScans.MenuAvailableChanged += (object s, bool available) =>
      {
        ButtonAdditionalScans.Enabled = available;
      };

      // All three toggle handlers are attached to Click.
      ButtonPerspectives.Click += onMouseDownButtonPerspectives;
      ButtonModifyMesh.Click += onMouseDownButtonModifyMesh;
      ButtonAdditionalScans.Click += onClickButtonAdditionalScans;

      // Brings the window buttons to the front once now, after all controls are nested, and again
      // on each click of the tooth bow slide button.
      ForceToolButtonsForeground(null, null);
      RegisterForceForegroundHandler();
    }

    void RegisterForceForegroundHandler()
    {
      this.ToothBowButtonSlidePanelButton.Click += ForceToolButtonsForeground;
    }

    /// <summary>
    /// Toggles: the menu opens when hidden and closes when visible.
    /// </summary>
    public void defaultShowHide(FlatToolMenu menu, FlatImageButton button)
    {
      defaultShowHide(menu, button, !menu.Visible);
    }

    /// <summary>
    /// Hides every other menu from usedContextMenus first, then shows this one at the button or
    /// hides it as asked. Example: with the perspectives menu open, a click on the modify mesh
    /// button hides perspectives, then shows modify mesh because it was hidden. If show already
    /// matches the menu's visibility nothing more happens. A null menu or button returns before
    /// anything is hidden.
    /// </summary>
    public void defaultShowHide(FlatToolMenu menu, FlatImageButton button, bool show)
    {
      if (menu == null || button == null)
      {
        return;
      }
      IList<Control> allMenus = usedContextMenus();

      for (int i = 0; i < allMenus.Count; i++)
      {
        if (allMenus[i] != menu)
        {
          allMenus[i].Hide();
        }
      }
      // Set on every call, so the menu always refers back to the button that last opened or closed
      // it.
      menu.SelectorToReset = button;

      if (show && !menu.Visible)
      {
        menu.ShowHere(button);
      }
      else if (!show && menu.Visible)
      {
        menu.Hide();
      }
    }


    /// <summary>
    /// Hides each menu that exists for the current layout, the same set defaultShowHide closes.
    /// </summary>
    public void HideAllContextMenus()
    {
      IList<Control> all = usedContextMenus();
      for (int i = 0; i < all.Count; i++)
      {
        all[i].Hide();
      }
    }


    /// <summary>
    /// Replaces any earlier control in MulticaseProjectControl without putting either one into the
    /// scan panel.
    /// </summary>
    public void CreateMulticaseProjectElement(MultiDieHolder holder)
    {
      MulticaseProjectControl = MultiCaseMeasurement.CreateGUIElement(holder, true);
    }

    /// <summary>
    /// Does nothing when no control is shown; otherwise detaches it, clears the field and hides the
    /// panel again.
    /// </summary>
    public void RemoveMulticaseFromScanPanel()
    {
      if (MultiCaseContainer != null)
      {
        MultiCaseContainerPanel.Controls.Remove(MultiCaseContainer);
        MultiCaseContainer = null;
        MultiCaseContainerPanel.Visible = false;
      }
    }

    /// <summary>
    /// Passing the control already shown returns at once, so it is not removed and re-added.
    /// Passing null removes the current control and leaves the panel hidden. Any other control
    /// replaces the current one and makes the panel visible.
    /// </summary>
    public void SetMulticaseInScanPanel(Control newMultiCaseContainer)
    {
      if (MultiCaseContainer == newMultiCaseContainer)
      {
        return;
      }
      RemoveMulticaseFromScanPanel();

      if (newMultiCaseContainer != null)
      {
        MultiCaseContainer = newMultiCaseContainer;

        MultiCaseContainerPanel.Controls.Add(MultiCaseContainer);
        MultiCaseContainerPanel.Visible = true;
      }
    }

    void onMouseDownButtonPerspectives(object sender, EventArgs args)
    {
      defaultShowHide(FlatToolMenuPerspectives, ButtonPerspectives);
    }

    void onMouseDownButtonModifyMesh(object sender, EventArgs args)
    {
      defaultShowHide(FlatToolMenuModifyMesh, ButtonModifyMesh);
    }

    void onClickButtonAdditionalScans(object sender, EventArgs args)
    {
      defaultShowHide(FlatToolMenuAdditionalScans, ButtonAdditionalScans);
    }



    /// <summary>
    /// Raises the minimize, maximize and close buttons above their siblings, outside Ag only. The
    /// parameters are unused, so it works both as a Click handler and as a direct call with nulls.
    /// </summary>
    void ForceToolButtonsForeground(object UnnamedParameter, EventArgs UnnamedParameter2)
    {
      if (isLayoutAG)
      {
        return;
      }

      ButtonMinimizeApp.BringToFront();
      ButtonMaximizeApp.BringToFront();
      ButtonCloseApp.BringToFront();
    }

    void EnableOnMenuAvailable(Control control, bool enableFlag)
    {
      control.Enabled = enableFlag;
    }

    /// <summary>
    /// Places ScanPanelContainer just above whichever of ActionsPanel or ShowActionsTriggerPanel is
    /// in use, keeping its X. Example: ActionsPanel visible at Y 900, distance 10 and container
    /// height 300 give Y = 900 - 10 - 300 = 590, ending 10 pixels above it. The scan tab height
    /// limit depends on the container's top, so it is recomputed afterwards.
    /// </summary>
    void UpdateScanPanelContainerPosition(object sender, EventArgs args)
    {
      var loc = this.ScanPanelContainer.Location;
      if (this.ActionsPanel.Visible)
      {
        loc.Y = this.ActionsPanel.Location.Y -
          scanPanel_distanceFromBottom -
          this.ScanPanelContainer.Height;
      }
      else
      {
        loc.Y = this.ShowActionsTriggerPanel.Location.Y -
          scanPanel_distanceFromBottom -
          this.ScanPanelContainer.Height;
      }

      this.ScanPanelContainer.Location = loc;

      UpdateScanTabsContainerMaximumSize();
    }


    /// <summary>
    /// Only the Ag top-down tab panel is affected; in other layouts the as cast yields null and
    /// nothing changes. The width is kept, and the height limit is the space from the tab panel
    /// down to ScanPanelContainer minus 50. Example: with ScanPanelContainer.Top 590,
    /// ScanTabsContainer.Top 100 and the panel's Top 40, the limit is 590 - 100 - 40 - 50 = 400.
    /// </summary>
    void UpdateScanTabsContainerMaximumSize()
    {
      WorkflowScanTabsTopDownLayoutPanel<SelectFlatImageButton> pp = NewScanTabPanel as WorkflowScanTabsTopDownLayoutPanel<SelectFlatImageButton>;
      if (pp != null)
      {
        var buffer = 50;
        pp.MaximumSize = new Size(pp.MaximumSize.Width, this.ScanPanelContainer.Top - this.ScanTabsContainer.Top - pp.Top - buffer);
      }
    }
  }


}
