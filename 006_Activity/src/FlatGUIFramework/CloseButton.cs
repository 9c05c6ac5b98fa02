using System;
using System.Windows.Forms;

using ActivityGUIElements.FlatGUI;


namespace FlatGUIFramework
{
    /// <summary>
    /// A simple button showing a custom close sign
    /// </summary>
    /// <remarks>
    /// Note that this class might not be needed in the future as a theming framework
    /// could be developed that allows to theme this functionality simply via brushes
    /// and renderers
    /// </remarks>
    internal sealed class CloseButton : FlatImageButton
    {
        #region Constructor

        /// <summary>
        /// Sole constructor
        /// </summary>
        public CloseButton()
        {
            // Closing is wired through Click, so the button must sit directly on a Form; any other
            // parent makes the cast in the handler fail.
            Click += OnClicked;
        }

        #endregion


        #region Methods

        /// <summary>
        /// Closes the hosting form and so ends its modal loop if it was shown modally.
        /// </summary>
        private void OnClicked(object sender, EventArgs e)
        {
            ((Form)Parent).Close();
        } 
        #endregion
    }
}
