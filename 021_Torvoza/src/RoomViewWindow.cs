/*
 * Hosts a room tree tab and a tabbed room view in one split window and routes focus, menu
 * commands, keys and level selections between them. Children report focus through ChildGotFocus,
 * which records which child last had focus and the last selected zone; FocusChange later sends
 * focus back to that child, and room removal acts on that zone. Selecting a level item, changing
 * tabs or loading a search asks the tab window to close its current content, then reloads it with
 * a forced reload. Area totals for the selected rooms go to named status bar panes. A second class
 * wraps a WPF control whose data context is a view model built from the project and this window.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.View;
using Vo.Library;
using Vo.ProjectLibrary;

[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
public class RoomViewWindow : SplitWinWithDragAndDrop 
 { // class RoomViewWindow 
	/// <summary>
	/// Set by ChildGotFocus and compared with TREE and LIST in FocusChange to decide which child
	/// gets focus back.
	/// </summary>
	protected Vulcan.__Symbol symChildInFocus = default;
	protected RoomViewTabWindow oRoomViewTabWindow = default;
	protected RoomTreeTab oRoomTreeTab = default;
	protected Project oProject = default;
	protected RoomItemListWindow oListWindow = default;
	protected RoomManager oRoomManager = default;
	/// <summary>
	/// Holds the last Zone reported through ChildGotFocus and stays at its default until one
	/// arrives; RemoveStandardRoomFromGroup acts on it.
	/// </summary>
	private Zone oZone = default;
			
	// Constructor
	public RoomViewWindow() : base() {}
	
	#region Methods
	// Methods
	public override void ChildGotFocus(Vulcan.__Symbol symType, object oSelectedObject) {
		
		// The symbol is stored on every call, but the zone is replaced only when the object is a
		// Zone, so selecting anything else keeps the previous zone.
		symChildInFocus = symType;
	 if(VulcanRTFuncs.Functions.IsInstanceOfUsual(oSelectedObject,"ZONE")) {
			oZone = ((Zone)(object)oSelectedObject);
			}
	}
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oFocusChangeEvent"} )]
	public override Vulcan.__Usual FocusChange(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oFocusChangeEvent = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;

		// Focus is forwarded only when the window gains it, and only for the TREE or LIST symbols;
		// base.FocusChange runs in every case.
		if((bool)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFocusChangeEvent),"GotFocus")) {
			if(symChildInFocus==new __Symbol("TREE")) {
				oRoomTreeTab.SetFocus();
				}
			 else if(symChildInFocus==new __Symbol("LIST")) {
				oRoomViewTabWindow.SetFocus();
				}}
		base.FocusChange(oFocusChangeEvent);
		return (__Usual)__Usual._NIL;
	}
	
	public override void RemoveStandardRoomFromGroup(StandardRoom oStdRoom) {
		// Both texts come from the same language key, the second with "?" appended; the removal
		// and reload run only when the box returns true.
		if(Library.Functions.YesNoWarningBox(Languages.Language.GetLang( "LANG_REMOVE_ROOM_FROM_ZONE" ),Languages.Language.GetLang( "LANG_REMOVE_ROOM_FROM_ZONE" )+"?",this)) {
			oZone.RemoveRoom(oStdRoom);
			// Reloading the zone with the force flag set makes the tab window show the zone's room
			// list after the removal.
			oRoomViewTabWindow.Load((__Usual)oZone,(__Usual)true);
			}
	}
	public override void SelectedObjectsChanged(Vulcan.__Array aObjectsSelected, Vulcan.__Array aIfcObjectsSelected, object oSource, System.Drawing.Color oSelectionColor) {
		if(VulcanRTFuncs.Functions.ALen(aIfcObjectsSelected)!=0&&VulcanRTFuncs.Functions.IsInstanceOfUsual(aIfcObjectsSelected.__GetElement(0),"IFCSPACE")&&(symChildInFocus!=new __Symbol("LIST")&&oSource==oListWindow)) {
			}
	}
	[Vulcan.Internal.ClipperCallingConvention( new string[] {} )]
	private bool IsEnableUploadImageButton(params Vulcan.__Usual[] a) {
		return false;
	}
	public override void LoadSearch(SearchViewWindowResult oRes) {
		// The tab window is asked to close its current content, the search is added as a level in
		// the tree, and the results are loaded with a forced reload before focus moves to the tab
		// window.
		oRoomViewTabWindow.QueryClose();
		oRoomTreeTab.AddSearchLevel(oRes);
		oRoomViewTabWindow.Load((__Usual)oRes,(__Usual)true);
		oRoomViewTabWindow.SetFocus();
	}
	public override void RoomCoreChanged2(RoomCoreChanged o) {
		this.RoomCoreChanged();
	}
	public override void LevelItemChanged(LevelItem oLI) {
		
		// Nothing happens unless both the tree tab and the status bar are present.
		if(!(VulcanRTFuncs.Functions.Empty(oRoomTreeTab)||VulcanRTFuncs.Functions.Empty(this.StatusBar))) {
			Library.Functions.ShowWaitCursor();
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetMessage",new __Usual[]{(__Usual)Languages.Language.GetLang( "LANG_PLEASE_WAIT" )});
			// The order is: clear the tree's search level, let the tab window close its content,
			// then load the level item with a forced reload.
			oRoomTreeTab.ClearSearchLevel(false);
			oRoomViewTabWindow.QueryClose();
			oRoomViewTabWindow.Load((__Usual)oLI,(__Usual)true);
			// The check is repeated after Load; if either is empty by then, the method returns
			// without restoring focus, the status text or the normal cursor.
			if(VulcanRTFuncs.Functions.Empty(oRoomTreeTab)||VulcanRTFuncs.Functions.Empty(this.StatusBar)) {
				return;
				}
			oRoomTreeTab.SetFocus();
			if(!VulcanRTFuncs.Functions.Empty(this.StatusBar)) {
				VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetMessage",new __Usual[]{(__Usual)""});
				}
			Library.Functions.ShowNormalCursor();
			}}
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oEvent"} )]
	public override Vulcan.__Usual MenuCommand(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oEvent = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;

		base.MenuCommand(oEvent);
		// base.MenuCommand runs first for every event; an empty event maps to item id 0, which
		// matches no case and does nothing.
		switch((int)(VulcanRTFuncs.Functions.Empty(oEvent)?(__Usual)0:VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent),"ItemId"))) {
			case 1123: {
				// Ctrl-Up goes to next
				oRoomViewTabWindow.SelectNextTab(true);
				break;
				}
			case 1124: {
				// Ctrl-down goes to previous
				oRoomViewTabWindow.SelectNextTab(false);
				break;
				}
			// The second argument of _SetFocusToNextChild is the direction (OnTabKey passes lNext
			// there), so 1092 moves focus back and 1091 forward from the focused object.
			case 1092: {
				_SetFocusToNextChild(VulcanVOGUIClasses.Functions.GetFocusedObject(),false,true);
				break;
				}
			case 1091: {
				_SetFocusToNextChild(VulcanVOGUIClasses.Functions.GetFocusedObject(),true,true);
				break;
				}
			}
		return (__Usual)__Usual._NIL;
	}
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oControl","wKeyCode"} )]
	public override Vulcan.__Usual OnKey(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oControl = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;
		Vulcan.__Usual wKeyCode = (a!=null && a.Length>1?a[1]:default(Vulcan.__Usual)) ;

		// Only key code 114 is handled, passed on to the list window; every other key is dropped
		// here without calling the base.
		if(wKeyCode==(__Usual)114) {
			// F3
			((ListWindowCommon)oListWindow).OnKey(oControl,wKeyCode);
			}
		return (__Usual)__Usual._NIL;
	}
	
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oControl","lNext"} )]
	public override Vulcan.__Usual OnTabKey(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oControl = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;
		Vulcan.__Usual lNext = (a!=null && a.Length>1?a[1]:default(Vulcan.__Usual)) ;

		// lNext is cast straight to bool and passed on as the direction.
		_SetFocusToNextChild(__Usual.ToObject(oControl),(bool)lNext,true);
		return (__Usual)__Usual._NIL;
	}
 /// <summary>
 /// <p>True -> It is ok to close the window</p>
 /// </summary>
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oEvent"} )]
	public override Vulcan.__Usual QueryClose(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oEvent = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;

		// Starts true, so closing is allowed when the owner is not a PROJECTWINDOW or the tab
		// window is empty.
		bool lReturn = true;
		if(VulcanRTFuncs.Functions.IsInstanceOfUsual(this.Owner,"PROJECTWINDOW")) {
			if(!VulcanRTFuncs.Functions.Empty(oRoomViewTabWindow)) {
				lReturn = (bool)oRoomViewTabWindow.QueryClose();
				if(lReturn) {
					// The owner's RoomViewIsActive flag is cleared only when the tab window agrees
					// to close; a refusal leaves it unchanged.
					VulcanRTFuncs.Functions.IVarPut(__Usual.ToObject(this.Owner),"RoomViewIsActive",(__Usual)false);
					}}}
		return (__Usual)lReturn;
	}
 /// <summary>
 /// <p>Notified from classes RoomWindow and ProjectWindow.</p>
 /// </summary>
	public override void UpdateRoomStatusBarInfo(Vulcan.__Array aRoomsOrSpaces, bool showSelectedLabel) {
		
	// Totals are computed and written only when a status bar exists.
	if(!VulcanRTFuncs.Functions.Empty(this.StatusBar)) {
		int n = 0;
		__VOFloat nProgSqm = new __VOFloat(0d,0,0);
		__VOFloat nActualSqm = new __VOFloat(0d,0,0);
		double nGrossSqm = 0d;
		Room oRo = default;
		int nLen = (int)VulcanRTFuncs.Functions.ALen(aRoomsOrSpaces);
		// The loop counts from 1 and reads element n-1.
		for(n = 1;n<=nLen;n+=1) {
			if(VulcanRTFuncs.Functions.IsInstanceOfUsual(aRoomsOrSpaces.__GetElement(n-1),"ROOM")) {
				oRo = ((Room)__Usual.ToObject(aRoomsOrSpaces.__GetElement(n-1)));
				// Marked rooms are left out of the sums but still counted in nLen, so three rooms
				// with one marked show a count of 3 and sums from two.
				if(oRo.IsMarked) {
					continue;
					}
				nProgSqm +=oRo.ProgrammedSqm;
				nActualSqm +=oRo.ActualSqm;
				// The gross sum passes through __VOFloat to add ProgrammedGrossSqm and is
				// converted back to double each time.
				nGrossSqm = (double)((__VOFloat)nGrossSqm + oRo.ProgrammedGrossSqm);
				}
			 else {
				object oSpace = __Usual.ToObject(aRoomsOrSpaces.__GetElement(n-1));
				// For a non-room element both the gross and the actual figures add that element's
				// ACTUALSQM.
				nGrossSqm = (double)((__Usual)nGrossSqm + VulcanRTFuncs.Functions.IVarGet(oSpace,"ACTUALSQM"));
				nActualSqm = (__VOFloat)((__Usual)nActualSqm + VulcanRTFuncs.Functions.IVarGet(oSpace,"ACTUALSQM"));}}
		// Print info
		if(showSelectedLabel) {
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)("("+Languages.Language.GetLang( "LANG_SELECTION" )+")"), (__Usual) (new __Symbol("SELECTION"))});
			}
		 else {
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)"", (__Usual) (new __Symbol("SELECTION"))});}
		// With elements, four panes are filled; for example, two rooms programmed at 10 and 15
		// show 25 in PROGSQM. An empty array clears all four panes.
		if(nLen>0) {
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)(Languages.Language.GetLang( "LANG_COUNT_ROOM" )+" "+VulcanRTFuncs.Functions.AsString(nLen)), (__Usual) (new __Symbol("NOROOMS"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)(Languages.Language.GetLang( "LANG_SUM_PROG_SQM" )+" "+VulcanRTFuncs.Functions.AsString(nProgSqm)), (__Usual) (new __Symbol("PROGSQM"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)(Languages.Language.GetLang( "LANG_SUM_ACTUAL_SQM" )+" "+VulcanRTFuncs.Functions.AsString(nActualSqm)), (__Usual) (new __Symbol("ACTUALSQM"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)(Languages.Language.GetLang( "LANG_SUM_PROG_GROSS_AREA" )+" "+VulcanRTFuncs.Functions.AsString(nGrossSqm)), (__Usual) (new __Symbol("GROSSSQM"))});}
		 else {
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)"", (__Usual) (new __Symbol("NOROOMS"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)"", (__Usual) (new __Symbol("PROGSQM"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)"", (__Usual) (new __Symbol("ACTUALSQM"))});
			VulcanRTFuncs.Functions.__InternalSend(this.StatusBar,"SetText",new __Usual[]{(__Usual)"", (__Usual) (new __Symbol("GROSSSQM"))});
			}}
	}
	[Vulcan.Internal.ClipperCallingConvention( new string[] {} )]
	public override void RoomCoreChanged(params Vulcan.__Usual[] a) {
		// RoomCoreChanged2 also lands here and ignores its argument.
		oListWindow.RefreshListView();
	}
	public override void RoomTabChanged(LevelItemTreeWindow oSelectedTreeWindow) {
		// A tab change runs the full LevelItemChanged reload for that tab's selected level item.
		LevelItemChanged(oSelectedTreeWindow.GetSelectedLevelItem());
	}
	public override RoomViewTabWindow RoomViewTabWindow {
		get {
			return oRoomViewTabWindow;
		}
	}
	
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"kState","nPane"} )]
	public override Vulcan.__Usual Show(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual kState = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;
		Vulcan.__Usual nPane = (a!=null && a.Length>1?a[1]:default(Vulcan.__Usual)) ;

		// The base Show runs first; focus then goes to the tree tab.
		base.Show(kState,nPane);
		oRoomTreeTab.SetFocus();
		return (__Usual)__Usual._NIL;
	}
	
	public override void ShowFunctionProgram() {
		// Unlike the overload below, this one reloads through LevelItemChanged when the tree has a
		// selected level item.
		oRoomViewTabWindow._SetRoomLevelLayout();
		oRoomTreeTab.SelectTabPage("FUNCTION");
		oRoomViewTabWindow.SelectTabPage("FUNCTIONPROGRAM");
		if(!VulcanRTFuncs.Functions.Empty(oRoomTreeTab.GetSelectedLevelItem())) {
			LevelItemChanged(oRoomTreeTab.GetSelectedLevelItem());
			}
	}
	public override void ShowFunctionProgram(AbstractRoomLevel oRoomLevel) {
		// Set layout in room view tabpage
		oRoomViewTabWindow._SetRoomLevelLayout();
		oRoomTreeTab.SelectTabPage("FUNCTION");
		((TreeWindow)oRoomTreeTab.RoomLevelTreeWindow).TreeView.SelectItem(VulcanRTFuncs.Functions.String2Symbol( ((LevelItem)oRoomLevel).StrId ));
		oRoomViewTabWindow.SelectTabPage("FUNCTIONPROGRAM");
	}
	#endregion
 } // end of class RoomViewWindow 

/// <summary>
/// Wraps a WPF RoomLevelAreaControl in a dialog; loading goes to a view model that gets the project
/// and the room view window.
/// </summary>
[StructLayout( LayoutKind.Auto, CharSet = CharSet.Auto )]
public class RoomLevelAreaWindow : WpfContainerDialog 
 { // class RoomLevelAreaWindow 
	private RoomLevelAreaViewModel oViewModel = default;
	private RoomLevelAreaControl oView;
			
	// Constructor
	public RoomLevelAreaWindow(Window oOwner, Project oProject, RoomViewWindow oRoomViewWindow) : base(oOwner) {
		
		oViewModel = new RoomLevelAreaViewModel(oProject, oRoomViewWindow);
		oView = new RoomLevelAreaControl();
		// The control is bound to the view model before it is wrapped in a WpfUserControl with id
		// -1 at origin 0,0 and size 100 by 100.
		oView.DataContext = oViewModel;
		this.UserControl = new WpfUserControl(oView, this,-1,new Point(0,0),new Dimension(100,100));
		}
	
	#region Methods
	// Methods
	public override bool Load(LevelItem oObject, bool lForceReload) {
		// lForceReload is not used; the result is whatever the view model's Load returns.
		return oViewModel.Load(oObject);
	}
	
	public override bool HasChanged {
		get {
			// Always false, so the dialog never reports unsaved changes.
			return false;
		}
	}
	
	[Vulcan.Internal.ClipperCallingConvention( new string[] {"oE"} )]
	public override Vulcan.__Usual QueryClose(  params Vulcan.__Usual[] a ) {
		Vulcan.__Usual oE = (a!=null && a.Length>0?a[0]:default(Vulcan.__Usual)) ;

		return base.QueryClose(oE);
	}
	#endregion
 } // end of class RoomLevelAreaWindow 
