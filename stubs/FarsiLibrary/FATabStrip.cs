// Stand-in for the FarsiLibrary.Win tab strip control (FATabStrip), which no registry here serves:
// a panel that holds its tab items, shows the selected one, and reports additions, removals and
// selection changes. Only the members that the code calls are here, written from those callers.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FarsiLibrary.Win
{
	public enum FATabStripItemChangeTypes
	{
		Added,
		Removed,
		Changed,
		SelectionChanged,
	}

	public class TabStripItemChangedEventArgs : EventArgs
	{
		public TabStripItemChangedEventArgs(FATabStripItem item, FATabStripItemChangeTypes type)
		{
			Item = item;
			ChangeType = type;
		}

		public FATabStripItem Item { get; }
		public FATabStripItemChangeTypes ChangeType { get; }
	}

	public delegate void TabStripItemChangedHandler(TabStripItemChangedEventArgs e);

	/// <summary>One page of the tab strip; its Title is the tab's caption.</summary>
	public class FATabStripItem : Panel
	{
		public FATabStripItem()
		{
			Dock = DockStyle.Fill;
			Visible = false;
		}

		public string Title { get; set; } = string.Empty;

		public bool Selected { get; internal set; }
	}

	/// <summary>The items of a tab strip in tab order; changes are reported to the owning strip.</summary>
	public class FATabStripItemCollection : List<FATabStripItem>
	{
		readonly FATabStrip owner;

		internal FATabStripItemCollection(FATabStrip owner)
		{
			this.owner = owner;
		}

		public new void Add(FATabStripItem item)
		{
			base.Add(item);
			owner.OnItemAdded(item);
		}

		public new bool Remove(FATabStripItem item)
		{
			if (!base.Remove(item))
			{
				return false;
			}

			owner.OnItemRemoved(item);
			return true;
		}

		public new void Clear()
		{
			foreach (FATabStripItem item in ToArray())
			{
				Remove(item);
			}
		}
	}

	public class FATabStrip : Panel
	{
		FATabStripItem selectedItem;

		public FATabStrip()
		{
			Items = new FATabStripItemCollection(this);
		}

		public event TabStripItemChangedHandler TabStripItemSelectionChanged;

		public FATabStripItemCollection Items { get; }

		public FATabStripItem SelectedItem
		{
			get { return selectedItem; }
			set
			{
				if (selectedItem == value || (value != null && !Items.Contains(value)))
				{
					return;
				}

				if (selectedItem != null)
				{
					selectedItem.Selected = false;
					selectedItem.Visible = false;
				}

				selectedItem = value;
				if (selectedItem != null)
				{
					selectedItem.Selected = true;
					selectedItem.Visible = true;
				}

				Raise(selectedItem, FATabStripItemChangeTypes.SelectionChanged);
			}
		}

		public void AddTab(FATabStripItem item, bool autoSelect)
		{
			Items.Add(item);
			if (autoSelect || SelectedItem == null)
			{
				SelectedItem = item;
			}
		}

		public void RemoveTab(FATabStripItem item)
		{
			Items.Remove(item);
		}

		internal void OnItemAdded(FATabStripItem item)
		{
			Controls.Add(item);
			Raise(item, FATabStripItemChangeTypes.Added);
		}

		internal void OnItemRemoved(FATabStripItem item)
		{
			Controls.Remove(item);
			Raise(item, FATabStripItemChangeTypes.Removed);
			if (item == selectedItem)
			{
				item.Selected = false;
				SelectedItem = Items.Count > 0 ? Items[0] : null;
			}
		}

		void Raise(FATabStripItem item, FATabStripItemChangeTypes type)
		{
			TabStripItemSelectionChanged?.Invoke(new TabStripItemChangedEventArgs(item, type));
		}
	}
}
