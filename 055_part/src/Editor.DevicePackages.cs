/*
 * Reads and writes grid cell values straight from a two-dimensional array supplied by the grid's
 * host. The cell position is shifted past the fixed header rows and columns to get the array
 * index, and writes raise the position manager's before-change and changed notifications around
 * the store.
 */
using System;

public sealed class ArrayCellValueModel : GridValueModel, SourceGrid.Cells.Models.IValueModel {
	public ArrayCellValueModel() {
	}

	public object GetValue( SourceGrid.CellContext context ) {
		Array values = ( (IArrayGridHost)context.Grid ).GetCurrentSource();
		// With 1 fixed row and 1 fixed column, cell (3, 2) reads array element [2, 1].
		return values.GetValue( context.Position.Row - context.Grid.FixedRows, context.Position.Column - context.Grid.FixedColumns );
	}

	public void SetValue( SourceGrid.CellContext context, object value ) {
		Array values = ( (IArrayGridHost)context.Grid ).GetCurrentSource();
		object current = values.GetValue( context.Position.Row - context.Grid.FixedRows, context.Position.Column - context.Grid.FixedColumns );
		// The old value is read first so the before-change notification carries both old and new
		// values.
		ValueChangedEventArgs e = new ValueChangedEventArgs( current, value );

		if (null != context.Grid) { context.Grid.PositionManager.OnBeforeValueChanged( context, e ); }
		values.SetValue( value, context.Position.Row - context.Grid.FixedRows, context.Position.Column - context.Grid.FixedColumns );
		if (null != context.Grid) { context.Grid.PositionManager.OnValueChanged( context, EventArgs.Empty ); }
	}
}
