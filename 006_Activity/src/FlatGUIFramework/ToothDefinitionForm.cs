/*
 * Pop-up form for editing one tooth's definition: a preparation type chosen from eight buttons
 * that share one group list, plus four independent additional-scan flags. SetTooth loads a
 * ToothButton's information into the private working copy InfoToSet and mirrors it onto the
 * buttons. Each button click writes the button states back into InfoToSet and raises
 * ehToothChangeRequested with the tooth button as sender, so subscribers apply the change. The
 * form moves itself relative to its Location whenever its visibility changes, and it hides when it
 * loses focus. Preparation colours are taken from the customised preparation buttons, so other
 * views can match them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using DentInfoModul;

using Tools;

using ActivityGUIElements;
using ActivityGUIElements.FlatGUI;

namespace FlatGUIFramework
{
    /// <summary>
    /// Form to define Tooth Preparation/Situation.
    /// </summary>
    internal sealed class ToothDefinitionForm : Form
    {
        #region public Events
        /// <summary>
        /// Raised with the affected ToothButton as sender and InfoToSet as argument. The same
        /// ToothInfo instance is passed on every raise and is changed by later clicks, so a handler
        /// that keeps the reference will see those later changes.
        /// </summary>
        public event EventHandler<ToothInfo> ehToothChangeRequested;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToothDefinitionForm ()
        {
            // Creates all child controls and InfoToSet, which every other member relies on.
            Initialize();
        }
        #endregion

        #region public Methods
        /// <summary>
        /// Capture the defined settings from the last tooth to the new tooth.
        /// </summary>
        /// <param name="toothButton">Clicked ToothButton.</param>
        public void DefineToothFromLast (ToothButton toothButton)
        {
            // Without an earlier SetTooth there is no definition to carry over, so nothing is
            // raised.
            if (ToothButtonToBeDefined == null)
            {
                return;
            }

            // Only the ISO number is replaced, which is how the last definition is copied:
            // preparation and the scan flags stay as they were set for the previous tooth.
            // ToothButtonToBeDefined still points at the earlier button.
            InfoToSet.IsoNumber = toothButton.ToothInformation.IsoNumber;

            // The clicked button, not the one under definition, is the sender, so subscribers
            // apply the copied settings to it.
            ehToothChangeRequested?.Invoke (toothButton, InfoToSet);
        }

        /// <summary>
        /// Sets the Form for a (new) ToothButton.
        /// </summary>
        /// <param name="toothButton">ToothButton to define/change.</param>
        public void SetTooth (ToothButton toothButton)
        {
            // Reset runs before the new button is stored, so the previously defined tooth button,
            // still held in ToothButtonToBeDefined, is untoggled along with all the form's
            // buttons.
            Reset();
            ToothButtonToBeDefined = toothButton;
            // InfoToSet is the working copy edited by the button handlers, and it takes over this
            // tooth's information here.
            InfoToSet.Apply (ToothButtonToBeDefined.ToothInformation);


            // The title is the tooth button's text placed into the localised Tooth format string.
            _TitleLabel.Text = string.Format (s_resources.Tooth, toothButton.Text);
            // A preparation with no matching case, such as Void, leaves all eight preparation
            // buttons untoggled after Reset.
            switch (ToothButtonToBeDefined.ToothInformation.Preparation)
            {
                case PreparationType.Stump:
                    _ButtonStump.Toggled = true;
                    break;
                case PreparationType.Pontic:
                    _ButtonPontic.Toggled = true;
                    break;
                case PreparationType.InlayOnlay:
                    _ButtonInlayOnlay.Toggled = true;
                    break;
                case PreparationType.Veneer:
                    _ButtonVeneer.Toggled = true;
                    break;
                case PreparationType.Implant:
                    _ButtonImplant.Toggled = true;
                    break;
                case PreparationType.Healthy:
                    _ButtonHealthy.Toggled = true;
                    break;
                case PreparationType.Antagonist:
                    _ButtonAntagonist.Toggled = true;
                    break;
                case PreparationType.MissingTooth:
                    _ButtonMissingTooth.Toggled = true;
                    break;
            }

            // The four scan flags are independent, so each matching button is toggled on its own.
            // False values need no work because Reset already cleared them.
            if (ToothButtonToBeDefined.ToothInformation.Situ)
            {
                _ButtonSitu.Toggled = true;
            }
            if (ToothButtonToBeDefined.ToothInformation.Waxup)
            {
                _ButtonWaxup.Toggled = true;
            }
            if (ToothButtonToBeDefined.ToothInformation.Gingiva)
            {
                _ButtonGingiva.Toggled = true;
            }
            if (ToothButtonToBeDefined.ToothInformation.AestheticPlate)
            {
                _ButtonAestheticPlate.Toggled = true;
            }
        }

        /// <summary>
        /// Resets the visual state of all buttons in the form.
        /// </summary>
        public void Reset ()
        {
            _ButtonStump.Toggled = false;
            _ButtonPontic.Toggled = false;
            _ButtonInlayOnlay.Toggled = false;
            _ButtonVeneer.Toggled = false;
            _ButtonImplant.Toggled = false;
            _ButtonHealthy.Toggled = false;
            _ButtonAntagonist.Toggled = false;
            _ButtonMissingTooth.Toggled = false;

            _ButtonSitu.Toggled = false;
            _ButtonWaxup.Toggled = false;
            _ButtonGingiva.Toggled = false;
            _ButtonAestheticPlate.Toggled = false;

            // Also untoggles the tooth button under definition. InfoToSet is not touched here, so
            // a cleared definition has to be set separately, as OnButtonClearClicked does.
            if (ToothButtonToBeDefined != null)
            {
                ToothButtonToBeDefined.Toggled = false;
            }
        }

        /// <summary>
        /// Maps a preparation to the normal drawing colour of its button, so colours follow
        /// whatever Customization applied to those buttons. Void and any other unlisted value get
        /// ToothColorProvider.FallBackColor.
        /// </summary>
        public Color GetToothPreparationColor (PreparationType preparation)
        {
            Color color;

            switch (preparation)
            {
                case PreparationType.Stump:
                    color = _ButtonStump.DrawingsColorNormal;
                    break;

                case PreparationType.Pontic:
                    color = _ButtonPontic.DrawingsColorNormal;
                    break;

                case PreparationType.InlayOnlay:
                    color = _ButtonInlayOnlay.DrawingsColorNormal;
                    break;

                case PreparationType.Veneer:
                    color = _ButtonVeneer.DrawingsColorNormal;
                    break;

                case PreparationType.Implant:
                    color = _ButtonImplant.DrawingsColorNormal;
                    break;

                case PreparationType.Healthy:
                    color = _ButtonHealthy.DrawingsColorNormal;
                    break;

                case PreparationType.Antagonist:
                    color = _ButtonAntagonist.DrawingsColorNormal;
                    break;

                case PreparationType.MissingTooth:
                    color = _ButtonMissingTooth.DrawingsColorNormal;
                    break;

                default:
                    color = ToothColorProvider.FallBackColor;
                    break;
            }

            return color;
        }

        /// <summary>
        /// Teeth with a reconstruction are coloured as the main window's bow colours them (reconstruction colour,
        /// else the preparation colour); teeth without one use the preparation colour.
        /// </summary>
        public Color GetToothInfoBackColor (ToothInfo info)
        {
            // With no reconstruction, the plain preparation colour from this form's buttons is
            // used; otherwise ToothColorProvider decides from both values.
            if (info.Reconstruction == ReconstructionType.None)
            {
                return GetToothPreparationColor (info.Preparation);
            }
            else
            {
                return ToothColorProvider.GetToothColor (info.Reconstruction, info.Preparation);
            }
        }

        /// <summary>
        /// Returns the ToothButton currently under definition, which is the one that was previously clicked.
        /// </summary>
        public ToothButton GetLastClickedTooth ()
        {
            return ToothButtonToBeDefined;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Initializes controls.
        /// </summary>
        protected void Initialize ()
        {
            // Borderless, manually positioned and kept out of the taskbar, so the form works as a
            // pop-up whose position is set by code.
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            Padding = new Padding (0, 0, 0, 0);
            Margin = new Padding (0, 0, 0, 0);
            ShowInTaskbar = false;

            // Back colour and size are read from the ToothDefinitionForm customization section,
            // with the current values passed as defaults.
            BackColor = Customization.GetColorOrDefault ("ToothDefinitionForm", "BackColor", BackColor);
            Size = Customization.GetSize ("ToothDefinitionForm", "Size", Size);

            // Losing focus hides the form, and every visibility change, whether showing or hiding,
            // runs the placement in OnFormShown.
            LostFocus += OnLostFocus;
            VisibleChanged += OnFormShown;

            _ButtonClear = new FlatImageButton();
            Customization.Apply ("ToothDefinitionButtonClear", _ButtonClear, string.Empty, string.Empty);
            _ButtonClear.Click += OnButtonClearClicked;
            Controls.Add (_ButtonClear);

            _TitleLabel = new FlatLabel () { Name = "ToothDefinitionTitle" };
            Customization.Apply (_TitleLabel, string.Empty);
            Controls.Add (_TitleLabel);

            ToothButtonToBeDefined = null;
            InfoToSet = new ToothInfo();

            _PreparationLabel = new FlatLabel () { Name = "PreparationLabel"};
            Customization.Apply (_PreparationLabel, s_resources.Preparation);
            Controls.Add (_PreparationLabel);

            // All eight preparation buttons are given this one group list. The four
            // additional-scan buttons below get none and are read one by one in
            // OnAdditionalScanButtonClicked.
            List<FlatRadioButton> preparationGroup = FlatRadioButton.CreateGroup();

            _ButtonStump = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonStump", _ButtonStump, s_resources.Stump, string.Empty);
            _ButtonStump.Click += OnPreparationButtonClicked;
            _ButtonStump.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonStump);

            _ButtonPontic = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonPontic", _ButtonPontic, s_resources.Pontic, string.Empty);
            _ButtonPontic.Click += OnPreparationButtonClicked;
            _ButtonPontic.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonPontic);

            _ButtonInlayOnlay = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonInlayOnlay", _ButtonInlayOnlay, s_resources.InlayOnlay, string.Empty);
            _ButtonInlayOnlay.Click += OnPreparationButtonClicked;
            _ButtonInlayOnlay.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonInlayOnlay);

            _ButtonVeneer = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonVeneer", _ButtonVeneer, s_resources.Veneer, string.Empty);
            _ButtonVeneer.Click += OnPreparationButtonClicked;
            _ButtonVeneer.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonVeneer);

            _ButtonImplant = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonImplant", _ButtonImplant, s_resources.Implantat, string.Empty);
            _ButtonImplant.Click += OnPreparationButtonClicked;
            _ButtonImplant.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonImplant);

            _ButtonHealthy = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonHealthy", _ButtonHealthy, s_resources.Healthy, string.Empty);
            _ButtonHealthy.Click += OnPreparationButtonClicked;
            _ButtonHealthy.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonHealthy);

            _ButtonAntagonist = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonAntagonist", _ButtonAntagonist, s_resources.Antagonist, string.Empty);
            _ButtonAntagonist.Click += OnPreparationButtonClicked;
            _ButtonAntagonist.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonAntagonist);

            _ButtonMissingTooth = new FlatRadioButton();
            Customization.Apply ("PreparationTypeButtonMissingTooth", _ButtonMissingTooth, s_resources.MissingTooth, string.Empty);
            _ButtonMissingTooth.Click += OnPreparationButtonClicked;
            _ButtonMissingTooth.RadioButtonsGroup = preparationGroup;
            Controls.Add (_ButtonMissingTooth);

            _AdditionalScansLabel = new FlatLabel () { Name = "AdditionalScansLabel" };
            Customization.Apply(_AdditionalScansLabel, s_resources.OptionsHeader);
            Controls.Add (_AdditionalScansLabel);

            _ButtonSitu = new FlatRadioButton();
            Customization.Apply ("AdditionalScansButtonSitu", _ButtonSitu, s_resources.Situ, string.Empty);
            _ButtonSitu.Click += OnAdditionalScanButtonClicked;
            Controls.Add (_ButtonSitu);

            _ButtonGingiva = new FlatRadioButton();
            Customization.Apply ("AdditionalScansButtonGingiva", _ButtonGingiva, s_resources.Gingiva, string.Empty);
            _ButtonGingiva.Click += OnAdditionalScanButtonClicked;
            Controls.Add (_ButtonGingiva);

            _ButtonWaxup = new FlatRadioButton();
            Customization.Apply ("AdditionalScansButtonWaxup", _ButtonWaxup, s_resources.WaxUp, string.Empty);
            _ButtonWaxup.Click += OnAdditionalScanButtonClicked;
            Controls.Add (_ButtonWaxup);

            _ButtonAestheticPlate = new FlatRadioButton();
            Customization.Apply ("AdditionalScansButtonAestheticPlate", _ButtonAestheticPlate, s_resources.AestheticPlate, string.Empty);
            _ButtonAestheticPlate.Click += OnAdditionalScanButtonClicked;
            Controls.Add (_ButtonAestheticPlate);
        }

        /// <summary>
        /// Shows the form on top of the clicked ToothButton.
        /// </summary>
        protected void OnFormShown (object sender, EventArgs e)
        {
            // Treats the current Location as an anchor and adds an offset so the form extends from
            // it in the ExtendsTo direction; the default, BottomRight, needs no shift. For a 300
            // by 200 form with TopCenter, the offset is (-150, -200), which puts the anchor at the
            // middle of the bottom edge. All nine ContentAlignment values are handled. Because the
            // offset is added to whatever Location already holds, the anchor point has to be in
            // Location before the form is shown.
            Point location = new Point (0, 0);
            switch (Customization.GetAlignment ("ToothDefinitionForm", "ExtendsTo", ContentAlignment.BottomRight))
            {
                case ContentAlignment.BottomCenter:
                    location = new Point (-Width / 2, 0);
                    break;

                case ContentAlignment.BottomLeft:
                    location = new Point (-Width, 0);
                    break;

                case ContentAlignment.BottomRight:
                    location = new Point (0, 0);
                    break;

                case ContentAlignment.MiddleCenter:
                    location = new Point (-Width / 2, -Height / 2);
                    break;

                case ContentAlignment.MiddleLeft:
                    location = new Point (-Width, -Height / 2);
                    break;

                case ContentAlignment.MiddleRight:
                    location = new Point (0, -Height / 2);
                    break;

                case ContentAlignment.TopCenter:
                    location = new Point (-Width / 2, -Height);
                    break;

                case ContentAlignment.TopLeft:
                    location = new Point (-Width, -Height);
                    break;

                case ContentAlignment.TopRight:
                    location = new Point (0, -Height);
                    break;
            }

            Location += new Size (location);
        }

        /// <summary>
        /// Adjusts the visibility of the ClearButton if the Form is enabled/disabled.
        /// </summary>
        protected override void OnEnabledChanged (EventArgs e)
        {
            base.OnEnabledChanged (e);
            // The clear button is only shown while the form accepts input.
            _ButtonClear.Visible = Enabled;
        }

        /// <summary>
        /// Triggers the close process.
        /// </summary>
        protected void OnLostFocus (object sender, EventArgs e)
        {
            // Only a visible form is closed. Hiding also untoggles the tooth button under
            // definition, so its toggled state matches the closed form.
            if (Visible)
            {
                Hide();
                ToothButtonToBeDefined.Toggled = false;
            }
        }

        /// <summary>
        /// Sets the ToothButton's toggled state to off and hides the form afterwards.
        /// </summary>
        protected void OnButtonOkClicked (object sender, EventArgs e)
        {
            ToothButtonToBeDefined.Toggled = false;
            Hide();
        }

        /// <summary>
        /// Resets the tooth definition and the form's visual state, then informs others
        /// of the change to the ToothButton.
        /// </summary>
        protected void OnButtonClearClicked (object sender, EventArgs e)
        {
            // Overwrites InfoToSet's indication with that of a default ToothInfo. It then clears
            // all button states and the tooth button's toggle before subscribers receive the
            // cleared definition.
            InfoToSet.CopyIndicationFrom(new ToothInfo());
            Reset();
            ehToothChangeRequested?.Invoke (ToothButtonToBeDefined, InfoToSet);
        }

        /// <summary>
        /// If a Preparation Button was clicked. Invokes his event.
        /// </summary>
        protected void OnPreparationButtonClicked (object sender, EventArgs e)
        {
            // Reads the button states after the click, so the state of the group decides the
            // value. If no preparation button is toggled, the result is Void.
            InfoToSet.Preparation = GetPreparation();
            ehToothChangeRequested?.Invoke (ToothButtonToBeDefined, InfoToSet);
        }

        /// <summary>
        /// If an AdditionalScans Button was clicked, Invokes his event.
        /// </summary>
        protected void OnAdditionalScanButtonClicked (object sender, EventArgs e)
        {
            // All four flags are copied from the buttons, not only the clicked one, so InfoToSet's
            // scan flags match the form after any of these buttons is clicked.
            InfoToSet.Gingiva = _ButtonGingiva.Toggled;
            InfoToSet.Waxup = _ButtonWaxup.Toggled;
            InfoToSet.Situ = _ButtonSitu.Toggled;
            InfoToSet.AestheticPlate = _ButtonAestheticPlate.Toggled;
            ehToothChangeRequested?.Invoke (ToothButtonToBeDefined, InfoToSet);
        }

        /// <summary>
        /// Checks which preparation radio button is currently clicked.
        /// </summary>
        protected PreparationType GetPreparation ()
        {
            // Checked in a fixed order, so the first toggled button wins. Void means no
            // preparation button is toggled.
            if (_ButtonStump.Toggled)
            {
                return PreparationType.Stump;
            }
            else if (_ButtonPontic.Toggled)
            {
                return PreparationType.Pontic;
            }
            else if (_ButtonInlayOnlay.Toggled)
            {
                return PreparationType.InlayOnlay;
            }
            else if (_ButtonVeneer.Toggled)
            {
                return PreparationType.Veneer;
            }
            else if (_ButtonImplant.Toggled)
            {
                return PreparationType.Implant;
            }
            else if (_ButtonHealthy.Toggled)
            {
                return PreparationType.Healthy;
            }
            else if (_ButtonAntagonist.Toggled)
            {
                return PreparationType.Antagonist;
            }
            else if (_ButtonMissingTooth.Toggled)
            {
                return PreparationType.MissingTooth;
            }
            else
            {
                return PreparationType.Void;
            }
        }

        protected override void OnPaint (PaintEventArgs e)
        {
            // Draws borderSize nested one-pixel rectangles, each one pixel further inward than the
            // last. The -1 keeps the outer outline inside the form, because DrawRectangle covers
            // width plus one pixels. With borderSize 2 on a 100 by 50 form, the rectangles are
            // (0,0,99,49) and (1,1,97,47). A size of 0 draws no border.
            int borderSize = Customization.GetInteger ("ToothDefinitionForm", "BorderSize", 0);
            for (int i = 0; i < borderSize; i++)
            {
                Rectangle rect = new Rectangle (i, i, Width - 1 - i * 2, Height - 1 - i * 2);
                e.Graphics.DrawRectangle (new Pen (Customization.GetColorOrDefault ("ToothDefinitionForm", "BorderColor", ForeColor), 1), rect);
            }
        }
        #endregion

        #region Control Variables
        private FlatLabel _TitleLabel;

        private FlatImageButton _ButtonClear;

        private FlatLabel _PreparationLabel;
        private FlatRadioButton _ButtonStump;
        private FlatRadioButton _ButtonPontic;
        private FlatRadioButton _ButtonInlayOnlay;
        private FlatRadioButton _ButtonVeneer;
        private FlatRadioButton _ButtonImplant;
        private FlatRadioButton _ButtonHealthy;
        private FlatRadioButton _ButtonAntagonist;
        private FlatRadioButton _ButtonMissingTooth;

        private FlatLabel _AdditionalScansLabel;
        private FlatRadioButton _ButtonSitu;
        private FlatRadioButton _ButtonWaxup;
        private FlatRadioButton _ButtonGingiva;
        private FlatRadioButton _ButtonAestheticPlate;
        #endregion

        #region Variables
        /// <summary>
        /// Shared resource instance that supplies the localised texts for the labels, the buttons
        /// and the title format.
        /// </summary>
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;
        /// <summary>
        /// Tooth button under definition, set by SetTooth. It is null until then, which
        /// DefineToothFromLast checks.
        /// </summary>
        private ToothButton ToothButtonToBeDefined = null;
        /// <summary>
        /// Working copy of the definition, edited by the click handlers and passed with every
        /// ehToothChangeRequested.
        /// </summary>
        private ToothInfo InfoToSet = null;
        #endregion
    }
}
