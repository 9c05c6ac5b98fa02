/*
 * A plain list of SourceGrid ranges used as a linear multi-range store. Lookups scan in list order
 * and return the first match. Replace and remove locate items by equality and throw when the range
 * is absent.
 */
using System;
using System.Collections.Generic;
using SourceGrid;

public sealed class RangeList : List<Range>, ILinearMultiRange {
	public RangeList() {
	}

	#region // Data edition methods
	#region ILinearMultiRange Members
	public void NotifyRangeMoved( int oldIndex, int newIndex ) {
	}

	/// <summary>
	/// Replace the specified item
	/// </summary>
	/// <param name="oldRange"></param>
	/// <param name="newRange"></param>
	public void Replace( Range oldRange, Range newRange ) {
		// IndexOf uses Range equality, so the first equal range is replaced, not necessarily the
		// same instance.
		int idx = this.IndexOf( oldRange );
		if (idx < 0) throw new RangeNotFoundException();
		this[idx] = newRange;
	}

	/// <summary>
	/// Remove specified range
	/// </summary>
	/// <param name="range"></param>
	public void RemoveExisting( Range range ) {
		int idx = this.IndexOf( range );
		if (idx < 0) throw new RangeNotFoundException();
		this.RemoveAt( idx );
	}
	#endregion
	#endregion

	#region // Content acquistion methods
	#region ILinearMultiRange Members
	/// <summary>
	/// Find range that owns the specified position if any
	/// </summary>
	/// <param name="position"></param>
	/// <returns></returns>
	public Range? FindFirstRangeAt( Position position ) {
		// Returns the earliest range in list order whose area contains the position, or null if
		// none does.
		for (int i = 0; i < this.Count; i++) {
			Range range = this[i];
			if (range.Contains( position ))
				return range;
		}
		return null;
	}

	/// <summary>
	/// Returns a new list, empty when nothing intersects.
	/// </summary>
	public List<Range> FindOverlapping( Range range ) {
		List<Range> ranges = new List<Range>();

		for (int i = 0; i < this.Count; i++) {
			Range item = this[i];
			if (item.IntersectsWith( range )) ranges.Add( item );
		}

		return ranges;
	}

	public Range? FindRangeContainingPosition( Position position ) {
		for (int i = 0; i < this.Count; i++) {
			Range range = this[i];
			// Only the range's start cell is compared, so a position inside a range but not at its
			// start gives null.
			if (range.Start.IsAt( position ))
				return range;
		}
		return null;
	}

	Range[] ILinearMultiRange.ToRangeArray() {
		return this.ToArray();
	}
	#endregion
	#endregion
}
