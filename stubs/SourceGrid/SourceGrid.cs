// Stand-in for the SourceGrid grid control library (not served by any registry here): the cell
// positions, ranges, cell context, selection and value-change notifications that the grid pieces
// in 055_part use, written from those callers.
using System;
using System.Collections.Generic;

namespace SourceGrid
{
	/// <summary>
	/// Holds grid cell positions and inclusive rectangular ranges that test containment and overlap
	/// by comparing rows and columns. A grid carries fixed-row and fixed-column counts, a
	/// controller list, a column selection and a position manager. The position manager raises
	/// value-changing events (old and new value) and value-changed events, passing the cell context
	/// as the sender.
	/// </summary>
	public struct Position
	{
		public Position(int row, int column)
		{
			Row = row;
			Column = column;
		}

		public int Row { get; }
		public int Column { get; }

		public bool IsAt(Position position)
		{
			return Row == position.Row && Column == position.Column;
		}
	}

	/// <summary>The cells from Start to End, both included.</summary>
	public struct Range
	{
		public Range(Position start, Position end)
		{
			Start = start;
			End = end;
		}

		public Position Start { get; }
		public Position End { get; }

		public bool Contains(Position position)
		{
			return position.Row >= Start.Row && position.Row <= End.Row && position.Column >= Start.Column && position.Column <= End.Column;
		}

		public bool IntersectsWith(Range range)
		{
			return range.Start.Row <= End.Row && range.End.Row >= Start.Row && range.Start.Column <= End.Column && range.End.Column >= Start.Column;
		}
	}

	public class RangeNotFoundException : Exception
	{
	}

	public interface ILinearMultiRange
	{
		void NotifyRangeMoved(int oldIndex, int newIndex);
		void Replace(Range oldRange, Range newRange);
		void RemoveExisting(Range range);
		Range? FindFirstRangeAt(Position position);
		List<Range> FindOverlapping(Range range);
		Range? FindRangeContainingPosition(Position position);
		Range[] ToRangeArray();
	}

	public class Selection
	{
		private readonly HashSet<int> m_columns = new HashSet<int>();

		public void SelectColumn(int column, bool select)
		{
			if (select)
				m_columns.Add(column);
			else
				m_columns.Remove(column);
		}
	}

	/// <summary>Tells listeners before and after a cell value changes.</summary>
	public class PositionManager
	{
		public event EventHandler<ValueChangedEventArgs> ValueChanging;
		public event EventHandler ValueChanged;

		public void OnBeforeValueChanged(CellContext context, ValueChangedEventArgs e)
		{
			ValueChanging?.Invoke(context, e);
		}

		public void OnValueChanged(CellContext context, EventArgs e)
		{
			ValueChanged?.Invoke(context, e);
		}
	}

	public class GridVirtual
	{
		private readonly List<CellControllerBase> m_controllers = new List<CellControllerBase>();

		public int FixedRows { get; set; }
		public int FixedColumns { get; set; }
		public Selection Selection { get; } = new Selection();
		public PositionManager PositionManager { get; } = new PositionManager();

		public List<CellControllerBase> GetControllers()
		{
			return m_controllers;
		}
	}

	public class CellContext
	{
		public CellContext(GridVirtual grid, Position position)
		{
			Grid = grid;
			Position = position;
		}

		public GridVirtual Grid { get; }
		public Position Position { get; }
	}
}

namespace SourceGrid.Cells.Models
{
	public interface IValueModel
	{
		object GetValue(CellContext context);
		void SetValue(CellContext context, object value);
	}
}

public class ValueChangedEventArgs : EventArgs
{
	public ValueChangedEventArgs(object oldValue, object newValue)
	{
		OldValue = oldValue;
		NewValue = newValue;
	}

	public object OldValue { get; }
	public object NewValue { get; }
}

public abstract class CellControllerBase
{
	public virtual void OnClick(SourceGrid.CellContext sender, EventArgs e)
	{
	}
}

public class DefaultCellController : CellControllerBase
{
}

public class GridBase : SourceGrid.GridVirtual
{
}

public abstract class GridValueModel
{
}

public interface IArrayGridHost
{
	Array GetCurrentSource();
}

public abstract class ArrayHostBase
{
	private readonly object m_host;

	protected ArrayHostBase(object host)
	{
		m_host = host;
	}

	public object GetHost()
	{
		return m_host;
	}
}
