using System;

/// <summary>
/// Controller that selects the column of the clicked cell
/// </summary>
public sealed class RowCheckToggleAction : CellControllerBase {
	public RowCheckToggleAction() {
	}

	/// <summary>
	/// The controller holds no state, so one instance can serve any number of cells.
	/// </summary>
	public static readonly RowCheckToggleAction Instance = new RowCheckToggleAction();

	public override void OnClick( SourceGrid.CellContext sender, EventArgs e ) {
		base.OnClick( sender, e );
		sender.Grid.Selection.SelectColumn( sender.Position.Column, true );
	}
}
