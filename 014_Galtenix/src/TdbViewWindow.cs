/*
 * Runs the split window where a project's systems and components are browsed and edited. The
 * navigation pane (tree, standard components, folders) reports selections to LevelItemChanged and
 * tab switches to Notify. Those calls decide which list sits in pane 2 and which detail tab sits
 * in pane 3. List selections then come back through ListSelectionChanged or
 * ListSelectionChangedMultiple, which swap and load the detail tab and push the chosen items to
 * the IFC viewer through UpdateIfcStatus. The flags lSystemTreeSelected and
 * lStandardComponentListSelected, set only by the constructor and the NAVIGATIONTABCHANGED
 * notification, decide which add, delete and search commands do anything.
 */
#pragma warning disable 219, 162

using System;
using TdbComponentTabWindow = Torvoza.Galtenix.Classes.TdbComponentTabWindow;
using ProjectWindow = Torvoza.Galtenix.ProjectWindow;

/// <summary>
/// All list and tab windows are created once and kept in fields. Switching views only re-seats one
/// of them as a pane client, so each keeps its own state while hidden.
/// </summary>
public class TdbViewWindow : Vo.ProjectLibrary.SplitWindowWithIfcPane
	{
		#pragma warning disable 169, 1591
		
		
		/// <summary>
		/// Client of pane 1. Tree-level calls go through it: adding systems, search levels, refresh
		/// and selection. MouseDrag and MouseButtonUp also use its bounds as a drop region.
		/// </summary>
		protected TdbSystemNavigationWindows oNavWindow;
		/// <summary>
		/// Set only by the TREEFILTERCHANGED notification and passed unchanged to the
		/// classification queries in FillListFromClassification; until that notification arrives it
		/// holds its default value.
		/// </summary>
		protected System.String cSystemFilter;
		/// <summary>
		/// Entries for the user-view combo box: a leading empty entry followed by each type from
		/// tdb_user_view_type, in the query's order.
		/// </summary>
		protected Vulcan.__Array aViewTypes;
		/// <summary>
		/// Set before the query runs, so the view types are read at most once per window, even when
		/// the query fails and aViewTypes is left unfilled.
		/// </summary>
		protected System.Boolean lViewTypesLoaded;
		protected Vulcan.VO.ComboBox oUserViewsCB;
		/// <summary>
		/// One-shot flag: reading FakeDragEvent returns it and clears it.
		/// </summary>
		protected System.Boolean lFakeDragEvent;
		protected Vo.ProjectLibrary.SearchSingleLineEdit oQuickSearchSLE;
		/// <summary>
		/// The list currently used for components/systems or standard components. The folder tab
		/// puts oCurrentFileFolderList in pane 2 without changing this field, so it can point at a
		/// list that is not shown.
		/// </summary>
		protected AbstractTdbListWindow oListWindow;
		protected TdbListWindow oCompSysListWindow;
		/// <summary>
		/// The detail window shown in pane nDetailTabPane; Save, the reload notifications and the
		/// drag handlers all act on whatever this holds.
		/// </summary>
		protected TdbTabWindow oTabWindow;
		protected TdbComponentTabWindow oComponentTabWindow;
		protected TdbSystemTabWindow oSystemTabWindow;
		protected TdbMultipleElementsTabWindow oMultipleComponentTabWindow;
		/// <summary>
		/// The component/system detail tab that was showing when the user left the system tree;
		/// restored when the tree or search tab is chosen again.
		/// </summary>
		protected TdbTabWindow oLastCompSysTabWin;
		protected TdbStandardComponentListWindow oStandardComponentList;
		protected TdbStandardComponentTabWindow oStandardComponentTabWindow;
		protected Vo.ProjectLibrary.FileRecordListWindow oFileList;
		protected TdbFolderRecordListWindow oFolderList;
		/// <summary>
		/// Whichever of oFileList and oFolderList the folder tab shows; LevelItemChanged swaps it
		/// by whether the selected folder has children.
		/// </summary>
		protected Vo.ProjectLibrary.DBRecordListWindow oCurrentFileFolderList;
		protected System.Boolean lFileListTabSelected;
		protected System.Boolean lStandardComponentListSelected;
		protected System.Boolean lSystemTreeSelected;
		/// <summary>
		/// Whether item 1240 (the system button) may be enabled. LevelItemChanged sets it, and
		/// Notify reads it again when the system tree tab is reselected.
		/// </summary>
		protected System.Boolean lEnableAddSystem;
		/// <summary>
		/// Pane number for the detail tab, set to 3 in the constructor; HidePane/ShowPane and every
		/// tab swap use it rather than a literal.
		/// </summary>
		private System.Int32 nDetailTabPane;
		/// <summary>
		/// IFC objects to highlight and zoom to for the current selection; rebuilt by each
		/// UpdateIfcStatus call and read by ZoomSelectedItem.
		/// </summary>
		private Vulcan.__Array aIfcObjectsToHighlight;
		/// <summary>
		/// Toolbar ids returned by AppendItemParams for the zoom buttons. They are assigned only
		/// when the toolbar is built with IFC buttons and are re-assigned on every rebuild.
		/// </summary>
		private System.Int32 nZoomInMenuId;
		private System.Int32 nZoomOutMenuId;
		#pragma warning restore 169, 1591

#region Constructors & Destructors
/// <summary>
/// VO's Init(oOwner, oProject) as StartMidafenTopWindow makes it: the navigation tabs (system tree, standard
/// components, folders) in pane 1; the list of the chosen tab in pane 2 (components and systems first); the detail
/// tab of the chosen record in pane 3 (nDetailTabPane); the IFC viewer (pane 4) and, under the navigation, the IFC
/// property pane (pane 5), which SplitWindowWithIfcPane shows on demand. The panes the tabs and records switch
/// between are made here once; the system tree is the tab shown first.
/// </summary>
public TdbViewWindow(params Vulcan.__Usual[] args) : base(args)
{
	// args[1] carries the project. With fewer than two arguments only the base initialisation
	// runs, and the project and all panes stay unset.
	if (args.Length < 2)
	{
		return;
	}
	this.oProject = (Torvoza.Galtenix.Classes.Project)Vulcan.__Usual.ToObject(args[1]);
	// Pane numbers used below: 1 navigation, 2 list, nDetailTabPane (3) detail, nViewerPane (4)
	// and nPropertyPane (5) for the IFC panes of the base class.
	this.Layout = new Vulcan.VO.Dimension(4, 2);
	this.nDetailTabPane = 3;
	this.nViewerPane = 4;
	this.nPropertyPane = 5;
	// The menu has to exist before the toolbar is added, because _AddTdbCompSysToolbar stores the
	// toolbar in the menu's Toolbar variable and takes its menu from it.
	this.Menu = new Vo.ProjectLibrary._Menu(this.oProject, 6);
	// Built without the IFC viewer and zoom buttons; SwitchIfcDataView rebuilds it with them once
	// the IFC data view is turned on.
	this._AddTdbCompSysToolbar((Vo.ProjectLibrary._Menu)this.Menu, false);

	this.oNavWindow = new TdbSystemNavigationWindows(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	// Back-reference so the navigation windows can call this window when tree items are selected
	// or changed.
	this.oNavWindow.TdbViewWindow = this;
	this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oNavWindow), 1);

	// Every list window is made here. Only oListWindow is placed in pane 2 now; the others are
	// placed later by LevelItemChanged and Notify.
	this.oCompSysListWindow = new TdbListWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oStandardComponentList = new TdbStandardComponentListWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oFileList = new Vo.ProjectLibrary.TdbFileRecordListWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oFolderList = new TdbFolderRecordListWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	// The folder tab starts on the file list until a folder with children is selected.
	this.oCurrentFileFolderList = this.oFileList;
	this.oListWindow = this.oCompSysListWindow;
	this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oListWindow), 2);

	this.oSystemTabWindow = new TdbSystemTabWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oComponentTabWindow = new TdbComponentTabWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oMultipleComponentTabWindow = new TdbMultipleElementsTabWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	this.oStandardComponentTabWindow = new TdbStandardComponentTabWindow(this, Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	// The system tab starts in the detail pane, matching lSystemTreeSelected being true below.
	this.oTabWindow = this.oSystemTabWindow;
	this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), this.nDetailTabPane);

	// The system tree is the first navigation tab, so the component/system commands are active
	// from the start.
	this.lSystemTreeSelected = true;
}
#endregion

#region Properties
/// <summary>
/// A consuming read: returns true only once after being set to true, then false until the setter is
/// used again.
/// </summary>
public virtual System.Boolean FakeDragEvent
{
	get
	{
		System.Boolean Result=false;
		if (this.lFakeDragEvent)
		{
			Result = true;
			this.lFakeDragEvent = false;
		}
		
		return Result;
	}
	set
	{
		this.lFakeDragEvent = value;
	}
} 


public virtual System.Boolean IsStandardComponentView {
	get {
		System.Boolean Result=default;
		Result = this.lStandardComponentListSelected;
		return Result;
	}
}

/// <summary>
/// Setter only. The components and systems are shown only while the system tree tab is selected;
/// otherwise an empty array is assigned, which clears the current list. The pointer is set to 5 for
/// the assignment and back to 6 after it.
/// </summary>
public virtual Vulcan.__Array ListItems {
	set {
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)5)) ;
		if (!this.lSystemTreeSelected)
		{
			Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Assigning components and systems when not in search or tree selected") ;
			value = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}
		
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = value;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
	}
}

/// <summary>
/// Same pattern as ListItems, but guarded by lStandardComponentListSelected. When that flag is set,
/// oListWindow is the standard component list.
/// </summary>
public virtual Vulcan.__Array StdListItems {
	set {
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)5)) ;
		if (!this.lStandardComponentListSelected)
		{
			Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Trying to assign standard components, but std list is not selected") ;
			value = new Vulcan.__Array(new Vulcan.__Usual[0]);
		}
		
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = value;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
	}
}
#endregion

