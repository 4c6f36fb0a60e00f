/*
 * Two window classes are defined here: a tree window that loads child level items only when
 * needed, and a menu that filters what it shows by the current user's permissions and changes
 * native Win32 menus. In the tree, PostAdd gives an item with members but no loaded children a
 * bold style and a dummy child. Expanding or selecting that item makes _BuildLazyLoadItems delete
 * the dummy and run the shared factory, keyed by the item's ID, to add the real children. In the
 * menu, AppendItem and InsertItem route each item by its kind, while Add and AppendItemFor take
 * new IDs from a global counter.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using VO = Vulcan.VO;
using Vulcan;
using Vulcan.VO;
using Action = Torvoza.Galtenix.Classes.Action;
using RTFuncs = VulcanRTFuncs.Functions;
using LibFuncs = Library.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

public partial class PartialLevelItemTreeWindow : LevelItemTreeWindow {
	private const int VK_SHIFT = 0x10;
	private const int PointerHourglass = 5;
	private const int PointerArrow = 6;

	/// <summary>
	/// When true, selecting a node also loads its children, unless Shift is held down.
	/// </summary>
	protected bool lCreateChildrenOnSelect;
	/// <summary>
	/// One factory instance is shared by every expansion, and GetFactoryForExpandingItem changes
	/// its ExtraParams on each call.
	/// </summary>
	protected LevelItemFactory oItemFactory;

	public override bool _AddLevelItem(LevelItem oLevelItem) {
		if (RTFuncs.Empty(oTreeView)) {
			LibFuncs.DebugOutput("ERROR: empty treeview");
			return false;
		} else if (RTFuncs.Empty(__Usual.op_Implicit(oLevelItem))) {
			LibFuncs.DebugOutput("ERROR: unable to add empty levelitem");
			return false;
		}
		// If the parent's first child is still a dummy, the parent has not been loaded yet, so the
		// item is skipped and true is returned. CreateDummyItem passes this check because the
		// dummy is the parent's first child and nothing sits under the parent yet.
		var oTVI = (TreeViewItem) __Usual.ToObject(oTreeView.GetFirstChildItem(RTFuncs.String2Symbol(oLevelItem.ParentStrId))) ;
		if (!RTFuncs.Empty(oTVI) && RTFuncs.IsInstanceOfUsual(oTVI.Value, "DUMMYLEVELITEM")) {
			return true ;
		}
		return base._AddLevelItem(oLevelItem);
	}

	public virtual void _BuildLazyLoadItems (VO.TreeViewItem oTVI) {
		if (RTFuncs.Empty(oTVI)) {
			LibFuncs.DebugOutput("ERROR: unable to build lazy items for empty level");
			return;
		} else if (!RTFuncs.IsInstanceOfUsual(oTVI.Value, "LEVELITEM")) {
			LibFuncs.DebugOutput("ERROR: wrong class in value: ", oTVI.Value);
			return;
		}
		var oLevelItem = (LevelItem) __Usual.ToObject(oTVI.Value) ;
		// A dummy exists only until the node is loaded once, so later expand or select events do
		// nothing here.
		var oTVIDummy = (TreeViewItem) __Usual.ToObject(oTreeView.GetFirstChildItem(oTVI.NameSym));
		if (!RTFuncs.Empty(oTVIDummy) && RTFuncs.IsInstanceOfUsual(oTVIDummy.Value, "DUMMYLEVELITEM")) {
			oLevelItem.RemoveChild((LevelItem) __Usual.ToObject(oTVIDummy.Value));
			// The dummy must be gone before _BuildLevelItems runs, otherwise _AddLevelItem would
			// still find it as the first child and skip every real item.
			oTreeView.DeleteItem(oTVIDummy) ;
			var oItemFactory = GetFactoryForExpandingItem((LevelItem) __Usual.ToObject(oTVI.Value)) ;
			if (!RTFuncs.Empty(__Usual.op_Implicit(oItemFactory))) {
				if (!this._BuildLevelItems(oItemFactory)) {
					LibFuncs.DebugOutput("ERROR: An error occurred when building items");
				}
			} else {
				LibFuncs.DebugOutput("ERROR: Unable to build items because of empty factory");
			}
		}
	}

	public override void CreateDummyItem(LevelItem oParentLevel) {
		// The dummy's string ID is the parent's ID with a prefix; for example, parent "A7" gives
		// "DUMMY_CHILD_A7".
		var oChild = new DummyLevelItem(-1, "DUMMY_CHILD_" + oParentLevel.StrId, oProject);
		oParentLevel.AppendChild(oChild);
		// _AddLevelItem finds the parent node through ParentStrId, so this must be set before that
		// call.
		oChild.ParentStrId = oParentLevel.StrId ;
		this._AddLevelItem(oChild);
	}

	public override LevelItemFactory GetFactoryForExpandingItem(LevelItem oParentLevelItem) {
		// The factory takes the parent's ID as its only extra parameter, and the same instance is
		// returned, so each call replaces the previous ID.
		oItemFactory.ExtraParams = new __Array(new __Usual[] {oParentLevelItem.ID}) ;
		var oItemFactoryToReturn = oItemFactory;
		return oItemFactoryToReturn ;
	}

	public override void PostAdd(TreeViewItem oTVI) {
		var oLevelItem = (LevelItem) __Usual.ToObject(oTVI.Value) ;
		if (oLevelItem.NoMembers > 0 && !oLevelItem.HasChildren) {
			oTVI.Bold = true;
			// create at least one child
			CreateDummyItem(oLevelItem);
			var oTVIParent = (TreeViewItem) __Usual.ToObject(oTreeView.GetParentItem (oTVI));

			// bold all parent items, otherwise items deeper in the tree will never
			// be loaded
			while (!RTFuncs.Empty(oTVIParent) && oTVIParent.Bold == (__Usual) false) {
				oTVIParent.Bold = true;
				oTreeView.SetItemAttributes (oTVIParent);
				oTVIParent = (TreeViewItem) __Usual.ToObject(oTreeView.GetParentItem (oTVIParent));
			}
			// SetItemAttributes pushes the Bold change to the control.
			oTreeView.SetItemAttributes (oTVI);
		}
	}

	public override __Usual TreeViewSelectionChanged(params __Usual[] args) {
		var oTreeViewSelectionEvent = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
		// GetKeyState returns a negative value while Shift is down, so a Shift+select changes the
		// selection without loading children.
		if (lCreateChildrenOnSelect && !RTFuncs.Empty(oTreeViewSelectionEvent) && Win32.GetKeyState(VK_SHIFT) >= 0) {
			_BuildLazyLoadItems ((TreeViewItem) __Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oTreeViewSelectionEvent), "NewTreeViewItem")));
		}
		// The base handler runs in every case, after any lazy loading.
		return base.TreeViewSelectionChanged(oTreeViewSelectionEvent);
	}

	public override __Usual TreeViewItemExpanding(params __Usual[] args) {
		var oTVIE = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
		// The base handler runs before the argument is checked.
		base.TreeViewItemExpanding (oTVIE);

		if (RTFuncs.Empty(oTVIE) || RTFuncs.Empty(RTFuncs.IVarGet(__Usual.ToObject(oTVIE), "TreeViewItem"))) {
			return __Usual._NIL;
		}

		var oTVI = (TreeViewItem) __Usual.ToObject(RTFuncs.IVarGet(__Usual.ToObject(oTVIE), "TreeViewItem"));
		// Children are built only for a collapsed node that is about to open, with the hourglass
		// pointer shown while the build runs.
		if (!oTVI.Expanded) {
			Pointer = new Pointer(PointerHourglass);
			_BuildLazyLoadItems (oTVI) ;
			Pointer = new Pointer(PointerArrow);
		}
		return __Usual._NIL;
	}
}

public partial class _Menu : VO.Menu {
	public _Menu(params Vulcan.__Usual[] args) : base(args) { }
	/// <summary>
	/// Numeric item IDs minus this base give the project action index; for example, 1030 looks up
	/// oProject.Action(6).
	/// </summary>
	private const int AID_BASE = 1024;
	/// <summary>
	/// These are the standard Win32 flag values used by the native menu calls below.
	/// </summary>
	private const uint MF_BYPOSITION = 0x400;
	private const uint MF_GRAYED = 0x1;
	private const uint MF_POPUP = 0x10;
	private const uint MII_STATE = 0x1;
	private const uint MFS_DEFAULT = 0x1000;

	protected Project oProject;
	/// <summary>
	/// This group is checked for items given as -1 and is given to actions built by AppendItemFor.
	/// Parent menus read it through PermissionGroup.
	/// </summary>
	protected int nPermissionGroup;

	public virtual unsafe void _SetAutoUpDate (string cLable) {
		// The buffer holds 21 spaces and GetMenuString reads at most 20 characters including the
		// terminator, so longer captions come back cut short and never match.
		var pcItemTextLen = RTFuncs.StringAlloc("                     ");
		int nCountMenuItems = Win32.GetMenuItemCount(Handle());
		if (nCountMenuItems > 0) {
			// The count > 0 guard is needed because (uint)0 - 1 would wrap to uint.MaxValue.
			for (var i = 0u; i <= (uint) nCountMenuItems - 1u; ++i) {
				Win32.GetMenuString(this.Handle(), i, pcItemTextLen, 20, MF_BYPOSITION);
				if(RTFuncs.__StringEquals(RTFuncs.Psz2String(pcItemTextLen), cLable)) {
					SetAutoUpdate (i);
				}
			}
		}
		RTFuncs.MemFree((void*) pcItemTextLen) ;
	}

	public override __Usual AppendItem(params __Usual[] args) {
		var xNewItem = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
		var nPermission = args != null && args.Length > 1 ? args[1] : __Usual._NIL;
		var xExtra = args != null && args.Length > 2 ? args[2] : __Usual._NIL;
		var lRetVal = false;

		RTFuncs.Default (ref nPermission, 888) ;
		// This branch is tested before the plain MENU branch, so menus of this class go through
		// the permission check.
		if (RTFuncs.IsInstanceOfUsual(xNewItem, "_MENU")) {
			var oMenu = (_Menu) __Usual.ToObject(xNewItem);
			if (oProject.User.HasPermission(oMenu.PermissionGroup, (int) nPermission)) {
				lRetVal = (bool) base.AppendItem(oMenu, xExtra);
				// The submenu is grayed by matching its caption text, so xExtra must be the
				// caption it was added with.
				EnableSubMenu ((string) xExtra, false) ;
			} else {
				// A submenu the user may not see is destroyed instead of being left unattached.
				oMenu.Destroy();
			}
		} else if (RTFuncs.IsInstanceOfUsual(xNewItem, "MENU")) {
			lRetVal = (bool) base.AppendItem(xNewItem, xExtra);
		} else if (RTFuncs.IsNumeric(xNewItem)) {
			// The value -1 is checked against this menu's own group, not against an action's
			// group.
			if (xNewItem == (__Usual) (-1)) {
				if (oProject.User.HasPermission(nPermissionGroup, (int) nPermission)) {
					lRetVal = (bool) base.AppendItem(-1);
				}
			} else {
				var oOption = oProject.Action ((int) (xNewItem - AID_BASE));
				var oHypLabel = oOption.HyperLabel;
				if (RTFuncs.IsString (xExtra)) {
					// A string extra becomes a caption prefix; for example, "Tools" and "Open"
					// give "Tools - Open".
					oHypLabel = new HyperLabel(oHypLabel.NameSym, xExtra + " - " + oHypLabel.Caption, oHypLabel.Description, oHypLabel.HelpContext) ;
				}
				if (oProject.User.HasPermission(oOption.PermissionGroup, oOption.Permission)) {
					lRetVal = (bool) base.AppendItem(oOption.AID, oHypLabel);
					// Action items start disabled; callers such as Add and AppendItemFor enable
					// them afterwards.
					this.DisableItem(oOption.AID) ;
				}
			}
		} else if (RTFuncs.IsInstanceOfUsual(xNewItem, "ACTION")) {
			var oOption = (Action) __Usual.ToObject(xNewItem);
			if (oProject.User.HasPermission(oOption.PermissionGroup, oOption.Permission)) {
				lRetVal = (bool) base.AppendItem (oOption.AID, oOption.HyperLabel);
				this.DisableItem(oOption.AID) ;
			}
		}
		return lRetVal;
	}

	protected virtual int _NextMenuId {
		get {
			// Each read advances the shared counter and returns the new value; for example, 40
			// becomes 41. Reading it twice uses up two IDs.
			return LibFuncs.MenuIDCounter = LibFuncs.MenuIDCounter + 1 ;
		}
	}

	public virtual int Add(string cMenuText, __Symbol sMethod, int nPermission, bool lEnableItem, int nGroupPermission) {
		var nItemId = this._NextMenuId ;
		var hypLabel = new HyperLabel(sMethod, LibFuncs.EscapeAmpersand(cMenuText), cMenuText, cMenuText) ;
		var oOption = new Action(nItemId, 133, 0, "", nPermission, nGroupPermission, hypLabel) ;
		// This goes through the ACTION branch of AppendItem. If permission is denied, nothing is
		// appended but the ID is still returned.
		this.AppendItem(__Usual.op_Implicit(oOption));
		if (lEnableItem) {
			this.EnableItem(nItemId) ;
		}
		return nItemId ;
	}

	public override int AppendItemFor(__Symbol sMethod, string cName, EquipmentListType oListType, bool lEnable, int nPermission) {
		// Passing a null menu skips the RegisterItem step.
		var nItemId = AppendItemFor(sMethod, cName, oListType, lEnable, (VO.Menu) null, nPermission) ;
		return nItemId ;
	}

	public override int AppendItemFor(__Symbol sMethod, string cName, EquipmentListType oListType, bool lEnable, VO.Menu oMenu, int nPermission) {
		// The command symbol is sMethod's name with "ListType" added, and the list type travels as
		// Cargo on the label.
		var hypLabelWCargo = new HyperLabelWithCargo(RTFuncs.String2Symbol(RTFuncs.Symbol2String(sMethod) + "ListType"), cName, __Usual._NIL, cName) ;
		hypLabelWCargo.Cargo = oListType ;
		// This uses the same global counter as _NextMenuId, so IDs from both paths never collide
		// within a run.
		var nItemId = ++LibFuncs.MenuIDCounter ;
		var oAction = new Action(nItemId, 132, 0, "", nPermission, nPermissionGroup, hypLabelWCargo) ;
		this.AppendItem(__Usual.op_Implicit(oAction)) ;
		if (lEnable) {
			this.EnableItem(nItemId) ;
		} else {
			this.DisableItem (nItemId) ;
		}
		if (oMenu != null) {
			oMenu.RegisterItem(oAction.AID, hypLabelWCargo) ;
		}
		return nItemId ;
	}

	// It's used to find the menu item by text
	public virtual unsafe void EnableSubMenu(string cDesc, bool lEnable) {
		int nCountMenuItems = Win32.GetMenuItemCount(Handle()) ;
		if (nCountMenuItems <= 0) {
			return;
		}
		// Items are matched against both the raw and the ampersand-escaped text, so captions built
		// by Add with EscapeAmpersand are found either way. Captions are read up to 40 characters.
		var pcItemTextLen = RTFuncs.StringAlloc("                                         ") ;
		for (var i = 0u; i <= (uint) nCountMenuItems - 1u; ++i) {
			Win32.GetMenuString(this.Handle(), i, pcItemTextLen, 40, MF_BYPOSITION) ;
			if (RTFuncs.__StringEquals(RTFuncs.Psz2String(pcItemTextLen), cDesc) || RTFuncs.__StringEquals(RTFuncs.Psz2String(pcItemTextLen), LibFuncs.EscapeAmpersand(cDesc))) {
				if (lEnable) {
					Win32.EnableMenuItem(this.Handle(), i, MF_BYPOSITION);
				} else {
					// MF_BYPOSITION and MF_GRAYED use separate bits, so adding them gives the same
					// result as OR-ing them.
					Win32.EnableMenuItem (this.Handle(), i, MF_BYPOSITION + MF_GRAYED) ;
				}
			}
		}
		RTFuncs.MemFree((void*) pcItemTextLen) ;
		return;
	}

	public override unsafe __Usual InsertItem(params __Usual[] args) {
		var xNewItem = args != null && args.Length > 0 ? args[0] : __Usual._NIL;
		var nPermission = args != null && args.Length > 1 ? args[1] : __Usual._NIL;
		var xExtra = args != null && args.Length > 2 ? args[2] : __Usual._NIL;
		var nBeforeId = args != null && args.Length > 3 ? args[3] : __Usual._NIL;
		// Strings converted to PSZ for InsertMenu are tracked here and released in the finally
		// block, after the native call has returned.
		var oStringCollector = new List<IntPtr>()  ;
		try {
			// string collector keeps the string till the end of execution:
			// https://www.vulcan.net/manual/index.htm#pg_strings.htm
			var lRetVal = false;
			RTFuncs.Default (ref nPermission, 888) ;
			// A plain Menu that is not a _Menu matches no branch here, so the method returns
			// false.
			if (RTFuncs.IsInstanceOfUsual(xNewItem, "_MENU")) {
				var oMenu = (_Menu) __Usual.ToObject(xNewItem);
				if (oProject.User.HasPermission(oMenu.PermissionGroup, (int) nPermission)) {
					oMenu.SetParent(this) ;
					this.AddChild(oMenu) ;
					// nBeforeId counts from one and the native position counts from zero; for
					// example, 3 inserts at position 2. With MF_POPUP, the submenu handle is
					// passed as the item ID, and the popup is inserted grayed.
					lRetVal = Win32.InsertMenu(hMenu, (uint) (nBeforeId - 1), MF_BYPOSITION | MF_POPUP | MF_GRAYED, (uint) (int) oMenu.Handle(), new __Psz(Vulcan.Internal.CompilerServices.String2Psz((string) xExtra, oStringCollector))) ;
				}
			} else if (RTFuncs.IsNumeric(xNewItem)) {
				if (xNewItem == (__Usual) (-1)) {
					if (oProject.User.HasPermission(nPermissionGroup, (int) nPermission)) {
						// Here nBeforeId goes to the base class unchanged, unlike the native
						// position used above.
						lRetVal = (bool) base.InsertItem(-1, __Usual._NIL, nBeforeId);
					}
				} else {
					var oOption = oProject.Action ((int) (xNewItem - AID_BASE));
					if (oProject.User.HasPermission(oOption.PermissionGroup, oOption.Permission)) {
						lRetVal = (bool) base.InsertItem(oOption.AID, oOption.HyperLabel, nBeforeId);
						this.DisableItem(oOption.AID) ;
					}
				}
			} else if (RTFuncs.IsInstanceOfUsual(xNewItem, "ACTION")) {
				var oOption = (Action) __Usual.ToObject(xNewItem);
				if (oProject.User.HasPermission(oOption.PermissionGroup, oOption.Permission)) {
					lRetVal = (bool) base.InsertItem(oOption.AID, oOption.HyperLabel, nBeforeId);
					this.DisableItem(oOption.AID) ;
				}
			}
			return lRetVal;
		} finally {
			Vulcan.Internal.CompilerServices.String2PszRelease(oStringCollector);
		}
	}

	public virtual int PermissionGroup {
		get {
			return nPermissionGroup;
		}
	}

	public virtual void RegisterItemByAID(int nAID) {
		var oOption = oProject.Action (nAID - AID_BASE) ;
		// If no action is found, nothing is registered.
		if (!RTFuncs.Empty(__Usual.op_Implicit(oOption))) {
			this.RegisterItem (nAID, oOption.HyperLabel) ;
		}
	}

	public virtual unsafe void SetDefault(uint nAID) {
		var winMenuItemInfo = (_winMENUITEMINFO*) RTFuncs.MemAlloc ((uint) sizeof(_winMENUITEMINFO)) ;
			// cbSize is required by the API. GetMenuItemInfo fills in the current state so that
			// the OR below keeps the other state bits.
			winMenuItemInfo->cbSize = (uint) sizeof(_winMENUITEMINFO) ;
			winMenuItemInfo->fMask = MII_STATE ;
		// The false argument means nAID is a command ID, not a position.
		Win32.GetMenuItemInfo(Handle(), nAID, false, winMenuItemInfo) ;
			winMenuItemInfo->fState |= MFS_DEFAULT ;
			winMenuItemInfo->fMask = MII_STATE ;
		Win32.SetMenuItemInfo(Handle(), nAID, false, winMenuItemInfo) ;
		RTFuncs.MemFree ((void*) winMenuItemInfo) ;
	}

	public virtual unsafe void ClearMenu(params __Usual[] args) {
		int nMenuItemsCount = Win32.GetMenuItemCount(Handle()) ;
		if (nMenuItemsCount <= 0) {
			return;
		}
		// Items are deleted from the last position to the first, so the positions still to be
		// deleted stay valid.
		for (var i = nMenuItemsCount - 1; i >= 0; --i) {
			Win32.DeleteMenu(Handle(), (uint) i, MF_BYPOSITION);
		}
	}
}
