using Activity.ViewModels.Osw;
using ActivityControl.Actions;
using SO.ApplicationSettings.Oem;
using SO.Resources;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Action = ActivityControl.Actions.Action;

namespace FlatGUIFramework
{
    /// <summary>
    /// The GUIFactory instantiates the proper GUI elements depending on the customization status.
    /// </summary>
    internal static class GUIFactory
    {
        /// <summary>
        /// Creates a selection box offering a single OK button.
        /// </summary>
        /// <param name="title">Title of the selection box.</param>
        /// <param name="message">Information text displayed underneath the title.</param>
        /// <returns>A new selection box</returns>
        public static SelectActionBox CreateOkButtonSelectionBox(string title, string message)
        {
            var actions = new List<Action>
            {
                new Action(s_resources.OK_Button, ActionType.Ok, (byte)(ActionTag.CloseForm | ActionTag.Default))
            };

            return CreateSelectionBox(title, message, actions);
        }

        /// <summary>
        /// Creates the selection box for user interaction.
        /// </summary>
        /// <param name="title">Title of the selection box.</param>
        /// <param name="message">Information text displayed underneath the title.</param>
        /// <param name="actions">Action associated to a button.</param>
        /// <returns>A new selection box</returns>
        public static SelectActionBox CreateSelectionBox(string title, string message, List<Action> actions)
        {
            // Every factory method picks the AG variant when OemSettings.IsAG is set and the SO
            // variant otherwise, so callers never name a branded type.
            return OemSettings.IsAG ? new AGSelectActionBox(title, message, actions)
                                    : new SOSelectActionBox(title, message, actions);
        }

        /// <summary>
        /// Creates the derived selection box for user interaction.
        /// </summary>
        /// <param name="args">The arguments to create the selection box.</param>
        /// <returns>A new selection box</returns>
        public static SelectActionBox CreateSelectionBox(ActionEventArgs args)
        {
            return OemSettings.IsAG ? new AGSelectActionBox(args)
                                    : new SOSelectActionBox(args);
        }

        /// <summary>
        /// Creates the derived selection box for user interaction.
        /// </summary>
        /// <returns>A new selection box</returns>
        public static SelectActionBox CreateSelectionBox()
        {
            return OemSettings.IsAG ? new AGSelectActionBox()
                                    : new SOSelectActionBox();
        }

        /// <summary>
        /// Creates a combine mesh selection box. 
        /// </summary>
        /// <param name="title">The title of the selection box</param>
        /// <param name="message">The message about what to combine</param>
        /// <param name="tabNameFunc">A function to convert a <see cref="TabVm"/> to its name</param>
        /// <param name="preSelection">The default target <see cref="TabVm"/>, must be inside <paramref name="possibleSelections"/></param>
        /// <param name="possibleSelections">The possible selections to add to the box</param>
        /// <returns>A new selection box exposing properties about the users selections</returns>
        public static CombineMeshSelectActionBox CreateCombineMeshSelectionBox(string title, string message, Func<TabVm, string> tabNameFunc, TabVm preSelection, IList<TabVm> possibleSelections)
        {
            // preSelection must be one of possibleSelections.
            return OemSettings.IsAG ? new AGCombineMeshSelectActionBox(title, message, tabNameFunc, preSelection, possibleSelections)
                                    : new SOCombineMeshSelectActionBox(title, message, tabNameFunc, preSelection, possibleSelections);
        }

        /// <summary>
        /// Displays a message box.
        /// </summary>
        /// <param name="owner">The parent window.</param>
        /// <param name="title">The title of the message box.</param>
        /// <param name="message">The message to display.</param>
        /// <param name="buttons">The buttons to display.</param>
        /// <returns>The message box result.</returns>
        public static DialogResult ShowMessageBox(Form owner, string title, string message, MessageBoxButtons buttons)
        {
            // Maps the standard MessageBoxButtons onto branded actions and translates the chosen
            // action back to a DialogResult.
            var actions = new List<Action>();
            var results = new Dictionary<ActionType, DialogResult>();

            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    actions.Add(new Action(s_resources.OK_Button, ActionType.Ok));
                    results.Add(ActionType.Ok, DialogResult.OK);
                    break;

                // The Cancel button is backed by ActionType.Abort, so it maps to
                // DialogResult.Cancel here.
                case MessageBoxButtons.OKCancel:
                    actions.Add(new Action(s_resources.OK_Button, ActionType.Ok));
                    actions.Add(new Action(s_resources.CancelButton, ActionType.Abort));
                    results.Add(ActionType.Ok, DialogResult.OK);
                    results.Add(ActionType.Abort, DialogResult.Cancel);
                    break;

                // No Abort button is shown; Cancel is ActionType.Cancel and is reported as
                // DialogResult.Abort, keeping the standard result set for this button set.
                case MessageBoxButtons.AbortRetryIgnore:
                    actions.Add(new Action(s_resources.Action_Retry, ActionType.Retry));
                    actions.Add(new Action(s_resources.Action_Ignore, ActionType.Ignore));
                    actions.Add(new Action(s_resources.CancelButton, ActionType.Cancel));
                    results.Add(ActionType.Retry, DialogResult.Retry);
                    results.Add(ActionType.Ignore, DialogResult.Ignore);
                    results.Add(ActionType.Cancel, DialogResult.Abort);
                    break;

                // Cancel is again ActionType.Abort, mapped to DialogResult.Cancel.
                case MessageBoxButtons.YesNoCancel:
                    actions.Add(new Action(s_resources.Yes, ActionType.Yes));
                    actions.Add(new Action(s_resources.NoButton, ActionType.No));
                    actions.Add(new Action(s_resources.CancelButton, ActionType.Abort));
                    results.Add(ActionType.Yes, DialogResult.Yes);
                    results.Add(ActionType.No, DialogResult.No);
                    results.Add(ActionType.Abort, DialogResult.Cancel);
                    break;

                case MessageBoxButtons.YesNo:
                    actions.Add(new Action(s_resources.Yes, ActionType.Yes));
                    actions.Add(new Action(s_resources.NoButton, ActionType.No));
                    results.Add(ActionType.Yes, DialogResult.Yes);
                    results.Add(ActionType.No, DialogResult.No);
                    break;

                case MessageBoxButtons.RetryCancel:
                    actions.Add(new Action(s_resources.Action_Retry, ActionType.Retry));
                    actions.Add(new Action(s_resources.CancelButton, ActionType.Abort));
                    results.Add(ActionType.Retry, DialogResult.Retry);
                    results.Add(ActionType.Abort, DialogResult.Cancel);
                    break;
            }