#region Methods
/// <summary>
/// Builds a new toolbar on every call and installs it as both the menu's and the window's toolbar.
/// It is called from the constructor, when leaving the standard component tab and from
/// SwitchIfcDataView, so the buttons shown always follow lShowIfcButtons and the current manager
/// and connection state.
/// </summary>
public virtual void _AddTdbCompSysToolbar ( Vo.ProjectLibrary._Menu oMenu, System.Boolean lShowIfcButtons ) {
	Vo.Library.SQLQuery oQuery=default;
	Vo.ProjectLibrary._ToolbarWithIcons oToolbar=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager oEDMMan=default;
	// The flag is set before querying, so a failed query is not retried; the combo is then filled
	// with whatever aViewTypes already holds.
	if (!this.lViewTypesLoaded)
	{
		this.lViewTypesLoaded = true;
		oQuery = new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)this.oProject).Connection, "SELECT * FROM tdb_user_view_type ORDER BY type ", new Vulcan.__Array(new Vulcan.__Usual[0]), (Vulcan.__Usual)false);
		if (((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Success)
		{
			// The empty first entry is what CurrentItemNo = 1 selects at the end of this method.
			this.aViewTypes = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)"" });
			while (!((Torvoza.Galtenix.Library.CSQLQuery)oQuery).EOF)
			{
				VulcanRTFuncs.Functions.AAdd(this.aViewTypes, (Vulcan.__Usual)Library.Functions.FromDBToString(oQuery.FieldGetByName("type"))) ;
				((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Skip(1) ;
			}
		}
		else {
			Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Unable to build userviews combobox") ;
		}
		((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Close() ;
	}
	
	// Each button is appended with its command id; later code enables, disables or presses buttons
	// by these same ids (for example 1230, 1240, 1292, 1370, 1186, 1351).
	oToolbar = new Vo.ProjectLibrary._ToolbarWithIcons(Vulcan.__Usual.op_Implicit((System.Object)this.oProject), (Vulcan.__Usual)6);
	oToolbar.AppendItemAID(1230, (Vulcan.VO.ResourceID)new Resource_IDT_COMPONENT(), (Vo.ProjectLibrary._Menu)null) ;
	oToolbar.AppendItemAID(1240, (Vulcan.VO.ResourceID)new Resource_IDT_SYSTEM(), (Vo.ProjectLibrary._Menu)null) ;
	oToolbar.AppendItemAID(1239, (Vulcan.VO.ResourceID)new Resource_IDT_DISC_BLUE(), (Vo.ProjectLibrary._Menu)null) ;
	oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
	// Buttons 1154 and 1301 depend on the manager's EnableDV setting, and 1301 also on the
	// project's maintenance-routines setting.
	if (oTdbMan.EnableDV)
	{
		if (this.oProject.IsShowMaintenanceRoutinesForMidafen)
		{
			oToolbar.AppendItemAID(1301, (Vulcan.VO.ResourceID)new Resource_IDT_DOCUMENT(), (Vo.ProjectLibrary._Menu)null) ;
		}
		oToolbar.AppendItemAID(1154, (Vulcan.VO.ResourceID)new Resource_IDT_SUPPLIER(), (Vo.ProjectLibrary._Menu)null) ;
	}
	oToolbar.AppendItemAID(1292, (Vulcan.VO.ResourceID)new Resource_IDT_FIND(), (Vo.ProjectLibrary._Menu)null) ;
	// Button 1370 is added only when the EDM connection manager reports it can reconnect;
	// ReconnectIfc is the command that toggles that connection.
	oEDMMan = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(this.oProject);
	if (oEDMMan.CanReconnect())
	{
		oToolbar.AppendItemAID(1370, (Vulcan.VO.ResourceID)new Resource_IDT_IFC(), oMenu) ;
	}
	// The 3D, zoom and property buttons appear only while the IFC data view is on. Both zoom
	// buttons start disabled; SwitchIfcViewer and UpdateIfcStatus enable them.
	if (lShowIfcButtons)
	{
		oToolbar.AppendItemAID(1186, (Vulcan.VO.ResourceID)new Resource_IDT_VIEW_3D(), oMenu) ;
		// AppendItemParams returns the ids of the zoom buttons, so they are kept in fields to
		// enable and disable them later.
		this.nZoomInMenuId = oToolbar.AppendItemParams(new Vulcan.__Symbol("ZOOMSELECTEDITEM"), "", "Zoom inn", (Vulcan.VO.ResourceID)new Resource_IDT_ZOOM_IN(), 3, 6, 0, oMenu);
		this.nZoomOutMenuId = oToolbar.AppendItemParams(new Vulcan.__Symbol("ZOOMOUT"), "", "Zoom ut", (Vulcan.VO.ResourceID)new Resource_IDT_ZOOM_OUT(), 3, 6, 0, oMenu);
		oToolbar.AppendItemAID(1351, "", (Vulcan.VO.ResourceID)new Resource_IDT_PREFERENC(), oMenu) ;
		((Vulcan.VO.ToolBar)oToolbar).DisableItem((Vulcan.__Usual)this.nZoomOutMenuId) ;
		((Vulcan.VO.ToolBar)oToolbar).DisableItem((Vulcan.__Usual)this.nZoomInMenuId) ;
	}
	((Vulcan.VO.SplitWindow)this).ToolBar = (Vulcan.VO.ToolBar)VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(this.Menu), "Toolbar", Vulcan.__Usual.op_Implicit((System.Object)oToolbar));
	((Vo.ProjectLibrary._DropDownToolBar)oToolbar).EnableButtonDropDown(1292, (Vo.ProjectLibrary._Menu)new Vo.ProjectLibrary.SearchDropDownMenu(Vulcan.__Usual.op_Implicit((System.Object)this.oProject), (Vulcan.__Usual)3, Vulcan.__Usual.op_Implicit((System.Object)oTdbMan), Vulcan.__Usual.op_Implicit((System.Object)oMenu)), false) ;
	
	// The quick-search edit is created fresh with each toolbar, so oQuickSearchSLE always refers
	// to the one in the current toolbar band; OnKey and Search move focus to it.
	this.oQuickSearchSLE = new Vo.ProjectLibrary.SearchSingleLineEdit(Vulcan.__Usual.op_Implicit((System.Object)this), (Vulcan.__Usual)(-1), Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Point((Vulcan.__Usual)0, (Vulcan.__Usual)0)), Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Dimension((Vulcan.__Usual)20, (Vulcan.__Usual)150)));
	((Vulcan.VO.Control)this.oQuickSearchSLE).SetStyle((Vulcan.__Usual)8388608u, (Vulcan.__Usual)false) ;
	((Vulcan.VO.Control)this.oQuickSearchSLE).SetStyle((Vulcan.__Usual)4096u, (Vulcan.__Usual)false) ;
	((Vulcan.VO.Control)this.oQuickSearchSLE).SetStyle((Vulcan.__Usual)128u, (Vulcan.__Usual)true) ;
	((Vulcan.VO.Control)this.oQuickSearchSLE).ToolTipText = (Vulcan.__Usual)string.Concat(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRESS_ENTER_TO_SEARCH"), "\r\n", Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH_IN_NAME_OR_NUMBER"));
	((Vulcan.VO.TextControl)this.oQuickSearchSLE).SetCueBanner((Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_F3_BRINGS_YOU_HERE")) ;
	((Vulcan.VO.ToolBar)oToolbar).AddBand((Vulcan.__Usual)new Vulcan.__Symbol("SEARCHBAND"), Vulcan.__Usual.op_Implicit((System.Object)this.oQuickSearchSLE), (Vulcan.__Usual)(-1), (Vulcan.__Usual)80, (Vulcan.__Usual)20, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_QUICK_SEARCH")) ;
	
	// User-view filter combo; ListBoxSelect watches for selections on exactly this instance and
	// passes its text to the component tab and the list.
	this.oUserViewsCB = new Vulcan.VO.ComboBox(Vulcan.__Usual.op_Implicit((System.Object)this), (Vulcan.__Usual)(-1), Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Point()), Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Dimension((Vulcan.__Usual)200, (Vulcan.__Usual)20)), (Vulcan.__Usual)2);
	((Vulcan.VO.ToolBar)oToolbar).AddBand((Vulcan.__Usual)new Vulcan.__Symbol("USERVIEWSFILTER"), Vulcan.__Usual.op_Implicit((System.Object)this.oUserViewsCB), (Vulcan.__Usual)(-1), (Vulcan.__Usual)100, (Vulcan.__Usual)20, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_VIEW_FILTER")) ;
	((Vulcan.VO.ListBox)this.oUserViewsCB).FillUsing((Vulcan.__Usual)this.aViewTypes) ;
	((Vulcan.VO.ListBox)this.oUserViewsCB).CurrentItemNo = (Vulcan.__Usual)1;
	return ;
}

/// <summary>
/// Deleting applies only to standard components; in any other navigation tab the command does
/// nothing.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void Delete ( params Vulcan.__Usual[] args ) {
	if (!this.lStandardComponentListSelected)
	{
		return ;
	}
	
	this.oStandardComponentList.Delete() ;
}

/// <summary>
/// true means the systems come from the current project and go to a project the user picks.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void MoveSystemsToOtherProject ( params Vulcan.__Usual[] args ) {
	this.DoMoveSystemToAnotherProject(true) ;
}

/// <summary>
/// Acts as a toggle: when the IFC data view is shown the connection is dropped, otherwise a
/// connection is attempted.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void ReconnectIfc ( params Vulcan.__Usual[] args ) {
	this.ConnectAndShowIfcData(!this.ShowIfcDataView) ;
}

/// <summary>
/// false means the user first picks a source project, and its systems are moved into the current
/// project.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void GetSystemsFromOtherProject ( params Vulcan.__Usual[] args ) {
	this.DoMoveSystemToAnotherProject(false) ;
}

/// <summary>
/// Passing null makes _AddComponent take the system from the list selection.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void AddComponent ( params Vulcan.__Usual[] args ) {
	this._AddComponent((Torvoza.Galtenix.Classes.TdbAbstractSystem)null );
}

/// <summary>
/// Needs a target system. Without one it uses the selected list record: a system is used directly,
/// a component gives its owning system, and any other selection ends the call. Each record chosen
/// in the dialog is then added to the current list.
/// </summary>
public virtual void _AddComponent ( Torvoza.Galtenix.Classes.TdbAbstractSystem oSystem ) {
	TdbAddComponentDialog oDialog=default;
	Torvoza.Galtenix.Classes.DBRecord oSelected=default;
	Torvoza.Galtenix.Classes.TdbComponent oComponent=default;
	Vulcan.__Array aSelected=default;
	// Components can only be added from the system tree view; in the other tabs the command is
	// ignored.
	if (!this.lSystemTreeSelected)
	{
		return ;
	}
	
	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oSystem)))
	{
		((Vo.Library.ListWindowCommon)this.oListWindow).SetFocus() ;
		oSelected = ((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecord();
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oSelected)))
		{
			return ;
		}
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oSelected), "TDBSYSTEM" ))
		{
			oSystem = (Torvoza.Galtenix.Classes.TdbAbstractSystem)(System.Object)oSelected;
		}
		else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oSelected), "TDBCOMPONENT" ))
		{
			oComponent = (Torvoza.Galtenix.Classes.TdbComponent)(System.Object)oSelected;
			oSystem = oComponent.System;
		}
		else
		{
			return ;
		}
	}
	
	// A component whose System is empty ends here with only a debug message.
	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oSystem)))
	{
		Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: empty system - not adding component") ;
	}
	else {
		oDialog = new TdbAddComponentDialog(Vulcan.__Usual.op_Implicit((System.Object)this), Vulcan.__Usual.op_Implicit((System.Object)this.oProject), Vulcan.__Usual.op_Implicit((System.Object)oSystem));
		((Vo.Library.ResizableDialog)oDialog).Show((Vulcan.__Usual)3) ;
		// Result 1 is the accepted dialog; any other result adds nothing.
		if (((Vulcan.VO.DialogWindow)oDialog).Result == (Vulcan.__Usual)1)
		{
			aSelected = ((Torvoza.Galtenix.Midafen.TdbAbstractChooseItemsDialog)oDialog).SelectedItems ;
			UInt32 nForTo = VulcanRTFuncs.Functions.ALen(aSelected) ;
			// Elements are 1-based in the loop and 0-based in __GetElement, hence the nItem - 1.
			for (UInt32 nItem=1; nItem <= nForTo; nItem += 1)
			{
				((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Add((Torvoza.Galtenix.Classes.DBRecord)(System.Object)Vulcan.__Usual.ToObject(aSelected.__GetElement((Int32)nItem - 1))) ;
			}
		}
	}
	return ;
}

/// <summary>
/// Delegates to the navigation window, where the system tree lives.
/// </summary>
public virtual void AddLevelItem ( Torvoza.Galtenix.Classes.TdbLevelItem oLevelItem ) {
	this.oNavWindow.AddLevelItem(oLevelItem ) ;
}

/// <summary>
/// Only acts in the standard component tab; the list window runs its own add flow.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void AddStandardComponent ( params Vulcan.__Usual[] args ) {
	if (!this.lStandardComponentListSelected)
	{
		return ;
	}
	
	this.oStandardComponentList.AddStandardComponent() ;
}

