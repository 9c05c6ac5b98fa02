/*
 * Shows one Viewer3DControl in a window. The constructor creates the control, then Init sets up
 * the form and adds the control to it. Resizing stretches the control over the client area.
 * Closing can be cancelled when saving on close is enabled.
 */
using Tools;
using System;
using System.Windows.Forms;
using System.ComponentModel;

using RaltaTor;

namespace ActivityControl
{
    /// <summary>
    /// Summary description for Viewer3D.
    /// </summary>
    public class Viewer3D : Form
    {
        #region Private Members
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        protected Container components;

        private Viewer3DControl myControl;
        private bool m_saveChangesOnClose = true;
        #endregion

        #region コンストラクタ
        public Viewer3D( Scanner scanner ) : base()
        {
            // The control is created before Init, because Init adds it only when it is not null.
            myControl = new Viewer3DControl();
            Init();
        }
        #endregion

        #region Public Methods
        public Viewer3DControl getViewer()
        {
            return myControl;
        }
        #endregion

        #region Properties
        public bool SaveChangesOnClose
        {
            get { return m_saveChangesOnClose; }
            set { m_saveChangesOnClose = value; }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// This method gets called by the initialize routine.
        /// </summary>
        protected void InitializeComponent()
        {
            //
            // Viewer3D
            //
            this.AutoScaleBaseSize = new System.Drawing.Size( 5, 13 );
            this.ClientSize = new System.Drawing.Size( 784, 598 );                
            this.MinimumSize = new System.Drawing.Size( 736, 632 );
            this.Name = "Viewer3D";
            this.Text = "Viewer3D";
            this.Resize += new System.EventHandler( this.Viewer3D_Resize );
            this.Closing += new System.ComponentModel.CancelEventHandler( this.Viewer3D_Closing );
        }

        private void Init( )
        {
            InitializeComponent();

            // Initialize all controls
            if ( myControl != null ) 
            {
                Controls.Add( myControl );                
            }             
        }

        /// <summary>
        /// Sets the control to exactly the client size on every resize, so the control always fills
        /// the window.
        /// </summary>
        private void Viewer3D_Resize( object sender, System.EventArgs e )
        {
            // set controls and stuff align
            if ( myControl != null )
                myControl.Size = this.ClientSize;         
        }

        private void Viewer3D_Closing( object sender, System.ComponentModel.CancelEventArgs e )
        {
            // If FinishSave returns false, Cancel is set and the form stays open. If the flag is
            // off, FinishSave is not called and the form closes.
            if( m_saveChangesOnClose && myControl != null )
                e.Cancel = !myControl.FinishSave();
        }
        #endregion
    }
}
