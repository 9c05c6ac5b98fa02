using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;
using System;
using System.Drawing;
using System.Windows.Forms;
using Keys = System.Windows.Forms.Keys;

namespace FlatGUIFramework
{
    /// <summary>
    /// Selection box with a single-line text field; the text is validated when the user closes the
    /// box with a confirming action.
    /// </summary>
    public abstract class InputTextDialog : SelectActionBox
    {
        #region Constructor

        /// <summary> 
        /// Initializes a new instance of the InputTextDialog class.
        /// </summary>
        /// <param name="title">The title of this GUI element.</param>
        /// <param name="message">The question this GUI element poses to the user.</param>
        /// <param name="inputText">The default value of this value</param>
        /// <param name="inputValidator">The function validating the input request</param>
        /// <param name="keyPressValidator">The function validating user input</param>
        protected InputTextDialog(string title, string message, string inputText, Func<string, string> inputValidator, Func<char, bool> keyPressValidator = null)
        {
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            // TextInputBox must be created before ConstructLayout places it and before the title,
            // message and text are set.
            Initialize();
            ConstructLayout();

            SetTitle(title);
            SetMessage(message);
            TextInputBox.Text = inputText;
            if (keyPressValidator != null)
            {
                TextInputBox.KeyPress += (_, e) =>
                {
                    if (!keyPressValidator(e.KeyChar))
                    {
                        // Handled swallows the character so it never reaches the text box.
                        e.Handled = true;
                    }
                };
            }

            m_inputValidator = inputValidator;
        }

        #endregion

        #region Properties

        public string InputFieldText => TextInputBox.Text;

        /// <summary>
        /// The input content field
        /// </summary>
        protected FlatTextInputBox TextInputBox { get; private set; }

        #endregion

        #region Methods

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // If Shift or Control buttons are pressed simultaneously, the current action will not take place.
            Keys activatedKey = ModifierKeys;

            // Only exactly Shift or exactly Control is matched; combinations such as Ctrl+Shift
            // pass through.
            if (activatedKey == (Keys.Shift) || activatedKey == (Keys.Control))
            {
                return;
            }

            // As long as whitespace keys arent pressed, continue with the current action.
            if (e.KeyChar == ' ')
            {
                return;
            }

            base.OnKeyPress(e);
        }

        /// <summary>
        /// Converts the box position to client coordinates so the error tooltip appears over the
        /// field.
        /// </summary>
        protected Point GetTooltipLocation()
        {
            var pointScreen = TextInputBox.PointToScreen(TextInputBox.Location);
            return PointToClient(pointScreen);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            int actionResult = SelectedActionButton.ActionResult;
            // Result 0 and Cancel close without validation so the user can always leave; any other
            // action must pass the validator.
            if (actionResult != 0 && actionResult != (int)(ActionType.Cancel) && m_inputValidator != null)
            {
                var error = m_inputValidator(TextInputBox.Text);
                if (error != null)
                {
                    // Keeps the form open and shows the error for 3000 ms; a new tooltip is
                    // created each failed attempt.
                    e.Cancel = true;
                    var toolTip = new FlatTooltip();
                    toolTip.Show(error, this, GetTooltipLocation(), 3000);
                    return;
                }
            }
            base.OnFormClosing(e);
        }

        private void Initialize()
        {
            SuspendLayout();
            KeyPreview = true;
            var Basename = nameof(InputTextDialog);
            var Name = GetType().Name;
            TextInputBox = new FlatTextInputBox();
            // Customization is applied first under the shared base name, then under the concrete
            // type's name, so type-specific settings win.
            Customization.Apply(Basename + "InputBox", TextInputBox, string.Empty);
            TextInputBox.Name = Name + "InputBox";
            Customization.Apply(TextInputBox, TextInputBox.Text);
            ResumeLayout();
        }
        #endregion

        #region Attributes

        /// <summary> Validates the entered text, returning an error or null </summary>
        private readonly Func<string, string> m_inputValidator;

        #endregion
    }
}
