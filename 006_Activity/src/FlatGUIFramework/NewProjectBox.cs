using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using Activity;
using ActivityGUIElements.FlatGUI;
using DentInfoModul;
using SO.ApplicationSettings;
using SO.ApplicationSettings.Enumerations;
using SO.ApplicationSettings.Properties;
using SO.Logging;
using SO.Resources;
using SO.ScannerInfo;
using SO_DentalControls;
using SO_DentalInterface;
using SO_Drawing;
using SO.SensorInfo;
using BelvoVex;
using Tools;
using ScanModeling.Objects;
using CalviDex;

namespace FlatGUIFramework
{
    internal abstract class NewProjectBox : SelectActionBox
    {
        #region Layout variables

        public static int ToothBowWidth = 250;
        public static int ToothBowHeight = 450;

        /// <summary>Horizontal gap between toothbow and action buttons</summary>
        public static int GapToothBowToActionButtons = 20;

        public static String ProjectIDFormat = "yyyy-MM-dd-HHmmss";

        #endregion // Layout variables

        /// <summary>
        /// Resources providing the localized texts
        /// </summary>
        protected static readonly ResourceManager s_resources = ResourceManager.Instance;

        #region Definitions

        /// <summary>
        /// Context that the project resides in
        /// </summary>
        public enum ProjectContextType
        {
            /// <summary>
            /// We are in the situation of defining a new project, i.e. starting from scratch
            /// </summary>
            New,

            /// <summary>
            /// We are in the situation of needing to define a project for an existing predefined articulation
            /// In this instance, it makes no sense to define a multi-die project (as an existing articulation resource always carries just
            /// one set of dentures)
            /// We would still be able to define definitions for various presentations and lateral shift levels but we know that these settings
            /// will be overwritten when we ultimately reuse the saved articulation project.
            /// </summary>
            Predefined,

            /// <summary>
            /// We are in the situation of re-editing a project that already exists, i.e. starting from an existing project
            /// </summary>
            Existing
        }

        #endregion // definitions

        #region Abstract members

        /// <summary>
        /// Whether the texture scan mode can be selected
        /// </summary>
        public abstract bool SupportsTextureScanModeSelection { get; }

        /// <summary>
        /// The texture scan mode currently selected
        /// </summary>
        public abstract TextureScanMode SelectedTextureScanMode { get; set; }

        /// <summary>
        /// The texture scan modes offered for selection
        /// </summary>
        public abstract IList<TextureScanMode> AvailableTextureScanModes { set; }

        /// <summary>
        /// Whether the texture scan mode selection is available
        /// </summary>
        public abstract bool TextureScanModeAvailable { set; }

        /// <summary>
        /// Whether the HD scan mode can be selected for the given sensor
        /// </summary>
        public abstract bool SupportsHDScanModeSelection(SensorProperties sensorProperties);

        /// <summary>
        /// Shows or hides the HD scan mode selection
        /// </summary>
        public abstract bool ShowHDScanModeSelection { set; }

        /// <summary>
        /// Shows or hides the camera scan mode selection
        /// </summary>
        public abstract bool ShowCameraScanModeSelection { set; }

        #endregion // Abstract members

        #region Constructor

        /// <summary>
        /// Constructor of main screen which adapts itself to the screen it is displayed on
        /// </summary>
        protected NewProjectBox()
        {
            dentalDefinition = new DentalDefinition();

            // initialize the control
            Initialize();
            // The constructor runs Initialize itself, so subclasses should not call it a second
            // time.
            SelectedActionButton = ButtonOk;
            EscapeActionButton = ButtonCancel;

            // Prevents flickering
            DoubleBuffered = true;
        } // NewProjectBox

        #endregion // Constructor

        #region Properties

        protected FlatPanel ViewPanel { get; private set; }

        /// <summary>
        /// Toothbow that defines dentures on both jaws
        /// </summary>
        protected ToothBowPanel ToothBow { get; private set; }

        /// <summary>
        /// OK button
        /// </summary>
        protected FlatImageButton ButtonOk { get; private set; }

        /// <summary>
        /// Cancel button
        /// </summary>
        protected FlatImageButton ButtonCancel { get; private set; }

        /// <summary>
        /// Menu layout panel that holds all project type buttons
        /// </summary>
        protected TableLayoutPanel ProjectTypeRadioButtonGroup { get; private set; }

        /// <summary>
        /// Button selecting the patient project type
        /// </summary>
        private FlatRadioButton ButtonProjectTypePatient;

        /// <summary>
        /// Button selecting the multidie project type
        /// </summary>
        protected FlatRadioButton ButtonProjectTypeMulticase { get; private set; }

        /// <summary>
        /// Button selecting the universal project type
        /// </summary>
        private FlatRadioButton ButtonProjectTypeUniversal;

        /// <summary>
        /// Button selecting the orthodontic project type
        /// </summary>
        private FlatRadioButton ButtonProjectTypeOrthodontic;

        /// <summary>
        /// Label showing the ID of the current project
        /// </summary>
        protected FlatLabel ProjectIDLabel { get; private set; }

        /// <summary>
        /// Field for the project ID of the new project
        /// </summary>
        protected FlatLabel ProjectIDValue { get; private set; }

        /// <summary>
        /// Label name of the field "Patient"
        /// </summary>
        protected FlatLabel ProjectNameLabel { get; private set; }

        /// <summary>
        /// Field for the project name of the new project
        /// </summary>
        protected FlatTextInputBox EnterProjectNameBox { get; private set; }

        protected FlatComboBox FlatComboBoxScanMode { get; private set; }

        // Scan mode menu entries
        private FlatImageButton ScanModeJustOneJaw;
        private FlatImageButton ScanModeTwoJaws;
        private FlatImageButton ScanModeTwoJawsInOcclusion;
        private FlatImageButton ScanModeTwoJawsInGenericArticulator;
        private FlatImageButton ScanModeTwoJawsInArtexCR;
        private FlatImageButton ScanModeTwoJawsInArtexCN;
        private FlatImageButton ScanModeTwoJawsInSAM;
        private FlatImageButton ScanModeTwoJawsInSAM3;
        private FlatImageButton ScanModeTwoJawsInProtar;
        private FlatImageButton ScanModeTwoJawsInGamma;
        private FlatImageButton ScanModeTwoJawsInAdessoSplit;
        private FlatImageButton ScanModeTwoJawsInDenar;
        private FlatImageButton ScanModeTripleTray;
        private FlatImageButton ScanModeBalticDenture;
        private FlatImageButton ScanModeAllIn;
        private FlatImageButton ScanModeFullImpression;
        private FlatImageButton ScanModeFullImpressionInOcclusion;

        /// <summary>
        /// Item describing the presentation mode selection for the upper jaw
        /// </summary>
        protected FlatLabel PresentationModeTitleUpperJaw { get; private set; }

        /// <summary>
        /// Label describing the presentation mode selection for the lower jaw
        /// </summary>
        protected FlatLabel PresentationModeTitleLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode button for upper jaw
        /// </summary>
        protected FlatComboBox PresentationModeButtonUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode button for lower jaw
        /// </summary>
        protected FlatComboBox PresentationModeButtonLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode option for a single tooth on upper jaw
        /// </summary>
        protected FlatImageButton PresentationModeButtonSingleToothUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode option for a second die positioned beside the main die on upper jaw
        /// </summary>
        protected FlatImageButton PresentationModeButtonSecondToothUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode option to handle all teeth of upper jaw together
        /// </summary>
        protected FlatImageButton PresentationModeButtonCompleteJawUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode option to handle all teeth of upper jaw together using only 12 instead of 20 or 24 views for the scan
        /// </summary>
        protected FlatImageButton PresentationModeButtonCompleteJawFastUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode to present upper jaw by pressing PSB switch
        /// </summary>
        protected FlatImageButton PresentationModeButtonMultiDieUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode for upper jaw as used in Multi-Die-Plus scanning
        /// </summary>
        protected FlatImageButton PresentationModeButtonMultiDiePlusUpperJaw { get; private set; }

        protected FlatImageButton PresentationModeButtonSkipUpperJaw { get; private set; }
        protected FlatImageButton PresentationModeButtonImpressionUpperJaw { get; private set; }
        protected FlatImageButton PresentationModeButtonHybridUpperJaw { get; private set; }

        /// <summary>
        /// Presentation mode option for a single tooth on lower jaw
        /// </summary>
        protected FlatImageButton PresentationModeButtonSingleToothLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode option for a second die positioned beside the main die on lower jaw
        /// </summary>
        protected FlatImageButton PresentationModeButtonSecondToothLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode option to handle all teeth of lower jaw together
        /// </summary>
        protected FlatImageButton PresentationModeButtonCompleteJawLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode option to handle all teeth of lower jaw together using only 12 instead of 20 or 24 views for the scan
        /// </summary>
        protected FlatImageButton PresentationModeButtonCompleteJawFastLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode to present lower jaw by pressing PSB switch
        /// </summary>
        protected FlatImageButton PresentationModeButtonMultiDieLowerJaw { get; private set; }

        /// <summary>
        /// Presentation mode for lower jaw as used in Multi-Die-Plus scanning
        /// </summary>
        protected FlatImageButton PresentationModeButtonMultiDiePlusLowerJaw { get; private set; }

        protected FlatImageButton PresentationModeButtonSkipLowerJaw { get; private set; }
        protected FlatImageButton PresentationModeButtonImpressionLowerJaw { get; private set; }
        protected FlatImageButton PresentationModeButtonHybridLowerJaw { get; private set; }

        /// <summary>
        /// Label name of the field "Notes"
        /// </summary>
        protected FlatLabel NotesLabel { get; private set; }

        /// <summary> Field for notes of the new project </summary>
        protected FlatTextInputBox EnterNotesBox { get; private set; }

        /// <summary>
        /// Label name of the field "Attending Dentist"
        /// </summary>
        protected FlatLabel DentistLabel { get; private set; }

        /// <summary> Field for attending dentist of the new project </summary>
        protected FlatTextInputBox EnterDentistBox { get; private set; }

        /// <summary>
        /// Label describing the universal scan option
        /// </summary>
        protected FlatLabel UniversalScanLabel { get; private set; }

        /// <summary>
        /// Label preceding the scan mode combo box
        /// </summary>
        protected FlatLabel ScanModeLabel { get; private set; }

        /// <summary>
        /// Control which allows the selection of partial jaws in multidie mode
        /// </summary>
        protected MultiDieSelectionControl MultiDieSelection { get; private set; }

        /// <summary>
        /// Image of the universal scan option
        /// </summary>
        protected FlatImageButton UniversalScanImage { get; private set; }

        /// <summary>
        /// Label preceding the texture scan mode combo box
        /// </summary>
        protected FlatLabel SelectedTextureScanModeLabel { get; private set; }

        /// <summary>
        /// The texture scan modes to use when the scanner is not in HD mode, or HD scanning is not supported
        /// </summary>
        protected FlatEnumBackedComboBox<TextureScanMode> ComboSelectedTextureScanMode { get; private set; }

        /// <summary>
        /// Label preceding the HD mode combo box
        /// </summary>
        protected FlatLabel SelectedHDScanModeLabel { get; private set; }

