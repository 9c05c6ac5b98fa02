using System.Windows.Forms;
using System.Drawing;
using SO.Resources;
using Tools;

namespace Tools
{
/// <summary>
/// a gui dialogue popup asking the user for a single text line input.
/// you may set a dialogue heading, a message, the input label
/// and the initial input text
/// </summary>
public class TextInputDialog : Form
{
    /// <summary>
    /// The <see cref="ResourceManager" /> singleton
    /// instance used to obtain gui localizations.
    /// </summary>
    private static readonly ResourceManager s_resources = ResourceManager.Instance;

    private TextBox m_inputTextBox;

    /// <summary>
    /// Constructs a text input dialog with the given labels
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="inputLabelText"></param>
    /// <param name="inputText"></param>
    public TextInputDialog(string title, string message, string inputLabelText, string inputText)
    {
        var messageLabel = new Label();
        messageLabel.Text = message;
        messageLabel.Location = new Point(20, 20);
        messageLabel.Name = "messageLabel";
        messageLabel.Size = new Size(400, 30);

        // Label for user input
        var inputLabel = new Label();
        inputLabel.Text = inputLabelText;
        inputLabel.Location = new Point(20, 54);
        inputLabel.Name = "inputLabel";
        inputLabel.Size = new Size(70, 30);

        // Text box for user input
        m_inputTextBox = new TextBox();
        m_inputTextBox.Text = inputText;
        m_inputTextBox.Location = new Point(100, 50);
        // The control name differs from the field name; designer-style lookups by name must use
        // this string.
        m_inputTextBox.Name = "m_activationIdTextBox";
        m_inputTextBox.Size = new Size(320, 30);
        m_inputTextBox.TabIndex = 0;

        //  OK Button
        var okButton = new Button();
        okButton.Text = s_resources.OK_Button;
        // Setting DialogResult makes the buttons close a modal ShowDialog with that result without
        // extra handlers.
        okButton.DialogResult = DialogResult.OK;
        okButton.Location = new Point(170, 80);
        okButton.Name = "okButton";
        okButton.Size = new Size(120, 30);
        okButton.TabIndex = 5;
        okButton.UseVisualStyleBackColor = true;

        // Cancel Button
        var cancelButton = new Button();
        cancelButton.Text = s_resources.CancelButton;
        cancelButton.DialogResult = DialogResult.Cancel;
        cancelButton.Location = new Point(300, 80);
        cancelButton.Name = "cancelButton";
        cancelButton.Size = new Size(120, 30);
        cancelButton.TabIndex = 6;
        cancelButton.UseVisualStyleBackColor = true;

        // Add all controls
        Controls.Add(messageLabel);
        Controls.Add(inputLabel);
        Controls.Add(m_inputTextBox);
        Controls.Add(okButton);
        Controls.Add(cancelButton);
        // Enter triggers OK; no CancelButton is assigned, so Escape does not cancel.
        AcceptButton = okButton;

        FormBorderStyle = FormBorderStyle.FixedSingle;
        Icon = SystemIcons.Warning;
        AutoScaleDimensions = new SizeF(6, 13);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SystemColors.Window;

        // The 440x130 client area fits the fixed layout above: controls end at x 420 and y 110.
        ClientSize = new Size(440, 130);
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "TextInputDialog";
        StartPosition = FormStartPosition.CenterScreen;
        Text = title;
        PerformLayout();
        Focus();
    }

    /// <summary>
    /// Gets the text
    /// </summary>
    /// <returns>The text</returns>
    public string GetInput()
    {
        // Returns the text regardless of whether OK or Cancel closed the dialog; check the dialog
        // result first.
        return m_inputTextBox.Text;
    }
}
}
