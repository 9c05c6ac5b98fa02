/*
 * Runs a calibration dialog with a picture of the reference object, two numeric inputs for its
 * dimensions, a progress bar and Start, OK and Cancel buttons. State moves through the States
 * values, and only Initialize and the Set*Layout methods change it; each Set*Layout method also
 * decides which buttons show. TriggerStart and TriggerStop are reached from the Start button click
 * and from the Return and Escape keys. They read State and either raise the StartAction or
 * StopAction handler or close the box. OnFormClosing refuses a close while Start is the selected
 * action, or while Working with Cancel selected.
 */
namespace FlatGUIFramework
{
    using SO;
    using SO.Resources;
    using SO.ScannerInfo;
    using SO_Text;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using UnitsNet;
    using FlatGUI = ActivityGUIElements.FlatGUI;

    /// <summary>
    /// Abstract base: derived boxes may override SetReferenceValues and GetReferenceValues, and
    /// Initialize uses the derived type's name when it looks up the inputs' customization.
    /// </summary>
    public abstract class ScannerCalibrationBox : SelectActionBox
    {
        protected const int GapCalibrationObjectToActionButtons = 20;

        protected FlatGUI.FlatImageButton ButtonStart { get; private set; }
        protected FlatGUI.FlatImageButton ButtonOk { get; private set; }
        public FlatGUI.FlatImageButton ButtonAbort { get; private set; }

        public FlatGUI.FlatProgressBarStateful FlatProgress { get; private set; }

        /// <summary>
        /// State starts at Start and is read by TriggerStart, TriggerStop and OnFormClosing to pick
        /// what a key or click does.
        /// </summary>
        public enum States
        {
            Finished = 0,
            Working = 1,
            Failure = 2,
            Start = 3
        }

        protected static readonly ResourceManager s_resources = ResourceManager.Instance;

        protected ScannerCalibrationBox()
        {
            Initialize();
        }

        public void SetStartLayout()
        {
            // Gives the progress bar the same Failure look that Initialize sets, so a restarted
            // run looks like a fresh box.
            FlatProgress.State = FlatGUI.FlatProgressBarStateful.States.Failure;

            // There may be no selected button yet, so untoggle only when one exists.
            if (SelectedActionButton != null)
            {
                SelectedActionButton.Toggled = false;
            }

            SelectedActionButton = null;
            ButtonStart.Visible = true;
            ButtonAbort.Visible = true;
            ButtonOk.Visible = false;
            State = States.Start;
        }

        public void SetWorkingLayout()
        {
            // OK visibility is left as it was, so a box coming from SetStartLayout keeps OK
            // hidden.
            ButtonStart.Visible = false;
            ButtonAbort.Visible = true;
            State = States.Working;
        }

        public void SetFinishedLayout()
        {
            ButtonOk.Visible = true;
            ButtonStart.Visible = false;
            ButtonAbort.Visible = false;
            FlatProgress.State = FlatGUI.FlatProgressBarStateful.States.Success;
            FlatProgress.Text = s_resources.ThreeDCalibrationCompletedSuccessfully;
            State = States.Finished;
            // ResumeLayout(true) lays out the changed visibility, and DoEvents pumps pending
            // messages so the result paints before the caller continues.
            ResumeLayout(true);
            Application.DoEvents();
        }

        public void SetFailureLayout()
        {
            ButtonOk.Visible = true;
            ButtonStart.Visible = false;
            ButtonAbort.Visible = false;
            FlatProgress.State = FlatGUI.FlatProgressBarStateful.States.Failure;
            FlatProgress.Text = s_resources.ThreeDCalibrationFailed;
            State = States.Failure;
            ResumeLayout(true);
            Application.DoEvents();
        }

        public virtual void SetReferenceValues(ReferenceObject referenceObject)
        {
            // Millimetre values are written with NumericalSerializer.Culture, the same culture
            // parseStrippedDouble reads them back with.
            InputReferenceParamOne.Text = string.Format("{0:0.0}", referenceObject.HalfSpheresDistance.Millimeters.ToString(NumericalSerializer.Culture));
            InputReferenceParamTwo.Text = string.Format("{0:0.0}", referenceObject.CylinderHeight.Millimeters.ToString(NumericalSerializer.Culture));
            ResumeLayout(true);
        }