/// <summary>
/// Delegated without checking the selected tab; the navigation window decides where the system
/// goes.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void AddSystem ( params Vulcan.__Usual[] args ) {
	this.oNavWindow.AddSystem() ;
}

/// <summary>
/// Connecting is attempted only when the project has no EDM yet. An EdmException or
/// EdmManagerException counts as a failed reconnect and opens the IFC login on the project's shell
/// window; any other ApplicationException is rethrown. lConnect false always disconnects.
/// </summary>
private void ConnectAndShowIfcData ( System.Boolean lConnect ) {
	Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager oEDMMan=default;
	System.Boolean lSuccess=default;
	oEDMMan = Torvoza.Galtenix.ProjectLibrary.EDMConnectionManager.CreateWithExistingProjectConnection(this.oProject);
	if (lConnect)
	{
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oProject.EDM)))
		{
			// The pointer is set back to 6 on both the success path and the exception path, so a
			// failed reconnect does not leave pointer 5 showing.
			this.oPointer = new Vulcan.VO.Pointer((Vulcan.__Usual)5) ;
			try {
				lSuccess = oEDMMan.Reconnect();
				this.oPointer = new Vulcan.VO.Pointer((Vulcan.__Usual)6) ;
			}
			catch (System.ApplicationException e) {
				this.oPointer = new Vulcan.VO.Pointer((Vulcan.__Usual)6) ;
				// The exact runtime type is compared, so a subclass of either EDM exception type
				// does not match here and is rethrown.
				if ((e.GetType() == typeof(Torvoza.Galtenix.Library.EdmException)) || (e.GetType() == typeof(Torvoza.Galtenix.ProjectLibrary.EdmManagerException)))
				{
					lSuccess = false;
				}
				else {
					throw e;
				}
			}
			if (!lSuccess)
			{
				((ProjectWindow)(System.Object)this.oProject.ShellWindow).IfcLogin() ;
			}
		}
	}
	else {
		oEDMMan.Disconnect() ;
	}
	return ;
}

/// <summary>
/// Lets the user pick another open project. With fewer than two projects it shows nothing and
/// returns null; otherwise it returns the chosen project, or null on cancel or an empty choice.
/// </summary>
private Torvoza.Galtenix.Classes.Project GetProjectToMoveToOrFrom ( ) {
	Torvoza.Galtenix.Classes.Project Result=default;
	Torvoza.Galtenix.Classes.Project oTmpProject =default;
	Vo.ProjectLibrary.DynamicGUIDrawer oDynDrawer=default;
	Vulcan.__Array aProjects         =default;
	Vulcan.__Array aTmpProject       =default;
	Vo.ProjectLibrary.GUIElementComboBox oProjElCB=default;
	Vo.ProjectLibrary.DynamicGUIDialog oDynDialog  =default;
	
	// Example: open projects A, B and C with B current. The combo gets the pairs {A name, A} and
	// {C name, C}, and A is preselected.
	aProjects = this.oProject.VOAppData.Projects;
	UInt32 nForTo = VulcanRTFuncs.Functions.Len(aProjects) ;
	if (nForTo >= 2)
	{
		aTmpProject = new Vulcan.__Array(new Vulcan.__Usual[0]) ;
		for (UInt32 nProject=1; nProject <= nForTo; nProject += 1)
		{
			oTmpProject = (Torvoza.Galtenix.Classes.Project)(System.Object)Vulcan.__Usual.ToObject(aProjects.__GetElement((Int32)nProject - 1));
			// The current project is excluded by Number, not by object identity.
			if (((Torvoza.Galtenix.Classes.ProjectBase)oTmpProject).Number != ((Torvoza.Galtenix.Classes.ProjectBase)this.oProject).Number)
			{
				VulcanRTFuncs.Functions.AAdd(aTmpProject, (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((Torvoza.Galtenix.Classes.ProjectBase)oTmpProject).Name, Vulcan.__Usual.op_Implicit((System.Object)oTmpProject) })) ;
			}
		}
		oDynDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer() ;
		oProjElCB = new Vo.ProjectLibrary.GUIElementComboBox((Vulcan.__Usual)aTmpProject, (Vulcan.__Usual)4) ;
		((Vo.ProjectLibrary.GUIElement)oProjElCB).DefaultVal = aTmpProject.__GetElement(new int[] { 0, 1 }) ;
		oDynDrawer.Add((Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"), Vulcan.__Usual.op_Implicit((System.Object)oProjElCB) ) ;
		oDynDialog = new Vo.ProjectLibrary.DynamicGUIDialog(Vulcan.__Usual.op_Implicit((System.Object)this), (Vulcan.__Usual)1, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_PROJECT"), Vulcan.__Usual.op_Implicit((System.Object)oDynDrawer) ) ;
		oDynDialog.Show((Vulcan.__Usual)3) ;
		if ((((Vulcan.VO.DialogWindow)oDynDialog).Result == (Vulcan.__Usual)1) && !VulcanRTFuncs.Functions.Empty(oDynDialog.Values.__GetElement(0)))
		{
			Result = (Torvoza.Galtenix.Classes.Project)(System.Object)Vulcan.__Usual.ToObject(oDynDialog.Values.__GetElement(0));
		}
		else {
			Result = null;
		}
	}
	
	return Result;
}

/// <summary>
/// Returns the systems picked in the chooser for the given project, or null when the dialog is not
/// accepted. The project name is added to the caption so the user can see which project is listed.
/// </summary>
private Vulcan.__Array GetSystemsToMove ( Torvoza.Galtenix.Classes.Project oFromProject ) {
	Vulcan.__Array Result=default;
	TdbChooseSystemDialog oDialog=default;
	
	oDialog = new TdbChooseSystemDialog(Vulcan.__Usual.op_Implicit((System.Object)this), Vulcan.__Usual.op_Implicit((System.Object)oFromProject));
	((Vulcan.VO.Window)oDialog).Caption = ((Vulcan.VO.Window)oDialog).Caption + (Vulcan.__Usual)" (" + (Vulcan.__Usual)((Torvoza.Galtenix.Classes.ProjectBase)oFromProject).Name + (Vulcan.__Usual)")" ;
	((Vo.Library.ResizableDialog)oDialog).Show((Vulcan.__Usual)3) ;
	if (((Vulcan.VO.DialogWindow)oDialog).Result != (Vulcan.__Usual)1)
	{
		Result = null;
	}
	else {
		Result = oDialog.SelectedItems;
	}
	
	return Result;
}

/// <summary>
/// Two orders of prompts. Moving out asks for the systems first and then the target. Fetching asks
/// for the source first and then its systems. Either way the contract list comes from the target
/// project's manager, and each system is moved by one move_system call run on the current project's
/// connection.
/// </summary>
private void DoMoveSystemToAnotherProject ( System.Boolean lFromCurrent ) {
	Torvoza.Galtenix.Classes.Project oToProject=default;
	Torvoza.Galtenix.Classes.Project oFromProject=default;
	Vo.ProjectLibrary.DynamicGUIDialog oDialog=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	Vulcan.__Array aSystems=default;
	Vulcan.__Array aContracts=default;
	System.String cDefaultContractNo=default;
	System.String cContractNo=default;
	Vo.ProjectLibrary.DrawerProperties oProps=default;
	Vo.ProjectLibrary.DynamicGUIDrawer oDrawer=default;
	Vo.ProjectLibrary.GUIElementComboBox oContractCB=default;
	Vo.Library.ProgressBarDialog oProgress=default;
	Vo.Library.SQLQuery oQuery=default;
	Torvoza.Galtenix.Classes.TdbSystem oSystem=default;
	UInt32 nCount=default;
	if (lFromCurrent)
	{
		aSystems = this.GetSystemsToMove(this.oProject);
		if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aSystems))
		{
			return ;
		}
		oToProject = this.GetProjectToMoveToOrFrom();
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oToProject)))
		{
			return ;
		}
		// A separate manager for the target project supplies that project's contracts and default
		// contract instead of the current one's.
		oTdbMan = new Torvoza.Galtenix.Classes.TdbManager(oToProject);
	}
	else {
		oFromProject = this.GetProjectToMoveToOrFrom();
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oFromProject)))
		{
			return ;
		}
		aSystems = this.GetSystemsToMove(oFromProject);
		if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)aSystems))
		{
			return ;
		}
		oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
		oToProject = this.oProject;
	}
	
	aContracts = oTdbMan.Contracts;
	cDefaultContractNo = oTdbMan.DefaultContractNo;
	oProps = new Vo.ProjectLibrary.DrawerProperties();
	oProps.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)300 });
	oDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer(Vulcan.__Usual.op_Implicit((System.Object)oProps));
	// The fixed text tells the user that every moved system and component gets the contract chosen
	// here, whatever contract it had before.
	oDrawer.Add((Vulcan.__Usual)"Velg hvilken kontrakt systemet og dets komponenter som flyttes skal få. Alle som flyttes får denne uavhengig av tidligere kontrakt.") ;
	oContractCB = new Vo.ProjectLibrary.GUIElementComboBox((Vulcan.__Usual)aContracts, (Vulcan.__Usual)4);
	((Vo.ProjectLibrary.GUIElement)oContractCB).DefaultVal = (Vulcan.__Usual)cDefaultContractNo;
	oDrawer.Add((Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT"), Vulcan.__Usual.op_Implicit((System.Object)oContractCB)) ;
	oDialog = new Vo.ProjectLibrary.DynamicGUIDialog(Vulcan.__Usual.op_Implicit((System.Object)this), (Vulcan.__Usual)1, (Vulcan.__Usual)Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_CONTRACT"), Vulcan.__Usual.op_Implicit((System.Object)oDrawer));
	oDialog.ElementAlignment = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });
	oDialog.Show((Vulcan.__Usual)3) ;
	// Cancelling, or a dialog with no values, ends the move before anything is changed.
	if ((((Vulcan.VO.DialogWindow)oDialog).Result != (Vulcan.__Usual)1) || VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)oDialog.Values))
	{
		return ;
	}
	
	cContractNo = (System.String)oDialog.Values.__GetElement(0);
	nCount = VulcanRTFuncs.Functions.ALen(aSystems);
	oProgress = new Vo.Library.ProgressBarDialog(Vulcan.__Usual.op_Implicit((System.Object)this.oProject.ShellWindow));
	((Vulcan.VO.Window)oProgress).Icon = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Icon(Vulcan.__Usual.op_Implicit((System.Object)new Resource_IDT_HOUR_GLASS()), Vulcan.__Usual._NIL, (Vulcan.__Usual)16, (Vulcan.__Usual)16));
	((Vulcan.VO.DialogWindow)oProgress).Show((Vulcan.__Usual)3) ;
	// The range runs from 0 to the number of systems, with one unit per system; each system's
	// number is appended to the progress text as it is processed.
	oProgress.Range = new Vulcan.VO.Range((Vulcan.__Usual)0, (Vulcan.__Usual)nCount);
	oProgress.UnitSize = 1;
	for (UInt32 nSystem=1; nSystem <= nCount; nSystem += 1)
	{
		oSystem = (Torvoza.Galtenix.Classes.TdbSystem)(System.Object)Vulcan.__Usual.ToObject(aSystems.__GetElement((Int32)nSystem - 1));
		((Vo.Library.ProgressDialog)oProgress).AppendProgress(((Torvoza.Galtenix.Classes.TdbLevelItem)oSystem).Number) ;
		// Parameters are the system ID, the target project number and the chosen contract number,
		// in that order.
		oQuery = new Vo.Library.SQLQuery(((Torvoza.Galtenix.Classes.ProjectBase)this.oProject).Connection, "SELECT move_system(?,?,?) ", new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)((Torvoza.Galtenix.Classes.DBRecord)oSystem).ID, (Vulcan.__Usual)((Torvoza.Galtenix.Classes.ProjectBase)oToProject).Number, (Vulcan.__Usual)cContractNo }), (Vulcan.__Usual)new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual)false, (Vulcan.__Usual)false, (Vulcan.__Usual)true }));
		if (!((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Success)
		{
			((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Close() ;
			// The first failed move stops the loop. Systems moved before it stay moved, and the
			// ones after it are not tried.
			break;
		}
		((Torvoza.Galtenix.Library.CSQLQuery)oQuery).Close() ;
	}
	((Vulcan.VO.DialogWindow)oProgress).EndDialog((Vulcan.__Usual)1) ;
	// Refreshed after the loop, including after a stop on failure, so the tree shows whatever was
	// moved.
	this.oNavWindow.RefreshSystemTree() ;
	return ;
}

/// <summary>
/// Whether the Midafen module may open (MidafenConfiguration asks before the window exists): a user
/// limited to certain contracts must have a default contract, and is asked once to choose one.
/// </summary>
public static bool CanShowMidafenWindow(Torvoza.Galtenix.Classes.Project oCurrentProject, object oCurrentOwner)
{
    bool result;
    var oManager = (Torvoza.Galtenix.Classes.TdbManager) oCurrentProject.TdbManager;
    // No contract limit lets the window open at once, as does a limited user whose empty-key
    // contract lookup already returns a value.
    if ((!oManager.UserHasLimitedContracts))
        result = true;
    else if ((!VulcanRTFuncs.Functions.Empty(oManager.GetContractNo(""))))
        result = true;
    else
    {
        // The dialog's return value is ignored; the decision is made by reading the contract
        // number again after the dialog.
        ChooseDefaultContractNo(oCurrentProject, oCurrentOwner);
        if ((VulcanRTFuncs.Functions.Empty(oManager.GetContractNo(""))))
        {
            System.Windows.MessageBox.Show(
                Torvoza.Galtenix.Language.Language.GetLang(
                    "LANG_MUST_CHOOSE_DEFAULT_CONTRACT_WHEN_LIMITED_USER_WORKING_IN_MIDAFEN"),
                Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);
            result = false;
        }
        else
        {
            result = true;
        }
    }

    return result;
}

/// <summary>
/// Shows a contract chooser preset to the current default. A changed choice is saved as a per-user,
/// per-project preference row. It returns false only when that write fails; cancelling or keeping
/// the same contract returns true.
/// </summary>
private static bool ChooseDefaultContractNo(Torvoza.Galtenix.Classes.Project oCurrentProject, object oCurrentOwner)
{
    var oManager = (Torvoza.Galtenix.Classes.TdbManager) oCurrentProject.TdbManager;
    Vo.ProjectLibrary.DynamicGUIDialog oDialog;
    var cNewContractNo = "";
    var cOldContractNo = "";
    var aContracts = oManager.Contracts;
    cOldContractNo = oManager.DefaultContractNo;
    var oDrawer = new Vo.ProjectLibrary.DrawerProperties();
    oDrawer.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] { 400 });
    var oDynamicDrawer = new Vo.ProjectLibrary.DynamicGUIDrawer(Vulcan.__Usual.op_Implicit((object)oDrawer));
    oDynamicDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_CONTRACT_DESC"));
    var oContractCB = new Vo.ProjectLibrary.GUIElementComboBox(aContracts, 4);
    oContractCB.DefaultVal = cOldContractNo;
    oDynamicDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTRACT"), Vulcan.__Usual.op_Implicit((object)oContractCB));
    oDialog = new Vo.ProjectLibrary.DynamicGUIDialog(Vulcan.__Usual.op_Implicit(oCurrentOwner), 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_CONTRACT"),
        Vulcan.__Usual.op_Implicit((object)oDynamicDrawer));
    // Sized explicitly so the 400-wide description column fits.
    oDialog.Size = Vulcan.__Usual.op_Implicit((object)new Vulcan.VO.Dimension(450, 300));
    oDialog.ElementAlignment = new Vulcan.__Array(new Vulcan.__Usual[] { 1 });
    oDialog.Show(3);
    // Result 1 is the accepted dialog; on cancel nothing is stored.
    if (oDialog.Result == 1)
    {
        cNewContractNo = (string) oDialog.Values.__GetElement(0);
        // Three cases. From set to empty deletes the row. From one set value to another updates
        // it. From empty to set inserts it. Both empty cannot reach here because the values
        // differ.
        if (cNewContractNo != cOldContractNo)
        {
            //store it as a user preference for the project
            Vo.Library.SQLQuery oQuery;
            if (VulcanRTFuncs.Functions.Empty(cNewContractNo) && !VulcanRTFuncs.Functions.Empty(cOldContractNo))
            {
                //delete the old one
                oQuery = new Vo.Library.SQLQuery(oCurrentProject.Connection,
                    "DELETE FROM user_preference WHERE project_id=? and key=? and username=CURRENT_USER",
                    new Vulcan.__Array(new Vulcan.__Usual[] { oCurrentProject.Number, "midafen-default-contract-no" }), false);
            }
            else if (!VulcanRTFuncs.Functions.Empty(cNewContractNo) && !VulcanRTFuncs.Functions.Empty(cOldContractNo))
            {
                oQuery = new Vo.Library.SQLQuery(oCurrentProject.Connection,
                    "UPDATE user_preference SET value = ? WHERE project_id=? and key =? and username=CURRENT_USER",
                    new Vulcan.__Array(new Vulcan.__Usual[] { cNewContractNo, oCurrentProject.Number, "midafen-default-contract-no" }), false);
            }
            else
            {
                oQuery = new Vo.Library.SQLQuery(oCurrentProject.Connection,
                    "INSERT INTO user_preference(project_id, key, value, username) VALUES (?,?,?, CURRENT_USER)",
                    new Vulcan.__Array(new Vulcan.__Usual[] { oCurrentProject.Number, "midafen-default-contract-no", cNewContractNo }), false);
            }

            // On failure the in-memory default is left unchanged, so it still matches what is
            // stored.
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }

            // Keeps the manager's default in step with the stored preference for the rest of the
            // session.
            oManager.DefaultContractNo = cNewContractNo;
        }
    }

    return true;
}

