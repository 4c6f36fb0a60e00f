// Stand-in for the VO GUI classes' ListView and TreeView with their items and columns: no Win32
// control is made; the views keep their items, columns, selection and item values so that the
// code that fills them and reads them back works.
using System.Collections.Generic;
using Vulcan;

namespace Vulcan.VO
{
	public class ListViewColumn : VObject
	{
		public __Usual Width { get; set; }
		public HyperLabel HyperLabel { get; set; }
		public __Usual Caption { get; set; }
		public __Symbol NameSym { get; set; }
		public __Usual Alignment { get; set; }
		public ListView Owner { get; internal set; }
		public __Array __ValueList { get; set; } = new __Array();
		public ListViewColumn(params __Usual[] args)
		{
			Width = Arg(args, 0);
			var h = Obj(args, 1);
			if (h is HyperLabel hl) { HyperLabel = hl; NameSym = hl.NameSym; Caption = hl.Caption; }
			else if (h is __Symbol s) NameSym = s;
			else if (h is string n) NameSym = new __Symbol(n);
			Alignment = Arg(args, 2);
		}
		public static implicit operator ListViewColumn(__Usual u) => (ListViewColumn)u.ToObject();
	}

	public class ListViewItem : VObject
	{
		readonly Dictionary<string, __Usual> _values = new Dictionary<string, __Usual>();
		readonly Dictionary<string, __Usual> _texts = new Dictionary<string, __Usual>();
		public ListViewItem(params __Usual[] args) { }
		public int ItemIndex { get; set; }
		public __Usual ImageIndex { get; set; }
		public __Usual OverlayImageIndex { get; set; }
		public __Usual StateImageIndex { get; set; }
		public bool Selected { get; set; }
		public bool Focused { get; set; }
		public bool Checked { get; set; }
		public __Usual Indent { get; set; }
		public __Usual Cargo { get; set; }
		static string K(__Usual[] args, int i) => Obj(args, i) is __Symbol s ? s.ToString() : Str(args, i).ToUpperInvariant();
		public virtual __Usual GetValue(params __Usual[] args) => _values.TryGetValue(K(args, 0), out var v) ? v : __Usual._NIL;
		public virtual __Usual SetValue(params __Usual[] args) { _values[K(args, 1)] = Arg(args, 0); return __Usual._NIL; }
		public virtual __Usual GetText(params __Usual[] args) => _texts.TryGetValue(K(args, 0), out var v) ? v : (__Usual)"";
		public virtual __Usual SetText(params __Usual[] args) { _texts[K(args, 1)] = Arg(args, 0); return __Usual._NIL; }
		public static implicit operator ListViewItem(__Usual u) => (ListViewItem)u.ToObject();
	}

