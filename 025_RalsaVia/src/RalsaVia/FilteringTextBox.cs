using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using SO_Text;


namespace RalsaVia
{
    /// <summary>
    /// <em>(RalsaVia)</em>
    /// <br><strong>class FilteringTextBox : TextBox</strong>
    /// <p>Creates a .NET Windows Form control that limits the user
    /// inputs to the TextBox display of said control according to an
    /// instance of SO_Text.TextFilter.  Thus, it filters characters from display
    /// that may not be desired in a number of circumstances, such as only numbers
    /// or a subset of the (printable) ASCII texts to be shown.</p>
    /// </summary>
    public class FilteringTextBox : TextBox
    {
        #region Constants
        /// <summary>
        /// Key messages checked before the control sees them, so a rejected key is dropped rather
        /// than undone.
        /// </summary>
        protected const int WM_KEYDOWN = 0x100;	// 256 -- The WM_KEYDOWN message.
        protected const int WM_PASTE = 0x0302;		// 770 -- The WM_PASTE message.
        #endregion

        #region Members
        private List<EventHandler> myUpdateListeners;
        private TextFilter myTextFilter;
        private bool myIsFilterInclusive; // Is the filter inclusive or exclusive?
        #endregion

        public FilteringTextBox() : base()
        {
            InitializeComponent();
            myUpdateListeners = new List<EventHandler>();
            myTextFilter = null;
            myIsFilterInclusive = false;
        }

        /// <summary>
        /// <p>Retrieves the current SO_Text.TextFilter that is set to filter
        /// characters in this FilteringTextBox.</p>
        /// </summary>
        /// <returns>The TextFilter set for the FilteringTextBox</returns>
        public TextFilter Filter
        {
            get { return myTextFilter; }
        }


        /// <summary>
        /// <p>Determines whether a TextFilter is in inclusive or exclusive mode.
        /// Inclusive mode indicates that the characters in the TextFilter are to
        /// be allowed as input to the FilteringTextBox and only these to be shown
        /// in the TextBox.  Exclusive mode is the opposite way, of course.</p>
        /// </summary>
        /// <returns>true for character inclusion, false for character exclusion</returns>
        public bool IsFilterInclusive
        {
            get { return myIsFilterInclusive;  }
        }

        /// <param name="newFilter">The TextFilter to be set for the FilteringTextBox</param>
        /// <param name="isInclusive">Inclusion mode is set with this boolean member (true) rather than exclusion (false)</param>
        /// <returns>void; no result</returns>
        public void SetFilter(TextFilter newFilter, bool isInclusive)
        {
            myTextFilter = newFilter;
            myIsFilterInclusive = isInclusive;
            if (null == myTextFilter)
            {
                return;
            }
            if (myIsFilterInclusive)
            {
                Text = myTextFilter.ExtractFilterCharactersFrom(Text);
            }
            else
            {
                Text = myTextFilter.RemoveFilterCharactersFrom(Text);
            }
        }


        /// <summary>
        /// <p>Adds an EventHandler to the listeners registered for notification
        /// of any updates to the control (currently, this is only the TextChanged event).</p>
        /// </summary>
        /// <param name="updateListenerToAdd">Event handler to add to notification list of this control</param>
        /// <returns>void; no result</returns>
        public void AddUpdateListener(EventHandler updateListenerToAdd)
        {
            myUpdateListeners.Add(updateListenerToAdd);
        }

        /// <summary>
        /// <p>Removes an EventHandler from the listeners registered for notification
        /// of any updates to the control (currently, this is only the TextChanged event).</p>
        /// </summary>
        /// <param name="updateListenerToRemove">Event handler to remove from notification list of this control</param>
        /// <returns>void; no result</returns>
        public void RemoveUpdateListener(EventHandler updateListenerToRemove)
        {
            myUpdateListeners.Remove(updateListenerToRemove);
        }