/// <summary>
/// After the importer returns, the manager's system cache is cleared and the tree rebuilt so
/// imported systems and components appear.
/// </summary>
public virtual void ImportSystemsAndComponentsFromExcel()
{
    new Torvoza.Galtenix.DropComponents.StartSystemAndComponentImporterDialog().Start(oProject);
    var oManager = (Torvoza.Galtenix.Classes.TdbManager) oProject.TdbManager;
    oManager.ClearSystemCache();
    oNavWindow.RebuildSystemTree();
}

[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void OpenSupplierWindow(params Vulcan.__Usual[] args)
{
    // Opens the supplier view for the same project; this window keeps no reference to it.
    new Vo.ProjectLibrary.SupplierViewWindowStarter().Start(oProject);
}

[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void ChooseDefaultContractNo ( params Vulcan.__Usual[] args ) {
	// The same dialog and stored preference as the static form CanShowMidafenWindow uses; without a shell window the
	// dialog is owned by the application object.
	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oProject.ShellWindow)))
		ChooseDefaultContractNo(this.oProject, VulcanVOGUIClasses.Functions.GetAppObject());
	else
		ChooseDefaultContractNo(this.oProject, this.oProject.ShellWindow);
}

/// <summary>
/// Fills the list for one classification. Systems are fetched with the tree filter, and when
/// lIncludeComponents is set each system is followed by its components. For a wrong object type, or
/// a classification without system children when lRecursive is false, the list is emptied.
/// </summary>
public virtual void FillListFromClassification ( Torvoza.Galtenix.Classes.TdbSystemClassification oClassification, System.Boolean lIncludeComponents, System.Boolean lRecursive ) {
	Vulcan.__Array aSystems = new Vulcan.__Array(new Vulcan.__Usual[0]);
	Vulcan.__Array aItems = new Vulcan.__Array(new Vulcan.__Usual[0]);
	Vulcan.__Array aComponents = new Vulcan.__Array(new Vulcan.__Usual[0]);
	Torvoza.Galtenix.Classes.TdbSystem oSystem=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	UInt32 nSystemCount=default;
	// The type is checked by class name at runtime, so the list is cleared even when the argument
	// is null.
	if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oClassification), "TDBSYSTEMCLASSIFICATION"))
	{
		Library.Functions.DebugOutput((Vulcan.__Usual)"ERROR: Object must be of type tdbSystemClassification") ;
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aItems;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
		return ;
	}
	
	this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)5)) ;
	// Without system children and without recursion there is nothing to fetch, so the list is
	// emptied and no query runs.
	if (!oClassification.HasSystemChildren && !lRecursive)
	{
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aItems;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
		return ;
	}
	
	oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
	aSystems = oTdbMan.GetSystemsByClassification(((Torvoza.Galtenix.Classes.DBRecord)oClassification).ID, this.cSystemFilter, lRecursive);
	// Components are fetched only when there are systems to attach them to; otherwise the list is
	// just the systems.
	if (lIncludeComponents && VulcanRTFuncs.Functions.ALen(aSystems) != 0)
	{
		aComponents = (Vulcan.__Array)oTdbMan.GetComponentsByClassification(((Torvoza.Galtenix.Classes.DBRecord)oClassification).ID, this.cSystemFilter, lRecursive);
		nSystemCount = VulcanRTFuncs.Functions.ALen(aSystems);
		for (UInt32 nSystem=1; nSystem <= nSystemCount; nSystem += 1)
		{
			oSystem = (Torvoza.Galtenix.Classes.TdbSystem)(System.Object)Vulcan.__Usual.ToObject(aSystems.__GetElement((Int32)nSystem - 1));
			((Torvoza.Galtenix.Classes.TdbAbstractSystem)oSystem).ClearComponents() ;
			VulcanRTFuncs.Functions.AAdd(aItems, Vulcan.__Usual.op_Implicit((System.Object)oSystem)) ;
			// Walks the components backwards so ADel plus ASize do not shift an unvisited element.
			// Example: components c1(s1), c2(s2), c3(s1) with systems s1, s2 give the items s1,
			// c3, c1, s2, c2. Each matched component is removed, so later systems scan fewer, and
			// components of unlisted systems are dropped.
			for (UInt32 nComponent=VulcanRTFuncs.Functions.ALen(aComponents); nComponent >= 1; nComponent -= 1)
			{
				if ((Vulcan.__Usual)((Torvoza.Galtenix.Classes.DBRecord)oSystem).ID == VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(aComponents.__GetElement((Int32)nComponent - 1)), "SystemID"))
				{
					((Torvoza.Galtenix.Classes.TdbAbstractSystem)oSystem).AddComponent((Torvoza.Galtenix.Classes.TdbComponent)(System.Object)Vulcan.__Usual.ToObject(aComponents.__GetElement((Int32)nComponent - 1))) ;
					VulcanRTFuncs.Functions.AAdd(aItems, aComponents.__GetElement((Int32)nComponent - 1)) ;
					VulcanRTFuncs.Functions.ADel(aComponents, nComponent) ;
					VulcanRTFuncs.Functions.ASize(aComponents, VulcanRTFuncs.Functions.ALen(aComponents) - 1) ;
				}
			}
		}
	}
	else {
		aItems = aSystems;
	}
	
	// Only a TdbListWindow is told the classification; other list types just get the items.
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)this.oListWindow), "TDBLISTWINDOW"))
	{
		((TdbListWindow)(System.Object)this.oListWindow).Classification = oClassification;
	}
	((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aItems;
	this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
	return ;
}

/// <summary>
/// Reacts to a new navigation item. It sets which add buttons are allowed, swaps the file or folder
/// list for folders, and fills the list for classifications and systems. Items of any other type
/// leave the list unchanged but still disable both add buttons.
/// </summary>
public virtual void LevelItemChanged ( Torvoza.Galtenix.Classes.LevelItem oLI, Vulcan.VO.TreeViewItem oOldTVI, Vulcan.VO.TreeViewItem oNewTVI ) {
	Torvoza.Galtenix.Classes.TdbSystemClassification oClassification=default;
	Torvoza.Galtenix.Classes.TdbSystem oSystem=default;
	Vulcan.__Array aItems=default;
	System.Boolean lEnableAddComponent = false;
	// Both permissions start off for every call and are switched on only by the branches below.
	this.lEnableAddSystem = lEnableAddComponent;
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oLI), "TDBSYSTEMCLASSIFICATION"))
	{
		oClassification = (Torvoza.Galtenix.Classes.TdbSystemClassification)(System.Object)oLI;
		// A classification with system children allows adding both systems and components. A
		// classification with no children at all allows adding systems only.
		if (oClassification.HasSystemChildren)
		{
			this.lEnableAddSystem = true;
			lEnableAddComponent = true;
		}
		else if (VulcanRTFuncs.Functions.ALen(((Torvoza.Galtenix.Classes.LevelItem)oClassification).Children) == 0)
		{
			this.lEnableAddSystem = true;
		}
	}
	
	// Folders never allow adding. Pane 2 shows the folder list when the folder has subfolders and
	// the file list otherwise, and the old list is hidden before the swap.
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oLI), "TDBFOLDER"))
	{
		this.lEnableAddSystem = false;
		lEnableAddComponent = false;
		if (oLI.HasChildren)
		{
			if ((System.Object)this.oCurrentFileFolderList != (System.Object)this.oFolderList)
			{
				((Vulcan.VO.Window)this.oCurrentFileFolderList).Hide() ;
				this.oCurrentFileFolderList = this.oFolderList;
				this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oCurrentFileFolderList), (Vulcan.__Usual)2) ;
			}
			this.oFolderList.Load((Torvoza.Galtenix.Classes.DBItem)oLI, false) ;
		}
		else {
			if ((System.Object)this.oCurrentFileFolderList != (System.Object)this.oFileList)
			{
				((Vulcan.VO.Window)this.oCurrentFileFolderList).Hide() ;
				this.oCurrentFileFolderList = this.oFileList;
				this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oCurrentFileFolderList), (Vulcan.__Usual)2) ;
			}
			this.oFileList.Load((Torvoza.Galtenix.Classes.DBItem)oLI, false) ;
		}
	}
	
	// The search level is removed from the tree, and the list is marked as not filled from a
	// search, before refilling from the tree.
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oLI), "TDBSYSTEMCLASSIFICATION"))
	{
		this.oNavWindow.RemoveSearchLevelFromSysTree() ;
		this.oCompSysListWindow.ListFilledFromSearch = false;
		// oClassification is set, because this branch tests the same type as the first block.
		this.FillListFromClassification(oClassification, true, false) ;
	}
	else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oLI), "TDBSYSTEM"))
	{
		this.oNavWindow.RemoveSearchLevelFromSysTree() ;
		this.oCompSysListWindow.ListFilledFromSearch = false;
		oSystem = (Torvoza.Galtenix.Classes.TdbSystem)(System.Object)oLI;
		((Torvoza.Galtenix.Classes.TdbAbstractSystem)oSystem).ClearComponents() ;
		// The list shows the system first, followed by its components; ClearComponents just before
		// makes the system reload them.
		aItems = new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((System.Object)oSystem) });
		Library.Functions.AAppend(aItems, oSystem.Components) ;
		this.lEnableAddSystem = true;
		lEnableAddComponent = true;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)5)) ;
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aItems;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
	}
	
	// Button 1240 follows lEnableAddSystem and button 1230 follows the local lEnableAddComponent,
	// so both always match the item just selected.
	if (this.lEnableAddSystem)
	{
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1240 }) ;
	}
	else {
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1240 }) ;
	}
	
	if (lEnableAddComponent)
	{
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
	}
	else {
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
	}
	return ;
}