	public class ListView : TextControl
	{
		internal readonly List<ListViewItem> _items = new List<ListViewItem>();
		readonly List<ListViewColumn> _columns = new List<ListViewColumn>();
		public __Symbol __SortRoutineName;
		public ListView(params __Usual[] args) : base(args) { }
		public virtual ImageList SmallImageList { get; set; }
		public virtual ImageList LargeImageList { get; set; }
		public virtual ImageList StateImageList { get; set; }
		public virtual ImageList DragImageList { get; set; }
		/// <summary>The view the list shows (#ICONVIEW, #REPORTVIEW, #LISTVIEW, #SMALLICONVIEW, #TILEVIEW): kept for CurrentView.</summary>
		public virtual __Usual ViewAs(params __Usual[] args) { if (Obj(args, 0) is __Symbol s) CurrentView = s; return true; }
		public virtual __Symbol CurrentView { get; private set; } = new __Symbol("ICONVIEW");
		readonly Dictionary<int, __Usual> _groups = new Dictionary<int, __Usual>();
		readonly Dictionary<int, int> _itemGroups = new Dictionary<int, int>();
		/// <summary>The list's groups (id -> caption) and the group of each item (by 1-based item index).</summary>
		public virtual __Usual AddGroup(params __Usual[] args) { _groups[Int(args, 0)] = Arg(args, 1); return true; }
		public virtual __Usual RemoveAllGroups(params __Usual[] args) { _groups.Clear(); _itemGroups.Clear(); return true; }
		public virtual __Usual SetItemGroupId(params __Usual[] args) { if (!_groups.ContainsKey(Int(args, 1))) return false; _itemGroups[Int(args, 0)] = Int(args, 1); return true; }
		public virtual __Usual GetItemGroupId(params __Usual[] args) => _itemGroups.TryGetValue(Int(args, 0), out var g) ? (__Usual)g : (__Usual)(-1);
		public virtual bool CheckBoxes { get; set; }
		public virtual int ItemCount => _items.Count;
		public virtual int ColumnCount => _columns.Count;
		public virtual int SelectedCount => _items.FindAll(i => i.Selected).Count;
		public virtual __Array ColumnOrderArray { get; set; }
		public virtual uint __GetColumnIndexFromSymbol(__Symbol symName) => (uint)(_columns.FindIndex(c => c.NameSym.ToString() == symName.ToString()) + 1);
		int _sortColumn;
		/// <summary>Marks column n (1-based) as the sorted one with a sort-up or sort-down flag (HDF_SORTUP, HDF_SORTDOWN);
		/// any other flag clears the mark.</summary>
		public virtual __Usual SetSortColumn(params __Usual[] args)
		{
			uint flags = (uint)Int(args, 1);
			if (flags == 1024u || flags == 512u) _sortColumn = Int(args, 0);
			else if (Int(args, 0) == _sortColumn) _sortColumn = 0;
			return true;
		}
		/// <summary>Orders the items by the values of the marked sort column through SortRule (negative, 0, positive),
		/// keeping the order of equal items.</summary>
		public virtual __Usual DoSort(params __Usual[] args)
		{
			if (_sortColumn < 1 || _sortColumn > _columns.Count) return false;
			__Symbol col = _columns[_sortColumn - 1].NameSym;
			var comparer = Comparer<ListViewItem>.Create((a, b) => (int)SortRule(a.GetValue(col), b.GetValue(col)));
			var sorted = System.Linq.Enumerable.ToList(System.Linq.Enumerable.OrderBy(_items, i => i, comparer));
			_items.Clear(); _items.AddRange(sorted); Reindex();
			return true;
		}
		public virtual __Usual SetSelectedColumn(params __Usual[] args) => true;
		public virtual __Usual AddColumn(params __Usual[] args) { if (Obj(args, 0) is ListViewColumn c) { c.Owner = this; _columns.Add(c); } return true; }
		public virtual __Usual InsertColumn(params __Usual[] args) => AddColumn(args);
		public virtual __Usual DeleteColumn(params __Usual[] args) { if (Obj(args, 0) is ListViewColumn c) _columns.Remove(c); return true; }
		public virtual __Usual DeleteAllColumns(params __Usual[] args) { _columns.Clear(); return true; }
		public virtual __Usual GetColumn(params __Usual[] args)
		{
			var k = Obj(args, 0);
			if (k is int n) return n > 0 && n <= _columns.Count ? new __Usual((object)_columns[n - 1]) : __Usual._NIL;
			string name = k is __Symbol s ? s.ToString() : (k?.ToString() ?? "").ToUpperInvariant();
			var c = _columns.Find(x => x.NameSym.ToString() == name);
			return c != null ? new __Usual((object)c) : __Usual._NIL;
		}
		void Reindex() { for (int i = 0; i < _items.Count; i++) _items[i].ItemIndex = i + 1; }
		public virtual __Usual AddItem(params __Usual[] args) { if (Obj(args, 0) is ListViewItem it) { _items.Add(it); Reindex(); return it.ItemIndex; } return 0; }
		public virtual __Usual InsertItem(params __Usual[] args)
		{
			if (!(Obj(args, 0) is ListViewItem it)) return 0;
			int at = Int(args, 1);
			if (at > 0 && at <= _items.Count) _items.Insert(at - 1, it); else _items.Add(it);
			Reindex(); return it.ItemIndex;
		}
		/// <summary>
		/// Gives back the stored item object itself, so changes to it show in the list without
		/// SetItemAttributes; the VO ListView builds a new ListViewItem from the control's data.
		/// </summary>
		public virtual __Usual GetItemAttributes(params __Usual[] args) { int i = Int(args, 0); return i > 0 && i <= _items.Count ? new __Usual((object)_items[i - 1]) : __Usual._NIL; }
		public virtual __Usual SetItemAttributes(params __Usual[] args)
		{
			if (Obj(args, 0) is ListViewItem it && it.ItemIndex > 0 && it.ItemIndex <= _items.Count) _items[it.ItemIndex - 1] = it;
			return true;
		}
		public virtual __Usual DeleteItem(params __Usual[] args) { int i = Int(args, 0); if (i > 0 && i <= _items.Count) { _items.RemoveAt(i - 1); Reindex(); } return true; }
		public virtual __Usual DeleteAll(params __Usual[] args) { _items.Clear(); return true; }
		public virtual __Usual GetSelectedItem(params __Usual[] args) { var it = _items.Find(i => i.Selected); return it != null ? new __Usual((object)it) : __Usual._NIL; }
		/// <summary>
		/// Always NIL, where the VO ListView finds the next item that has the given state.
		/// </summary>
		public virtual __Usual GetNextItem(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual SelectItem(params __Usual[] args)
		{
			int i = Int(args, 0);
			bool sel = IsNil(args, 1) || (bool)Arg(args, 1);
			if (i > 0 && i <= _items.Count) _items[i - 1].Selected = sel;
			return true;
		}
		public virtual __Usual DeselectAll(params __Usual[] args) { foreach (var i in _items) i.Selected = false; return true; }
		public virtual __Usual SelectAll(params __Usual[] args) { foreach (var i in _items) i.Selected = true; return true; }
		public virtual __Usual EnsureVisible(params __Usual[] args) => true;
		public virtual __Usual GetItemAtPosition(params __Usual[] args) => __Usual._NIL;
		/// <summary>
		/// Does not reorder anything and returns true, where the VO ListView sorts its items
		/// through the sort routine; only DoSort orders items here.
		/// </summary>
		public virtual __Usual SortItems(params __Usual[] args) => true;
		public virtual __Usual EnableSort(params __Usual[] args) => true;
		public virtual __Usual EnableDragDrop(params __Usual[] args) => true;
		public virtual __Usual EnableGroupView(params __Usual[] args) => true;
		public virtual __Usual EditItemLabel(params __Usual[] args) => true;
		public virtual __Usual Scroll(params __Usual[] args) => true;
		public virtual __Usual AutoSizeColumn(params __Usual[] args) => true;
		// Members that the program's sorting list view overrides.
		public virtual void Autosize(params __Usual[] args) { }
		public virtual void AutoSizeColumn(ListViewColumn oColumn) { }
		public virtual __Array GetCheckedArray(bool lChecked) => new __Array(_items.FindAll(i => i.Checked == lChecked).ConvertAll(i => new __Usual((object)i)).ToArray());
		public virtual __Array GetSelectedArray(params __Usual[] args) => new __Array(_items.FindAll(i => i.Selected).ConvertAll(i => new __Usual((object)i)).ToArray());
		public virtual void SortByColumn(__Usual uColumn, bool lAscending) { }
		public virtual void RemoveSort() { }
		public virtual __Usual SortRule(params __Usual[] args) => 0;
		public virtual __Usual GetAllItems(params __Usual[] args) => new __Array(_items.ConvertAll(i => new __Usual((object)i)).ToArray());
		public virtual __Usual GetAllSelectedItems(params __Usual[] args) => new __Array(_items.FindAll(i => i.Selected).ConvertAll(i => new __Usual((object)i)).ToArray());
		/// <summary>
		/// The first item, after item nStart (0: from the top), whose first column holds the text (seek
		/// type 0; lPartial: starts with it, case ignored) or the value (type 1) sought; lWrap goes on
		/// from the top. NIL when none does.
		/// </summary>
		public virtual __Usual Seek(params __Usual[] args)
		{
			if (_columns.Count == 0 || _items.Count == 0) return __Usual._NIL;
			__Symbol col = _columns[0].NameSym;
			bool byValue = Int(args, 1) == 1, wrap = !IsNil(args, 3) && (bool)Arg(args, 3), partial = !IsNil(args, 4) && (bool)Arg(args, 4);
			int start = Int(args, 2);
			string text = byValue ? null : Str(args, 0);
			for (int k = 0; k < _items.Count; k++)
			{
				int i = start + k;
				if (i >= _items.Count) { if (!wrap) break; i -= _items.Count; }
				ListViewItem it = _items[i];
				bool hit = byValue ? Equals(it.GetValue(col).ToObject(), Obj(args, 0))
					: partial ? ((string)it.GetText(col) ?? "").StartsWith(text, System.StringComparison.OrdinalIgnoreCase)
					: string.Equals((string)it.GetText(col), text, System.StringComparison.OrdinalIgnoreCase);
				if (hit) return new __Usual((object)it);
			}
			return __Usual._NIL;
		}
	}

