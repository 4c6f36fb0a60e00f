/*
 * Provides a base list window: a fixed split window whose upper pane is a 20-pixel header text and
 * whose lower pane is a sortable list view that subclasses fill. Keyboard, mouse and focus events
 * on the list become local actions (export, select all, refresh, sort), or are forwarded by name
 * to the owner window when the owner has a matching method. The five view-mode methods switch the
 * list view, sync the check marks of the context menu and toolbar, and store the mode in the
 * registry, from where RestoreView reads it back. Excel and Word export each follow the order
 * start, fill, show on a writer object.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.Library
{
	#pragma warning disable 1591
	/// <summary>
	/// Abstract because every subclass must supply DoExport2Excel. Subclasses also need to override
	/// BuildListView, whose base version shows an error and throws. The members share the list
	/// view, the header, the column number nObjectCol used by GetNextListItems, and the
	/// selection-change flag used by ListViewItemChanged.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class ListWindowCommon : FixedSplitWindow, IExport2Excel, IExport2Word
	{
		/// <summary>
		/// VO's Init: one column of two panes, as Resize lays them out - the list's header (a fixed text 20 pixels
		/// high, pane 1, which subclasses may hide or replace) and the list view in report view (pane 2), which the
		/// subclass gives its columns (BuildListView) and rows.
		/// </summary>
		public ListWindowCommon(params __Usual[] args) : base(args)
		{
			Layout = new Dimension(1, 2);
			// A null cListHeader gives an empty header text; the zero width is replaced once
			// Resize sizes pane 1.
			oListHeader = new FixedText(this, 101, new Point(0, 0), new Dimension(0, 20), cListHeader ?? "");
			SetPaneClient(oListHeader, 1);
			// Control IDs 100 and 101 tell the list and the header apart; the zero size is filled
			// in when Resize sizes pane 2.
			oListView = new FastSortListView(this, 100, new Point(0, 0), new Dimension(0, 0));
			oListView.ViewAs(new __Symbol("REPORTVIEW"));
			SetPaneClient(oListView, 2);
		}

		/// <summary>
		/// List view in pane 2. Most methods here dereference it without a check, so it must exist
		/// once the constructor has run.
		/// </summary>
		protected FastSortListView oListView;
		protected string cListHeader;
		/// <summary>
		/// Header control in pane 1; Resize only re-lays out the panes while it is non-empty, and
		/// the Header property returns it.
		/// </summary>
		protected FixedText oListHeader;
		protected string cCheckBoxValueField;
		protected bool lWhiteBackgroud;
		/// <summary>
		/// Set by ListViewItemChanged when it posts its message, so later selection changes post
		/// nothing while it stays set.
		/// </summary>
		protected bool lIgnoreSelectionChangedMsg;
		/// <summary>
		/// Latest selection-change event seen by ListViewItemChanged, updated even while posting is
		/// suppressed.
		/// </summary>
		protected Event oLastSelectionEvent;
		/// <summary>
		/// Column number whose item value must be a ListItemDesc for GetNextListItems to return
		/// anything.
		/// </summary>
		protected int nObjectCol;

		/// <summary>
		/// Subclasses write their rows to the writer; returning false makes Export2Excel stop
		/// before the result is shown.
		/// </summary>
		public abstract bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle);

		public virtual bool Export2Excel()
		{
			// Start must succeed before any row is written; a failed Start or a failed export
			// returns false and skips Show.
			ExcelListWriter oWriter = new ExcelListWriter();
			if (!oWriter.Start())
				return false;
			if (!DoExport2Excel(oWriter, 14))
				return false;
			oWriter.Show();
			return true;
		}

		/// <summary>
		/// The base version reports the concrete class name in an error box and then throws, so a
		/// subclass that reaches it without overriding fails at once.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void BuildListView(params __Usual[] args)
		{
			((TextBox)new ErrorBox(new __Usual[] { __Usual._NIL, (__Usual)("BuildListView() must be overwritten by sub classes in order to work - " + RT.AsString((__Usual)RT.ClassName((object)this))) })).Show(new __Usual[0]);
			throw new VulcanWrappedException((object)null);
		}

		/// <summary>
		/// Write-only: SetStyle gets the negation of value, so true clears list style bit 4 and
		/// false sets it.
		/// </summary>
		public virtual bool MultipleSelect
		{
			set
			{
				((Control)oListView).SetStyle(new __Usual[] { (__Usual)4u, (__Usual)(!value) });
			}
		}

		/// <summary>
		/// Clears the selection, or the check marks when check boxes are on, through _SelectAll.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DeselectAll(params __Usual[] args)
		{
			_SelectAll(false);
		}

		/// <summary>
		/// Walks up the owner chain past nested app windows and asks the window it stops at, if
		/// that window has DELETENEXTPREVWINDOWREFERENCE, to drop its reference to this one. Then
		/// it destroys and detaches the list's context menu. Any exception is swallowed, so
		/// base.Destroy runs in every case.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Usual Destroy(params __Usual[] args)
		{
			__Usual uRet;
			try
			{
				Window oParent = (Window)__Usual.ToObject(this.Owner);
				// The loop stops as soon as the current window is empty, is a shell window, or has
				// an owner that is not an app window.
				while (!RT.Empty(__Usual.op_Implicit((object)oParent)) && !RT.IsInstanceOf((object)oParent, "SHELLWINDOW") && RT.IsInstanceOf(__Usual.ToObject(oParent.Owner), "APPWINDOW"))
				{
					oParent = (Window)__Usual.ToObject(oParent.Owner);
				}
				if (!RT.Empty(__Usual.op_Implicit((object)oParent)) && RT.IsMethod((object)oParent, "DELETENEXTPREVWINDOWREFERENCE"))
				{
					RT.Send(new __Usual[] { __Usual.op_Implicit((object)oParent), (__Usual)new __Symbol("DELETENEXTPREVWINDOWREFERENCE"), __Usual.op_Implicit((object)this) });
				}
				// The menu is destroyed and the property set to null before base.Destroy, so the
				// list keeps no reference to a destroyed menu.
				if (((Control)oListView).ContextMenu != __Usual.op_Implicit((object)null))
				{
					RT.__InternalSend(((Control)oListView).ContextMenu, "Destroy", new __Usual[0]);
					oListView.ContextMenu = __Usual.op_Implicit((object)null);
				}
			}
			catch
			{
			}
			uRet = base.Destroy(new __Usual[0]);
			return uRet;
		}

		/// <summary>
		/// The header text is cListHeader, or the window caption when that is empty; the writer
		/// then adds its generated info and writes the list from this window.
		/// </summary>
		public virtual bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
		{
			// Only argument and COM errors are caught, each reported in an error box and turned
			// into false; other exceptions reach the caller.
			try
			{
				oWriter.AppendHeader((string)(!RT.Empty((__Usual)cListHeader) ? (__Usual)cListHeader : this.Caption), nHeaderStyle);
				oWriter.FillGeneratedInfo();
				oWriter.WriteListWindow(this);
			}
			catch (ArgumentException oError)
			{
				global::Library.Functions.ErrorMsgBox("", oError.Message, this);
				return false;
			}
			catch (COMException)
			{
				// COM failures get a localized generic message instead of the exception text.
				global::Library.Functions.ErrorMsgBox("", Languages.Language.GetLang("LANG_ERROR_DURING_OFFICE_EXPORT"), this);
				return false;
			}
			return true;
		}

		[ClipperCallingConvention(new string[] { "oRE" })]
		public override __Usual Resize(params __Usual[] args)
		{
			__Usual oRE = default(__Usual);
			if (args != null && args.Length > 0)
				oRE = args[0];
			// The base resize runs first; then the header pane gets the full width and 20 pixels,
			// and the list pane gets the rest. Example: a 600x400 size gives pane 1 600x20 and
			// pane 2 600x380.
			base.Resize(new __Usual[] { oRE });
			if (!RT.Empty(__Usual.op_Implicit((object)oListHeader)))
			{
				// Updates are suspended around both size changes and restored after them.
				SuspendUpdate(new __Usual[0]);
				SetPaneSize(new __Usual[] { __Usual.op_Implicit((object)new Dimension(new __Usual[] { RT.IVarGet(__Usual.ToObject(oRE), "Width"), (__Usual)20 })), (__Usual)1 });
				SetPaneSize(new __Usual[] { __Usual.op_Implicit((object)new Dimension(new __Usual[] { RT.IVarGet(__Usual.ToObject(oRE), "Width"), RT.IVarGet(__Usual.ToObject(oRE), "Height") - (__Usual)20 })), (__Usual)2 });
				RestoreUpdate(new __Usual[0]);
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Follows the same start, fill, show order as Export2Excel, with the overridable
		/// DoExport2Word as the fill step.
		/// </summary>
		public virtual bool Export2Word()
		{
			WordListWriter oWriter = new WordListWriter();
			if (!oWriter.Start())
				return false;
			if (!DoExport2Word(oWriter, -3))
				return false;
			oWriter.Show();
			return true;
		}

		/// <summary>
		/// Forwards the control and key code to the owner only when the owner has ONKEY; otherwise
		/// the key is ignored here.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
		public virtual void OnKey(params __Usual[] args)
		{
			__Usual oCon = default(__Usual), wKeyCode = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oCon = args[0];
				if (args.Length > 1)
					wKeyCode = args[1];
			}
			if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONKEY"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONKEY"), oCon, wKeyCode });
			}
		}

		/// <summary>
		/// Items are numbered from 1. Without check boxes, each item's selection is set; with check
		/// boxes, only check states change. The method returns at once for a list with no columns
		/// or no items.
		/// </summary>
		public virtual void _SelectAll(bool lSelect)
		{
			Vulcan.VO.ListView oView = oListView;
			uint nCount = (uint)oView.ItemCount;
			if (oView.ColumnCount == (__Usual)0 || nCount == 0u)
				return;
			if (!oView.CheckBoxes)
			{
				for (uint nItem = 1u; nItem <= nCount; nItem++)
				{
					oListView.SelectItem(new __Usual[] { (__Usual)nItem, (__Usual)lSelect });
				}
			}
			else
			{
				for (uint nItem = 1u; nItem <= nCount; nItem++)
				{
					// The item's attributes are fetched, Checked is set, and the attributes are
					// written back with SetItemAttributes; an empty fetch result is skipped.
					ListViewItem oItem = (ListViewItem)__Usual.ToObject(oView.GetItemAttributes(new __Usual[] { (__Usual)nItem }));
					if (!RT.Empty(__Usual.op_Implicit((object)oItem)))
					{
						oItem.Checked = (__Usual)lSelect;
						oView.SetItemAttributes(new __Usual[] { __Usual.op_Implicit((object)oItem) });
					}
				}
			}
		}

		/// <summary>
		/// Removes the selected item and moves the selection to a neighbour. Example: deleting item
		/// 3 selects item 2. Deleting item 1 selects the new item 1 if any item is left, and
		/// selects nothing if the list is now empty. Focus returns to the list after any deletion.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void DeleteSelectedItem(params __Usual[] args)
		{
			ListViewItem oItem = GetSelectedItem(new __Usual[0]);
			if (!RT.Empty(__Usual.op_Implicit((object)oItem)))
			{
				int nIndex = (int)oItem.ItemIndex;
				oListView.DeleteItem(new __Usual[] { (__Usual)nIndex });
				if (nIndex - 1 > 0 && oListView.ItemCount > (__Usual)0)
				{
					oListView.SelectItem(new __Usual[] { (__Usual)(nIndex - 1), (__Usual)true });
				}
				else if ((__Usual)nIndex <= oListView.ItemCount)
				{
					oListView.SelectItem(new __Usual[] { (__Usual)nIndex, (__Usual)true });
				}
				((Control)oListView).SetFocus(new __Usual[0]);
			}
		}

		/// <summary>
		/// Collects up to nNoMaxHistory ListItemDesc objects from the items after nIndex (lNext) or
		/// before it. Each is read from column nObjectCol and gets its 1-based item number in
		/// Index. An empty item, a wrong column value or an empty descriptor aborts with an empty
		/// array, dropping the items already gathered.
		/// </summary>
		public virtual __Array GetNextListItems(bool lNext, int nNoMaxHistory, int nIndex)
		{
			__Array aItems = new __Array(new __Usual[0]);
			Vulcan.VO.ListView oView = oListView;
			if (RT.Empty(__Usual.op_Implicit((object)oView)))
				return new __Array(new __Usual[0]);
			int nCount = (int)oView.ItemCount;
			// nIndex must lie within 1..ItemCount; an empty view or a missing column also yields
			// an empty array.
			if (nIndex > nCount || nIndex < 1)
				return new __Array(new __Usual[0]);
			ListViewColumn oColumn = (ListViewColumn)__Usual.ToObject(oView.GetColumn(new __Usual[] { (__Usual)nObjectCol }));
			if (RT.Empty(__Usual.op_Implicit((object)oColumn)))
				return new __Array(new __Usual[0]);
			__Symbol symColumn = (__Symbol)oColumn.NameSym;
			ListViewItem oItem;
			ListItemDesc oDesc;
			if (lNext)
			{
				// Forward example: with 10 items, nIndex 4 and nNoMaxHistory 3, nLast is
				// min(6,3)=3, so items 5, 6 and 7 are returned in that order. With nIndex 10,
				// nLast is 0 and the array is empty.
				int nLast = (int)RT.Min((__Usual)(nCount - nIndex), (__Usual)nNoMaxHistory);
				for (int nItem = 1; nItem <= nLast; nItem++)
				{
					oItem = (ListViewItem)__Usual.ToObject(oView.GetItemAttributes(new __Usual[] { (__Usual)(nItem + nIndex) }));
					if (RT.Empty(__Usual.op_Implicit((object)oItem)))
						return new __Array(new __Usual[0]);
					if (!RT.IsObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn })) || !RT.IsInstanceOf(__Usual.ToObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn })), "LISTITEMDESC"))
					{
						// The forward error path also writes the item number and the offending
						// value to the console output before giving up.
						RT.QOut((__Usual)"Error: ListWindowCommon:GetNextListItems() There is no object behind first column or not instance of ListItemDesc!");
						RT.QOut((__Usual)("  item: " + RT.AsString((__Usual)(nItem + nIndex))));
						RT.QOut(oItem.GetValue(new __Usual[] { (__Usual)symColumn }));
						return new __Array(new __Usual[0]);
					}
					oDesc = (ListItemDesc)__Usual.ToObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn }));
					if (RT.Empty(__Usual.op_Implicit((object)oDesc)))
						return new __Array(new __Usual[0]);
					oDesc.Index = nItem + nIndex;
					RT.AAdd(aItems, __Usual.op_Implicit((object)oDesc));
				}
			}
			else
			{
				// Backward example: with nIndex 4 and nNoMaxHistory 3, the lower bound is
				// max(1,1)=1, so items 3, 2 and 1 are returned nearest first. With nIndex 1 the
				// loop does not run.
				for (int nItem = nIndex - 1; (__Usual)nItem >= RT.Max((__Usual)(nIndex - nNoMaxHistory), (__Usual)1); nItem--)
				{
					oItem = (ListViewItem)__Usual.ToObject(oView.GetItemAttributes(new __Usual[] { (__Usual)nItem }));
					if (RT.Empty(__Usual.op_Implicit((object)oItem)))
						return new __Array(new __Usual[0]);
					if (!RT.IsObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn })) || !RT.IsInstanceOf(__Usual.ToObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn })), "LISTITEMDESC"))
					{
						RT.QOut((__Usual)"Error: ListWindowCommon:GetNextListItems() There is no object behind first column or not instance of ListItemDesc!");
						return new __Array(new __Usual[0]);
					}
					oDesc = (ListItemDesc)__Usual.ToObject(oItem.GetValue(new __Usual[] { (__Usual)symColumn }));
					if (RT.Empty(__Usual.op_Implicit((object)oDesc)))
						return new __Array(new __Usual[0]);
					oDesc.Index = nItem;
					RT.AAdd(aItems, __Usual.op_Implicit((object)oDesc));
				}
			}
			return aItems;
		}

		/// <summary>
		/// True when the list view holds no items, whatever its columns.
		/// </summary>
		public virtual bool Empty
		{
			get
			{
				if (oListView.ItemCount == (__Usual)0)
					return true;
				else
					return false;
			}
		}

		/// <summary>
		/// Turns on check boxes and replaces any existing context menu with one holding a single
		/// submenu with select-all (1241) and deselect-all (1242) entries. Their symbols match this
		/// class's SelectAll and DeselectAll, which act on check states once check boxes are on.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void EnableCheckBoxes(params __Usual[] args)
		{
			oListView.CheckBoxes = (__Usual)true;
			Menu oMenu = new Menu(new __Usual[0]);
			Menu oSubMenu = new Menu(new __Usual[0]);
			oSubMenu.AppendItem(new __Usual[] { (__Usual)1241, __Usual.op_Implicit((object)new HyperLabel(new __Usual[] { (__Usual)new __Symbol("SELECTALL"), (__Usual)Languages.Language.GetLang("LANG_SELECT_ALL"), __Usual._NIL, (__Usual)Languages.Language.GetLang("LANG_SELECT_ALL") })) });
			oSubMenu.AppendItem(new __Usual[] { (__Usual)1242, __Usual.op_Implicit((object)new HyperLabel(new __Usual[] { (__Usual)new __Symbol("DESELECTALL"), (__Usual)Languages.Language.GetLang("LANG_DESELECT_ALL"), __Usual._NIL, (__Usual)Languages.Language.GetLang("LANG_DESELECT_ALL") })) });
			oMenu.AppendItem(new __Usual[] { __Usual.op_Implicit((object)oSubMenu), (__Usual)"" });
			oListView.ContextMenu = __Usual.op_Implicit((object)oMenu);
		}

		/// <summary>
		/// When the window gains focus, focus passes to the list view only if the list has items;
		/// the base handler runs in every case.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override __Usual FocusChange(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oEvent = args[0];
			if (RT.IVarGet(__Usual.ToObject(oEvent), "GotFocus"))
			{
				if (!RT.Empty(__Usual.op_Implicit((object)oListView)) && oListView.ItemCount > (__Usual)0)
				{
					((Control)oListView).SetFocus(new __Usual[0]);
				}
			}
			return base.FocusChange(new __Usual[] { oEvent });
		}

		/// <summary>
		/// oQuery is ignored; only cDefaultName reaches the new AllListItemDesc, and it is NIL when
		/// fewer than two arguments are passed.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oQuery", "cDefaultName" })]
		public virtual __Usual GetListItemDesc(params __Usual[] args)
		{
			__Usual cDefaultName = default(__Usual);
			if (args != null && args.Length > 1)
				cDefaultName = args[1];
			return __Usual.op_Implicit((object)new AllListItemDesc(new __Usual[] { cDefaultName }));
		}

		/// <summary>
		/// Returns the list view's array of selected items.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual __Array GetSelectedItems(params __Usual[] args)
		{
			return oListView.GetSelectedArray(new __Usual[0]);
		}

		/// <summary>
		/// GetKeyState returns a negative value while the key is held, so each shortcut fires only
		/// with key 17 down. The first matching branch wins, and all other keys do nothing.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
		public virtual void OnKeyDown(params __Usual[] args)
		{
			__Usual wKeyCode = default(__Usual);
			if (args != null && args.Length > 1)
				wKeyCode = args[1];
			if (Win32.GetKeyState(17) < 0 && wKeyCode == (__Usual)69u) // strg + e
				Export2Excel();
			else if (Win32.GetKeyState(17) < 0 && wKeyCode == (__Usual)87u) // strg + w
				Export2Word();
			else if (Win32.GetKeyState(17) < 0 && wKeyCode == (__Usual)65u) // strg + a
				_SelectAll(true);
		}

		/// <summary>
		/// DeleteSelectedItem and RefreshList check the result with RT.Empty before using it.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual ListViewItem GetSelectedItem(params __Usual[] args)
		{
			return (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem(new __Usual[0]));
		}

		/// <summary>
		/// Each view method follows one pattern. It sets the view, then checks the command ID for
		/// that view in the context menu and unchecks the other four. It mirrors this on the
		/// toolbar with ClickItem and unClickItem, and finally stores the mode with SaveView. The
		/// IDs are 1106 for icon, 1107 for report, 1252 for tile, 1108 for small icon and 1109 for
		/// list.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void ReportView(params __Usual[] args)
		{
			ListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("REPORTVIEW") });
			// The context menu and the toolbar are each touched only when non-empty.
			if (!RT.Empty(((Control)oListView).ContextMenu))
			{
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "CheckItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1109 });
			}
			if (!RT.Empty(((ChildAppWindow)this).ToolBar))
			{
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "ClickItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1109 });
			}
			SaveView(new __Usual[0]);
		}

		/// <summary>
		/// Removes the sort first, then all rows, then all columns, leaving a list with neither
		/// rows nor columns.
		/// </summary>
		public virtual void DeleteAllColumns()
		{
			oListView.RemoveSort();
			oListView.DeleteAll(new __Usual[0]);
			oListView.DeleteAllColumns(new __Usual[0]);
		}

		/// <summary>
		/// Returns the header control from pane 1 as a usual value.
		/// </summary>
		public virtual __Usual Header
		{
			get
			{
				return __Usual.op_Implicit((object)oListHeader);
			}
		}

		/// <summary>
		/// Stores the name of the current view symbol under a key built from this window's class
		/// name. All windows of the same class therefore share one saved mode, which RestoreView
		/// reads back.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe void SaveView(params __Usual[] args)
		{
			FabRegistry oReg;
			string cKey = "";
			oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);
			cKey = "Windows\\" + RT.Symbol2String((__Symbol)RT.ClassName((object)this));
			oReg.WriteString(cKey, "ViewAs", RT.Symbol2String((__Symbol)oListView.CurrentView));
		}

		/// <summary>
		/// Checks ID 1106, unchecks the other four and saves the mode, following the pattern
		/// described at ReportView.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void IconView(params __Usual[] args)
		{
			oListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("ICONVIEW") });
			if (!RT.Empty(((Control)oListView).ContextMenu))
			{
				RT.__InternalSend(((Control)oListView).ContextMenu, "CheckItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1109 });
			}
			if (!RT.Empty(((ChildAppWindow)this).ToolBar))
			{
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "ClickItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "UnClickItem", new __Usual[] { (__Usual)1109 });
			}
			SaveView(new __Usual[0]);
		}

		/// <summary>
		/// Base handling runs first; key code 116 then reloads the list through RefreshList, which
		/// keeps the selected position.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oListViewKeyEvent" })]
		public override __Usual ListViewKeyDown(params __Usual[] args)
		{
			__Usual oListViewKeyEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oListViewKeyEvent = args[0];
			base.ListViewKeyDown(new __Usual[] { oListViewKeyEvent });
			if (RT.IVarGet(__Usual.ToObject(oListViewKeyEvent), "KeyCode") == (__Usual)116u) //F5
				RefreshList();
			return __Usual._NIL;
		}

		/// <summary>
		/// Exposes the list view to callers; ReportView, TileView and ListViewColumnClick also
		/// reach the list through this property.
		/// </summary>
		public virtual FastSortListView ListView
		{
			get
			{
				return oListView;
			}
		}

		public virtual int SelectedCount
		{
			get
			{
				return (int)oListView.SelectedCount;
			}
		}

		/// <summary>
		/// A null event is ignored. Otherwise base handling runs first, then the list is sorted by
		/// the clicked column, with false passed on to SortByColumn.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oListViewColumnClickEvent" })]
		public override __Usual ListViewColumnClick(params __Usual[] args)
		{
			__Usual oListViewColumnClickEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oListViewColumnClickEvent = args[0];
			if (oListViewColumnClickEvent != __Usual.op_Implicit((object)null))
			{
				base.ListViewColumnClick(new __Usual[] { oListViewColumnClickEvent });
				if (ListView != null)
					ListView.SortByColumn(RT.IVarGet(__Usual.ToObject(oListViewColumnClickEvent), "ListViewColumn"), false);
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Passes this window and the direction flag to the owner's ONTABKEY when it exists;
		/// oControl is not used.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oControl", "lNext" })]
		public virtual __Usual OnTabKey(params __Usual[] args)
		{
			__Usual lNext = default(__Usual);
			if (args != null && args.Length > 1)
				lNext = args[1];
			if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONTABKEY"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONTABKEY"), __Usual.op_Implicit((object)this), lNext });
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Only selection-change events are handled. The event is kept in oLastSelectionEvent, and
		/// message 1025 is posted to this window's handle only when lIgnoreSelectionChangedMsg was
		/// clear. While the flag stays set, later changes only update the stored event, so a burst
		/// of changes leads to one posted message. The base handler always runs afterwards.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public override unsafe __Usual ListViewItemChanged(params __Usual[] args)
		{
			__Usual oEvent = default(__Usual);
			if (args != null && args.Length > 0)
				oEvent = args[0];
			if (!RT.Empty(oEvent) && global::Library.Functions.ListViewItemEvent_SelectionChanged((Event)__Usual.ToObject(oEvent)))
			{
				oLastSelectionEvent = (Event)__Usual.ToObject(oEvent);
				if (!lIgnoreSelectionChangedMsg)
				{
					lIgnoreSelectionChangedMsg = true;
					Win32.PostMessage(this.Handle(new __Usual[0]), 1025u, 0u, 0);
				}
			}
			return base.ListViewItemChanged(new __Usual[] { oEvent });
		}

		/// <summary>
		/// Remembers the selected item number and lets REFRESHLISTVIEW reload the list, on the
		/// owner if it has that method, else on this window. It then reselects and focuses the same
		/// item number if it still exists. Example: with item 5 selected and 8 items after the
		/// reload, item 5 is reselected; with 3 items left, nothing is reselected.
		/// </summary>
		public virtual void RefreshList()
		{
			int nSelectedItem = 0;
			ListViewItem oItem = GetSelectedItem(new __Usual[0]);
			if (!RT.Empty(__Usual.op_Implicit((object)oItem)) && (bool)oItem.Selected)
				nSelectedItem = (int)oItem.ItemIndex;
			if (RT.IsMethod(__Usual.ToObject(this.Owner), "REFRESHLISTVIEW"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("REFRESHLISTVIEW"), __Usual.op_Implicit((object)this) });
			}
			else if (RT.IsMethod((object)this, "REFRESHLISTVIEW"))
			{
				RT.Send(new __Usual[] { __Usual.op_Implicit((object)this), (__Usual)new __Symbol("REFRESHLISTVIEW") });
			}
			if (nSelectedItem > 0 && (__Usual)nSelectedItem <= oListView.ItemCount)
			{
				// The item the reload left selected is cleared first, so the restored item is not
				// selected alongside it.
				oItem = GetSelectedItem(new __Usual[0]);
				if (!RT.Empty(__Usual.op_Implicit((object)oItem)))
				{
					oItem.Selected = (__Usual)false;
					oItem.Focused = (__Usual)false;
					oListView.SetItemAttributes(new __Usual[] { __Usual.op_Implicit((object)oItem) });
				}
				oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(new __Usual[] { (__Usual)nSelectedItem }));
				oItem.Selected = (__Usual)true;
				oItem.Focused = (__Usual)true;
				oListView.SetItemAttributes(new __Usual[] { __Usual.op_Implicit((object)oItem) });
			}
		}

		/// <summary>
		/// Sends focus to the list view instead of the window; nothing happens when no list view
		/// exists.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public override __Usual SetFocus(params __Usual[] args)
		{
			if (!RT.Empty(__Usual.op_Implicit((object)oListView)))
				((Control)oListView).SetFocus(new __Usual[0]);
			return __Usual._NIL;
		}

		/// <summary>
		/// Checks ID 1109 for the list layout, unchecks the other four and saves the mode.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void SetListViewLayout(params __Usual[] args)
		{
			oListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("LISTVIEW") });
			if (!RT.Empty(((Control)oListView).ContextMenu))
			{
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "CheckItem", new __Usual[] { (__Usual)1109 });
			}
			if (!RT.Empty(((ChildAppWindow)this).ToolBar))
			{
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "ClickItem", new __Usual[] { (__Usual)1109 });
			}
			SaveView(new __Usual[0]);
		}

		/// <summary>
		/// The mouse event is not used: the currently selected item, if any, is forwarded to the
		/// owner's LISTWINDOWDOUBLECLICK.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oListViewMouseEvent" })]
		public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
		{
			ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem(new __Usual[0]));
			if (!RT.Empty(__Usual.op_Implicit((object)oItem)))
			{
				if (RT.IsMethod(__Usual.ToObject(this.Owner), "LISTWINDOWDOUBLECLICK"))
				{
					RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("LISTWINDOWDOUBLECLICK"), __Usual.op_Implicit((object)oItem) });
				}
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// The local oListView shadows the field and is passed unchanged to the owner's
		/// ONRETURNKEYDOWN when that method exists.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oListView" })]
		public virtual __Usual OnReturnKeyDown(params __Usual[] args)
		{
			__Usual oListView = default(__Usual);
			if (args != null && args.Length > 0)
				oListView = args[0];
			if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONRETURNKEYDOWN"), oListView });
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Does nothing and returns NIL; it is virtual so subclasses can react to selection
		/// changes.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oEvent" })]
		public virtual __Usual ListViewSelectionChanged(params __Usual[] args)
		{
			return __Usual._NIL;
		}

		/// <summary>
		/// Forwards the argument unchanged to the owner's ONRETURNKEY when that method exists; the
		/// local shadows the field of the same name.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oListView" })]
		public virtual __Usual OnReturnKey(params __Usual[] args)
		{
			__Usual oListView = default(__Usual);
			if (args != null && args.Length > 0)
				oListView = args[0];
			if (RT.IsMethod(__Usual.ToObject(this.Owner), "ONRETURNKEY"))
			{
				RT.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("ONRETURNKEY"), oListView });
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Reads the view name stored by SaveView for this class. A known name switches to that
		/// view, which saves it again, and returns true. An empty or unknown value leaves the view
		/// unchanged and returns false.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual unsafe bool RestoreView(params __Usual[] args)
		{
			string cClass = "";
			string cView = "";
			FabRegistry oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)0x80000001u);
			cClass = "Windows\\" + RT.Symbol2String((__Symbol)RT.ClassName((object)this));
			cView = oReg.GetString(cClass, "ViewAs", "");
			if (cView == "ICONVIEW")
				IconView(new __Usual[0]);
			else if (cView == "SMALLICONVIEW")
				SmallIconView(new __Usual[0]);
			else if (cView == "LISTVIEW")
				SetListViewLayout(new __Usual[0]);
			else if (cView == "TILEVIEW")
				TileView(new __Usual[0]);
			else if (cView == "REPORTVIEW")
				ReportView(new __Usual[0]);
			else
				return false;
			return true;
		}

		/// <summary>
		/// Selects every item, or checks every item when check boxes are on.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void SelectAll(params __Usual[] args)
		{
			_SelectAll(true);
		}

		/// <summary>
		/// Checks ID 1108 for the small icon view, unchecks the other four and saves the mode.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void SmallIconView(params __Usual[] args)
		{
			oListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("SMALLICONVIEW") });
			if (!RT.Empty(((Control)oListView).ContextMenu))
			{
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "CheckItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1109 });
			}
			if (!RT.Empty(((ChildAppWindow)this).ToolBar))
			{
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "ClickItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1109 });
			}
			SaveView(new __Usual[0]);
		}

		/// <summary>
		/// Checks ID 1252 for the tile view, unchecks the other four and saves the mode.
		/// </summary>
		[ClipperCallingConvention(new string[] { })]
		public virtual void TileView(params __Usual[] args)
		{
			ListView.ViewAs(new __Usual[] { (__Usual)new __Symbol("TILEVIEW") });
			if (!RT.Empty(((Control)oListView).ContextMenu))
			{
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "CheckItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((Control)oListView).ContextMenu, "UnCheckItem", new __Usual[] { (__Usual)1109 });
			}
			if (!RT.Empty(((ChildAppWindow)this).ToolBar))
			{
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1106 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1107 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "ClickItem", new __Usual[] { (__Usual)1252 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1108 });
				RT.__InternalSend(((ChildAppWindow)this).ToolBar, "unClickItem", new __Usual[] { (__Usual)1109 });
			}
			SaveView(new __Usual[0]);
		}
	}
}

#pragma warning restore 1591