/// <summary>
/// Quick search, run only from the system tree tab. The same text is searched as both name and
/// number, the hits replace the list, and a search level is added to the tree.
/// </summary>
public virtual void Search ( System.String cSearch ) {
	Vulcan.__Array aObjs=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	if (!this.lSystemTreeSelected)
	{
		return ;
	}
	
	this.oNavWindow.AddSearchLevelToSysTree(cSearch ) ;
	oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
	aObjs = oTdbMan.SearchComponentsAndSystems(cSearch, cSearch, "", "", 0u, false, true);
	this.oCompSysListWindow.ListFilledFromSearch = true;
	((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aObjs;
	// With hits, focus goes to the list. With none, it goes back to the search box so the user can
	// type again.
	if (VulcanRTFuncs.Functions.ALen(aObjs) != 0)
	{
		((Vo.Library.ListWindowCommon)this.oListWindow).SetFocus() ;
	}
	else {
		((Vulcan.VO.Control)this.oQuickSearchSLE).SetFocus() ;
	}
	return ;
}

[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void SearchAdvanced ( params Vulcan.__Usual[] args ) {
	this._SearchAdvanced((Torvoza.Galtenix.Classes.SearchViewWindowResult)null) ;
}

/// <summary>
/// Runs either a given saved search (from MenuCommand) or, with null, one the user builds in the
/// dialog. Nothing happens if the dialog is cancelled or no result is produced.
/// </summary>
public virtual void _SearchAdvanced ( Torvoza.Galtenix.Classes.SearchViewWindowResult oRes ) {
	TdbSearchAdvancedViewWindow oSearchWin=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	Vulcan.__Array aObjs=default;
	if (!this.lSystemTreeSelected)
	{
		return ;
	}
	
	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oRes)))
	{
		oSearchWin = new TdbSearchAdvancedViewWindow(Vulcan.__Usual.op_Implicit((System.Object)this), Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
		oSearchWin.Show((Vulcan.__Usual)3) ;
		if (((Vulcan.VO.DialogWindow)oSearchWin).Result == (Vulcan.__Usual)1)
		{
			oRes = oSearchWin.SearchBuilderResult;
		}
	}
	
	if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oRes)))
	{
		// The search's Name labels the level added to the tree.
		this.oNavWindow.AddSearchLevelToSysTree(((Torvoza.Galtenix.Classes.DBRecord)oRes).Name) ;
		oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
		aObjs = oTdbMan.SearchAdvanced(oRes);
		this.oCompSysListWindow.ListFilledFromSearch = true;
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).Items = aObjs;
		((Vo.Library.ListWindowCommon)this.oListWindow).SetFocus() ;
	}
	return ;
}

/// <summary>
/// Resets the viewer to its home view, and only while both the IFC data view and the viewer are on.
/// </summary>
public virtual void ZoomOut() {
	if (this.lShowIfcDataView && this.lShowIFcViewer)
	{
		this.oIfcViewer.SetView("Home") ;
	}
	return ;
}

/// <summary>
/// Zooms to the objects last collected by UpdateIfcStatus; an empty collection is passed as it is.
/// </summary>
public virtual void ZoomSelectedItem () {
	if (this.lShowIfcDataView && this.lShowIFcViewer)
	{
		this.oIfcViewer.ZoomIfcObjectsFromTop(this.aIfcObjectsToHighlight) ;
	}
	return ;
}
#endregion

#region Event Handlers
#region Event Handlers for TdbViewWindow
/// <summary>
/// The base handler runs first. Only a selection in the user-view combo is handled here, by passing
/// its text to the component tab and the list.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oControlEvent  =(args != null && args.Length>0)?args[0]:default;
	Vulcan.VO.Control oControl =default;
	if (oControlEvent == Vulcan.__Usual.op_Implicit((System.Object)null))
	{
		oControl = null;
	}
	else {
		// The control is read from the event object; a null event leaves oControl null, so the
		// combo check below fails.
		oControl = (Vulcan.VO.Control)(System.Object)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control"));
	}
	base.ListBoxSelect(oControlEvent) ;
	if ((System.Object)oControl == (System.Object)this.oUserViewsCB)
	{
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)5)) ;
		this.oComponentTabWindow.UserViewTypeChanged((System.String)this.oUserViewsCB.CurrentText) ;
		this.oListWindow.UserViewTypeChanged((System.String)this.oUserViewsCB.CurrentText) ;
		this.Pointer = Vulcan.__Usual.op_Implicit((System.Object)new Vulcan.VO.Pointer((Vulcan.__Usual)6)) ;
	}
	Result = Vulcan.__Usual._NIL;
	return Result;
} 