	public class TreeViewItem : VObject
	{
		internal readonly List<TreeViewItem> _children = new List<TreeViewItem>();
		public TreeViewItem(params __Usual[] args)
		{
			NameSym = Obj(args, 0) is __Symbol s ? s : new __Symbol(Str(args, 0));
			TextValue = Str(args, 1); Value = Arg(args, 2); ImageIndex = Arg(args, 3); SelectedImageIndex = Arg(args, 4);
		}
		public __Symbol NameSym { get; set; }
		public string TextValue { get; set; }
		public __Usual Value { get; set; }
		public __Usual ImageIndex { get; set; }
		public __Usual OverlayImageIndex { get; set; }
		public __Usual SelectedImageIndex { get; set; }
		public __Usual StateImageIndex { get; set; }
		public bool Bold { get; set; }
		public bool Selected { get; set; }
		public bool Expanded { get; set; }
		public bool Focused { get; set; }
		public bool DropTarget { get; set; }
		public bool Checked { get; set; }
		public TreeView TreeViewControl { get; internal set; }
		public TreeViewItem Parent { get; internal set; }
		public __Usual FirstChild => _children.Count > 0 ? new __Usual((object)_children[0]) : __Usual._NIL;
		public __Usual NextSibling
		{
			get
			{
				var list = Parent != null ? Parent._children : TreeViewControl?._roots;
				int i = list?.IndexOf(this) ?? -1;
				return i >= 0 && i + 1 < list.Count ? new __Usual((object)list[i + 1]) : __Usual._NIL;
			}
		}
		public __Usual PreviousSibling
		{
			get
			{
				var list = Parent != null ? Parent._children : TreeViewControl?._roots;
				int i = list?.IndexOf(this) ?? -1;
				return i > 0 ? new __Usual((object)list[i - 1]) : __Usual._NIL;
			}
		}
		public virtual __Usual Expand(params __Usual[] args) { Expanded = true; return true; }
		public static implicit operator TreeViewItem(__Usual u) => (TreeViewItem)u.ToObject();
	}

