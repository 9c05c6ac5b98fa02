/*
 * A path text box for folders that can be filled from a folder browser dialog and that warns when
 * the folder is missing, without blocking. Browse seeds the dialog from the directory part of the
 * current text, falls back to BrowseDirectory, and writes the chosen folder back with a trailing
 * separator. On validation the text is trimmed and given a trailing separator. Path turns the same
 * text into a FolderPath, or null when that fails.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using BelvoVex;


namespace RalsaVia
{
  
    /// <summary>
    /// <em>(RalsaVia)</em>
    /// <br><strong>class FolderPathTextBox</strong>
    /// <p>Implements a folder path input box</p>
    /// </summary>
    public class FolderPathTextBox : PathTextBox
    {
        private FolderBrowserDialog myFolderBrowser;
        private FolderPath myBrowseDirectory;

        public FolderPathTextBox() : base()
        {
            myFolderBrowser = new FolderBrowserDialog();
            myFolderBrowser.ShowNewFolderButton = false;
            myBrowseDirectory = null;
        }

        public string BrowsingPrompt
        {
            get { return myFolderBrowser.Description; }
            set { myFolderBrowser.Description = value; }
        }

        public FolderPath BrowseDirectory
        {
            get { return myBrowseDirectory; }
            set { myBrowseDirectory = value; }
        }

        public override bool Browse()
        {
            FolderPath databaseFolder = null;

            try
            {
                // For "C:\a\b\" GetDirectoryName gives "C:\a\b", but for "C:\a\b" it gives "C:\a",
                // so text without a trailing separator opens the dialog at its parent.
                if (null != Text && 0 < Text.Trim().Length &&
                    Directory.Exists(System.IO.Path.GetDirectoryName(Text.Trim())))
                {
                    databaseFolder = new FolderPath(System.IO.Path.GetDirectoryName(Text.Trim()));
                }
            }
            catch (Exception)
            {
                // Malformed path text makes the Path calls throw; the dialog then starts from
                // BrowseDirectory, or from an empty path when that is null too.
                databaseFolder = null;
            }
            myFolderBrowser.SelectedPath = null != databaseFolder ? databaseFolder.Path :
                null != myBrowseDirectory ? myBrowseDirectory.Path : "";

            if (DialogResult.OK == myFolderBrowser.ShowDialog())
            {
                Text = FolderPath.EnsureDirectorySeparatorAtEnd(myFolderBrowser.SelectedPath);
                Select(Text.Length, 0);
                // Setting Text raises TextChanged only when the value differs, so this explicit
                // call notifies listeners even when the same folder is chosen again.
                broadcastUpdate();
            }

            // True is returned whether the dialog was accepted or cancelled.
            return true;
        }

        public FolderPath Path
        {
            get
            {
                try
                {
                    return new FolderPath(Text.Trim());
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }


        #region Overloaded functions
        protected override void OnValidating(CancelEventArgs e)
        {
            if (null != Text && 0 < Text.Trim().Length &&
                !Directory.Exists(Text.Trim()))
            {
                // The missing-folder tooltip is only a warning; e.Cancel is left untouched, so
                // focus may still leave the box.
                toolTipErrorDisplayer.Active = true;
                toolTipErrorDisplayer.ToolTipTitle = "Folder does not exist";
                toolTipErrorDisplayer.ToolTipIcon = ToolTipIcon.Warning;
                toolTipErrorDisplayer.Show(string.Empty, this, 0);
                toolTipErrorDisplayer.Show(string.Format("The folder \"{0}\" does not exist!", Text),
                    this, 3000);
            }

            base.OnValidating(e);
        }

        protected override void OnValidated(EventArgs e)
        {
            Text = FolderPath.EnsureDirectorySeparatorAtEnd(Text.Trim());
            base.OnValidated(e);
        }

        protected override bool checkTextValid(string controlText)
        {
            return true;
        }

        protected override bool isPathValid(string path)
        {
            try
            {
                // Any exception from building the FolderPath or checking it yields false.
                return new FolderPath(path).FolderExists();
            }
            catch
            {
            }

            return false;
        }
        #endregion
    }
}
