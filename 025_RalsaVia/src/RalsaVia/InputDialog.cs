/*
 * A modal prompt for one line of text built on CaptionDialog, with a FilteringTextBox and OK and
 * Cancel buttons. Constructors cap the input length and may set a password character. On Load the
 * box and form are widened to fit MaxLength worst-case characters, and the button captions come
 * from s_resources. Each text change enables OK only for non-blank text, and validation runs the
 * optional InputVerifier, keeping focus in the box on a mismatch. Cancel does not cause
 * validation, so it can close the dialog whatever the text holds.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using SO.Resources;
using SO_Text;


namespace RalsaVia
{
    /// <summary>
    /// <em>(RalsaVia)</em>
    /// <br><strong>class InputDialog : CaptionDialog</strong>
    /// <p>Creates an InputDialog object that prompts for a single line of text,
    /// optionally limited by an SO_Text.TextFilter and verified by a regular expression.</p>
    /// </summary>
    public class InputDialog : CaptionDialog
    {
        private static readonly SO.Resources.ResourceManager s_resources = SO.Resources.ResourceManager.Instance;

        private Regex myInputVerifier;
        private string myInvalidInputFormatNotification;

        #region Constructors
        public InputDialog(string title, string caption) : base(title, caption)
        {
            // The limit of 20 characters replaces the designer's MaxLength of 300; '\0' passes no
            // password character.
            initialize(20, '\0');
        }

        public InputDialog(string title, string caption, uint numCharsMaxInput) :
            base(title, caption)
        {
            initialize(numCharsMaxInput, '\0');
        }

        /// <summary>
        /// Shared setup for the two shorter constructors. It builds the controls, applies the
        /// length cap, clears the verifier and its message, and registers both buttons with the
        /// inherited myButtonsToCenter list.
        /// </summary>
        private void initialize(uint numCharsMaxInput, char passwordChar)
        {
            InitializeComponent();
            filteringTextBoxInput.MaxLength = (int)numCharsMaxInput;
            if (0 != filteringTextBoxInput.PasswordChar && !char.IsWhiteSpace(passwordChar))
            {
                filteringTextBoxInput.PasswordChar = passwordChar;
            }
            filteringTextBoxInput.WordWrap = !char.IsWhiteSpace(passwordChar);
            myInputVerifier = null;
            myInvalidInputFormatNotification = null;
            myButtonsToCenter.Add(buttonOK);
            myButtonsToCenter.Add(buttonCancel);
        }

        /// <summary>
        /// Calls InitializeComponent itself, then the four-argument initialize overload, which also
        /// sets the window title from title.
        /// </summary>
        public InputDialog(string title, string caption, uint numCharsMaxInput,
            char passwordChar) : base(title, caption)
        {
            InitializeComponent();
            initialize(title, caption, numCharsMaxInput, passwordChar);
        }

        /// <param name="newFilter">The text filter to impose on the displayable [editable] text of this dialog component</param>
        /// <param name="isInclusive">True if the new TextFilter is to be in Inclusive mode; false for Exclusive mode</param>
        public void SetTextFilter(TextFilter newFilter, bool isInclusive)
        {
            filteringTextBoxInput.SetFilter(newFilter, isInclusive);
        }

        /// <returns>The regular expression tester that verifies input</returns>
        public Regex InputVerifier
        {
            get { return myInputVerifier; }
            set { myInputVerifier = value; }
        }

        /// <returns>
        /// The message to be shown if the input fails the regular expression
        /// test member InputVerifier of this class.
        /// </returns>
        public string InvalidInputFormatNotification
        {
            get { return myInvalidInputFormatNotification; }
            set { myInvalidInputFormatNotification = value; }
        }

        /// <returns>The text input to this dialog box in the FilteringTextBox</returns>
        public string Input
        {
            // Leading and trailing spaces are never returned, even while the box itself still
            // holds them.
            get { return filteringTextBoxInput.Text.Trim(); }
            set
            {
                // Example with an inclusive filter of "0123456789": " 12a3 " trims to "12a3" and
                // filters to "123". A null value becomes empty.
                string sanitizedText = null == value ? "" : value.Trim();
                if (null != filteringTextBoxInput.Filter && filteringTextBoxInput.IsFilterInclusive)
                {
                    sanitizedText = filteringTextBoxInput.Filter.ExtractFilterCharactersFrom(sanitizedText);
                }
                else if (null != filteringTextBoxInput.Filter)
                {
                    sanitizedText = filteringTextBoxInput.Filter.RemoveFilterCharactersFrom(sanitizedText);
                }
                // The length is checked after filtering, so removed characters don't count. A
                // result that is too long throws and leaves the box's text unchanged.
                if (sanitizedText.Length > filteringTextBoxInput.MaxLength)
                {
                    throw new ArgumentOutOfRangeException(String.Format("The input value may only be as {0} characters",
                        filteringTextBoxInput.MaxLength));
                }
                filteringTextBoxInput.Text = sanitizedText;
            }
        }

        /// <summary>
        /// Sets the form title from title. A whitespace passwordChar leaves PasswordChar as it is
        /// and turns word wrap on; any other character masks the input and turns word wrap off.
        /// </summary>
        private void initialize(string title, string caption, uint numCharsMaxInput,
            char passwordChar)
        {
            Text = title;
            filteringTextBoxInput.MaxLength = (int)numCharsMaxInput;
            if (!char.IsWhiteSpace(passwordChar))
            {
                filteringTextBoxInput.PasswordChar = passwordChar;
            }
            filteringTextBoxInput.WordWrap = !char.IsWhiteSpace(passwordChar);
            myInputVerifier = null;
            myInvalidInputFormatNotification = null;
        }
        #endregion

        #region Handlers (Overloaded and otherwise)
        private void InputDialog_Load(object sender, EventArgs e) 
        {
            string passwordPeekText = "";
            // The password character, or "X" when none is set or it is blank, stands in for each
            // character the box could show.
            string passWorD = 0 == filteringTextBoxInput.PasswordChar || 
                char.IsWhiteSpace(filteringTextBoxInput.PasswordChar) ? "X" :
                filteringTextBoxInput.PasswordChar.ToString();
            int width;
            int formBoundarySize;
            for (int i = 0; i < filteringTextBoxInput.MaxLength; i++)
            {
                passwordPeekText += passWorD; // Generalizes the widest possible text input value.
            }

            width = TextRenderer.MeasureText(passwordPeekText, filteringTextBoxInput.Font).Width;
            // Adds 24 pixels of margin past the box. For example, with the designer's Left of 15
            // and a measured width of 140, the form needs 179 pixels. The form is only ever
            // widened, never narrowed.
            formBoundarySize = filteringTextBoxInput.Left + width + 24;
            if (formBoundarySize > Width)
            {
                Width = formBoundarySize;
            }
            filteringTextBoxInput.Width = width;
            filteringTextBoxInput.Top = labelCaption.Bottom + 8;
            // Height is stacked from the box's bottom: an 18-pixel gap, then the OK button's
            // height, then 58 pixels more.
            Height = filteringTextBoxInput.Bottom + 18 + buttonOK.Height + 58;
            buttonOK.Text = s_resources.OK_Button;
            buttonCancel.Text = s_resources.CancelButton;
            filteringTextBoxInput.Focus();
            // Running updateInterface here makes OK start disabled when the dialog opens with
            // blank input.
            updateInterface();
        }

        private void filteringTextBoxInput_TextChanged(object sender, EventArgs e)
        {
            updateInterface();
        }

        private void filteringTextBoxInput_Validating(object sender, CancelEventArgs e)
        {
            if (null != myInputVerifier)
            {
                // Regex.Match succeeds when the pattern occurs anywhere in the trimmed text, so a
                // pattern needs ^ and $ to test the whole input.
                if (!myInputVerifier.Match(filteringTextBoxInput.Text.Trim()).Success)
                {
                    // A custom InvalidInputFormatNotification is used as a format string, so a {0}
                    // in it receives the untrimmed text.
                    MessageBox.Show(string.Format(null == myInvalidInputFormatNotification ?
                        "The text \"{0}\" is not of a valid format" : myInvalidInputFormatNotification, filteringTextBoxInput.Text),
                        "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Cancelling keeps focus in the box. The Cancel button is exempt because its
                    // CausesValidation is false.
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region Private helpers
        private void updateInterface()
        {
            // Whitespace-only text counts as empty and leaves OK disabled.
            buttonOK.Enabled = 0 < filteringTextBoxInput.Text.Trim().Length;
            buttonOK.Invalidate();
        }
        #endregion

        #region IDisposable Interface
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (null != components)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Designer Components and Generated Code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FilteringTextBox filteringTextBoxInput;
        private Button buttonOK;
        private Button buttonCancel;

        /// <summary>
        /// Required method for Designer support; don't modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.filteringTextBoxInput = new FilteringTextBox();
            this.buttonOK = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // filteringTextBoxInput
            // 
            this.filteringTextBoxInput.Location = new System.Drawing.Point(15, 39);
            this.filteringTextBoxInput.MaxLength = 300;
            this.filteringTextBoxInput.Name = "filteringTextBoxInput";
            this.filteringTextBoxInput.Size = new Size(235, 20);
            this.filteringTextBoxInput.TabIndex = 1001;
            this.filteringTextBoxInput.TextChanged += new EventHandler(this.filteringTextBoxInput_TextChanged);
            this.filteringTextBoxInput.Validating += new CancelEventHandler(this.filteringTextBoxInput_Validating);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(73, 77);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 10101;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.CausesValidation = false;
            this.buttonCancel.Location = new System.Drawing.Point(154, 77);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 10102;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // InputDialog
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(284, 115);
            this.Controls.Add(buttonCancel);
            this.Controls.Add(buttonOK);
            this.Controls.Add(filteringTextBoxInput);
            this.Name = "InputDialog";
            this.Text = "Input Dialog (this is user-determined)";
            this.Load += new EventHandler(this.InputDialog_Load);
            this.Controls.SetChildIndex(this.labelCaption, 0);
            this.Controls.SetChildIndex(this.filteringTextBoxInput, 0);
            this.Controls.SetChildIndex(buttonOK, 0);
            this.Controls.SetChildIndex(buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