        #region Properties
        public ToolTip ErrorDisplayer
        {
            get { return toolTipErrorDisplayer; }
        }
        #endregion

        #region Overloaded functions
        /// <summary>
        /// Returning true marks the message as handled and drops the key; returning false passes it
        /// on to normal processing without the base preprocessing.
        /// </summary>
        public override bool PreProcessMessage(ref Message msg)
        {
            if (null == myTextFilter || WM_KEYDOWN != msg.Msg)
                return base.PreProcessMessage(ref msg);

            Keys keyCode = (Keys)msg.WParam.ToInt32();
            // Tab and Escape keep going through the base so focus moves and dialog cancel still
            // work whatever the filter holds.
            if (Keys.Tab == keyCode || Keys.Escape == keyCode)
            {
                return base.PreProcessMessage(ref msg);
            }

            if (isKeyAllowed(keyCode))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (WM_PASTE == m.Msg)
            {
                // Only the text form of the clipboard is read; other clipboard data gives null and
                // the paste goes ahead unchanged.
                string textToPaste = (string)Clipboard.GetDataObject().GetData(typeof(string));
                if (null != textToPaste && 0 < textToPaste.Length)
                {
                    string allowedCharacters = "";
                    string disallowedCharacters = "";
                    foreach (char c in textToPaste.ToCharArray())
                    {
                        if (isCharacterAllowed(c))
                        {
                            allowedCharacters += c.ToString();
                        }
                        else
                        {
                            // Rejected characters are shown separated by spaces, so "a#b" with
                            // only letters allowed lists "#".
                            if (0 < disallowedCharacters.Length)
                                disallowedCharacters += " ";
                            disallowedCharacters += c.ToString();
                        }
                    }

                    if (0 < disallowedCharacters.Length)
                    {
                        // When no character of the paste passes the filter, the message is
                        // swallowed and the text box is left unchanged.
                        bool nothingPasted = (1 > allowedCharacters.Length);

                        // Showing an empty tip first hides any tip still showing, so the new title
                        // and icon take effect on the next Show.
                        toolTipErrorDisplayer.Show(string.Empty, this, 0);
                        toolTipErrorDisplayer.Active = true;
                        toolTipErrorDisplayer.ToolTipTitle = nothingPasted ? "Paste Failed" : "Invalid Characters";
                        toolTipErrorDisplayer.ToolTipIcon = nothingPasted ? ToolTipIcon.Error : ToolTipIcon.Warning;

                        toolTipErrorDisplayer.Show(string.Format("The following pasted character" +
                            (disallowedCharacters.Length > 1 ? "s are" : " is") + " not valid:  {0}", disallowedCharacters),
                            this, 2000);

                        if (nothingPasted)
                        {
                            m.Result = IntPtr.Zero;
                            return;
                        }
                    }

                    // The whole resulting text is checked, not just the pasted part, so subclasses
                    // can reject a paste that would make the text invalid as a whole.
                    if (!checkTextValid(getTextAfterPaste(allowedCharacters)))
                    {
                        toolTipErrorDisplayer.Active = true;
                        toolTipErrorDisplayer.ToolTipTitle = "Paste failed";
                        toolTipErrorDisplayer.ToolTipIcon = ToolTipIcon.Error;
                        toolTipErrorDisplayer.Show(string.Empty, this, 0);
                        toolTipErrorDisplayer.Show(string.Format("The would-be resulting text is not valid: \"{0}\"", getTextAfterPaste(textToPaste)),
                            this, 2000);

                        m.Result = IntPtr.Zero;

                        return;
                    }
                    else
                    {
                        // The clipboard is replaced with the filtered text before the base handles
                        // the paste, so the base inserts only allowed characters and the user's
                        // clipboard keeps the filtered form afterwards.
                        Clipboard.SetDataObject(allowedCharacters);
                    }
                }
            }

            base.WndProc(ref m);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // A handler that already marked the key handled wins; the filter is not consulted.
            if (e.Handled)
                return;

            if (null == e)
            {
                e.Handled = true;
                return;
            }

            if (!isCharacterAllowed(e.KeyChar))
            {
                toolTipErrorDisplayer.Active = true;
                toolTipErrorDisplayer.ToolTipTitle = "Invalid Character";
                toolTipErrorDisplayer.ToolTipIcon = ToolTipIcon.Error;
                toolTipErrorDisplayer.Show(string.Empty, this, 0);
                toolTipErrorDisplayer.Show(string.Format("The character \"{0}\" is not allowed here", e.KeyChar.ToString()), 
                    this, 1000);

                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// Update listeners are called on every text change, including changes made by the filter
        /// itself.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            broadcastUpdate();
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // In exclusive mode, characters that got in some other way are removed again before
            // validation.
            if (!myIsFilterInclusive && null != myTextFilter)
            {
                Text = myTextFilter.RemoveFilterCharactersFrom(Text);
            }
            base.OnValidating(e);
        }

        /// <summary>
        /// Leading and trailing whitespace is dropped every time focus leaves, which raises
        /// TextChanged again.
        /// </summary>
        protected override void OnLeave(EventArgs e)
        {
            Text = Text.Trim();
            base.OnLeave(e);
        }
        #endregion


        #region Overridable functions
        /// <summary>
        /// <p>Determines if the text that would result from a paste operation
        /// passes validation; override to address particular requirements of validation.</p>
        /// </summary>
        /// <param name="controlText">The text used for validation check.</param>
        /// <returns>True means pass; false makes the paste fail</returns>
        protected virtual bool checkTextValid(string controlText)
        {
            return true;
        }

        /// <summary>
        /// <p>Determines whether a virtual key pressed in the text box is to be
        /// processed.  Editing and navigation keys, and the clipboard and undo
        /// shortcuts, are always allowed; other keys are checked against the filter.</p>
        /// </summary>
        /// <param name="keysToCheck">Virtual key press to check</param>
        /// <returns>true if the key is to be processed; otherwise, false</returns>
        protected virtual bool isKeyAllowed(Keys keysToCheck)
        {
            // Editing, navigation and clipboard keys are allowed whatever the filter holds;
            // Control and Shift combinations must be the only modifier held.
            bool allowOperationalInputs =
                Keys.Home == keysToCheck ||
                Keys.End == keysToCheck ||
                Keys.Delete == keysToCheck ||
                Keys.Back == keysToCheck ||
                Keys.Return == keysToCheck ||
                Keys.Up == keysToCheck ||
                Keys.Down == keysToCheck ||
                Keys.Left == keysToCheck ||
                Keys.Right == keysToCheck ||
                (Keys.Z == keysToCheck && Keys.Control == ModifierKeys) ||
                (Keys.X == keysToCheck && Keys.Control == ModifierKeys) ||
                (Keys.C == keysToCheck && Keys.Control == ModifierKeys) ||
                (Keys.V == keysToCheck && Keys.Control == ModifierKeys) ||
                (Keys.Insert == keysToCheck && Keys.Shift == ModifierKeys) ||
                (Keys.Insert == keysToCheck && Keys.Control == ModifierKeys) ||
                Keys.Delete == keysToCheck && Keys.Shift == ModifierKeys;

            if (null == myTextFilter)
                return allowOperationalInputs;

            // VK codes 96 to 105 are the numpad digits and 48 to 57 the top-row digits; Shift
            // excludes the top-row symbols such as '!'.
            bool keysToCheckIsNumpad = 96 <= (int)keysToCheck && 105 >= (int)keysToCheck;
            bool checkNumpadKeyAsNumber =
                Keys.Shift != ModifierKeys &&
                (keysToCheckIsNumpad || (48 <= (int)keysToCheck && 57 >= (int)keysToCheck));
            string keycodeString = keysToCheck.ToString();
            if (checkNumpadKeyAsNumber)
            {
                // The numbers are in two different ranges in the Keys enumeration
                // (well, VK codes).
                keycodeString = ((int)keysToCheck - (keysToCheckIsNumpad ? 96 : 48)).ToString();
            }

            if (myIsFilterInclusive)
            {
                // Key names such as "A" or "Space" do not match the filter characters, so the
                // typed character itself is checked in OnKeyPress instead.
                return true;
            }
            else
            {
                return allowOperationalInputs ||
                    (0 > new string(myTextFilter.FilterCharacters).IndexOf(keycodeString));
            }
        }

        /// <summary>
        /// <p>Determines whether a character typed or pasted into the text box
        /// is allowed according to the filter.</p>
        /// <p>See isKeyAllowed notes above.</p>
        /// </summary>
        /// <param name="charToCheck">The character that the user has requested to enter into the text box</param>
        /// <returns>true to have the text box process this character; false to reject it</returns>
        protected virtual bool isCharacterAllowed(char charToCheck)
        {
            // Cut/combine with CTRL-X
            if ((char)24 == charToCheck)
                return true;

            // Undo/combine with CTRL-Z
            if ((char)26 == charToCheck)
                return true;

            // Copy/combine with CTRL-C
            if ((char)3 == charToCheck)
                return true;

            // Paste/combine with CTRL-V
            if ((char)22 == charToCheck)
                return true;

            // Backspace and Tab are always allowed.
            if ((char)8 == charToCheck || '\t' == charToCheck)
                return true;

            string selectedString = charToCheck.ToString();
            if (selectedString.Equals(Keys.Delete.ToString()) ||
                selectedString.Equals(Keys.Home.ToString()) ||
                selectedString.Equals(Keys.End.ToString()) ||
                selectedString.Equals(Keys.Insert.ToString()) ||
                '\r' == charToCheck ||
                (char)27 == charToCheck)
            {
                return true;
            }

            if (null == myTextFilter)
                return true;

            if (myIsFilterInclusive)
            {
                return 0 <= new string(myTextFilter.FilterCharacters).IndexOf(charToCheck);
            }
            else
            {
                return 0 > new string(myTextFilter.FilterCharacters).IndexOf(charToCheck);
            }
        }


        /// <summary>
        /// <p>Returns the text box text (uses
        /// Text, SelectionStart, SelectionLength, and the filter)
        /// that would result from a paste operation, for checkTextValid.</p>
        /// </summary>
        /// <param name="pasteText">The text to insert (paste) into the text</param>
        /// <returns>The text that would result from a paste operation</returns>
        protected virtual string getTextAfterPaste(string pasteText)
        {
            // The selection is replaced by the filtered paste: with "abcd", selection start 1 and
            // length 2, pasting "X" gives "aXd".
            return
                Text.Substring(0, SelectionStart) +
                    (null == myTextFilter ? pasteText :
                        myIsFilterInclusive ? myTextFilter.ExtractFilterCharactersFrom(pasteText) :
                            myTextFilter.RemoveFilterCharactersFrom(pasteText)) +
                    Text.Substring(SelectionStart + SelectionLength);
        }
        #endregion


        #region Protected helper functions
        /// <summary>
        /// Each listener gets this control as sender and a fresh EventArgs.
        /// </summary>
        protected void broadcastUpdate()
        {
            foreach (EventHandler handlerToCall in myUpdateListeners)
            {
                handlerToCall(this, new EventArgs());
            }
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
        protected internal System.Windows.Forms.ToolTip toolTipErrorDisplayer;

        /// <summary>
        /// Required method for Designer support; don't modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.toolTipErrorDisplayer = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // toolTipErrorDisplayer
            // 
            this.toolTipErrorDisplayer.AutoPopDelay = 2500;
            this.toolTipErrorDisplayer.InitialDelay = 250;
            this.toolTipErrorDisplayer.ReshowDelay = 500;
            this.toolTipErrorDisplayer.ShowAlways = true;
            this.toolTipErrorDisplayer.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Error;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