[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
public virtual Vulcan.__Usual OnKey(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oControl    =(args != null && args.Length>0)?args[0]:default;
	Vulcan.__Usual wKeyCode    =(args != null && args.Length>1)?args[1]:default;
	// Key code 114 is F3 in the Windows virtual-key codes, and F3 is the key the quick-search cue
	// banner names; it moves focus to the search box.
	if (wKeyCode == (Vulcan.__Usual)114u)
	{
		((Vulcan.VO.Control)this.oQuickSearchSLE).SetFocus() ;
	}
	Result = Vulcan.__Usual._NIL;
	
	return Result;
} 

/// <summary>
/// Called when one item is selected in a list. It closes the current detail tab's pending state,
/// swaps in the tab for the item's type, loads the item, updates buttons 1230 and 1239 and the IFC
/// highlight, and finally gives focus back to the control that had it.
/// </summary>
public virtual void ListSelectionChanged ( Torvoza.Galtenix.Classes.DBRecord oItem ) {
	System.Object oOld    =default;
	// Focus is noted first because the tab swap and load can move it; it is restored at the end
	// only if it changed.
	oOld = VulcanVOGUIClasses.Functions.GetFocusedObject();
	// Called on the outgoing tab before the swap; its return value is not checked, so the
	// selection change goes ahead either way.
	this.oTabWindow.QueryClose() ;
	// A type without its own tab (or null) keeps the current tab and is loaded into it.
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBSYSTEM" ))
	{
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), "TDBSYSTEMTABWINDOW" ))
		{
			((Vulcan.VO.Window)this.oTabWindow).Hide() ;
			this.oTabWindow = this.oSystemTabWindow;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			((Vulcan.VO.DialogWindow)this.oTabWindow).Show() ;
		}
	}
	else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBCOMPONENT" ))
	{
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), "TDBCOMPONENTTABWINDOW" ))
		{
			((Vulcan.VO.Window)this.oTabWindow).Hide() ;
			this.oTabWindow = this.oComponentTabWindow;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			((Vulcan.VO.DialogWindow)this.oTabWindow).Show() ;
		}
	}
	else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBSTANDARDCOMPONENT" ))
	{
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), "TDBSTANDARDCOMPONENTTABWINDOW" ))
		{
			((Vulcan.VO.Window)this.oTabWindow).Hide() ;
			this.oTabWindow = this.oStandardComponentTabWindow;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			((Vulcan.VO.DialogWindow)this.oTabWindow).Show() ;
		}
	}
	
	this.oTabWindow.Load(Vulcan.__Usual.op_Implicit((System.Object)oItem), (Vulcan.__Usual)false) ;
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBSYSTEM" ) || VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBCOMPONENT" ))
	{
		// The add-component button needs a system or component, a non-empty list and at least one
		// selected row.
		if ((((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)this.oListWindow).ListView).ItemCount > (Vulcan.__Usual)0) && (VulcanRTFuncs.Functions.ALen(((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oListWindow).GetSelectedDBRecords()) != 0))
		{
			VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
		}
		else {
			VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
		}
		
	}
	else {
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
	}
	
	// Button 1239 is enabled for any non-empty item, whatever its type.
	if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oItem)))
	{
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1239 }) ;
	}
	else {
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1239 }) ;
	}
	
	this.UpdateIfcStatus(new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((System.Object)oItem) })) ;
	if ((oOld != (System.Object)VulcanVOGUIClasses.Functions.GetFocusedObject()) && !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oOld)) && VulcanRTFuncs.Functions.IsMethod(oOld, "SETFOCUS" ))
	{
		VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit(oOld), (Vulcan.__Usual)new Vulcan.__Symbol("SETFOCUS"));
	}
	return ;
}

/// <summary>
/// Acts only in the system tree tab and only when more than one selected item is a system or
/// component. Other item types are not counted, so one system plus folders does nothing here.
/// </summary>
public virtual void ListSelectionChangedMultiple ( Vulcan.__Array aItems ) {
	UInt32 nCount=default;
	UInt32 nForTo=default;
	
	if (!this.lSystemTreeSelected)
	{
		return ;
	}
	
	nCount = 0;
	nForTo = VulcanRTFuncs.Functions.ALen(aItems) ;
	for (UInt32 nItem=1; nItem <= nForTo; nItem += 1)
	{
		if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((Int32)nItem - 1), "TDBCOMPONENT" ) || VulcanRTFuncs.Functions.IsInstanceOfUsual(aItems.__GetElement((Int32)nItem - 1), "TDBSYSTEM" ))
		{
			nCount += 1;
		}
	}
	if (nCount > 1)
	{
		this.oTabWindow.QueryClose() ;
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1230 }) ;
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), "TDBMULTIPLEELEMENTSTABWINDOW" ))
		{
			((Vulcan.VO.Window)this.oTabWindow).Hide() ;
			this.oTabWindow = this.oMultipleComponentTabWindow;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			// The multiple-elements tab is loaded empty when it first becomes visible, then loaded
			// with the real items below.
			this.oMultipleComponentTabWindow.LoadMultiple(new Vulcan.__Array(new Vulcan.__Usual[0])) ;
			((Vulcan.VO.DialogWindow)this.oTabWindow).Show() ;
		}
		// The IFC status is updated for all selected items; UpdateIfcStatus skips types other than
		// systems and components.
		this.UpdateIfcStatus(aItems) ;
		((TdbTabWindow)this.oSystemTabWindow).Load(Vulcan.__Usual.op_Implicit((System.Object)null), (Vulcan.__Usual)false) ;
		((TdbTabWindow)this.oComponentTabWindow).Load(Vulcan.__Usual.op_Implicit((System.Object)null), (Vulcan.__Usual)false) ;
		// The single-item tabs are emptied first so that none of them keeps an earlier record
		// while the multi-item tab is shown.
		this.oMultipleComponentTabWindow.LoadMultiple(aItems) ;
	}
	return ;
}

/// <summary>
/// The base handler runs first. Then saved-search menu entries run their search, 1123/1124 step
/// through the detail tabs, and 1092/1091 move the list selection to the neighbouring row.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
public override Vulcan.__Usual MenuCommand(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oEvent      =(args != null && args.Length>0)?args[0]:default;
	Vo.Library.HyperLabelWithCargo oHyperLabel=default;
	Vo.ProjectLibrary.DbItemTabWindow oTab=default;
	System.Object oFocWin     =default;
	AbstractTdbListWindow oListComp=default;
	Vo.Library.ListItemDesc oDesc=default;
	Vulcan.VO.ListViewItem oItem     =default;
	Vulcan.VO.ListViewItem oSelItem  =default;
	Vulcan.__Array aItems=default;
	base.MenuCommand(oEvent ) ;
	// The detail pane client is read from the pane itself, not from oTabWindow.
	oTab = (Vo.ProjectLibrary.DbItemTabWindow)(System.Object)Vulcan.__Usual.ToObject(this.GetPaneClient((Vulcan.__Usual)this.nDetailTabPane));
	// Ids above 2048 whose hyper label is named SAVEDSEARCH are saved-search entries; the label's
	// Cargo holds the search to run.
	if (!VulcanRTFuncs.Functions.Empty(oEvent) && (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") > (Vulcan.__Usual)2048) && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")))
	{
		if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel")), "NameSym") == (Vulcan.__Usual)new Vulcan.__Symbol("SAVEDSEARCH"))
		{
			oHyperLabel = (Vo.Library.HyperLabelWithCargo)(System.Object)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "HyperLabel"));
			this._SearchAdvanced((Torvoza.Galtenix.Classes.SearchViewWindowResult)(System.Object)Vulcan.__Usual.ToObject(oHyperLabel.Cargo)) ;
		}
	}
	if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == (Vulcan.__Usual)1123)
	{
		oTab.SelectNextTab(true) ;
	}
	else if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == (Vulcan.__Usual)1124)
	{
		oTab.SelectNextTab(false) ;
	}
	else if ((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == (Vulcan.__Usual)1092) || (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemID") == (Vulcan.__Usual)1091))
	{
		// Row stepping applies only to component/system and standard lists; with the file or
		// folder list in pane 2 the command is ignored.
		if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(this.GetPaneClient((Vulcan.__Usual)2), "ABSTRACTTDBLISTWINDOW" ))
		{
			return Vulcan.__Usual._NIL;
		}
		oListComp = (AbstractTdbListWindow)(System.Object)Vulcan.__Usual.ToObject(this.GetPaneClient((Vulcan.__Usual)2));
		oItem = (Vulcan.VO.ListViewItem)(System.Object)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).GetSelectedItem());
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oItem)))
		{
			return Vulcan.__Usual._NIL;
		}
		// 1092 passes false and 1091 passes true as the direction to GetNextListItems, one item
		// from the current row; no item (the list's end) ends the command.
		aItems = oListComp.GetNextListItems(!(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvent), "ItemId") == (Vulcan.__Usual)1092), 1, (System.Int32)oItem.ItemIndex);
		if (VulcanRTFuncs.Functions.ALen(aItems) == 0)
		{
			return Vulcan.__Usual._NIL;
		}
		oDesc = (Vo.Library.ListItemDesc)(System.Object)Vulcan.__Usual.ToObject(aItems.__GetElement(0));
		oSelItem = (Vulcan.VO.ListViewItem)(System.Object)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).GetItemAttributes((Vulcan.__Usual)oDesc.Index));
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oSelItem)))
		{
			return Vulcan.__Usual._NIL;
		}
		oFocWin = VulcanVOGUIClasses.Functions.GetFocusedObject();
		// The detail tab is saved before the selection moves; the return value is not checked.
		this.Save() ;
		// The current row is fetched again by index after Save, then deselected, and the new row
		// is selected, focused and scrolled into view.
		oItem = (Vulcan.VO.ListViewItem)(System.Object)Vulcan.__Usual.ToObject(((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).GetItemAttributes(oItem.ItemIndex));
		oItem.Selected = (Vulcan.__Usual)false;
		oItem.Focused = (Vulcan.__Usual)false;
		((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).SetItemAttributes(Vulcan.__Usual.op_Implicit((System.Object)oItem)) ;
		oSelItem.Selected = (Vulcan.__Usual)true;
		oSelItem.Focused = (Vulcan.__Usual)true;
		((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).SetItemAttributes(Vulcan.__Usual.op_Implicit((System.Object)oSelItem)) ;
		((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)oListComp).ListView).EnsureVisible(oSelItem.ItemIndex, (Vulcan.__Usual)false) ;
		// Focus goes back to the control that had it before Save and the selection change.
		if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oFocWin)) && VulcanRTFuncs.Functions.IsMethod(oFocWin, "SETFOCUS" ))
		{
			VulcanRTFuncs.Functions.Send(Vulcan.__Usual.op_Implicit(oFocWin), (Vulcan.__Usual)new Vulcan.__Symbol("SETFOCUS"));
		}
	}
	
	Result = Vulcan.__Usual._NIL;
	
	return Result;
} 

/// <summary>
/// Registered in SwitchIfcViewer as the viewer-ready callback: it turns on animated navigation,
/// goes to the home view and reapplies the highlight for the base class's current selection.
/// </summary>
private void IfcViewerReady () {
	this.oIfcViewer.SetAnimateNavigation() ;
	this.oIfcViewer.SetView("Home") ;
	this.UpdateIfcStatus(this.aObjectsSelected) ;
	return ;
}

