/*
 * Builds a menu from two auto-sized TableLayoutPanels stacked by a vertical flow layout. Each
 * panel's ControlAdded and ControlRemoved events are hooked, so a non-toggle FlatButton placed in
 * either panel is passed to AddClickCloseHandler and one taken out is passed to
 * RemoveClickCloseHandler. Assigning a new panel through either property hooks that panel's events
 * and also handles the buttons it already holds.
 */
using CommonWin32;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Layout;

namespace ActivityGUIElements.FlatGUI {
	public class CutContextMenu : FlatToolMenu {
		private LayoutEngine myLayoutEngine;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// A null control is ignored. Calling this twice on the same control subscribes each
		/// handler twice.
		/// </summary>
		protected void AddControlHandlers( Control control ) {
			if ( control == null ) {
				return;
			}
			control.ControlAdded += new ControlEventHandler( HandleControlAdded );
			control.ControlRemoved += new ControlEventHandler( HandleControlRemoved );
		}

		private TableLayoutPanel myTopSectionPanel = new TableLayoutPanel();
		private TableLayoutPanel myBottomSectionPanel = new TableLayoutPanel();

		/// <summary>
		/// A null name becomes empty, so the panels are then named just "TopSectionPanel" and
		/// "BottomSectionPanel".
		/// </summary>
		public CutContextMenu( string name ) {
			if ( name == null ) {
				name = "";
			}
			this.Name = name;

			InitializeComponent();

			myTopSectionPanel.Name = name + "TopSectionPanel";
			myBottomSectionPanel.Name = name + "BottomSectionPanel";

			// Customization.Apply runs before the two panels are added to Controls.
			if ( !GUIUtils.isInDesigner() ) {
				Customization.Apply( this );
			}

			myTopSectionPanel.AutoSize = true;
			myBottomSectionPanel.AutoSize = true;

			// Adding the top panel first puts it above the bottom one in the vertical layout.
			Controls.Add( myTopSectionPanel );
			Controls.Add( myBottomSectionPanel );

			AddControlHandlers( myTopSectionPanel );
			AddControlHandlers( myBottomSectionPanel );
		}

		public override LayoutEngine LayoutEngine {
			get {
				// The engine is created on first access and reused after that.
				if ( myLayoutEngine == null ) {
					myLayoutEngine = new FlatGUI.Layout.FixedDirectionFlowLayout( FlatGUI.Layout.FixedDirectionFlowLayout.LayoutDirection.Vertical );
				}

				return myLayoutEngine;
			}
		}

		protected void HandleControlAdded( object sender, ControlEventArgs e ) {
			FlatButton childButton = e.Control as FlatButton;

			// Toggle buttons are skipped and never get the close handler.
			if ( childButton != null && !childButton.IsToggleButton ) {
				AddClickCloseHandler( childButton );
			}
		}

		/// <summary>
		/// ControlAdded fires only for later additions, so buttons already inside an assigned panel
		/// are handled here.
		/// </summary>
		private void AddCloseHandlersToButtons( Control panel ) {
			if ( panel == null ) {
				return;
			}
			foreach ( Control child in panel.Controls ) {
				FlatButton childButton = child as FlatButton;
				if ( childButton != null && !childButton.IsToggleButton ) {
					AddClickCloseHandler( childButton );
				}
			}
		}

		protected void HandleControlRemoved( object sender, ControlEventArgs e ) {
			FlatButton childButton = e.Control as FlatButton;

			if ( childButton != null && !childButton.IsToggleButton ) {
				RemoveClickCloseHandler( childButton );
			}
		}

		public TableLayoutPanel TopSectionPanel {
			get { return myTopSectionPanel; }
			set {
				if ( value != myTopSectionPanel ) {
					// The index is read before removal. With false, a panel that is not a child
					// gives -1 instead of an exception. If the old panel sat at index 0, the new
					// one is appended and then moved back to 0.
					int topIndex = Controls.GetChildIndex( myTopSectionPanel, false );
					Controls.Remove( myTopSectionPanel );
					AddControlHandlers( value );
					AddCloseHandlersToButtons( value );
					Controls.Add( value );
					if ( value != null && topIndex >= 0 ) {
						Controls.SetChildIndex( value, topIndex );
					}
				}

				myTopSectionPanel = value;
			}
		}

		public TableLayoutPanel BottomSectionPanel {
			get { return myBottomSectionPanel; }
			set {
				if ( value != myBottomSectionPanel ) {
					// No index is restored here, so the new bottom panel goes to the end of the
					// child order.
					Controls.Remove( myBottomSectionPanel );
					AddControlHandlers( value );
					AddCloseHandlersToButtons( value );
					Controls.Add( value );
				}

				myBottomSectionPanel = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if ( disposing && (components != null) ) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
		}
		#endregion
	}
}
