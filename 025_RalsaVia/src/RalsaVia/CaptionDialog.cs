namespace RalsaVia
{
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Class CaptionDialog implements a dialog box containing a caption.
  /// </summary>
  /// <seealso cref="System.Windows.Forms.Form" />
  public class CaptionDialog : Form
  {
    #region Members

    /// <summary>
    /// The our window edge padding
    /// </summary>
    protected const int ourWindowEdgePadding = 24;

    /// <summary>
    /// The desired amount of padding to use between buttons
    /// </summary>
    protected const int ourButtonPadding = 6;

    /// <summary>
    /// The my title
    /// </summary>
    private string myTitle;

    /// <summary>
    /// The buttons to center when the dialog is resized
    /// </summary>
    protected List<Button> myButtonsToCenter;

    #endregion Members

    #region Methods

    /// <summary>
    /// Initializes a new instance of the <see cref="CaptionDialog"/> class.
    /// </summary>
    public CaptionDialog()
    {
      this.initialize();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CaptionDialog"/> class.
    /// </summary>
    /// <param name="title">The caption bar title (normal window title text).</param>
    /// <param name="caption">The caption text.</param>
    public CaptionDialog(string title, string caption)
    {
      this.initialize();
      // The title is held until Load and applied there, so a null title keeps the designer text.
      this.myTitle = title;

      if (caption != null)
      {
        // A null caption leaves the designer placeholder text in the label.
        this.labelCaption.Text = caption.Trim();
      }
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    private void initialize()
    {
      this.InitializeComponent();
      this.myButtonsToCenter = new List<Button>();
    }

    #region MISC event handling

    /// <summary>
    /// Handles the Load event of the CaptionDialog control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void CaptionDialog_Load(object sender, EventArgs e)
    {
      if (this.myTitle != null)
      {
        this.Text = this.myTitle;
      }

      // size box to fit caption, but at least as wide
      var width1 = TextRenderer.MeasureText(this.Text, System.Drawing.SystemFonts.CaptionFont).Width + 8;
      // The caption needs its own left margin, its measured text width and ourWindowEdgePadding on
      // the right.
      var width2 = this.labelCaption.Left + TextRenderer.MeasureText(this.labelCaption.Text, this.labelCaption.Font).Width + ourWindowEdgePadding;
      this.Width =
      Math.Max(
      this.Width,
      Math.Max(width1, width2));

      // make sure the buttons are positioned correctly
      this.centerButtons(this.myButtonsToCenter);
      // The dialog is centred on its parent only after its final width is set.
      this.CenterToParent();
    }

    /// <summary>
    /// Handles the Resize event of the CaptionDialog control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void CaptionDialog_Resize(object sender, EventArgs e)
    {
      // The buttons are centred before any widening below. If the width then grows, the new Width
      // raises Resize again and they are centred once more.
      this.centerButtons(this.myButtonsToCenter);

      // check the widths of all the controls; make sure the window is big enough for the widest control
      int maxWidth = 0;

      foreach (Control c in this.Controls)
      {
        if (c.Width > maxWidth)
        {
          maxWidth = c.Width;
        }
      }

      // the window should be a tiny bit wider than the widest control (2X the window edge padding)
      int minWindowWidth = maxWidth + 2 * ourWindowEdgePadding;
      // The width only ever grows here, so the Resize this raises finds nothing wider to fix and
      // the chain stops after one more pass.
      this.Width = minWindowWidth > this.Width ? minWindowWidth : this.Width;
    } // CaptionDialog_Resize

    #endregion MISC event handling

    /// <summary>
    /// Centers the buttons.
    /// </summary>
    /// <param name="buttonsToCenter">The buttons to center.</param>
    protected void centerButtons(List<Button> buttonsToCenter)
    {
      if (buttonsToCenter == null)
      {
        return;
      }

      // the window isn't visible yet, so we can't get the real dimensions; instead, calculate what they will be
      int count = 1;

      int totalWidth = 0;
      foreach (Button b in buttonsToCenter)
      {
        totalWidth += b.Width;

        // Padding goes only between buttons, never after the last one.
        if (count < buttonsToCenter.Count)
        {
          totalWidth += ourButtonPadding;
        }

        count++;
      }

      // With a 300-pixel form and two 75-pixel buttons, totalWidth is 75 + 6 + 75 = 156, so the
      // buttons start at 72 and 153. If the buttons are wider than the form, the offset goes
      // negative.
      int offset = (this.Width - totalWidth) / 2;
      foreach (Button b in buttonsToCenter)
      {
        b.Left = offset;
        offset += ourButtonPadding + b.Width;
      }
    }

    #region Designer-generated code

    #region Windows Form Designer generated code

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
      {
        this.components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.labelCaption = new System.Windows.Forms.Label();
      this.SuspendLayout();

      // labelCaption
      this.labelCaption.AutoSize = true;
      this.labelCaption.Location = new System.Drawing.Point(12, 18);
      this.labelCaption.Name = "labelCaption";
      this.labelCaption.Size = new System.Drawing.Size(225, 13);
      this.labelCaption.TabIndex = 100;
      this.labelCaption.Text = "Please enter the information: (user-determined)";

      // CaptionDialog
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(262, 114);
      this.ControlBox = false;
      this.Controls.Add(this.labelCaption);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "CaptionDialog";
      this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
      this.Text = "Caption Dialog (this is user-determined)";
      this.Load += new System.EventHandler(this.CaptionDialog_Load);
      this.Resize += new System.EventHandler(this.CaptionDialog_Resize);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Required designer variable.
    /// </summary>
    protected System.Windows.Forms.Label labelCaption;
    #endregion Windows Form Designer generated code
    #endregion Designer-generated code

    #endregion Methods
  } // CaptionDialog
} // namespace