/// <summary>
/// Ends a drag: the drag image is released. A drop over the detail tab goes to that tab and one
/// over the navigation window goes to that window. The tree's drag state and the mouse capture are
/// released in every case.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oE" })]
public override Vulcan.__Usual MouseButtonUp(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oE          =(args != null && args.Length>0)?args[0]:default;
	Result = base.MouseButtonUp(oE);
	if (((System.Object)this.oDragImageList) != null)
	{
		this.oDragImageList.EndDrag() ;
	}
	if ((System.Boolean)new Vulcan.VO.BoundingBox(((Vulcan.VO.Window)this.oTabWindow).Origin, ((Vulcan.VO.Window)this.oTabWindow).Size ).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Position")))
	{
		this.oTabWindow.DropObjects(this.aDragObjects) ;
	}
	else if ((System.Boolean)new Vulcan.VO.BoundingBox(((Vulcan.VO.Window)this.oNavWindow).Origin, ((Vulcan.VO.Window)this.oNavWindow).Size ).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Position")))
	{
		this.oNavWindow.MouseButtonUp(oE, (Vulcan.__Usual)this.aDragObjects ) ;
	}
	
	this.oNavWindow.EndDragDrop() ;
	VulcanVOWin32APILibrary.Functions.ReleaseCapture() ;
	
	return Result;
} 

/// <summary>
/// While a drag started by StartDrag is active, moves the drag image and passes the move to the
/// pane under the pointer. Without a drag window the base handler gets the event.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvt" })]
public override Vulcan.__Usual MouseDrag(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oEvt        =(args != null && args.Length>0)?args[0]:default;
	if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oDragWindow)))
	{
		Result = base.MouseDrag(oEvt);
		return Result;
	}
	
	this.oDragImageList = (Vulcan.VO.ImageList)(System.Object)Vulcan.__Usual.ToObject(this.oDragWindow.DragImageList);
	if (((System.Object)this.oDragImageList) != null)
	{
		// On the first move, DragLeave then DragEnter places the image at the pointer position
		// within this window.
		if (this.lDragFirst)
		{
			this.oDragImageList.DragLeave() ;
			this.oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((System.Object)this) ) ;
			this.lDragFirst = false;
		}
		this.oDragImageList.DragMove(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((System.Object)this) ) ;
	}
	if ((System.Boolean)new Vulcan.VO.BoundingBox(((Vulcan.VO.Window)this.oTabWindow).Origin, ((Vulcan.VO.Window)this.oTabWindow).Size ).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
	{
		this.oTabWindow.MouseDrag(oEvt, (Vulcan.__Usual)this.aDragObjects ) ;
	}
	else if ((System.Boolean)new Vulcan.VO.BoundingBox(((Vulcan.VO.Window)this.oNavWindow).Origin, ((Vulcan.VO.Window)this.oNavWindow).Size ).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
	{
		// The image is taken off before the tree handles the move and put back after, so the tree
		// can redraw without the drag image painted over it.
		if (((System.Object)this.oDragImageList) != null)
			this.oDragImageList.DragLeave() ;
		this.oNavWindow.MouseDrag(oEvt, (Vulcan.__Usual)this.aDragObjects ) ;
		if (((System.Object)this.oDragImageList) != null)
			this.oDragImageList.DragEnter(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position"), Vulcan.__Usual.op_Implicit((System.Object)this) ) ;
	}
	else if ((System.Boolean)new Vulcan.VO.BoundingBox(((Vulcan.VO.Window)this.oListWindow).Origin, ((Vulcan.VO.Window)this.oListWindow).Size ).PointInside(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEvt), "Position")))
	{
		((Vulcan.VO.Window)this.oListWindow).MouseDrag(oEvt, (Vulcan.__Usual)this.aDragObjects ) ;
	}
	
	Result = Vulcan.__Usual._NIL;
	return Result;
} 

/// <summary>
/// Handles notifications from child windows. Most keep the list, tree or detail tab in step with a
/// change. NAVIGATIONTABCHANGED re-seats panes 2 and 3, the toolbar and the command flags for the
/// newly chosen tab.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "sEvent", "uExtra" })]
public override unsafe Vulcan.__Usual Notify(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual sEvent      =(args != null && args.Length>0)?args[0]:default;
	Vulcan.__Usual uExtra      =(args != null && args.Length>1)?args[1]:default;
	Boolean lStdCompLstSelWas=default;
	if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SAVE"))
	{
		((DynDbRecordListWindow)this.oListWindow).UpdateItem((Torvoza.Galtenix.Classes.DBItem)(System.Object)Vulcan.__Usual.ToObject(uExtra)) ;
		// Only level items (systems and similar) also appear in the tree, so only they are updated
		// there.
		if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(uExtra), "TDBLEVELITEM" ))
		{
			this.oNavWindow.UpdateItem((Torvoza.Galtenix.Classes.TdbLevelItem)(System.Object)Vulcan.__Usual.ToObject(uExtra)) ;
		}
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("ADD"))
	{
		if (this.lStandardComponentListSelected)
		{
			((DynDbRecordListWindow)this.oListWindow).UpdateItem((Torvoza.Galtenix.Classes.DBItem)(System.Object)Vulcan.__Usual.ToObject(uExtra)) ;
		}
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("NEWSTANDARDCOMPONENTADDED"))
	{
		this.oStandardComponentTabWindow.NewStandardComponentAdded((Torvoza.Galtenix.Classes.DBItem)(System.Object)Vulcan.__Usual.ToObject(uExtra)) ;
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("TREEFILTERCHANGED"))
	{
		// The list is cleared because its contents were fetched with the old filter; the next
		// classification selection uses the new one.
		this.cSystemFilter = (System.String)uExtra;
		this.oListWindow.Clear() ;
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SPESIFICATIONDATACHANGED"))
	{
		this.oTabWindow.ReloadSpesification() ;
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTCHANGED"))
	{
		this.oTabWindow.ReloadStandardComponentData() ;
		this.oTabWindow.ReloadSpesification() ;
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("LISTVIEWISEMPTY"))
	{
		this.oTabWindow.Load(Vulcan.__Usual.op_Implicit((System.Object)null), (Vulcan.__Usual)false) ;
	}
	else if (sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("NAVIGATIONTABCHANGED"))
	{
		// The previous standard-component state is kept so that leaving that tab can rebuild the
		// component/system toolbar.
		lStdCompLstSelWas = this.lStandardComponentListSelected;
		this.lStandardComponentListSelected = false;
		this.lSystemTreeSelected = false;
		this.oCompSysListWindow.ListFilledFromSearch = false;
		// Everything is reset first: the system tree flag, item 1240, and find button 1292 in both
		// menu and toolbar. Only the SYSTEMTREE case turns them back on, so in the SEARCH tab the
		// tree-only commands stay off.
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1240 }) ;
		VulcanRTFuncs.Functions.__InternalSend(this.Menu, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1292 }) ;
		VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1292 }) ;
		this.lFileListTabSelected = false;
		if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SYSTEMTREE"))
		{
			this.lSystemTreeSelected = true;
			if (this.lEnableAddSystem)
			{
				VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1240 }) ;
			}
			VulcanRTFuncs.Functions.__InternalSend(this.Menu, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1292 }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1292 }) ;
		}
		
		// Coming back to the tree or search tab puts the component/system list back in pane 2,
		// along with the detail tab that was remembered when the tree was left.
		if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SYSTEMTREE") || uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("SEARCH"))
		{
			if (this.GetPaneClient((Vulcan.__Usual)2) != Vulcan.__Usual.op_Implicit((System.Object)this.oCompSysListWindow))
			{
				this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oCompSysListWindow), (Vulcan.__Usual)2) ;
				this.oListWindow = this.oCompSysListWindow;
				if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oLastCompSysTabWin)))
				{
					this.oTabWindow = this.oLastCompSysTabWin;
				}
				
				this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			}
		}
		else {
			// When leaving for another tab, the current tab is remembered unless it is the
			// standard component tab, so oLastCompSysTabWin only ever holds a component/system
			// tab.
			if ((System.Object)this.oTabWindow != (System.Object)this.oStandardComponentTabWindow)
			{
				this.oLastCompSysTabWin = this.oTabWindow;
			}
		}
		
		// The standard component tab gets its own list, detail tab and toolbar. oTabWindow is not
		// changed here; ListSelectionChanged switches it once a standard component is selected.
		if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("STANDARDCOMPONENTS"))
		{
			this.lStandardComponentListSelected = true;
			this.oListWindow = this.oStandardComponentList;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oStandardComponentList), (Vulcan.__Usual)2) ;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oStandardComponentTabWindow), (Vulcan.__Usual)this.nDetailTabPane) ;
			// LockWindowUpdate stops this window from being redrawn while the toolbar is replaced,
			// and the null handle unlocks it.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle()) ;
			((Vulcan.VO.SplitWindow)this).ToolBar = (Vulcan.VO.ToolBar)VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(this.Menu), "Toolbar", Vulcan.__Usual.op_Implicit((System.Object)new TdbViewWindowStdComponentToolbar(Vulcan.__Usual.op_Implicit((System.Object)this.oProject), (Vulcan.__Usual)6))) ;
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)0) ;
		}
		else if (lStdCompLstSelWas)
		{
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle()) ;
			// The rebuilt toolbar includes the IFC buttons when the IFC data view is on.
			this._AddTdbCompSysToolbar((Vo.ProjectLibrary._Menu)(System.Object)Vulcan.__Usual.ToObject(this.Menu), this.lShowIfcDataView) ;
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)0) ;
		}
		
		// The folder tab hides bands 1 and 2 and the detail pane and shows the current file or
		// folder list; every other tab shows them again.
		if (uExtra == (Vulcan.__Usual)new Vulcan.__Symbol("FOLDERTREE"))
		{
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "ShowBand", new Vulcan.__Usual[] { (Vulcan.__Usual)1, (Vulcan.__Usual)false }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "ShowBand", new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)false }) ;
			this.lFileListTabSelected = true;
			this.HidePane((Vulcan.__Usual)this.nDetailTabPane) ;
			this.SetPaneClient(Vulcan.__Usual.op_Implicit((System.Object)this.oCurrentFileFolderList), (Vulcan.__Usual)2) ;
			this.oFileList.RefreshListView() ;
		}
		else {
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "ShowBand", new Vulcan.__Usual[] { (Vulcan.__Usual)1, (Vulcan.__Usual)true }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "ShowBand", new Vulcan.__Usual[] { (Vulcan.__Usual)2, (Vulcan.__Usual)true }) ;
			this.lFileListTabSelected = false;
			this.ShowPane((Vulcan.__Usual)this.nDetailTabPane) ;
		}
		
	}
	Result = Vulcan.__Usual._NIL;
	
	return Result;
} 

/// <summary>
/// Tab moves focus between the list and the navigation window in both directions; other controls
/// are left to default handling.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "lNext" })]
public virtual Vulcan.__Usual OnTabKey(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oControl    =(args != null && args.Length>0)?args[0]:default;
	Vulcan.__Usual lNext       =(args != null && args.Length>1)?args[1]:default;
	if (oControl == Vulcan.__Usual.op_Implicit((System.Object)this.oListWindow))
	{
		((Vulcan.VO.Window)this.oNavWindow).SetFocus() ;
	}
	else if (oControl == Vulcan.__Usual.op_Implicit((System.Object)this.oNavWindow))
	{
		((Vo.Library.ListWindowCommon)this.oListWindow).SetFocus() ;
	}
	
	Result = Vulcan.__Usual._NIL;
	
	return Result;
} 

[Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oEvent      =(args != null && args.Length>0)?args[0]:default;
	Boolean lSuccess=default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan=default;
	// The manager is cleared only when the base class allows the window to close.
	lSuccess = (Boolean)base.QueryClose(oEvent);
	if (lSuccess)
	{
		oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
		oTdbMan.Clear() ;
	}
	Result = (Vulcan.__Usual)lSuccess;
	
	return Result;
} 

/// <summary>
/// Saves the current detail tab; returns false when there is none.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual bool Save ( params Vulcan.__Usual[] args ) {
	Boolean Result=default;
	if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oTabWindow)))
	{
		Result = this.oTabWindow.SaveAll() ;
	}
	else {
		Result = false;
	}
	
	return Result;
}

/// <summary>
/// Delegates to the navigation window and returns whether it found and selected the item.
/// </summary>
public virtual bool SelectLevelItem ( Torvoza.Galtenix.Classes.LevelItem oLevelItem ) {
	Boolean Result=default;
	Result = this.oNavWindow.SelectLevelItem(oLevelItem);
	
	return Result;
}

