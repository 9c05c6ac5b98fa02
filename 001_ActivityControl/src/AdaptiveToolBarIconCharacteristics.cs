using System;
using System.Windows.Forms;

namespace ActivityControl
{
    /// <summary>
    /// Contains information relevant to perform a "toolbar button icon change" operation while attached to
    /// an <see cref="IAdaptiveToolBarPresentationActivity"/> instance.
    /// </summary>
    /// <remarks>
    /// More specifically, associates a <see cref="ToolStripButton"/> toolbar button with the filename of an
    /// icon.
    /// </remarks>
    public class AdaptiveToolBarIconCharacteristics
    {
        #region Attributes

        private ToolStripButton   myButton;
        private string            myIconFilename;
        private bool              myIsMandatory;

        #endregion // Attributes

        #region Public Members

        /// <summary>
        /// The fields are assigned before the null checks, but an exception here means no instance
        /// is ever returned.
        /// </summary>
        public AdaptiveToolBarIconCharacteristics(ToolStripButton button, string iconFilename, bool isMandatory)
        {
            myButton = button;
            myIconFilename = iconFilename;
            myIsMandatory = isMandatory;
            if (button == null)
            {
                throw new ArgumentNullException("button", "A button must be associated with all adaptive toolbar icon characteristics");
            }
            if (iconFilename == null)
            {
                throw new ArgumentNullException("iconFilename", "An icon filename must be associated with all adaptive toolbar icon characteristics");
            }
        }

        /// <summary>
        /// Toolbar button.
        /// </summary>
        public ToolStripButton Button
        {
            get { return myButton; }
        }

        /// <summary>
        /// Filename of icon to use for toolbar button.
        /// </summary>
        public string IconFilename
        { 
            get { return myIconFilename; } 
        }

        /// <summary>
        /// Is the icon absolutely indispensable, such that the UI stops responding if the icon file cannot
        /// be found?
        /// </summary>
        public bool IsMandatory
        {
            get { return myIsMandatory; }
        }

        #endregion // Public Members   
    }
}
