using System;
using System.IO;
using System.Windows.Forms;
using SO_Text;

namespace RalsaVia {
    /// <summary>
    /// TextBox to enter the path to a file or folder
    /// </summary>
    public abstract class PathTextBox : FilteringTextBox {

        #region == Constructor ==
        
        public PathTextBox() {
            // The false argument to SetFilter is passed as is; the filter blocks characters that
            // Path.GetInvalidPathChars reports.
            SetFilter(new TextFilter(Path.GetInvalidPathChars()), false);
            AllowDrop = true;
        }


        #endregion
        #region == Functions ==

        /// <summary>
        /// Compute if the input represents a valid path
        /// </summary>
        protected abstract bool isPathValid(String path);
        /// <summary>
        /// Browse for a location to fill the textbox with the path
        /// </summary>
        /// <returns>True if the location changed, false otherwise</returns>
        public virtual bool Browse() {
            return false;
        }

        #endregion
        #region == Event Handlers ==

        protected override void OnKeyPress(KeyPressEventArgs e) {
            // Enter arrives as character code 13, which equals Keys.Enter, so the cast matches it.
            // Handled is set from Browse's result, so when the location did not change the key
            // still passes through.
            if (ModifierKeys == Keys.None && Keys.Enter == (Keys)e.KeyChar)
                e.Handled = Browse();
            base.OnKeyPress(e);
        }
        protected override void OnValidated(EventArgs e) {
            base.OnValidated(e);
            // An empty text needs no caret move.
            if (Text != null && Text.Length > 0) {
                // Makes the end of the text visible!
                Select(Text.Length, 0);
            }
        }
        protected override void OnDoubleClick(EventArgs e) {
            Browse();
            base.OnDoubleClick(e);
        }
        protected override void OnDragEnter(DragEventArgs drgevent) {
            // Effect stays at its default unless exactly one path passes isPathValid, so multiple
            // files or an invalid path show the no-drop cursor.
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop)) {
                String[] files = (String[])drgevent.Data.GetData(DataFormats.FileDrop);
                // One single valid path accepted
                if (1 == files.Length && isPathValid(files[0]))
                    drgevent.Effect = DragDropEffects.Copy;
            }
            base.OnDragEnter(drgevent);
        }
        protected override void OnDragDrop(DragEventArgs drgevent) {
            if (drgevent.Data.GetDataPresent(DataFormats.FileDrop)) {
                String[] files = (String[])drgevent.Data.GetData(DataFormats.FileDrop);
                // One single valid path accepted
                if (1 == files.Length && isPathValid(files[0])) {
                    // The same one-path rule as OnDragEnter is checked again, because the drop
                    // reads the data anew.
                    Text = files[0];
                    SelectionStart = 0;
                    SelectionLength = Text.Length;
                }
            }
            base.OnDragDrop(drgevent);
        }
        
        #endregion
    }
}
