/*
 * Base for about dialogs. It creates a read-only, multi-line, vertically scrolling text box and a
 * logo picture box, each passed through Customization, and lets callers append lines to the text
 * box.
 */
using System.Windows.Forms;
using ActivityControl.Actions;
using ActivityGUIElements.FlatGUI;

namespace FlatGUIFramework
{
    public abstract class AboutDialog : SelectActionBox
    {
        protected PictureBox PictureBoxLogo { get; private set; }
        protected FlatTextInputBox TextBox { get; private set; } 

        protected AboutDialog()
        {
            // This runs in the base constructor, so both controls already exist when a derived
            // constructor lays them out.
            this.Initialize();
        }

        public void AddNewLine() => this.TextBox.AppendText(System.Environment.NewLine);

        public void AddInformationString(string info)
        {
            this.TextBox.AppendText(info);
            // Each info string ends with a newline, so consecutive calls give one line each.
            this.AddNewLine();
        }

        private void Initialize()
        {
            this.Name = "AboutDialog";
            this.TextBox = new FlatTextInputBox();
            Customization.Apply("AboutDialogTextBox", this.TextBox);
            this.TextBox.Multiline = true;
            this.TextBox.ReadOnly = true;
            this.TextBox.ScrollBars = ScrollBars.Vertical;
            this.PictureBoxLogo = new PictureBox();
            Customization.Apply("AboutDialogPictureBox", this.PictureBoxLogo);
        }
    }
}