        public virtual ReferenceObject GetReferenceValues()
        {
            // ParamOne becomes the first ReferenceObject argument and ParamTwo the second; an
            // unparsable field yields -1 mm instead of an exception.
            double cylinder = parseStrippedDouble(InputReferenceParamOne.Text);
            double halfsphere = parseStrippedDouble(InputReferenceParamTwo.Text);
            return new ReferenceObject(    Length.FromMillimeters(cylinder),     Length.FromMillimeters(halfsphere));
        }

        /// <summary>
        /// Parses with NumericalSerializer.Culture: with "." as that culture's separator, "12.5"
        /// gives 12.5, while "" or "abc" throw FormatException and give -1.
        /// </summary>
        static public double parseStrippedDouble(string doubleAsString)
        {
            try
            {
                return Double.Parse(doubleAsString, NumericalSerializer.Culture);
            }
            catch (FormatException)
            {
            }
            // inputFilteredKeyPress blocks '-' and paste shortcuts are off, so a typed negative is
            // not normally possible and -1 from these inputs marks an unparsable entry.
            return -1;    
        }


        /// <summary>
        /// Passing true disables both inputs, and false enables them again.
        /// </summary>
        public void lockReferenceValuesAlteration(bool locked)
        {
            InputReferenceParamOne.Enabled = !locked;
            InputReferenceParamTwo.Enabled = !locked;
        }


        /// <summary>
        /// TriggerStart raises this only in Start, and TriggerStop raises StopAction only in
        /// Working; a null handler is skipped.
        /// </summary>
        public EventHandler StartAction { get; set; }
        public EventHandler StopAction { get; set; }
        public States State { get; private set; }
        public bool EnforceCalibration { get; set; }

        protected PictureBox CalibrationObject { get; private set; }

        protected FlatGUI.FlatLabel LabelTitleDistanceOfHalfSpheres { get; private set; }
        protected FlatGUI.FlatLabel LabelTitleHeightOfCylinder { get; private set; }
    
        protected FlatGUI.FlatTextInputBox InputReferenceParamOne { get; private set; }
        protected FlatGUI.FlatTextInputBox InputReferenceParamTwo { get; private set; }

