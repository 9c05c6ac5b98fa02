/*
 * A dialog that lets the user type or browse for a folder path and hands it back only on
 * confirmation. Callers configure it through write-only properties before showing it. Every text
 * change re-parses the path and enables OK only when it parses and, if existence is enforced, the
 * folder exists. After closing, ChosenPath re-reads the box only when the result is OK.
 */
namespace RalsaVia
{
	using System;
	using System.Windows.Forms;
	using SO.Resources;
	using BelvoVex;

	public class SelectFolderPathForm : Form
	{
		/// <summary>
		/// Shared instance that supplies the localized OK and Cancel captions applied in the Load
		/// handler.
		/// </summary>
		private static readonly ResourceManager s_resources = ResourceManager.Instance;
		private const int ourDistanceBetweenButtons = 6;

		public SelectFolderPathForm()
		{
			InitializeComponent();
		}

		public string Title
		{
			set { Text = value; }
		}

		public string Prompt
		{
			set { labelPrompt.Text = value; }
		}

		public FolderPath OriginalPath
		{
			// A null starting path leaves the box empty.
			set { folderPathTextBoxChosenPath.Text = (null == value) ? "" : value.Path; }
		}

		public bool IsFolderExistenceToBeEnforced
		{
			set { myIsFolderExistenceToBeEnforced = value; }
		}

		public bool IsPathTextDirectlyEditable
		{
			set { folderPathTextBoxChosenPath.Enabled = value; }
		}

		public bool IsCancellable
		{
			// Load and resizeWindow read buttonCancel.Enabled, so set this before the form is
			// shown; false also removes the title-bar close box.
			set
			{
				ControlBox = value;
				buttonCancel.Visible = value;
				buttonCancel.Enabled = value;
			}
		}

		public string PathDescription
		{
			set { folderPathTextBoxChosenPath.BrowsingPrompt = value; }
		}

		private void SelectPathForm_Load(object sender, EventArgs e)
		{
			updateInterface();

			buttonOK.Text = s_resources.OK_Button;
			buttonCancel.Text = s_resources.CancelButton;

			// Escape is bound to Cancel only when Cancel is enabled.
			if (buttonCancel.Enabled)
				CancelButton = buttonCancel;

			resizeWindow();

			CenterToParent();
		}

		private void SelectPathForm_Resize(object sender, EventArgs e)
		{
			resizeWindow();
		}

		private void resizeWindow()
		{
			if (buttonCancel.Enabled)
			{
				// Centers the pair: with Width 456 and 90-wide buttons, OK.Left = (456-90-6-90)/2
				// = 135 and Cancel.Left = 225+6 = 231.
				buttonOK.Left = (Width - buttonOK.Width - ourDistanceBetweenButtons - buttonCancel.Width) / 2;
				buttonCancel.Left = buttonOK.Right + ourDistanceBetweenButtons;
			}
			else
			{
				buttonOK.Left = (Width - buttonOK.Width) / 2;
			}
		}

		private void buttonBrowse_Click(object sender, EventArgs e)
		{
			folderPathTextBoxChosenPath.Browse();
		}