	public class TreeView : TextControl
	{
		internal readonly List<TreeViewItem> _roots = new List<TreeViewItem>();
		protected __Array aTreeItems = new __Array();
		public __Symbol __SortRoutineName;
		protected __Array aValues = new __Array();
		TreeViewItem _selected;
		public TreeView(params __Usual[] args) : base(args) { }
		public virtual ImageList ImageList { get; set; }
		public virtual ImageList StateImageList { get; set; }
		public virtual ImageList DragImageList { get; set; }
		IEnumerable<TreeViewItem> All(List<TreeViewItem> list) { foreach (var i in list) { yield return i; foreach (var c in All(i._children)) yield return c; } }
		TreeViewItem Find(object k)
		{
			if (k is TreeViewItem t) return t;
			string name = k is __Symbol s ? s.ToString() : (k?.ToString() ?? "").ToUpperInvariant();
			if (name.Length == 0) return null;
			foreach (var i in All(_roots)) if (i.NameSym.ToString() == name) return i;
			return null;
		}
		static __Usual U(TreeViewItem i) => i != null ? new __Usual((object)i) : __Usual._NIL;
		public virtual int ItemCount { get { int n = 0; foreach (var _ in All(_roots)) n++; return n; } }
		public virtual __Usual AddItem(params __Usual[] args)
		{
			var parent = Find(Obj(args, 0));
			if (!(Obj(args, 1) is TreeViewItem it)) return false;
			it.TreeViewControl = this; it.Parent = parent;
			(parent != null ? parent._children : _roots).Add(it);
			return true;
		}
		public virtual __Usual InsertItem(params __Usual[] args) => AddItem(Arg(args, 0), Arg(args, 1));
		public virtual __Usual DeleteItem(params __Usual[] args)
		{
			var it = Find(Obj(args, 0));
			if (it == null) return false;
			(it.Parent != null ? it.Parent._children : _roots).Remove(it);
			if (_selected == it) _selected = null;
			return true;
		}
		public virtual __Usual DeleteAll(params __Usual[] args) { _roots.Clear(); _selected = null; return true; }
		public virtual __Usual GetItemAttributes(params __Usual[] args) => U(Find(Obj(args, 0)));
		public virtual __Usual SetItemAttributes(params __Usual[] args) => true;
		public virtual __Usual GetSelectedItem(params __Usual[] args) => U(_selected);
		public virtual __Usual SelectItem(params __Usual[] args)
		{
			var it = Find(Obj(args, 0));
			if (_selected != null) _selected.Selected = false;
			_selected = it; if (it != null) it.Selected = true;
			return it != null;
		}
		public virtual __Usual GetRootItem(params __Usual[] args) => U(_roots.Count > 0 ? _roots[0] : null);
		public virtual __Usual GetParentItem(params __Usual[] args) => U(Find(Obj(args, 0))?.Parent);
		public virtual __Usual GetFirstChildItem(params __Usual[] args)
		{
			var list = IsNil(args, 0) ? _roots : Find(Obj(args, 0))?._children;
			return U(list != null && list.Count > 0 ? list[0] : null);
		}
		public virtual __Usual GetNextSiblingItem(params __Usual[] args)
		{
			var it = Find(Obj(args, 0));
			if (it == null) return __Usual._NIL;
			var list = it.Parent != null ? it.Parent._children : _roots;
			int i = list.IndexOf(it);
			return U(i >= 0 && i + 1 < list.Count ? list[i + 1] : null);
		}
		public virtual __Usual GetPreviousSiblingItem(params __Usual[] args)
		{
			var it = Find(Obj(args, 0));
			if (it == null) return __Usual._NIL;
			var list = it.Parent != null ? it.Parent._children : _roots;
			int i = list.IndexOf(it);
			return U(i > 0 ? list[i - 1] : null);
		}
		/// <summary>
		/// Always NIL, where the VO TreeView finds the item at the given point.
		/// </summary>
		public virtual __Usual GetItemAtPosition(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual GetDropHighlight(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual Expand(params __Usual[] args) { var it = Find(Obj(args, 0)); if (it != null) it.Expanded = true; return true; }
		public virtual __Usual Collapse(params __Usual[] args) { var it = Find(Obj(args, 0)); if (it != null) it.Expanded = false; return true; }
		public virtual __Usual EnsureVisible(params __Usual[] args) => true;
		public virtual __Usual EditItemLabel(params __Usual[] args) => true;
		/// <summary>
		/// Does not reorder any children and returns true, where the VO TreeView sorts the children
		/// of the given item.
		/// </summary>
		public virtual __Usual SortChildren(params __Usual[] args) => true;
		public virtual __Usual EnableDragDrop(params __Usual[] args) => true;
		// Members that the program's explorer tree view overrides.
		public virtual bool CanDrag { get; set; }
		public virtual __Usual TreeItems { get; set; }
		public virtual __Usual Values { get; set; }
		public virtual __Usual SetItemValue(params __Usual[] args) => __Usual._NIL;
		public virtual __Usual cExpand(__Symbol symItem) => Expand(symItem);
		public virtual __Usual cCollapse(__Symbol symItem) => Collapse(symItem);
	}
}