            // A buttons value with no case above leaves the action list empty.
            var box = CreateSelectionBox(title, message, actions);

            box.ShowModal(owner);
            var actionType = (ActionType)box.SelectedAction;
            // The lookup throws KeyNotFoundException when the selected action has no entry, for
            // example when the box closes without one of the listed buttons.
            return results[actionType];
        }

        /// <summary>
        /// Creates the tooth presentation box for user interaction.
        /// </summary>
        /// <returns>A new tooth presentation box</returns>
        public static ToothPresentationBox CreateToothPresentationBox()
        {
            return OemSettings.IsAG ? new AGToothPresentationBox()
                                    : new SOToothPresentationBox();
        }

        /// <summary>
        /// Creates the new project box for user interaction.
        /// </summary>
        /// <returns>A new project box</returns>
        public static NewProjectBox CreateNewProjectBox()
        {
            return OemSettings.IsAG ? new AGNewProjectBox()
                                    : new SONewProjectBox();
        }

        /// <summary>
        /// Creates the scanner calibration box for user interaction.
        /// </summary>
        /// <returns>A new scanner calibration box</returns>
        public static ScannerCalibrationBox CreateScannerCalibrationBox()
        {
            return OemSettings.IsAG ? new AGScannerCalibrationBox()
                                    : new SOScannerCalibrationBox();
        }

        /// <summary>
        /// Creates the tooth bow specification (during manual tooth bow method)
        /// </summary>
        /// <returns>A new tooth bow specification checkbox with images</returns>
        public static IToothBowSpecification CreateToothBowSpecification()
        {
            // The cast gives the conditional expression a common type, IToothBowSpecification, for
            // both branches.
            return OemSettings.IsAG ? new AGToothBowSpecification()
                                    : (IToothBowSpecification)new SOToothBowSpecification();
        }

        /// <summary>
        /// Creates the linked teeth button a GUI element for selecting a tooth for manipulation in side a toolstrip.
        /// </summary>
        /// <param name="ToothToRepresentIndex">Tooth represented by this button.</param>
        /// <returns>A tooth button linked to a ToolStripMenuItem with holding a DDSTooth instance</returns>
        public static ToothButtonLinked CreateToothButtonLinked(int ToothToRepresentIndex)
        {
            return OemSettings.IsAG ? new AGToothButtonLinked(ToothToRepresentIndex)
                                    : new SOToothButtonLinked(ToothToRepresentIndex);
        }

        /// <summary>
        /// Creates the input dialog.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="message">The message.</param>
        /// <param name="inputText">The input text.</param>
        /// <param name="inputValidator">A function which validates the text and returns an error string or null (valid) on invalid or valid input</param>
        /// <param name="keyPressValidator">A function which validates the letter typed in, returning false if the key should be ignored</param>
        /// <returns>A new input dialog</returns>
        public static InputTextDialog CreateInputTextDialog(string title, string message, string inputText, Func<string, string> inputValidator, Func<char, bool> keyPressValidator = null)
        {
            // inputValidator returns null for valid text or an error message; keyPressValidator
            // returning false drops the typed character.
            return OemSettings.IsAG ? new AGInputTextDialog(title, message, inputText, inputValidator, keyPressValidator)
                                    : new SOInputTextDialog(title, message, inputText, inputValidator, keyPressValidator);
        }

        /// <summary>
        /// Creates the about dialog.
        /// </summary>
        /// <returns>A new dialog form</returns>
        public static AboutDialog CreateAboutDialog()
        {
            // The cast gives both branches the common type AboutDialog.
            return OemSettings.IsAG ? new AGAboutDialog()
                                    : (AboutDialog)new SOAboutDialog();
        }

        /// <summary> Resource manager </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;
    }
}