/// <summary>
/// When the navigation window selects the standard component, the standard list is reduced to that
/// one component and given focus.
/// </summary>
public virtual bool SelectStandardComponent ( Torvoza.Galtenix.Classes.TdbStandardComponent oStdComp ) {
	Boolean Result=default;
	if (this.oNavWindow.SelectStandardComponent(oStdComp))
	{
		((Vo.ProjectLibrary.DBRecordListWindowCommon)this.oStandardComponentList).Items = new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((System.Object)oStdComp) }) ;
		((Vo.Library.ListWindowCommon)this.oStandardComponentList).SetFocus() ;
		Result = true;
	}
	else {
		Result = false;
	}
	
	return Result;
}

public override void NotifyIfcConnect () {
	// After the base class handles the new connection, the list is refreshed so its rows are drawn
	// again with the new state.
	base.NotifyIfcConnect();
	((DynDbRecordListWindow)this.oListWindow).RefreshListView() ;
	
	return ;
}

public override void NotifyIfcDisconnect (  ) {
	base.NotifyIfcDisconnect() ;
	((DynDbRecordListWindow)this.oListWindow).RefreshListView() ;
	return ;
}

/// <summary>
/// The owner depends on how the program runs. As the standalone executable the window belongs to
/// the application object and is centred over the manager's app window; otherwise it belongs to the
/// project's shell window.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
public virtual void OpenTdbMaintenanceWindow ( params Vulcan.__Usual[] args ) {
	TdbMaintenanceView oMaintWin=default;
	Torvoza.Galtenix.Classes.TdbManager oTM       =(Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
	if (oTM.RunningAsMidafenExe)
	{
		oMaintWin = new MidafenTdbMaintenanceView(Vulcan.__Usual.op_Implicit((System.Object)VulcanVOGUIClasses.Functions.GetAppObject()), Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
		Library.Functions.CenterWin(Vulcan.__Usual.op_Implicit((System.Object)oMaintWin), Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, Vulcan.__Usual.op_Implicit((System.Object)oTM.MidafenAppWindow)) ;
	}
	else {
		oMaintWin = new TdbMaintenanceView(Vulcan.__Usual.op_Implicit((System.Object)this.oProject.ShellWindow), Vulcan.__Usual.op_Implicit((System.Object)this.oProject));
	}
	
	oMaintWin.Show();
	return ;
}

/// <summary>
/// Only systems are removed from the tree. The detail tab is emptied if the list has no rows left
/// afterwards.
/// </summary>
public virtual void RemoveLevelItem ( Torvoza.Galtenix.Classes.DBItem oItem ) {
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit((System.Object)oItem), "TDBSYSTEM" ))
	{
		this.oNavWindow.DeleteLevelItem((Torvoza.Galtenix.Classes.TdbLevelItem)(System.Object)oItem ) ;
	}
	
	if (((Vulcan.VO.ListView)((Vo.Library.ListWindowCommon)this.oListWindow).ListView).ItemCount == (Vulcan.__Usual)0)
	{
		this.oTabWindow.Load(Vulcan.__Usual.op_Implicit((System.Object)null), (Vulcan.__Usual)true) ;
	}
	
	return ;
}

/// <summary>
/// Accepts drags only from the component/system list or the system tree. It stores the source and
/// objects for MouseDrag and MouseButtonUp and returns this window as the drag handler; other
/// sources get null.
/// </summary>
[Vulcan.Internal.ClipperCallingConvention(new string[] { "oWin", "aObjects" })]
public virtual Vulcan.__Usual StartDrag(params Vulcan.__Usual[] args )
{
	Vulcan.__Usual Result      =default;
	Vulcan.__Usual oWin        =(args != null && args.Length>0)?args[0]:default;
	Vulcan.__Usual aObjects    =(args != null && args.Length>1)?args[1]:default;
	if (VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oWin), "TDBLISTWINDOW" ) || VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oWin), "TDBSYSTEMTREEWINDOW" ))
	{
		this.lDragFirst = true;
		this.oDragWindow = (Vulcan.VO.Window)(System.Object)Vulcan.__Usual.ToObject(oWin);
		this.aDragObjects = (Vulcan.__Array)aObjects;
		Result = Vulcan.__Usual.op_Implicit((System.Object)this);
	}
	else {
		Result = Vulcan.__Usual.op_Implicit((System.Object)null);
	}
	
	return Result;
} 

/// <summary>
/// Button 1351 is kept pressed exactly while the property window is shown.
/// </summary>
public override void SwitchIfcPropertyWindow() {
	base.SwitchIfcPropertyWindow();
	if (this.lShowIFcPropertyWindow)
	{
		VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "PressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1351 }) ;
	}
	else {
		VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "UnPressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1351 }) ;
	}
	
	return ;
}

/// <summary>
/// When the base switch succeeds, the toolbar is rebuilt so the IFC buttons match the new state.
/// The manager is told whether to load IFC data, and button 1370 shows whether an EDM connection
/// exists. A failed switch rebuilds without IFC buttons and turns IFC loading off.
/// </summary>
public override System.Boolean SwitchIfcDataView() {
	System.Boolean     Result    =default;
	Torvoza.Galtenix.Classes.TdbManager oTdbMan   =default;
	oTdbMan = (Torvoza.Galtenix.Classes.TdbManager)(System.Object)this.oProject.TdbManager;
	// The toolbar rebuild also re-creates the zoom buttons and assigns new ids to nZoomInMenuId
	// and nZoomOutMenuId.
	if (base.SwitchIfcDataView())
	{
		this._AddTdbCompSysToolbar((Vo.ProjectLibrary._Menu)(System.Object)Vulcan.__Usual.ToObject(this.Menu), this.lShowIfcDataView) ;
		oTdbMan.LoadIfcDataToItems = this.lShowIfcDataView;
		this.oCompSysListWindow.SetIfcStatus(this.lShowIfcDataView, this.lShowIFcViewer) ;
		if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)this.oProject.EDM)))
		{
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "UnPressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1370 }) ;
		}
		else {
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "PressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1370 }) ;
		}
		
		Result = true;
	}
	else {
		this._AddTdbCompSysToolbar((Vo.ProjectLibrary._Menu)(System.Object)Vulcan.__Usual.ToObject(this.Menu), false) ;
		oTdbMan.LoadIfcDataToItems = false;
		this.oCompSysListWindow.SetIfcStatus(false, false) ;
		Result = false;
	}
	return Result;
} 

/// <summary>
/// Turning the viewer on presses 1186, enables zoom-out and subscribes IfcViewerReady; zoom-in
/// stays off until UpdateIfcStatus finds objects to highlight. Turning it off disables both zoom
/// buttons.
/// </summary>
public override System.Boolean SwitchIfcViewer() {
	Boolean Result=default;
	if (base.SwitchIfcViewer())
	{
		if (this.lShowIFcViewer)
		{
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "PressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1186 }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)this.nZoomOutMenuId }) ;
			this.oIfcViewer.SubscribeViewerReady(new Vo.ProjectLibrary.IfcViewerReady(this.IfcViewerReady));
		}
		else {
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)this.nZoomInMenuId }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)this.nZoomOutMenuId }) ;
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "UnPressItem", new Vulcan.__Usual[] { (Vulcan.__Usual)1186 }) ;
		}
		
		this.oCompSysListWindow.SetIfcStatus(this.lShowIfcDataView, this.lShowIFcViewer) ;
		Result = true;
	}
	else {
		this.oCompSysListWindow.SetIfcStatus(false, false) ;
		Result = false;
	}
	
	return Result;
}

/// <summary>
/// Collects IFC objects for the selected items. A component gives its IFC objects as both the
/// selected objects and the highlight set. A system gives its own IFC object, plus its components'
/// objects for highlighting when the viewer is open. Example: system S with object o and components
/// with [a,b] and [c] gives selected [o] and highlight [a,b,c].
/// </summary>
private void UpdateIfcStatus ( Vulcan.__Array aItems ) {
	Vulcan.__Array aObjects       =default;
	Torvoza.Galtenix.Classes.TdbSystem oSystem       =default;
	Torvoza.Galtenix.Classes.TdbComponent oComponent =default;
	System.Drawing.Color cTransparent=default;
	System.Drawing.Color cHightlight =default;
	
	UInt32 nForTo=default;
	
	// The highlight set is emptied for every call, so a selection without IFC data clears the
	// previous highlight.
	this.aIfcObjectsToHighlight = new Vulcan.__Array(new Vulcan.__Usual[0]);
	if (this.lShowIfcDataView)
	{
		nForTo = VulcanRTFuncs.Functions.ALen(aItems) ;
		for (UInt32 nItem=1; nItem <= nForTo; nItem += 1)
		{
			System.Object oItem = Vulcan.__Usual.ToObject(aItems.__GetElement((Int32)nItem - 1));
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TDBCOMPONENT" ))
			{
				oComponent = (Torvoza.Galtenix.Classes.TdbComponent)oItem;
				aObjects = oComponent.IfcObjects;
				// With several components selected, each one replaces the highlight set, so the
				// last component in the array decides it.
				this.aIfcObjectsToHighlight = aObjects;
			}
			else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "TDBSYSTEM" ))
			{
				oSystem = (Torvoza.Galtenix.Classes.TdbSystem)oItem;
				if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((System.Object)oSystem.IfcObject)))
				{
					aObjects = new Vulcan.__Array(new Vulcan.__Usual[] { Vulcan.__Usual.op_Implicit((System.Object)oSystem.IfcObject) });
				}
				
				if (this.lShowIFcViewer)
				{
					Vulcan.__Array aComponents = oSystem.Components;
					UInt32 nComponentCount = VulcanRTFuncs.Functions.ALen(aComponents) ;
					for (UInt32 nComponent=1; nComponent <= nComponentCount; nComponent += 1)
					{
						oComponent = (Torvoza.Galtenix.Classes.TdbComponent)(System.Object)Vulcan.__Usual.ToObject(aComponents.__GetElement((Int32)nComponent - 1));
						Library.Functions.AAppend(this.aIfcObjectsToHighlight, oComponent.IfcObjects) ;
					}
				}
				
			}
			
		}
	}
	
	// Without the IFC data view aObjects is still unset, so the base class receives the items with
	// no IFC objects.
	this.SelectedObjectsChanged(aItems, aObjects, (System.Object)this, System.Drawing.Color.Empty) ;
	if (this.lShowIfcDataView && this.lShowIFcViewer)
	{
		// Every object is first coloured with the mostly transparent colour (alpha 51), then the
		// selected objects with the fully opaque colour held in cTransparent.
		cHightlight = System.Drawing.Color.FromArgb(51, 147, 149, 152);
		cTransparent = System.Drawing.Color.FromArgb(255, 241, 97, 38);
		this.oIfcViewer.ResetAllObjectColors() ;
		this.oIfcViewer.ColorAllObjects(cHightlight) ;
		this.oIfcViewer.HighlightObjects(this.aIfcObjectsToHighlight, cTransparent, false) ;
		// Zoom-in is useful only when there is something to zoom to, so it is enabled only for a
		// non-empty highlight set.
		if (VulcanRTFuncs.Functions.ALen(this.aIfcObjectsToHighlight) != 0)
		{
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "EnableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)this.nZoomInMenuId }) ;
		}
		else {
			VulcanRTFuncs.Functions.__InternalSend(((Vulcan.VO.ChildAppWindow)this).ToolBar, "DisableItem", new Vulcan.__Usual[] { (Vulcan.__Usual)this.nZoomInMenuId }) ;
		}
		
	}
	return ;
}
#endregion
#endregion
}