		private void folderPathTextBoxChosenPath_TextChanged(object sender, EventArgs e)
		{
			updateInterface();
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			FolderPath path = null;
			try
			{
				// The Path getter can throw on text it cannot parse; the message is shown and the
				// dialog stays open.
				path = folderPathTextBoxChosenPath.Path;
			}
			catch (Exception exception)
			{
				MessageBox.Show(exception.Message, "Invalid Path", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}

			if (null == path)
				return;

			DialogResult = DialogResult.OK;
			Close();
		}

		public FolderPath ChosenPath
		{
			get
			{
				// Null unless the dialog closed with OK.
				if (DialogResult.OK != DialogResult)
					return null;

				return folderPathTextBoxChosenPath.Path;
			}
		}

		private void updateInterface()
		{
			FolderPath path = null;
			try
			{
				path = folderPathTextBoxChosenPath.Path;
			}
			catch (Exception)
			{
			}

			// A parse failure swallowed above leaves path null, so OK stays disabled.
			buttonOK.Enabled = (null != path) && (!myIsFolderExistenceToBeEnforced || (folderPathTextBoxChosenPath.Path.FolderExists()));
		}

		// Dispose of the designer generated controls.
		protected override void Dispose(bool disposing)
		{
			if (disposing && (null != components))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			buttonBrowse = new Button();
			labelPrompt = new Label();
			buttonOK = new Button();
			buttonCancel = new Button();
			folderPathTextBoxChosenPath = new FolderPathTextBox();
			SuspendLayout();
			// 
			// buttonBrowse
			// 
			buttonBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			buttonBrowse.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
			buttonBrowse.Location = new System.Drawing.Point(394, 35);
			buttonBrowse.Name = "buttonBrowse";
			buttonBrowse.Size = new System.Drawing.Size(28, 22);
			buttonBrowse.TabIndex = 122;
			buttonBrowse.Text = "...";
			buttonBrowse.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			buttonBrowse.UseVisualStyleBackColor = true;
			buttonBrowse.Click += buttonBrowse_Click;
			// 
			// labelPrompt
			// 
			labelPrompt.AutoSize = true;
			labelPrompt.Location = new System.Drawing.Point(13, 20);
			labelPrompt.Name = "labelPrompt";
			labelPrompt.Size = new System.Drawing.Size(115, 13);
			labelPrompt.TabIndex = 101;
			labelPrompt.Text = "Please select the path:";
			// 
			// buttonOK
			// 
			buttonOK.Anchor = (AnchorStyles.Bottom);
			buttonOK.Location = new System.Drawing.Point(135, 82);
			buttonOK.Name = "buttonOK";
			buttonOK.Size = new System.Drawing.Size(90, 24);
			buttonOK.TabIndex = 201;
			buttonOK.Text = "&OK";
			buttonOK.UseVisualStyleBackColor = true;
			buttonOK.Click += buttonOK_Click;
			// 
			// buttonCancel
			// 
			buttonCancel.Anchor = (AnchorStyles.Bottom);
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new System.Drawing.Point(231, 82);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Size = new System.Drawing.Size(90, 24);
			buttonCancel.TabIndex = 201;
			buttonCancel.Text = "&Cancel";
			buttonCancel.UseVisualStyleBackColor = true;
			buttonCancel.Click += buttonCancel_Click;
			// 
			// folderPathTextBoxChosenPath
			// 
			folderPathTextBoxChosenPath.AllowDrop = true;
			folderPathTextBoxChosenPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			folderPathTextBoxChosenPath.BrowseDirectory = null;
			folderPathTextBoxChosenPath.BrowsingPrompt = "";
			folderPathTextBoxChosenPath.Enabled = false;
			folderPathTextBoxChosenPath.Location = new System.Drawing.Point(16, 36);
			folderPathTextBoxChosenPath.Name = "folderPathTextBoxChosenPath";
			folderPathTextBoxChosenPath.Size = new System.Drawing.Size(372, 20);
			folderPathTextBoxChosenPath.TabIndex = 121;
			folderPathTextBoxChosenPath.TextChanged += folderPathTextBoxChosenPath_TextChanged;
			// 
			// SelectFolderPathForm
			// 
			AcceptButton = buttonOK;
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(440, 118);
			Controls.Add(buttonCancel);
			Controls.Add(buttonOK);
			Controls.Add(labelPrompt);
			Controls.Add(buttonBrowse);
			Controls.Add(folderPathTextBoxChosenPath);
			MaximizeBox = false;
			MaximumSize = new System.Drawing.Size(800, 156);
			MinimizeBox = false;
			MinimumSize = new System.Drawing.Size(456, 156);
			Name = "SelectFolderPathForm";
			Text = "Path Selection";
			Load += SelectPathForm_Load;
			Resize += SelectPathForm_Resize;
			ResumeLayout(false);
			PerformLayout();
		}

		#region Member Variables
		/// <summary>
		/// False by default, so any parsable path enables OK.
		/// </summary>
		private bool myIsFolderExistenceToBeEnforced = false;

		private System.ComponentModel.IContainer components;

		private FolderPathTextBox folderPathTextBoxChosenPath;

		private System.Windows.Forms.Button buttonBrowse;

		private System.Windows.Forms.Label labelPrompt;

		private System.Windows.Forms.Button buttonOK;

		private System.Windows.Forms.Button buttonCancel;
		#endregion
		#endregion
	}
}
