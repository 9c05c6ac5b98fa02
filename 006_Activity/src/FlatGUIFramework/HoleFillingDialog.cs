/*
 * Asks the user for a maximum hole area through an input dialog from GUIFactory, pre-filled with
 * 10. Show displays it modally and returns the chosen action, and Text then holds the entered
 * string. The validator rejects values outside 0 to 2000 when the dialog tries to close.
 */
using ActivityControl.Actions;
using SO.Resources;
using SO_Text;
using System;
using System.Globalization;
using System.Windows.Forms;

namespace FlatGUIFramework
{
    internal sealed class HoleFillingDialog
    {
        #region Constructor

        /// <summary> 
        /// Initializes a new instance of the HoleFillingDialog class.
        /// </summary>
        public HoleFillingDialog()
        {
            // The key filter admits only control keys, digits and '.', so '-' or letters never
            // reach the field; '1.2.3' can still be typed and is caught by the parse.
            m_dialog = GUIFactory.CreateInputTextDialog(s_resources.ButtonFillHoles, s_resources.Q_HOLEFILLING_MAXAREA, "10", CheckIfValueIsOkayForHoleFilling,
                key => char.IsControl(key) || char.IsDigit(key) || key == '.');
        }

        #endregion

        #region Properties

        public string Text => m_dialog.InputFieldText;

        #endregion

        #region Methods

        public ActionType Show(Form owner)
        {
            m_dialog.ShowModal(owner);
            return (ActionType)m_dialog.SelectedAction;
        }

        private string CheckIfValueIsOkayForHoleFilling(string holeFillingValue)
        {
            // Sanitizing only affects validation; Text still returns the raw field contents.
            holeFillingValue = TextUtilities.sanitizeText(holeFillingValue);
            double tryParse;
            try
            {
                // Parsing uses the invariant culture, so '.' is always read as the decimal
                // separator regardless of the system locale.
                tryParse = double.Parse(holeFillingValue, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return "The entered number is not a valid ";
            }
            // Both bounds are inclusive: 0 and 2000 pass, 2000.5 fails.
            if (tryParse < 0.0 || tryParse > 2000.0)
            {
                return "The entered number is not allowed. The value must be between 0 and 2000.";
            }

            // Null means the input is valid and the dialog may close.
            return null;
        }
        #endregion

        private readonly InputTextDialog m_dialog;

        #region Attributes

        /// <summary> Resource manager </summary>
        private static readonly ResourceManager s_resources = ResourceManager.Instance;

        #endregion
    }
}
