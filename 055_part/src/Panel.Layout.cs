using System;
using System.IO.IsolatedStorage;

/// <summary>
/// Persists a window's location, size and state as revision 1 of the stored format.
/// </summary>
public sealed class WindowPlacementSettings : StateSerializer {
	public WindowPlacementSettings()
		: base( 1 ) {
	}

	#region // Fields & properties
	private System.Drawing.Point position;
	private System.Drawing.Size size;
	private System.Windows.Forms.FormWindowState initialState;

	/// <summary>
	/// By default state, location and size are restored. A minimized state is not restored unless
	/// InitialStateForMinimized is added.
	/// </summary>
	private RestoreFlags flags = RestoreFlags.InitialState | RestoreFlags.RelatedMatrix | RestoreFlags.RelatedBound;
	private MdiFlags mdiFlags = MdiFlags.SaveMaximizedState;


	/// <summary>
	/// Gets which parts of the window placement shall be restored
	/// </summary>
	public RestoreFlags GetRestoreFlags() { return this.flags; }
	public void SetRestoreFlags( RestoreFlags value ) { this.flags = value; }

	/// <summary>
	/// Gets the handling of MDI children
	/// </summary>
	public MdiFlags GetMdiFlags() { return this.mdiFlags; }
	public void SetMdiFlags( MdiFlags value ) { this.mdiFlags = value; }

	/// <summary>
	/// Gets the initial position of the window
	/// </summary>
	public System.Drawing.Point GetSavedLocation() { return this.position; }
	public void SetSavedLocation( System.Drawing.Point value ) { this.position = value; }
	/// <summary>
	/// Gets the initial size of the window
	/// </summary>
	public System.Drawing.Size GetSavedSize() { return this.size; }
	public void SetSavedSize( System.Drawing.Size value ) { this.size = value; }
	/// <summary>
	/// Gets the initial state of the window
	/// </summary>
	public System.Windows.Forms.FormWindowState GetSavedWindowState() { return this.initialState; }
	public void SetSavedWindowState( System.Windows.Forms.FormWindowState value ) { this.initialState = value; }
	#endregion

	/// <summary>
	/// Only the current revision is accepted, and any other throws StateFormatException. Fields are
	/// read in the order Write writes them: x, y, width, height, state.
	/// </summary>
	protected override void Read( IsolatedStorageFileStream stream, int revision ) {
		if (revision == this.GetRevision()) {
			int x = BinaryStateIO.ReadInt32( stream );
			int y = BinaryStateIO.ReadInt32( stream );
			int width = BinaryStateIO.ReadInt32( stream );
			int height = BinaryStateIO.ReadInt32( stream );
			int state = BinaryStateIO.ReadInt32( stream );

			position.X = x; position.Y = y;
			size.Width = width; size.Height = height;
			this.initialState = (System.Windows.Forms.FormWindowState)state;
		} else
			throw new StateFormatException();
	}

	protected override void Write( IsolatedStorageFileStream stream ) {
		// Base data is written ahead of the five placement fields.
		base.Write( stream );
		BinaryStateIO.WriteInt32( stream, position.X );
		BinaryStateIO.WriteInt32( stream, position.Y );
		BinaryStateIO.WriteInt32( stream, size.Width );
		BinaryStateIO.WriteInt32( stream, size.Height );
		BinaryStateIO.WriteInt32( stream, (int)initialState );
	}

	/// <summary>
	/// Int32.MinValue and -1 mark nothing saved. RestoreFormState checks these and skips location,
	/// size and state.
	/// </summary>
	protected override void Reset() {
		this.position = new System.Drawing.Point( Int32.MinValue, Int32.MinValue );
		this.size = new System.Drawing.Size( Int32.MinValue, Int32.MinValue );
		this.initialState = (System.Windows.Forms.FormWindowState)( -1 );
	}

	#region // Data handling methods
	/// <summary>
	/// Extracts values from the specified control and stores it as a part of this instance
	/// </summary>
	/// <param name="container">Source of values to be extracted</param>
	public void SaveFormState( System.Windows.Forms.Control container ) {
		if (container is System.Windows.Forms.Form) {
			System.Windows.Forms.Form form = (System.Windows.Forms.Form)container;
			// For an MDI child, the active child being maximized is saved as this form's state as
			// well.
			if (( ( this.mdiFlags & MdiFlags.SaveMaximizedState ) == MdiFlags.SaveMaximizedState ) && form.IsMdiChild) {
				// handle special case for MdiChildren saving state
				if (( null != form.MdiParent.ActiveMdiChild ) && ( form.MdiParent.ActiveMdiChild.WindowState ==
					System.Windows.Forms.FormWindowState.Maximized )) {
					this.SetSavedWindowState( System.Windows.Forms.FormWindowState.Maximized );
				} else {
					this.SetSavedWindowState( form.WindowState );
				}
			} else {
				this.SetSavedWindowState( form.WindowState );
			}
		}

		// A minimized window keeps its last saved bounds rather than its minimized ones.
		if (this.GetSavedWindowState() != System.Windows.Forms.FormWindowState.Minimized) {
			this.SetSavedLocation( container.Location );
			this.SetSavedSize( container.Size );
		}

		this.SetChanged();
	}

	/// <summary>
	/// Restores the specified control to the stored initial values
	/// </summary>
	/// <param name="container">Control to restore the initial values to</param>
	public void RestoreFormState( System.Windows.Forms.Control container ) {
		this.EnsureChanged();

		if (( ( this.flags & RestoreFlags.InitialState ) == RestoreFlags.InitialState ) && ( container is System.Windows.Forms.Form ) &&
			( this.GetSavedWindowState() != (System.Windows.Forms.FormWindowState)( -1 ) )) {
			// A saved minimized state is applied only with InitialStateForMinimized.
			if (( this.GetSavedWindowState() != System.Windows.Forms.FormWindowState.Minimized ) || ( ( this.flags
				& RestoreFlags.InitialStateForMinimized ) == RestoreFlags.InitialStateForMinimized )) {
				( (System.Windows.Forms.Form)container ).WindowState = this.GetSavedWindowState();
			}
		}

		// in case of minimized state skip size/pos operation
		if (( container is System.Windows.Forms.Form ) && ( ( (System.Windows.Forms.Form)container ).WindowState ==
			System.Windows.Forms.FormWindowState.Minimized )) {
			return;
		}

		if (( this.flags & RestoreFlags.RelatedBound ) == RestoreFlags.RelatedBound) {
			// RelatedBound governs location. Only X is checked for the not-saved marker.
			if (GetSavedLocation().X != Int32.MinValue)
				container.Location = GetSavedLocation();
		}

		if (( this.flags & RestoreFlags.RelatedMatrix ) == RestoreFlags.RelatedMatrix) {
			// RelatedMatrix governs size. Only Width is checked for the not-saved marker.
			if (GetSavedSize().Width != Int32.MinValue)
				container.Size = GetSavedSize();
		}
	}
	#endregion
}