        protected void Initialize()
        {
            // Paired with the ResumeLayout at the end so all the controls below are created
            // without repeated layout passes.
            SuspendLayout();
        
            // StretchImage scales the theme bitmap to the fixed 197x168 size.
            CalibrationObject = new PictureBox
            {
                BackColor = Color.Transparent,
                Image = new Bitmap(FlatGUI.Customization.CurrentTheme.GetFile(@"InsertDialogs\ScannerCalibration_281x240.png").Path),
                SizeMode = PictureBoxSizeMode.StretchImage,
                Size = new Size(197, 168),
            };

            SetTitle(s_resources.TID_MCALIBRATION);
            SetMessage("Please insert spacer plate number 2");

            ButtonStart = CreateActionButton(2, s_resources.Dialog_Action_Start);
            ButtonStart.Effects |= FlatGUI.Effects.GlowOnMouseOver;

            ButtonOk = CreateActionButton(1, s_resources.OK_Button);
            ButtonAbort = CreateActionButton(0, s_resources.CancelButton);
            ButtonAbort.Effects |= FlatGUI.Effects.GlowOnMouseOver;

            // Cancel is the escape action button, next to the Escape handling in ProcessCmdKey.
            EscapeActionButton = ButtonAbort;
            LabelTitleDistanceOfHalfSpheres = new FlatGUI.FlatLabel { AutoSize = true, BackColor = Color.Transparent };
            FlatGUI.Customization.Apply("LabelTitleDistanceOfHalfSpheres", LabelTitleDistanceOfHalfSpheres, "#1:");

            LabelTitleHeightOfCylinder = new FlatGUI.FlatLabel { AutoSize = true, BackColor = Color.Transparent };
            FlatGUI.Customization.Apply("LabelTitleHeightOfCylinder", LabelTitleHeightOfCylinder, "#2:");

            FlatProgress = new FlatGUI.FlatProgressBarStateful
            {
                Name = "FlatProgressBarStateful",
            };
            FlatGUI.Customization.Apply(FlatProgress);
            FlatProgress.State = FlatGUI.FlatProgressBarStateful.States.Failure;
            FlatProgress.Reset();
            FlatProgress.BorderSizes = new FlatGUI.BorderSizes(1);
            FlatProgress.Font = new Font(Font.FontFamily,10.0f,FontStyle.Regular);
            // The border takes the progress color, so the frame matches the fill.
            FlatProgress.BorderColor = FlatProgress.ProgressColor;

            // The runtime type name prefixes each input's customization key: a subclass named X
            // looks up "XReferenceParamOneFlatTextInputBox".
            var baseDialogName = this.GetType().Name;

            InputReferenceParamOne = new FlatGUI.FlatTextInputBox
            {
                Margin = new Padding(0),
                Padding = new Padding(0),
                TextAlign = HorizontalAlignment.Right,
            };
            InputReferenceParamOne.KeyPress += inputFilteredKeyPress;
            // Shortcuts are off so pasting cannot slip characters past the KeyPress filter.
            InputReferenceParamOne.ShortcutsEnabled = false;
            FlatGUI.Customization.Apply(baseDialogName + "ReferenceParamOne" + typeof(FlatGUI.FlatTextInputBox).Name, InputReferenceParamOne, string.Empty);
            InputReferenceParamTwo = new FlatGUI.FlatTextInputBox
            {
                Margin = new Padding(0),
                Padding = new Padding(0),
                TextAlign = HorizontalAlignment.Right,
            };
            InputReferenceParamTwo.KeyPress += inputFilteredKeyPress;
            InputReferenceParamTwo.ShortcutsEnabled = false;
            FlatGUI.Customization.Apply(baseDialogName + "ReferenceParamTwo" + typeof(FlatGUI.FlatTextInputBox).Name, InputReferenceParamTwo, string.Empty);
            
            // Only the Start click is wired here; Return and Escape reach the same logic through
            // ProcessCmdKey.
            ButtonStart.Click += TriggerStart;
            State = States.Start;
            ResumeLayout();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Return acts like Start, and returning true consumes the key so the base does not
            // also handle it.
            if (keyData == Keys.Return)
            {
                TriggerStart(null, EventArgs.Empty);
                return true;
            }

            if (keyData == Keys.Escape)
            {
                TriggerStop(null, EventArgs.Empty);
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // While Start is the selected action the close is cancelled, and base.OnFormClosing is
            // not called, so FormClosing handlers do not run.
            if (ButtonStart == SelectedActionButton)
            {
                e.Cancel = true;
            }

            else if (State == States.Working && ButtonAbort == SelectedActionButton)
            {
                e.Cancel = true;
            }

            else
            {
                base.OnFormClosing(e);
            }
        }

        private void TriggerStart(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            // In Finished or Failure the Start/Return path closes the box; Working ignores it, so
            // a second Start during a run does nothing.
            switch (State)
            {
                case States.Finished:
                case States.Failure:
                    Close();
                    return;

                case States.Start:
                    StartAction?.Invoke(this, EventArgs.Empty);
                    return;
                case States.Working:
                default:
                    return;
            }
        }

        private void TriggerStop(object UnnamedParameter, EventArgs UnnamedParameter2)
        {
            // Escape closes the box in every state but Working, where it raises StopAction so the
            // running work can be stopped first.
            switch (State)
            {
                case States.Failure:
                case States.Finished:
                case States.Start:
                    Close();
                    return;

                case States.Working:
                    StopAction?.Invoke(this, EventArgs.Empty);
                    return;

                default:
                    return;
            }
        }

        private void inputFilteredKeyPress(object @object, KeyPressEventArgs e)
        {
            // With "." as separator and text "12.5", typing "3" passes, "a" is rejected, "." is
            // rejected because one already exists, and backspace passes as a control character.
            var decimalSeparator = NumericalSerializer.Culture.NumberFormat.NumberDecimalSeparator;
            var keyString = e.KeyChar.ToString();
            var control = @object as Control;
            var isDigit = Char.IsDigit(e.KeyChar);
            var isDecimalSeparator = keyString.Equals(decimalSeparator);
            // This searches for the typed key itself, which matters only when that key is the
            // decimal separator.
            var textContainsDecimalSeparator = control.Text.IndexOf(keyString) > -1;

            if (!Char.IsControl(e.KeyChar)
                && !isDigit
                && !isDecimalSeparator)
            {
                // Setting Handled drops the character before it reaches the text box.
                e.Handled = true;
            }

            if (isDecimalSeparator
                    && textContainsDecimalSeparator)
            {
                // A second separator would make parseStrippedDouble fail, so it is refused here.
                e.Handled = true;
            }
        }
    }
}
