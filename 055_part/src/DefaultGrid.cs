/// <summary>
/// Grid that comes with the default cell controller attached
/// </summary>
public sealed class DefaultGrid : GridBase {
	/// <summary>
	/// Each grid gets its own controller instance at construction.
	/// </summary>
	public DefaultGrid() {
		this.GetControllers().Add( new DefaultCellController() );
	}
}