        /// <summary>
        /// The HD scan modes to use when the scanner is in HD mode
        /// </summary>
        protected FlatEnumBackedComboBox<HDScanMode> ComboSelectedHDScanMode { get; private set; }

        /// <summary>
        /// Label preceding the camera scan mode combo box
        /// </summary>
        protected FlatLabel SelectedCameraScanModeLabel { get; private set; }

        /// <summary>
        /// Provide the Camera Scan mode selection
        /// </summary>
        protected FlatEnumBackedComboBox<CameraScanMode> ComboSelectedCameraScanMode { get; private set; }

        protected FlatRadioButton ButtonOrthoProjectUpper { get; private set; }
        protected FlatRadioButton ButtonOrthoProjectLower { get; private set; }
        protected FlatRadioButton ButtonOrthoProjectVesti { get; private set; }

        /// <summary>
        /// Dental definition as the result of this screen
        /// </summary>
        protected DentalDefinition dentalDefinition { get; private set; }

        /// <summary>
        /// Container that determines which controls are visible for the current project type
        /// </summary>
        private Dictionary<DentalJobType, Tuple<List<Control>, List<Control>>> m_controlVisibilityDictionary;

        /// <summary>
        /// Set while UpdateGUI derives the ortho toggles from the definition.
        /// </summary>
        private bool m_derivingOrthoToggles;

        #endregion // Properties

        #region Initialization

        /// <summary>
        /// Initializes the control
        /// </summary>
        protected void Initialize()
        {
            // do not draw while initializing
            SuspendLayout();

            Customization.Apply("ProjectDefinitionDialog", this);
            // register keyboard event handler for the control
            KeyPreview = true;
            // VisibleChanged also fires on hide. OnFormShown filters on Visible so the refresh
            // runs only when the dialog is shown; on hide it hides the tooth pop-up with it.
            VisibleChanged += OnFormShown;

            #region ViewPanel

            ViewPanel = new FlatPanel {Name = "ProjectDefinitionDialogPanel"};
            Customization.Apply(ViewPanel);

            #region Screen title

            // Screen title
            TitleLabel.Name = "ProjectDefinitionDialogTitle";
            Customization.Apply(TitleLabel, s_resources.ProjectdefinitionTitle);
            ViewPanel.Controls.Add(TitleLabel);

            #endregion // Screen title

            #region Message label

            // Message label
            MessageLabel.Name = "ProjectDefinitionDialogMessage";
            Customization.Apply(MessageLabel, s_resources.NewProjectDefineProject);
            ViewPanel.Controls.Add(MessageLabelPanel);

            #endregion // Message label

            #region Project ID

            ProjectIDLabel = new FlatLabel {Name = "ProjectDefinitionDialogIDLabel"};
            Customization.Apply(ProjectIDLabel, s_resources.TID_PROJECTID);
            ViewPanel.Controls.Add(ProjectIDLabel);

            // add project id to project fields
            ProjectIDValue = new FlatLabel {Name = "ProjectDefinitionDialogIDValue"};
            Customization.Apply(ProjectIDValue, String.Empty);
            ViewPanel.Controls.Add(ProjectIDValue);

            #endregion // Project ID

            #region Enter Project Name

            // Enter project name or case id
            ProjectNameLabel = new FlatLabel {Name = "ProjectDefinitionDialogName"};
            Customization.Apply(ProjectNameLabel, s_resources.PatientLabel);
            ViewPanel.Controls.Add(ProjectNameLabel);

            EnterProjectNameBox = new FlatTextInputBox();
            Customization.Apply("ProjectDefinitionDialogEnterProjectNameBox", EnterProjectNameBox, String.Empty);
            ViewPanel.Controls.Add(EnterProjectNameBox);

            #endregion // Enter Project Name

            #region Notes field

            // Notes field
            NotesLabel = new FlatLabel {Name = "ProjectDefinitionDialogNotes"};
            Customization.Apply(NotesLabel, s_resources.PatientDataNotationLabel);
            ViewPanel.Controls.Add(NotesLabel);

            EnterNotesBox = new FlatTextInputBox();
            Customization.Apply("ProjectDefinitionDialogEnterNotesBox", EnterNotesBox, String.Empty);
            EnterNotesBox.Multiline = true;
            ViewPanel.Controls.Add(EnterNotesBox);

            #endregion // Enter notes

            #region Attending Dentist

            // Attending dentist
            DentistLabel = new FlatLabel {Name = "ProjectDefinitionDialogDentistLabel"};
            Customization.Apply(DentistLabel, s_resources.DentistLabel);

            #endregion // Attending Dentist

            #region Universal Scan

            // Description of Universal Scan
            UniversalScanLabel = new FlatLabel {Name = "ProjectDefinitionDialogUniversalScanLabel"};
            Customization.Apply(UniversalScanLabel, s_resources.UniversalScanLabel);

            // Image of Universal Scan
            UniversalScanImage = new FlatImageButton {Name = "ProjectDefinitionDialogUniversalScanImage"};
            Customization.Apply(UniversalScanImage, String.Empty, String.Empty);
            UniversalScanImage.Enabled = false;

            // Dentist field
            EnterDentistBox = new FlatTextInputBox();
            Customization.Apply("ProjectDefinitionDialogEnterDentistBox", EnterDentistBox, String.Empty);

            #endregion // Universal Scan

            #region ScanModes and PresentationModes

            // Scanmode combo box and label
            ScanModeLabel = new FlatLabel {Name = "ProjectDefinitionDialogScanModeLabel"};
            Customization.Apply(ScanModeLabel, s_resources.NewProjectScanMode);
            ViewPanel.Controls.Add(ScanModeLabel);

            FlatComboBoxScanMode = new FlatComboBox {Name = "ProjectDefinitionDialogFlatComboBoxScanMode"};
            Customization.Apply("ProjectDefinitionDialogFlatComboBoxScanMode", FlatComboBoxScanMode, String.Empty, String.Empty);
            ViewPanel.Controls.Add(FlatComboBoxScanMode);

            Customization.Apply("ScanModeMenu", FlatComboBoxScanMode.FlatComboBoxMenu);

            // Scanmode 1
            ScanModeJustOneJaw = new FlatImageButton();
            Customization.Apply("ScanModeJustOneJaw", ScanModeJustOneJaw, s_resources.OneStoneModel, String.Empty);
            ScanModeJustOneJaw.ActionResult = (int) ScanModeTypes.OneJaw;
            ScanModeJustOneJaw.Click += OnScanModeSelected;
            FlatComboBoxScanMode.Add(ScanModeJustOneJaw);

            // Scanmode 2
            ScanModeTwoJaws = new FlatImageButton();
            Customization.Apply("ScanModeTwoJaws", ScanModeTwoJaws, s_resources.TwoStoneModels, String.Empty);
            ScanModeTwoJaws.ActionResult = (int) ScanModeTypes.TwoJaws;
            ScanModeTwoJaws.Click += OnScanModeSelected;
            FlatComboBoxScanMode.Add(ScanModeTwoJaws);

            // Scanmode 3
            ScanModeTwoJawsInOcclusion = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInOcclusion", ScanModeTwoJawsInOcclusion, s_resources.TwoStoneModelsInOcclusion, String.Empty);
            ScanModeTwoJawsInOcclusion.ActionResult = (int) ScanModeTypes.TwoJawsInOcclusion;
            ScanModeTwoJawsInOcclusion.Click += OnScanModeSelected;
            ScanModeTwoJawsInOcclusion.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInOcclusion);

            // Scanmode 3
            ScanModeTwoJawsInGenericArticulator = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInGenericArticulator", ScanModeTwoJawsInGenericArticulator, s_resources.Articulator, String.Empty);
            ScanModeTwoJawsInGenericArticulator.ActionResult = (int) ScanModeTypes.TwoJawsInGenericArticulator;
            ScanModeTwoJawsInGenericArticulator.Click += OnScanModeSelected;
            ScanModeTwoJawsInGenericArticulator.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInGenericArticulator);

            // Scanmode 4
            ScanModeTwoJawsInArtexCR = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInArtexCR", ScanModeTwoJawsInArtexCR, s_resources.TwoStoneModelsInArtexCR, String.Empty);
            ScanModeTwoJawsInArtexCR.ActionResult = (int) ScanModeTypes.TwoJawsInArtexCR;
            ScanModeTwoJawsInArtexCR.Click += OnScanModeSelected;
            ScanModeTwoJawsInArtexCR.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInArtexCR);

            // Scanmode 5
            ScanModeTwoJawsInArtexCN = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInArtexCN", ScanModeTwoJawsInArtexCN, s_resources.TwoStoneModelsInArtexCN, String.Empty);
            ScanModeTwoJawsInArtexCN.ActionResult = (int) ScanModeTypes.TwoJawsInArtexCN;
            ScanModeTwoJawsInArtexCN.Click += OnScanModeSelected;
            ScanModeTwoJawsInArtexCN.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInArtexCN);

            // Scanmode 6
            ScanModeTwoJawsInProtar = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInProtar", ScanModeTwoJawsInProtar, s_resources.TwoStoneModelsInProtar, String.Empty);
            ScanModeTwoJawsInProtar.ActionResult = (int) ScanModeTypes.TwoJawsInProtar;
            ScanModeTwoJawsInProtar.Click += OnScanModeSelected;
            ScanModeTwoJawsInProtar.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInProtar);

            // Scanmode 7
            ScanModeTwoJawsInSAM = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInSAM", ScanModeTwoJawsInSAM, s_resources.TwoStoneModelsInSAM, String.Empty);
            ScanModeTwoJawsInSAM.ActionResult = (int) ScanModeTypes.TwoJawsInSAM;
            ScanModeTwoJawsInSAM.Click += OnScanModeSelected;
            ScanModeTwoJawsInSAM.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInSAM);

            // Scanmode 7b
            ScanModeTwoJawsInSAM3 = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInSAM3", ScanModeTwoJawsInSAM3, s_resources.TwoStoneModelsInSAM3, String.Empty);
            ScanModeTwoJawsInSAM3.ActionResult = (int) ScanModeTypes.TwoJawsInSAM3;
            ScanModeTwoJawsInSAM3.Click += OnScanModeSelected;
            ScanModeTwoJawsInSAM3.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInSAM3);

            // Scanmode 8
            ScanModeTwoJawsInGamma = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInGamma", ScanModeTwoJawsInGamma, s_resources.TwoStoneModelsInGamma, String.Empty);
            ScanModeTwoJawsInGamma.ActionResult = (int) ScanModeTypes.TwoJawsInGamma;
            ScanModeTwoJawsInGamma.Click += OnScanModeSelected;
            ScanModeTwoJawsInGamma.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInGamma);

            // Scanmode 9 (Artist = Arto of Adesso) - spoken and written French: Artiste
            ScanModeTwoJawsInAdessoSplit = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInAdessoSplit", ScanModeTwoJawsInAdessoSplit, s_resources.TwoStoneModelsInArtistArto, String.Empty);
            ScanModeTwoJawsInAdessoSplit.ActionResult = (int) ScanModeTypes.TwoJawsInAdessoSplit;
            ScanModeTwoJawsInAdessoSplit.Click += OnScanModeSelected;
            ScanModeTwoJawsInAdessoSplit.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInAdessoSplit);

            // Scanmode 10
            ScanModeTwoJawsInDenar = new FlatImageButton();
            Customization.Apply("ScanModeTwoJawsInDenar", ScanModeTwoJawsInDenar, s_resources.TwoStoneModelsInDenar, String.Empty);
            ScanModeTwoJawsInDenar.ActionResult = (int) ScanModeTypes.TwoJawsInDenar;
            ScanModeTwoJawsInDenar.Click += OnScanModeSelected;
            ScanModeTwoJawsInDenar.Visible = false;
            FlatComboBoxScanMode.Add(ScanModeTwoJawsInDenar);

            // Scanmode 11
            if (!DeviceInfo.Current.IsCeramillMapFX || DeviceInfo.Current.MapFxImpressionUpgradeAvailable)
            {
                ScanModeTripleTray = new FlatImageButton();
                Customization.Apply("ScanModeTripleTray", ScanModeTripleTray, s_resources.TripleTray, String.Empty);
                ScanModeTripleTray.ActionResult = (int)ScanModeTypes.TripleTray;
                ScanModeTripleTray.Click += OnScanModeSelected;
                ScanModeTripleTray.Visible = false;
                FlatComboBoxScanMode.Add(ScanModeTripleTray);
            }

            // Scanmode 12
            if (!DeviceInfo.Current.IsCeramillMapFX || DeviceInfo.Current.MapFxImpressionUpgradeAvailable)
            {
                ScanModeBalticDenture = new FlatImageButton();
                Customization.Apply("ScanModeBalticDenture", ScanModeBalticDenture, s_resources.BalticDenture, String.Empty);
                ScanModeBalticDenture.ActionResult = (int)ScanModeTypes.BalticDenture;
                ScanModeBalticDenture.Click += OnScanModeSelected;
                ScanModeBalticDenture.Visible = false;
                FlatComboBoxScanMode.Add(ScanModeBalticDenture);
            }
            // Scanmode 13
            if (!DeviceInfo.Current.IsCeramillMapFX)
            {
                ScanModeAllIn = new FlatImageButton();
                Customization.Apply("ScanModeAllIn", ScanModeAllIn, s_resources.AllIn, String.Empty);
                ScanModeAllIn.ActionResult = (int) ScanModeTypes.AllIn;
                ScanModeAllIn.Click += OnScanModeSelected;
                ScanModeAllIn.Visible = false;
                FlatComboBoxScanMode.Add(ScanModeAllIn);
            }

            // Scanmode 14 & 16 & 17
            if (!DeviceInfo.Current.IsCeramillMapFX || DeviceInfo.Current.MapFxProUpgradeAvailable)
            {
                ScanModeFullImpression = new FlatImageButton();
                Customization.Apply("ScanModeFullImpression", ScanModeFullImpression, s_resources.ScanModeImpression, String.Empty);
                ScanModeFullImpression.ActionResult = (int)ScanModeTypes.FullImpression;
                ScanModeFullImpression.Click += OnScanModeSelected;
                ScanModeFullImpression.Visible = false;
                FlatComboBoxScanMode.Add(ScanModeFullImpression);


            }

            // Scanmode 15
            if (!DeviceInfo.Current.IsCeramillMapFX || DeviceInfo.Current.MapFxProUpgradeAvailable)
            {
                ScanModeFullImpressionInOcclusion = new FlatImageButton();
                Customization.Apply("ScanModeFullImpressionInOcclusion", ScanModeFullImpressionInOcclusion, s_resources.ScanMode_ImpressionsInOcclusion, String.Empty);
                ScanModeFullImpressionInOcclusion.ActionResult = (int)ScanModeTypes.FullImpressionInOcclusion;
                ScanModeFullImpressionInOcclusion.Click += OnScanModeSelected;
                ScanModeFullImpressionInOcclusion.Visible = false;
                FlatComboBoxScanMode.Add(ScanModeFullImpressionInOcclusion);
            }

            // Presentation modes
            PresentationModeTitleUpperJaw = new FlatLabel { Name = "PresentationModeTitleUpperJaw" };
            Customization.Apply(PresentationModeTitleUpperJaw.Name, PresentationModeTitleUpperJaw, s_resources.PresentationModeTitleUpperJaw);

            PresentationModeTitleLowerJaw = new FlatLabel { Name = "PresentationModeTitleLowerJaw" };
            Customization.Apply(PresentationModeTitleLowerJaw.Name, PresentationModeTitleLowerJaw, s_resources.PresentationModeTitleLowerJaw);

            PresentationModeButtonUpperJaw = new FlatComboBox { Name = "SelectPresentationModeBtnUpperJaw" };
            Customization.Apply(PresentationModeButtonUpperJaw.Name, PresentationModeButtonUpperJaw, String.Empty, String.Empty);
            Customization.Apply("PresentationModeMenuUpperJaw", PresentationModeButtonUpperJaw.FlatComboBoxMenu);

            PresentationModeButtonLowerJaw = new FlatComboBox { Name = "SelectPresentationModeBtnLowerJaw" };
            Customization.Apply(PresentationModeButtonLowerJaw.Name, PresentationModeButtonLowerJaw, String.Empty, String.Empty);
            Customization.Apply("PresentationModeMenuLowerJaw", PresentationModeButtonLowerJaw.FlatComboBoxMenu);

            // presentation mode buttons for upper jaw
            PresentationModeButtonSingleToothUpperJaw = initPresentationModeButton("SingleToothPresentationBtn", PresentationType.EveryTooth,
                                                   s_resources.PresentationMode_EachSingleTooth);
            PresentationModeButtonSecondToothUpperJaw = initPresentationModeButton("SecondToothPresentationBtn", PresentationType.Every2ndTooth, s_resources.SecondDie);
            PresentationModeButtonMultiDieUpperJaw = initPresentationModeButton("MultiDiePresentationBtn", PresentationType.MultiDie, s_resources.MultiDie);
            PresentationModeButtonMultiDiePlusUpperJaw = initPresentationModeButton("MultiDiePlusPresentationBtn", PresentationType.MultiDiePlus, s_resources.PresentationMode_MultiDiePlus);
            PresentationModeButtonCompleteJawUpperJaw = initPresentationModeButton("CompleteJawPresentationBtn", PresentationType.CompleteJaw, s_resources.PresentationMode_CompleteJaw);
            // The fast variant reuses the complete jaw control name and text key, then replaces
            // the text with its own string.
            PresentationModeButtonCompleteJawFastUpperJaw = initPresentationModeButton("CompleteJawPresentationBtn", PresentationType.CompleteJawFast, s_resources.PresentationMode_CompleteJaw);
            PresentationModeButtonCompleteJawFastUpperJaw.Text = s_resources.PresentationMode_CompleteJawFast;
            PresentationModeButtonSkipUpperJaw = initPresentationModeButton("SkipPresentationBtn", PresentationType.None, s_resources.PresentationMode_SkipPresentation);
            PresentationModeButtonImpressionUpperJaw = initPresentationModeButton("ImpressionPresentationBtn", PresentationType.Impression, s_resources.ScanModeImpression);
            PresentationModeButtonHybridUpperJaw = initPresentationModeButton("HybridPresentationBtn", PresentationType.HybridScan, s_resources.PresentationMode_Hybrid);

            // presentation mode buttons for lower jaw
            PresentationModeButtonSingleToothLowerJaw = initPresentationModeButton("SingleToothPresentationBtn", PresentationType.EveryTooth,
                                                   s_resources.PresentationMode_EachSingleTooth);
            PresentationModeButtonSecondToothLowerJaw = initPresentationModeButton("SecondToothPresentationBtn", PresentationType.Every2ndTooth, s_resources.SecondDie);
            PresentationModeButtonMultiDieLowerJaw = initPresentationModeButton("MultiDiePresentationBtn", PresentationType.MultiDie, s_resources.MultiDie);
            PresentationModeButtonMultiDiePlusLowerJaw = initPresentationModeButton("MultiDiePlusPresentationBtn", PresentationType.MultiDiePlus, s_resources.PresentationMode_MultiDiePlus);
            PresentationModeButtonCompleteJawLowerJaw = initPresentationModeButton("CompleteJawPresentationBtn", PresentationType.CompleteJaw, s_resources.PresentationMode_CompleteJaw);
            PresentationModeButtonCompleteJawFastLowerJaw = initPresentationModeButton("CompleteJawPresentationBtn", PresentationType.CompleteJawFast, s_resources.PresentationMode_CompleteJaw);
            PresentationModeButtonCompleteJawFastLowerJaw.Text = s_resources.PresentationMode_CompleteJawFast;
            PresentationModeButtonSkipLowerJaw = initPresentationModeButton("SkipPresentationBtn", PresentationType.None, s_resources.PresentationMode_SkipPresentation);
            PresentationModeButtonImpressionLowerJaw = initPresentationModeButton("ImpressionPresentationBtn", PresentationType.Impression, s_resources.ScanModeImpression);
            PresentationModeButtonHybridLowerJaw = initPresentationModeButton("HybridPresentationBtn", PresentationType.HybridScan, s_resources.PresentationMode_Hybrid);

            #endregion // Presentation modes

            #region OK/Cancel

            // OK button
            ButtonOk = new FlatImageButton {ActionResult = (int) ActivityControl.Actions.ActionType.Ok};
            Customization.Apply("ProjectDefinitionDialogButtonOk", ButtonOk, s_resources.OK_Button, String.Empty);

            // Cancel Button
            ButtonCancel = new FlatImageButton();
            Customization.Apply("ProjectDefinitionDialogButtonCancel", ButtonCancel, s_resources.CancelButton, String.Empty);

            #endregion // OK/Cancel

            #region Project types

            ButtonProjectTypePatient = new FlatRadioButton();
            ButtonProjectTypeMulticase = new FlatRadioButton();
            ButtonProjectTypeUniversal = new FlatRadioButton();
            ButtonProjectTypeOrthodontic = new FlatRadioButton();

            List<FlatRadioButton> projectTypesGroup = FlatRadioButton.CreateGroup();
            ButtonProjectTypePatient.RadioButtonsGroup = projectTypesGroup;
            ButtonProjectTypeMulticase.RadioButtonsGroup = projectTypesGroup;
            ButtonProjectTypeUniversal.RadioButtonsGroup = projectTypesGroup;
            ButtonProjectTypeOrthodontic.RadioButtonsGroup = projectTypesGroup;

            Customization.Apply("ProjectDefinitionDialog_TypePatient", ButtonProjectTypePatient, s_resources.PatientLabel, String.Empty);
            ButtonProjectTypePatient.ToggledChanged += OnButtonProjectTypePatientToggled;
            Customization.Apply("ProjectDefinitionDialog_TypeMulticase", ButtonProjectTypeMulticase, s_resources.MultiCase, String.Empty);
            ButtonProjectTypeMulticase.ToggledChanged += OnButtonProjectTypeMulticaseToggled;
            ButtonProjectTypeMulticase.Visible = false;
            Customization.Apply("ProjectDefinitionDialog_TypeUniversal", ButtonProjectTypeUniversal, s_resources.ProjectMode_Universal, String.Empty);
            ButtonProjectTypeUniversal.ToggledChanged += OnButtonProjectTypeUniversalToggled;
            ButtonProjectTypeUniversal.Visible = false;
            Customization.Apply("ProjectDefinitionDialog_TypeOrthodontic", ButtonProjectTypeOrthodontic, s_resources.ProjectMode_Orthodontic, String.Empty);
            ButtonProjectTypeOrthodontic.ToggledChanged += OnButtonProjectTypeOrthodonticToggled;
            ButtonProjectTypeOrthodontic.Visible = false;

            ProjectTypeRadioButtonGroup = new TableLayoutPanel();
            Customization.Apply("ProjectDefinitionDialog_ProjectButtonGroup", ProjectTypeRadioButtonGroup);
            ProjectTypeRadioButtonGroup.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 3));
            ProjectTypeRadioButtonGroup.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 3));
            ProjectTypeRadioButtonGroup.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 3));
            ProjectTypeRadioButtonGroup.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 3));
            ProjectTypeRadioButtonGroup.Controls.Add(ButtonProjectTypePatient);


            ViewPanel.Controls.Add(ProjectTypeRadioButtonGroup);

            SelectedTextureScanModeLabel = new FlatLabel { Name = "ProjectDefinitionDialogSelectedTextureScanModeLabel" };
            Customization.Apply(SelectedTextureScanModeLabel, s_resources.SelectedTextureScan);

            ComboSelectedTextureScanMode = new FlatEnumBackedComboBox<TextureScanMode>("ProjectDefinitionDialogComboSelectedTextureScanMode", TextureScanMode.Colored, "ProjectDefinitionDialogComboSelected");
            ComboSelectedTextureScanMode.SelectedValueChanged += OnSelectedTextureScanModeChanged;

            SelectedHDScanModeLabel = new FlatLabel { Name = "SelectedHDScanModeLabel" };
            Customization.Apply(SelectedHDScanModeLabel, s_resources.EnableHRScanning);
            SelectedHDScanModeLabel.Visible = false;

            ComboSelectedHDScanMode = new FlatEnumBackedComboBox<HDScanMode>("ProjectDefinitionDialogComboSelectedHDScanMode", HDScanMode.Enabled, "ProjectDefinitionDialogComboSelected")
            {
                Visible = false
            };
            ComboSelectedHDScanMode.SelectedValueChanged += OnSelectedHDModeChanged;

            SelectedCameraScanModeLabel = new FlatLabel { Name = "ProjectDefinitionDialogSelectedCameraScanModeLabel", Visible = false };
            Customization.Apply(SelectedCameraScanModeLabel, s_resources.CameraScanModeLabel);

            ComboSelectedCameraScanMode = new FlatEnumBackedComboBox<CameraScanMode>("ProjectDefinitionDialogComboSelectedCameraScanMode", CameraScanMode.CameraHdrMode)
            {
                Visible = false
            };
            ComboSelectedCameraScanMode.SelectedValueChanged += OnSelectedCameraModeChanged;

            #endregion // Project types

            #region ToothBow

            // Toothbow definition panel
            ToothBow = new ToothBowPanel("ProjectDefinitionDialogToothbowPanel", "ProjectDefinitionDialogToothButton");
            ViewPanel.Controls.Add(ToothBow);

            // Wire up events
            for (int i = 0; i < 16; i++)
            {
                ToothBow.UpperJawTeeth[i].MouseDown += OnToothClicked;
                ToothBow.LowerJawTeeth[i].MouseDown += OnToothClicked;
            }

            #endregion // ToothBow

            #region Multidies

            // The customization key combines the concrete subclass name with the form type name,
            // so each subclass can style its own tooth definition form.
            string toothDefId = GetType().Name + typeof(ToothDefinitionForm).Name;
            ToothDefinition = new ToothDefinitionForm();
            Customization.Apply(toothDefId, ToothDefinition);
            ToothDefinition.ehToothChangeRequested += OnToothChangeRequested;

            // The slot colors are generated from the holder's slot count. Reset and
            // UserSettingsChanged regenerate them the same way.
            MultiDieSelection = new MultiDieSelectionControl(new VisualizedMultiDieHolder(new MultiDieHolder())
                                                             // setup holder
                                                             )
                                {
                                    // init frame
                                    BackColor = BackColor,
                                    Size = new Size(450, 450),
                                    Location = new Point(0, 50),
                                    Dock = DockStyle.None
                                };
            MultiDieSelection.SetSelectable(true);
            MultiDieSelection.SetSurfaceBackground(new SolidBrush(BackColor));
            MultiDieSelection.SetSlotIndexColor(MultiCaseMultiDieSelectionForm.ControlSlotIndexColor);
            MultiDieSelection.SlotSelectionChanged += OnMultiCaseSeletionChanged;
            MultiDieSelection.Visible = false;
            Customization.Apply("ProjectDefinitionDialogMultiDieSelectionControl", MultiDieSelection);

            MultiDieSelection.SlotSelectedColors = Activity.FlatGUIActivityInterfacer.GenerateMultiDieColors(MultiDieSelection.Holder.SlotCount);

            ViewPanel.Controls.Add(MultiDieSelection);

            #endregion // Multies

            #region Project type Orthos

            ButtonOrthoProjectUpper = new FlatRadioButton();
            ButtonOrthoProjectLower = new FlatRadioButton();
            ButtonOrthoProjectVesti = new FlatRadioButton();

            List<FlatRadioButton> orthoProjectsGroup = FlatRadioButton.CreateGroup();
            ButtonOrthoProjectUpper.RadioButtonsGroup = orthoProjectsGroup;
            ButtonOrthoProjectLower.RadioButtonsGroup = orthoProjectsGroup;
            ButtonOrthoProjectVesti.RadioButtonsGroup = orthoProjectsGroup;

            // The template customization is applied first, and the specific customization then
            // overrides the shared ortho button styling.
            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectTemplate", ButtonOrthoProjectUpper, String.Empty, String.Empty);
            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectUpper", ButtonOrthoProjectUpper, s_resources.UpperJaw, String.Empty);
            ButtonOrthoProjectUpper.ToggledChanged += OnButtonOrthoProjectToggled;
            ButtonOrthoProjectUpper.Visible = false;

            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectTemplate", ButtonOrthoProjectLower, String.Empty, String.Empty);
            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectLower", ButtonOrthoProjectLower, s_resources.LowerJaw, String.Empty);
            ButtonOrthoProjectLower.ToggledChanged += OnButtonOrthoProjectToggled;
            ButtonOrthoProjectLower.Visible = false;

            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectTemplate", ButtonOrthoProjectVesti, String.Empty, String.Empty);
            Customization.Apply("ProjectDefinitionDialogButtonOrthoProjectVesti", ButtonOrthoProjectVesti, s_resources.ProjectMode_OrthoVesti, String.Empty);
            ButtonOrthoProjectVesti.ToggledChanged += OnButtonOrthoProjectToggled;
            ButtonOrthoProjectVesti.Visible = false;

            InitializeVisibilityDictionary();

            #endregion // Project Type Orthos

            // reenableLayout
            ResumeLayout(true);
        } // InitializeComponent

        /// <summary>
        /// Small helper which initializes the button for a given presentation mode
        /// </summary>
        /// <param name="name">Name to use for the control</param>
        /// <param name="presentationMode">Presentation mode which is selected by this item</param>
        /// <param name="text">Item text to display</param>
        /// <returns>Initialized button</returns>
        protected FlatImageButton initPresentationModeButton(string name, PresentationType presentationMode, string text)
        {
            var button = new FlatImageButton { Name = name };
            Customization.Apply(button.Name, button, text, String.Empty);
            button.ActionResult = (int)presentationMode;
            button.Click += OnPresentationModeSelected;
            return button;
        }
        #endregion // Initialization

        #region Methods

        [Localizable(false)]
        public void Reset()
        {
            // A new definition replaces the old one. The tooth buttons must be re-pointed below,
            // or they would keep editing the previous definition's teeth.
            dentalDefinition = new DentalDefinition();

            // Set default project type
            DentalJobType defaultJobType;
            switch (SO.ApplicationSettings.Properties.Settings.Default.DefaultProjectType)
            {
                case DentalJobTypes.Multicase:
                    defaultJobType = DentalJobType.MultiCase;
                    break;
                case DentalJobTypes.Universal:
                    defaultJobType = DentalJobType.SelveLin_Universal;
                    break;
                case DentalJobTypes.Orthodontic:
                    defaultJobType = DentalJobType.Orthodontic;
                    break;
                default:
                    defaultJobType = DentalJobType.Patient;
                    break;
            }
            // The job type is set before the context. Its GUI refresh therefore still uses the
            // previous context, and the context setter refreshes again afterwards.
            JobType = defaultJobType;
             
            ProjectContext = ProjectContextType.New;

            for (int i = 0; i < 16; ++i)
            {
                ToothBow.UpperJawTeeth[i].ToothInformation = dentalDefinition.Jaws.Upper.Teeth[i];
                ToothBow.LowerJawTeeth[i].ToothInformation = dentalDefinition.Jaws.Lower.Teeth[i];
            }

            // deselect all dies
            for (int i = 0; i < MultiDieSelection.SlotCircles.Length; ++i)
            {
                MultiDieSelection.SlotCircles[i].IsSelected = false;
            }

            MultiDieSelection.SlotSelectedColors = Activity.FlatGUIActivityInterfacer.GenerateMultiDieColors(MultiDieSelection.Holder.SlotCount);

            ToothDefinition.Reset();

            // restore old project selection group
            ProjectTypeRadioButtonGroup.Controls.Clear();
            ProjectTypeRadioButtonGroup.ColumnCount = 1;
            ProjectTypeRadioButtonGroup.Controls.Add(ButtonProjectTypePatient);
            // reset texts
            EnterNotesBox.Text = "";
            EnterProjectNameBox.Text = "";
            EnterDentistBox.Text = "";

            // The ID is set last so each reset gets a fresh timestamp.
            ID = CreateProjectID();

            UpdateGUI();
        }

        /// <summary>
        /// Apply user settings changes to this page.
        /// </summary>
        public void UserSettingsChanged()
        {
            MultiDieSelection.SlotSelectedColors = Activity.FlatGUIActivityInterfacer.GenerateMultiDieColors(MultiDieSelection.Holder.SlotCount);
        }

        /// <summary>
        /// Sets dental definition and prepares GUI for editing mode.
        /// </summary>
        /// <param name="dentalDef"></param>
        public void SetDentalDefinition(DentalDefinition dentalDef)
        {
            dentalDefinition = dentalDef;
            for (int i = 0; i < 16; ++i)
            {
                ToothBow.UpperJawTeeth[i].ToothInformation = dentalDefinition.Jaws.Upper.Teeth[i];
                ToothBow.LowerJawTeeth[i].ToothInformation = dentalDefinition.Jaws.Lower.Teeth[i];
            }
            // Assigning through the Holder property pushes the holder's slot flags onto the
            // selection circles.
            Holder = dentalDefinition.Holder;
            SetProjectModeGUI(dentalDefinition.ProjectType);
        }

        /// <summary>
        /// Gets the dental definition as it is currently set up by this project box.
        /// </summary>
        /// <returns></returns>
        public DentalDefinition GetDentalDefinition()
        {
            // update holder information from GUI
            dentalDefinition.Holder.SlotColors = MultiDieSelection.SlotSelectedColors;
            return dentalDefinition;
        }

        /// <summary>
        /// Enables the multi-case project in selection
        /// </summary>
        public void EnableMultiCase()
        {
            // Each call adds a column and a button without checking what is already there. Calling
            // the same method twice adds the button again and an extra column.
            ProjectTypeRadioButtonGroup.ColumnCount++;
            ButtonProjectTypePatient.Visible = true;
            ButtonProjectTypeMulticase.Visible = true;
            ButtonProjectTypeMulticase.Enabled = DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature;
            ProjectTypeRadioButtonGroup.Controls.Add(ButtonProjectTypeMulticase);
            Invalidate();
        }

        public void EnableUniversal()
        {
            ProjectTypeRadioButtonGroup.ColumnCount++;
            ButtonProjectTypePatient.Visible = true;
            ButtonProjectTypeUniversal.Visible = true;
            ProjectTypeRadioButtonGroup.Controls.Add(ButtonProjectTypeUniversal);
            Invalidate();
        }

        public void EnableOrthodontic()
        {
            ProjectTypeRadioButtonGroup.ColumnCount++;
            ButtonProjectTypePatient.Visible = true;
            ButtonProjectTypeOrthodontic.Visible = true;
            ProjectTypeRadioButtonGroup.Controls.Add(ButtonProjectTypeOrthodontic);
            Invalidate();
        }
        #endregion // Methods

        #region Properties

        /// <inheritdoc />
        public override int SelectedAction
        {
            // This cast assumes the selected action button is always a FlatButton.
            get { return ((FlatButton) SelectedActionButton).ActionResult; }
        }

        #endregion // Properties

        #region More Properties

        /// <summary>
        /// Provide the upper denture of the project defined in this panel
        /// </summary>
        public ToothInfo get_UpperTooth(int i)
        {
            return ToothBow.UpperJawTeeth[i].ToothInformation;
        }

        /// <summary>
        /// Get the upper denture of the project previously defined in this panel
        /// </summary>
        public void set_UpperTooth(int i, ToothInfo info)
        {
            ToothBow.UpperJawTeeth[i].ToothInformation = info;
        }

        /// <summary>
        /// Provide the lower denture of the project defined in this panel
        /// </summary>
        public ToothInfo get_LowerTooth(int i)
        {
            return ToothBow.LowerJawTeeth[i].ToothInformation;
        }

        /// <summary>
        /// Get the lower denture of the project previously defined in this panel
        /// </summary>
        public void set_LowerTooth(int i, ToothInfo info)
        {
            ToothBow.LowerJawTeeth[i].ToothInformation = info;
        }

        /// <summary>
        /// Provide the holder of the project defined in this panel
        /// </summary>
        public MultiDieHolder Holder
        {
            get
            {
                // The getter copies the circle selection into the holder before returning it, so
                // reading Holder also has the side effect of syncing it.
                MultiDieSlotButton[] slots = MultiDieSelection.SlotCircles;
                for (int i = 0; i < slots.Length; ++i)
                {
                    dentalDefinition.Holder.GetSlot(i).IsToBeScanned = slots[i].IsSelected;
                }

                return dentalDefinition.Holder;
            }
            // Setting null still stores null in the definition. Later reads of Holder,
            // GetDentalDefinition and multi-case validation dereference it.
            set
            {
                dentalDefinition.Holder = value;
                MultiDieSlotButton[] slots = MultiDieSelection.SlotCircles;

                if (value == null)
                {
                    // deselect all
                    for (int i = 0; i < slots.Length; ++i)
                        slots[i].IsSelected = false;
                }
                else
                {
                    // This assumes the holder has at least as many slots as the selection control
                    // shows circles.
                    for (int i = 0; i < slots.Length; ++i)
                    {
                        slots[i].IsSelected = value.GetSlot(i).IsToBeScanned;
                    }
                }
            }
        }

        /// <summary>
        /// Provide the project name of the project defined in this panel
        /// </summary>
        public String ProjectName
        {
            get { return EnterProjectNameBox.Text; }
            set { EnterProjectNameBox.Text = value; }
        }

        /// <summary>
        /// Provide the notes of the project defined in this panel
        /// </summary>
        public String Notes
        {
            get { return EnterNotesBox.Text; }
            set { EnterNotesBox.Text = value; }
        }

        /// <summary>
        /// Provide the id of the project defined in this panel
        /// </summary>
        public String ID
        {
            get { return ProjectIDValue.Text.Trim(); }
            set { ProjectIDValue.Text = value; }
        }

        /// <summary>
        /// Computes project id with patient name
        /// </summary>
        /// <returns></returns>
        public string projectIdWithPatientName()
        {
            // The suffix is the patient name with spaces and tabs removed, invalid path and file
            // name characters removed, and then cut to 30 characters. For example, "Jane Doe"
            // becomes "<ID>-JaneDoe". An empty suffix returns the plain ID text.
            string res = ProjectIDValue.Text;
            string suffix = ProjectName.Trim().Replace(" ", String.Empty).Replace("\t", String.Empty);
            suffix = FolderPath.RemoveInvalidPathCharacters(suffix);
            suffix = FolderPath.RemoveInvalidFilenNameCharacters(suffix);
            int maxlength = 30;
            if (suffix.Length > maxlength)
                suffix = suffix.Substring(0, maxlength);
            if (suffix.Length > 0)
                res = $"{ID}-{suffix}";
            return res;
        }

        /// <summary>
        /// Provide the name of attending dentist
        /// </summary>
        public String DentistName
        {
            get { return EnterDentistBox.Text; }
            set { EnterDentistBox.Text = value; }
        }

        /// <summary>
        /// Set the scan mode that is to be used to scan a project defined in this panel
        /// </summary>
        public ScanModeTypes CurrentScanMode
        {
            set
            {
                dentalDefinition.ScanMode = value;
                UpdateGUI();
            }
            get { return dentalDefinition.ScanMode; }
        }

        /// <summary>
        /// Upper jaw Presentation Mode
        /// </summary>
        public PresentationType PresentationModeUpperJaw
        {
            get { return dentalDefinition.Jaws.Upper.PresentationMode; }
            set
            {
                // The early return on an unchanged value prevents an extra filter and refresh
                // pass. Setting the same mode again therefore does not re-run FilterModes.
                if (dentalDefinition.Jaws.Upper.PresentationMode == value)
                    return;

                dentalDefinition.Jaws.Upper.PresentationMode = value;
                FilterModes();
                UpdateGUI();
            }
        }

        /// <summary>
        /// Lower jaw Presentation Mode
        /// </summary>
        public PresentationType PresentationModeLowerJaw
        {
            get { return dentalDefinition.Jaws.Lower.PresentationMode; }
            set
            {
                if (dentalDefinition.Jaws.Lower.PresentationMode == value)
                    return;

                dentalDefinition.Jaws.Lower.PresentationMode = value;
                FilterModes();
                UpdateGUI();
            }
        }

        /// <summary>
        /// Set the project type of the project which is to be defined<br />
        /// Get the project type of the project which has been defined
        /// </summary>
        public DentalJobType JobType
        {
            set
            {
                // Switching to orthodontic clears every tooth on both jaws to a default ToothInfo
                // and untoggles all three ortho options. The user then has to choose one again
                // before validation passes.
                if (value == DentalJobType.Orthodontic)
                {
                    // Orthos are just for patients, so make sure we are using the correct options
                    ToothInfo patientToothInfo = new ToothInfo();
                    dentalDefinition.Jaws.Upper.ApplyToAllTeeth(patientToothInfo);
                    dentalDefinition.Jaws.Lower.ApplyToAllTeeth(patientToothInfo);
                    ButtonOrthoProjectUpper.Toggled = false;
                    ButtonOrthoProjectLower.Toggled = false;
                    ButtonOrthoProjectVesti.Toggled = false;
                }
                // The type is stored before the GUI and filtering run, because both read JobType
                // from dentalDefinition.
                dentalDefinition.ProjectType = value;
                SetProjectModeGUI(dentalDefinition.ProjectType);
                FilterModes();

                UpdateGUI();
            }
            get { return dentalDefinition.ProjectType; }
        }

        /// <summary>
        /// Update the project box when user settings have been changed.
        /// </summary>
        public void UpdateDueToSettingsChange()
        {
            FilterModes();
            selectButtonForMode(PresentationModeButtonUpperJaw, PresentationModeButtonUpperJaw.FlatComboBoxMenu, (int)PresentationModeUpperJaw);
            selectButtonForMode(PresentationModeButtonLowerJaw, PresentationModeButtonLowerJaw.FlatComboBoxMenu, (int)PresentationModeLowerJaw);
            ToothBow.SetBothJawsTeethLabels();
        }

        /// <summary>
        /// The context starts as New, the enum's default value, until the ProjectContext setter or
        /// Reset assigns it.
        /// </summary>
        [Localizable(false)]
        private ProjectContextType _projectContext;

        /// <summary>
        /// Set the context that this new project is placed in.
        /// <br />
        /// 
        /// In case the context is ProjectContextType.Predefined, then the multi die option will be
        /// hidden from the project type selection radio buttons as we would never be able to dock
        /// a multi die blank into a predefined articulator
        /// </summary>
        public virtual ProjectContextType ProjectContext
        {
            set
            {
                _projectContext = value;
                UpdateGUI();
                PerformLayout();
            }
        }

        public HDScanMode SelectedHDScanMode
        {
            // Reading and writing go straight to the combo box. The binning in the definition
            // changes only through the combo's change event.
            get => ComboSelectedHDScanMode.SelectedValue();
            set => ComboSelectedHDScanMode.SelectValue(value);
        }

        /// <summary>
        /// Selects the given camera scan mode
        /// </summary>
        /// <param name="mode"></param>
        public void SetSelectedCameraScanMode(CameraScanMode mode) => ComboSelectedCameraScanMode.SelectValue(mode);

        #endregion //More Properties

        #region Project creation based on constraints

        /// <summary>
        /// Filter out all valid scan mode options for the current scenarios (product, project etc)
        /// </summary>
        public void FilterModes()
        {
            switch (JobType)
            {
                case DentalJobType.Orthodontic:
                    // fall through
                case DentalJobType.Patient:
                {
                    // For existing projects, the scan modes and the presentation modes available to use are predefined - so we can't filter them
                    if (_projectContext == ProjectContextType.Existing)
                        return;

                    // The definition is repaired before options are queried, so the query always
                    // sees a valid definition. The repair may change dentalDefinition in place.
                    if(!DentalExpert.IsDentalDefinitionValid(dentalDefinition))
                        DentalExpert.EnsureValidityOfDefinition(dentalDefinition);
                        
                    DentalScanOptions validScanOptions = DentalExpert.GetValidProjectOptions(dentalDefinition);
                        
                    ApplySetEnabled(FlatComboBoxScanMode.FlatComboBoxMenu, validScanOptions.ValidScanModes);
                    ApplySetEnabled(PresentationModeButtonUpperJaw.FlatComboBoxMenu, validScanOptions.ValidUpperPresentationTypes);
                    ApplySetEnabled(PresentationModeButtonLowerJaw.FlatComboBoxMenu, validScanOptions.ValidLowerPresentationTypes);
                    break;
                }
            }
        }

        /// <summary>
        /// This utility method will take the public scan mode API meant to filter the scan modes in the ui
        /// and will use this information to enable and disable buttons in the menu (including the reference menu item)
        /// </summary>
        /// <param name="menu">The menu contianing the buttons</param>
        /// <param name="actionResultSet">The set of enumerations that will be used</param>
        public static void ApplySetEnabled<T>(FlatComboBoxMenu menu, IList<T> actionResultSet) where T : Enum
        {
            // Iterate over all buttons in the menu
            foreach (var item in menu.Controls)
            {
                // Since the menu contain separators and stuff we need to make sure that we have a button with an action result
                FlatButton button = item as FlatButton;
                if (button != null)
                {
                    // Turn on / off the menu item based on the filter
                    bool enable = actionResultSet.Contains((T) (object) button.ActionResult);
                    button.Enabled = enable;
                    button.Visible = enable;
                }
            }
        }

        #endregion // Project creation based on constraints

        #region EventHandler

        #region Keyboard event handling

        #region OnKeyPress

        /// <summary>
        /// Called when key press field gets focus
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
        }

        #endregion // OnKeyPress

        #endregion // Keyboard event handling
        /// <summary>
        /// Applies the visibility lists for the given job type, then sets the message text and
        /// toggles the matching type button. Every job type passed here must have an entry in the
        /// visibility dictionary, or the lookup throws KeyNotFoundException. Layout is suspended
        /// recursively so that the many visibility changes cause one layout pass instead of one per
        /// control.
        /// </summary>
        protected void SetProjectModeGUI(DentalJobType projectType)
        {
            GUIUtils.SuspendLayoutRecursively(this);

            // Hide all controls that are not needed
            Tuple<List<Control>, List<Control>> controls = m_controlVisibilityDictionary[projectType];
            List<Control> hideList = controls.Item1;
            List<Control> showList = controls.Item2;
            
            foreach (Control control in hideList)
            {
                control.Visible = false;
            }

            // Show all controls that are needed
            foreach (Control control in showList)
            {
                control.Visible = true;
            }

            // Apply project specific logic on the controls
            switch (projectType)
            {
                case DentalJobType.Patient:
                {
                    ButtonProjectTypePatient.Toggled = true;
                    MessageLabel.Text = s_resources.NewProjectDefineProject;
                    break;
                }
                case DentalJobType.MultiCase:
                {
                    MessageLabel.Text = s_resources.NewProjectDefineMultiDieProject;
                    ButtonProjectTypeMulticase.Toggled = true;
                    break;
                }
                case DentalJobType.SelveLin_Universal:
                {
                    MessageLabel.Text = s_resources.NewProjectDefineProject;
                    ButtonProjectTypeUniversal.Toggled = true;
                    break;
                }
                case DentalJobType.Orthodontic:
                {
                    MessageLabel.Text = s_resources.NewProjectDefineProject;
                    ButtonProjectTypeOrthodontic.Toggled = true;
                    // The orthodontic entry in the visibility dictionary was built once at
                    // initialization. This re-reads articulator support each time, so the scan
                    // mode controls follow the current device state.
                    var isArticulatorScanningSupported = DeviceInfo.Current.isArticulatorScanningSupported();
                    ScanModeLabel.Visible = isArticulatorScanningSupported;
                    FlatComboBoxScanMode.Visible = isArticulatorScanningSupported;
                    break;
                }
            }

            // Prepare layout for next Draw.
            GUIUtils.ResumeLayoutRecursively(this, true);
        }

        /// <summary>
        /// Defines for each project type which controls are hidden and which are shown
        /// </summary>
        [Localizable(false)]
        protected virtual void InitializeVisibilityDictionary()
        {
            // Each job type maps to a pair: the controls to hide, then the controls to show.
            // Controls in neither list keep their current visibility.
            m_controlVisibilityDictionary = new Dictionary<DentalJobType, Tuple<List<Control>, List<Control>>>();

            // Patient
            List<Control> patientHideList = new List<Control>
            {
                MultiDieSelection, UniversalScanImage, ButtonOrthoProjectUpper, ButtonOrthoProjectLower, ButtonOrthoProjectVesti, UniversalScanLabel
            };
            List<Control> patientShowList = new List<Control>
            {
                ToothBow, MessageLabel, DentistLabel, EnterDentistBox, ProjectNameLabel,
                PresentationModeTitleUpperJaw, PresentationModeButtonUpperJaw, PresentationModeTitleLowerJaw, PresentationModeButtonLowerJaw,
                ScanModeLabel, FlatComboBoxScanMode
            };
            m_controlVisibilityDictionary.Add(DentalJobType.Patient, Tuple.Create(patientHideList, patientShowList));

            // Multi case
            List<Control> multiCaseHideList = new List<Control>
            {
                ToothBow, UniversalScanImage, ButtonOrthoProjectUpper, ButtonOrthoProjectLower, ButtonOrthoProjectVesti, UniversalScanLabel,
                PresentationModeTitleUpperJaw, PresentationModeButtonUpperJaw, PresentationModeTitleLowerJaw, PresentationModeButtonLowerJaw,
                ScanModeLabel, FlatComboBoxScanMode
            };
            List<Control> multiCaseShowList = new List<Control>
            {
                MultiDieSelection, DentistLabel, EnterDentistBox, MessageLabel, ProjectNameLabel
            };
            m_controlVisibilityDictionary.Add(DentalJobType.MultiCase, Tuple.Create(multiCaseHideList, multiCaseShowList));

            // Universal
            List<Control> universalHideList = new List<Control>
            {
                ToothBow, MultiDieSelection, ButtonOrthoProjectUpper, ButtonOrthoProjectLower, ButtonOrthoProjectVesti,
                DentistLabel, EnterDentistBox, ProjectNameLabel,
                PresentationModeTitleUpperJaw, PresentationModeButtonUpperJaw, PresentationModeTitleLowerJaw, PresentationModeButtonLowerJaw,
                ScanModeLabel, FlatComboBoxScanMode
            };
            List<Control> universalShowList = new List<Control>
            {
                UniversalScanImage, MessageLabel, UniversalScanLabel
            };
            m_controlVisibilityDictionary.Add(DentalJobType.SelveLin_Universal, Tuple.Create(universalHideList, universalShowList));

            // Orthodontic
            List<Control> orthodonticHideList = new List<Control>
            {
                ToothBow, MultiDieSelection, UniversalScanImage, UniversalScanLabel, MessageLabel,
                PresentationModeTitleUpperJaw, PresentationModeButtonUpperJaw, PresentationModeTitleLowerJaw, PresentationModeButtonLowerJaw
            };
            List<Control> orthodonticShowList = new List<Control>
            {
                ButtonOrthoProjectUpper, ButtonOrthoProjectLower, ButtonOrthoProjectVesti, DentistLabel, EnterDentistBox, ProjectNameLabel
            };
            // Articulator support is read once here. SetProjectModeGUI re-reads it for the
            // orthodontic case.
            if (DeviceInfo.Current.isArticulatorScanningSupported())
            {
                orthodonticShowList.Add(ScanModeLabel);
                orthodonticShowList.Add(FlatComboBoxScanMode);
            }
            else
            {
                orthodonticHideList.Add(ScanModeLabel);
                orthodonticHideList.Add(FlatComboBoxScanMode);
            }
            m_controlVisibilityDictionary.Add(DentalJobType.Orthodontic, Tuple.Create(orthodonticHideList, orthodonticShowList));

            // Sanity check: no control may be hidden and shown at the same time
            SO.Logging.Logger logger = SO.Logging.Logger.GetClassLogger();
            foreach (KeyValuePair<DentalJobType, Tuple<List<Control>, List<Control>>> entry in m_controlVisibilityDictionary)
            {
                DentalJobType projectType = entry.Key;
                Tuple<List<Control>, List<Control>> lists = entry.Value;
                foreach (Control control in lists.Item1)
                {
                    if (lists.Item2.Contains(control))
                    {
                        logger.Warn("For Project Type {0} control '{1}' appears in both hideList and showList!", projectType, control.Name);
                    }
                }
            }
        }


        #endregion // EventHandler

        #region Handling user input

        /// <summary>
        /// Handles a "presentation mode selected" event from user interface.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="args">EventArgs</param>
        [Localizable(false)]
        protected void OnPresentationModeSelected(object sender, EventArgs args)
        {
            var buttonClicked = sender as FlatImageButton;
            if (buttonClicked == null)
                return;
            // The jaw is chosen by which menu owns the button. Any menu other than the upper one
            // is treated as lower.
            DentInfoModul.Jaw jaw = buttonClicked.Parent == PresentationModeButtonUpperJaw.FlatComboBoxMenu ? dentalDefinition.Jaws.Upper : dentalDefinition.Jaws.Lower;
            PresentationType mode = (PresentationType)buttonClicked.ActionResult;
            jaw.PresentationMode = mode;
            FilterModes();
            UpdateGUI();
        }

        private void OnSelectedTextureScanModeChanged(object sender, TextureScanMode textureMode)
        {
            dentalDefinition.TextureMode = textureMode;
        }

        [Localizable(false)]
        private void OnSelectedHDModeChanged(object sender, HDScanMode hdMode)
        {
            // HD disabled maps to 2x2 binning, and HD enabled maps to no binning. Any new
            // HDScanMode value must be added here, or selecting it throws.
            dentalDefinition.CameraBinningMode =
                hdMode switch
                {
                    HDScanMode.Disabled => new LowResCameraMode(),
                    HDScanMode.Enabled => new HighResCameraMode(),
                    _ => throw new NotImplementedException("Unknown HDScanMode!")
                };
        }

        private void OnSelectedCameraModeChanged(object sender, CameraScanMode cameraMode)
        {
            dentalDefinition.CameraMode = cameraMode;
        }
        #endregion // Handling user input

        #region Tooth, project type and scan mode events

        /// <summary>
        /// Handles a "Toothbow tooth selected" event from user interface.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        protected void OnToothClicked(object sender, MouseEventArgs e)
        {
            // When tooth editing is disabled, as in predefined and existing contexts, clicks on
            // teeth are ignored completely.
            if (!ToothDefinition.Enabled)
            {
                return;
            }

            ToothButton selectedTooth = (ToothButton)sender;
            bool controlClick = Keys.Control == (ModifierKeys & Keys.Control);
            if (controlClick)
            {
                // copy last selected tooth
                ToothDefinition.DefineToothFromLast(selectedTooth);
            }
            // This is checked even after a control-click. Control and shift together first copy
            // the last tooth onto the clicked one, then fill the range in between and return
            // before SetTooth.
            bool shiftClick = Keys.Shift == (ModifierKeys & Keys.Shift);
            if (shiftClick)
            {
                // copy mouth from tooth defs between last tooth def and selected tooth def
                DefineMultipleTeeth(selectedTooth);
                // A shift-click fills the range of teeth without moving the tooth definition
                // dialog's current tooth and without showing the dialog.
                return;
            }

            ToothDefinition.SetTooth(selectedTooth);

            if (!ToothDefinition.Visible)
            {
                // Under Mono the box's modal loop disables the window of every form that has a handle,
                // hidden or not (Windows only the visible ones), and leaves Enabled true: the pop-up kept
                // from an earlier box gives its window its Enabled state again.
                ToothDefinition.Enabled = false;
                ToothDefinition.Enabled = true;
                ToothDefinition.Show();
                ToothDefinition.BringToFront();
            }
        }

        protected override void UpdateLayout()
        {
            base.UpdateLayout();

            // UpdateLayout can run from the base class before the tooth definition form has been
            // created in Initialize.
            if (ToothDefinition == null)
            {
                return;
            }

            // The tooth definition form is centered over the tooth bow in screen coordinates. It
            // is moved only when the position actually changes, to avoid needless moves.
            Point newPosition = ToothBow.PointToScreen(Point.Empty) +
                                new Size(ToothBow.Width / 2 - ToothDefinition.Width / 2,
                                         ToothBow.Height / 2 - ToothDefinition.Height / 2);
            if (ToothDefinition.Location != newPosition)
            {
                ToothDefinition.Location = newPosition;
            }
        }

        protected void OnButtonProjectTypePatientToggled(object sender, bool toggled)
        {
            if (toggled)
            {
                JobType = DentalJobType.Patient;
            }
        }

        protected void OnButtonProjectTypeMulticaseToggled(object sender, bool toggled)
        {
            if (toggled)
            {
                JobType = DentalJobType.MultiCase;
            }
        }

        protected void OnButtonProjectTypeUniversalToggled(object sender, bool toggled)
        {
            if (toggled)
            {
                JobType = DentalJobType.SelveLin_Universal;
            }
        }

        protected void OnButtonProjectTypeOrthodonticToggled(object sender, bool toggled)
        {
            // A definition loaded as orthodontic (SetProjectModeGUI toggles the button) keeps its teeth.
            if (toggled && JobType != DentalJobType.Orthodontic)
            {
                JobType = DentalJobType.Orthodontic;
            }
        }

        [Localizable(false)]
        protected void OnButtonOrthoProjectToggled(object sender, bool toggled)
        {
            if (!toggled || m_derivingOrthoToggles)
                return;
            // Upper and Lower mark one jaw's teeth as Healthy preparation and clear the other,
            // with the cleared jaw set to DontCare. Vestibular marks both jaws and keeps the
            // current scan mode only if it is already an articulated one.
            ToothInfo patientToothInfo = new ToothInfo
            {
                Preparation = PreparationType.Healthy
            };
            ToothInfo emptyToothInfo = new ToothInfo();
            if (sender == ButtonOrthoProjectUpper)
            {
                dentalDefinition.Jaws.Upper.ApplyToAllTeeth(patientToothInfo);
                dentalDefinition.Jaws.Lower.ApplyToAllTeeth(emptyToothInfo);
                // Each of these setters calls UpdateGUI, and UpdateGUI re-derives the ortho
                // toggles from the scan mode and jaw emptiness. The jaws are therefore filled
                // before the scan mode is set.
                CurrentScanMode = ScanModeTypes.OneJaw;
                PresentationModeUpperJaw = PresentationType.CompleteJaw;
                PresentationModeLowerJaw = PresentationType.DontCare;
            }
            else if (sender == ButtonOrthoProjectLower)
            {
                dentalDefinition.Jaws.Upper.ApplyToAllTeeth(emptyToothInfo);
                dentalDefinition.Jaws.Lower.ApplyToAllTeeth(patientToothInfo);
                CurrentScanMode = ScanModeTypes.OneJaw;
                PresentationModeUpperJaw = PresentationType.DontCare;
                PresentationModeLowerJaw = PresentationType.CompleteJaw;
            }
            else if (sender == ButtonOrthoProjectVesti)
            {
                dentalDefinition.Jaws.Upper.ApplyToAllTeeth(patientToothInfo);
                dentalDefinition.Jaws.Lower.ApplyToAllTeeth(patientToothInfo);
                if (!DentalScanOptions.AllArticulated.Contains(CurrentScanMode))
                    CurrentScanMode = ScanModeTypes.TwoJawsInOcclusion;
                PresentationModeUpperJaw = PresentationType.CompleteJaw;
                PresentationModeLowerJaw = PresentationType.CompleteJaw;
            }
            FilterModes();
            UpdateGUI();
        }


        /// <summary>
        /// Handles a "selected scan mode" event from user interface.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        protected void OnScanModeSelected(object sender, EventArgs e)
        {
            FlatImageButton itemSelected = (FlatImageButton)sender;
            CurrentScanMode = (ScanModeTypes)itemSelected.ActionResult;
            FilterModes();
            UpdateGUI();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Escape always cancels. Return is consumed even when OK is disabled, so it never
            // reaches a focused control.
            if (keyData == (Keys.Escape))
            {
                ButtonCancel.PerformClick();
                return true;
            }
            if (keyData == (Keys.Return))
            {
                if (ButtonOk.Enabled)
                {
                    ButtonOk.PerformClick();
                }
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Synchronizes the GUI with the internal definition
        /// </summary>
        [Localizable(false)]
        protected void UpdateGUI()
        {
            for (int i = 0; i < 16; ++i)
            {
                ToothBow.UpperJawTeeth[i].SetBackColor(ToothDefinition.GetToothInfoBackColor(ToothBow.UpperJawTeeth[i].ToothInformation));
                ToothBow.LowerJawTeeth[i].SetBackColor(ToothDefinition.GetToothInfoBackColor(ToothBow.LowerJawTeeth[i].ToothInformation));
            }

            // select scanMode
            selectButtonForMode(FlatComboBoxScanMode, FlatComboBoxScanMode.FlatComboBoxMenu, (int) CurrentScanMode);

            // select texture scan mode combo
            ComboSelectedTextureScanMode.SelectValue(dentalDefinition.TextureMode);

            // select presentation modes
            selectButtonForMode(PresentationModeButtonUpperJaw, PresentationModeButtonUpperJaw.FlatComboBoxMenu, (int) PresentationModeUpperJaw);
            selectButtonForMode(PresentationModeButtonLowerJaw, PresentationModeButtonLowerJaw.FlatComboBoxMenu, (int) PresentationModeLowerJaw);

            // The ortho toggles are derived state rather than stored state. Vesti follows any
            // articulated scan mode. Upper and Lower follow OneJaw together with a non-empty
            // jaw. Setting them here does not act as the user's choice of an ortho option.
            m_derivingOrthoToggles = true;
            ButtonOrthoProjectVesti.Toggled = DentalScanOptions.AllArticulated.Contains(CurrentScanMode);
            ButtonOrthoProjectUpper.Toggled = CurrentScanMode == ScanModeTypes.OneJaw && !dentalDefinition.Jaws.Upper.IsEmpty;
            ButtonOrthoProjectLower.Toggled = CurrentScanMode == ScanModeTypes.OneJaw && !dentalDefinition.Jaws.Lower.IsEmpty;
            m_derivingOrthoToggles = false;

            // enable and disable controls
            switch (_projectContext)
            {
                case ProjectContextType.New:
                    ToothDefinition.Enabled = true;
                    MultiDieSelection.Enabled = true;
                    FlatComboBoxScanMode.Enabled = FlatComboBoxScanMode.FlatComboBoxMenu.MenuAvailable;
                    PresentationModeButtonUpperJaw.Enabled = PresentationModeButtonUpperJaw.FlatComboBoxMenu.MenuAvailable;
                    PresentationModeButtonLowerJaw.Enabled = PresentationModeButtonLowerJaw.FlatComboBoxMenu.MenuAvailable;
                    ButtonProjectTypePatient.Enabled = true;
                    
                    ButtonProjectTypeMulticase.Enabled = DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature;
                    // The universal button's enabled state changes only on this device type. On
                    // other devices it keeps whatever value it had before.
                    if (DeviceInfo.Current.IsSoMini)
                    {
                        ButtonProjectTypeUniversal.Enabled = DeviceInfo.Current.SoMiniComfortModeAvailable;
                    }
                    ButtonProjectTypeOrthodontic.Enabled = true;

                    EnterProjectNameBox.Enabled = true;
                    EnterNotesBox.Enabled = true;
                    EnterDentistBox.Enabled = true;

                    ButtonOrthoProjectVesti.Enabled = true;
                    ButtonOrthoProjectUpper.Enabled = true;
                    ButtonOrthoProjectLower.Enabled = true;
                    break;
                case ProjectContextType.Predefined:
                    ToothDefinition.Enabled = false;
                    MultiDieSelection.Enabled = true;
                    FlatComboBoxScanMode.Enabled = FlatComboBoxScanMode.FlatComboBoxMenu.MenuAvailable;
                    PresentationModeButtonUpperJaw.Enabled = PresentationModeButtonUpperJaw.FlatComboBoxMenu.MenuAvailable;
                    PresentationModeButtonLowerJaw.Enabled = PresentationModeButtonLowerJaw.FlatComboBoxMenu.MenuAvailable;
                    // In these contexts a project type button stays enabled only if it is the
                    // current type, which stops the user from switching types.
                    ButtonProjectTypePatient.Enabled = ButtonProjectTypePatient.Toggled;
                    ButtonProjectTypeMulticase.Enabled = ButtonProjectTypeMulticase.Toggled && DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature;
                    ButtonProjectTypeUniversal.Enabled = ButtonProjectTypeUniversal.Toggled;
                    ButtonProjectTypeOrthodontic.Enabled = ButtonProjectTypeOrthodontic.Toggled;

                    EnterProjectNameBox.Enabled = false;
                    EnterNotesBox.Enabled = false;
                    EnterDentistBox.Enabled = false;

                    ButtonOrthoProjectVesti.Enabled = true;
                    ButtonOrthoProjectUpper.Enabled = true;
                    ButtonOrthoProjectLower.Enabled = true;
                    break;
                case ProjectContextType.Existing:
                    ToothDefinition.Enabled = false;
                    MultiDieSelection.Enabled = false;
                    FlatComboBoxScanMode.Enabled = false;
                    PresentationModeButtonUpperJaw.Enabled = false;
                    PresentationModeButtonLowerJaw.Enabled = false;
                    ButtonProjectTypePatient.Enabled = ButtonProjectTypePatient.Toggled;
                    ButtonProjectTypeMulticase.Enabled = ButtonProjectTypeMulticase.Toggled && DeviceInfo.Current.ActivatedFeatures.MultiCaseFeature;
                    ButtonProjectTypeUniversal.Enabled = ButtonProjectTypeUniversal.Toggled;
                    ButtonProjectTypeOrthodontic.Enabled = ButtonProjectTypeOrthodontic.Toggled;

                    EnterProjectNameBox.Enabled = false;
                    EnterNotesBox.Enabled = false;
                    EnterDentistBox.Enabled = false;

                    ButtonOrthoProjectVesti.Enabled = false;
                    ButtonOrthoProjectUpper.Enabled = false;
                    ButtonOrthoProjectLower.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// Show a little tooltip on the dialog to explain why the button is not enabled
        /// </summary>
        /// <param name="toolTipText">text</param>
        [Localizable(false)]
        public void ShowToolTip(string toolTipText)
        {
            FlatTooltip tooltip = new FlatTooltip();
            // show tooltip centered below the OK button
            Point location = new Point(
                (ButtonOk.Left + ButtonOk.Right) / 2,
                ButtonOk.Bottom);

            // The text is measured with the small caption font, so the centering is only exact if
            // the tooltip renders in that font. The tooltip shows for 3000 ms.
            Size textSize = TextRenderer.MeasureText(toolTipText, SystemFonts.SmallCaptionFont);
            location.X -= textSize.Width / 2;
            tooltip.Show(toolTipText, ButtonOk.Parent, location, 3000);
        }

        /// <summary>
        /// Validates the project definition when the OK button is selected
        /// </summary>
        /// <param name="showErrorInToolTip"></param>
        public override bool ValidateSelectedActionButton(bool showErrorInToolTip)
        {
            // Only OK is validated. Cancel and any other action always pass.
            if (SelectedActionButton != ButtonOk)
                return true;
            string errorMessage = GetValidationError();
            if (errorMessage == null)
                return true;
            if (showErrorInToolTip)
                ShowToolTip(errorMessage);
            return false;
        }

        /// <summary>
        /// Depending on user selection (project type, scan mode, ...) shows validation error messages.
        /// </summary>
        /// <returns>returns the error that has occoured, returns null otherwise.</returns>
        public String GetValidationError()
        {
            switch (dentalDefinition.ProjectType)
            {
                case DentalJobType.Patient:
                    // Undefined means no scan mode has been chosen yet. The message returned depends
                    // on whether any teeth are defined and whether any scan mode is still valid
                    // for them.
                    if (dentalDefinition.ScanMode == ScanModeTypes.Undefined)
                    {
                        bool allJawsAreEmpty = dentalDefinition.Jaws.Upper.IsEmpty && dentalDefinition.Jaws.Lower.IsEmpty;
                        // This runs the full option query even when the jaws are empty. The result
                        // is only read when at least one jaw has a definition.
                        bool noScanModeIsValid = DentalExpert.GetValidProjectOptions(dentalDefinition).ValidScanModes.Count == 0;

                        if (!allJawsAreEmpty)
                        {
                            // A scan mode has to be chosen
                            if (noScanModeIsValid)
                                return s_resources.NEW_PROJECT_INVALID_DEFINITION;
                            else
                                return s_resources.NEW_PROJECT_CHOOSE_SCANMODE;
                        }
                        else
                            // This is fine - the user has just launched this page but hasn't gotten to deciding anything yet
                            return s_resources.NEW_PROJECT_DEFINE_SCANMODE_OR_INDICATION;
                    }
                    else if (dentalDefinition.ScanMode == ScanModeTypes.FullImpression
                             || dentalDefinition.ScanMode == ScanModeTypes.FullImpressionInOcclusion)
                    {
                        // An impression scan mode needs at least one jaw presented as Impression.
                        // Having an Impression presentation on either jaw is enough.
                        if (dentalDefinition.Jaws.Upper.PresentationMode != PresentationType.Impression && dentalDefinition.Jaws.Lower.PresentationMode != PresentationType.Impression)
                        {
                            // Tell the user, he can't do an impression project without an impression on any jaw
                            return s_resources.NEW_PROJECT_IMPRESSION_PROJECT_MUST_HAVE_IMPRESSION;
                        }
                    }
                    // Check if one jaw has at least been assigned an indication
                    else if (dentalDefinition.ScanMode == ScanModeTypes.OneJaw &&
                         (dentalDefinition.Jaws.Upper.PresentationMode == PresentationType.DontCare &&
                          dentalDefinition.Jaws.Lower.PresentationMode == PresentationType.DontCare))
                    {
                        if (dentalDefinition.Jaws.Upper.IsPurePartialFramework || dentalDefinition.Jaws.Lower.IsPurePartialFramework)
                            return null;
                        if (dentalDefinition.Jaws.Upper.IsBiteSplint || dentalDefinition.Jaws.Lower.IsBiteSplint)
                            return null;
                        if (dentalDefinition.Jaws.Upper.IsPureMockup || dentalDefinition.Jaws.Lower.IsPureMockup)
                            return null;
                        if (dentalDefinition.Jaws.Upper.IsProvisional || dentalDefinition.Jaws.Lower.IsProvisional)
                        {
                            // Handle also impressions as "OneJaw" OK but NOT with this Mode though
                            if (dentalDefinition.ScanMode == ScanModeTypes.FullImpression) return s_resources.NEW_PROJECT_IMPRESSION_PROJECT_MUST_HAVE_IMPRESSION;
                            return null;
                        }
                        if (dentalDefinition.Jaws.Upper.IsFullDenture || dentalDefinition.Jaws.Lower.IsFullDenture)
                            return null;
                        if (dentalDefinition.Jaws.Upper.IsPureSubstructureScan || dentalDefinition.Jaws.Lower.IsPureSubstructureScan)
                            return null;

                        // tell the user, he or she hasn't chosen anything - if there are no further constraints about the selected scan mode
                        return s_resources.NEW_PROJECT_CHOOSE_JAW;
                    }

                    break;
                case DentalJobType.MultiCase:
                    // Check if dies to be defined
                    if (dentalDefinition.Holder.SlotCountToBeScanned <= 0)
                        return s_resources.NEW_PROJECT_DEFINE_MULTICASE;
                    break;
                case DentalJobType.SelveLin_Universal:
                    // No indication or scanmode needed
                    if (string.IsNullOrWhiteSpace(ProjectName))
                        return s_resources.NEW_PROJECT_DEFINE_UNIVERSAL;
                    break;
                case DentalJobType.Orthodontic:
                    if (!IsOrthodonticProjectTypeSelected())
                    {
                        return s_resources.NEW_PROJECT_DEFINE_Orthodontic;
                    }
                    break;
            }

            return null;
        }

        #endregion // Tooth, project type and scan mode events

        #region handling of SlotSelectionChanged Event

        /// <summary>
        /// Slot selection changed of a multi die
        /// </summary>
        /// <param name="slotButtonAffected"></param>
        protected void OnMultiCaseSeletionChanged(MultiDieSlotButton slotButtonAffected)
        {
            bool isSelected = slotButtonAffected.IsSelected;
            // Slot button indices are one-based while holder slots are zero-based, so slot button
            // 1 maps to GetSlot(0).
            int slotIndex = (int) slotButtonAffected.Index - 1;

            dentalDefinition.Holder.GetSlot(slotIndex).IsToBeScanned = isSelected;
            UpdateGUI();
        }

        #endregion // OnSlotSelectionChanged

        #region OnToothChangeRequested

        /// <summary>
        /// Tooth has been changed in tooth definition panel
        /// </summary>
        protected void OnToothChangeRequested(object sender, ToothInfo changedTooth)
        {
            dentalDefinition.ApplyToToothBow(changedTooth);
            FilterModes();
            UpdateGUI();
        }

        #endregion // OnToothChangeRequested

        #region Update GUI when form is shown

        /// <summary>
        /// Handles the form shown command.
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">EventArgs</param>
        protected void OnFormShown(object sender, EventArgs e)
        {
            if (Visible)
            {
                UpdateGUI();
            }
            else
            {
                ToothDefinition.Hide();
            }
        }
        #endregion // OnFormShown

        #endregion // EventHandler

        #region Helper routines

        protected static void selectButtonForMode(FlatImageButton menuButton, FlatComboBoxMenu comboBoxMenu, int mode)
        {
            IEnumerator controlEnumerator = comboBoxMenu.Controls.GetEnumerator();
            bool buttonFound = false;
            while (controlEnumerator.MoveNext())
            {
                FlatImageButton imageMenuButton = controlEnumerator.Current as FlatImageButton;
                if (imageMenuButton == null)
                    continue;
                // Only the first button whose ActionResult matches is selected, so duplicate
                // action results in one menu are never reached.
                if (imageMenuButton.ActionResult == mode)
                {
                    menuButton.Text = imageMenuButton.Text;
                    menuButton.PathToIcon = imageMenuButton.PathToIcon;
                    comboBoxMenu.SelectEntry(imageMenuButton);
                    buttonFound = true;
                    break;
                }
            }
            // When no entry matches, the combo shows neither text nor icon, and the previously
            // selected menu entry is not cleared.
            if (!buttonFound)
            {
                // nothing selected
                menuButton.Text = null;
                menuButton.PathToIcon = null;
            }
        }

        /// <summary>
        /// Disables all menu entries in context menu.
        /// </summary>
        /// <param name="menu">Menu which contains entries to disable</param>
        protected static void DisableMenuEntries(FlatComboBoxMenu menu)
        {
            Control.ControlCollection cntrlColl = menu.Controls;
            for (int i = 0; i < cntrlColl.Count; i++)
            {
                Control cntrl = cntrlColl[i];
                // disable control
                cntrl.Enabled = false;
                cntrl.Visible = false;
            }
        }

        public static string CreateProjectID()
        {
            // The invariant culture keeps the separators fixed whatever the machine's locale,
            // giving for example "2020-01-31-142500". Two IDs created within the same second are
            // identical.
            return DateTime.Now.ToString(ProjectIDFormat, CultureInfo.InvariantCulture.DateTimeFormat);
        }

        /// <summary>
        /// Tooth definition dialog
        /// </summary>
        private ToothDefinitionForm ToothDefinition;

        /// <summary>
        /// Defines multiple teeth from one tooth definition to another
        /// </summary>
        /// <param name="clickedTooth"></param>
        protected void DefineMultipleTeeth(ToothButton clickedTooth)
        {
            ToothButton lastTooth = ToothDefinition.GetLastClickedTooth();
            if (lastTooth == null)
            {
                return;
            }

            // An ISO number of 28 or below is taken to mean the upper jaw, so upper-jaw numbers
            // run 11 to 28 and lower-jaw numbers sit above that. A shift-click that crosses jaws
            // does nothing.
            bool bClickIsupperJaw = clickedTooth.ToothInformation.IsoNumber <= 28;
            bool bLatsClickIsupperJaw = lastTooth.ToothInformation.IsoNumber <= 28;
            if (bClickIsupperJaw != bLatsClickIsupperJaw)
            {
                return;
            }
            // The index into the button list is the tooth's own Index. This assumes Index is the
            // zero-based position within its jaw's list of 16 buttons.
            List<ToothButtonLinked> tbList = bClickIsupperJaw ? ToothBow.UpperJawTeeth : ToothBow.LowerJawTeeth;
            int firstIndex = lastTooth.ToothInformation.Index;
            int secondIndex = clickedTooth.ToothInformation.Index;
            int difference = Math.Abs(firstIndex - secondIndex);
            int delta = firstIndex < secondIndex ? 1 : -1;// go positive or negative
            int index = firstIndex;

            // The loop starts one step past the last clicked tooth and ends on the clicked tooth
            // itself, so the source tooth is not redefined. For example, going from index 3 to
            // index 6 defines 4, 5 and 6. Going from 6 to 3 defines 5, 4 and 3.
            for (int i = 0; i < difference; i++)
            {
                index += delta;
                ToothDefinition.DefineToothFromLast(tbList[index]);
            }
        }

        private bool IsOrthodonticProjectTypeSelected()
        {
            return ButtonOrthoProjectUpper.Toggled || ButtonOrthoProjectLower.Toggled || ButtonOrthoProjectVesti.Toggled;
        }

        #endregion // Helper routines

    } // class NewProjectBox
} // namespace FlatGUIFramework
