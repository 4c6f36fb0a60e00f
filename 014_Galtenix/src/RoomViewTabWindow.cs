/*
 * Shows a room-oriented tab window whose tabs depend on the kind of item it is given. Load checks
 * the item's runtime class, picks one of several layout setters and then loads the item, either
 * through the base class or, for search results, straight into the room list. Each layout setter
 * first calls _NeedToChangeLayout, which records the new layout key and deletes every tab except
 * ROOMLIST; it then appends or inserts the tabs for that layout, some only when the user's
 * RoomRights value is below 4. Commands such as EditRFP act on the selection in the standard room
 * list that the zone layout creates, and focus, tab key and IFC settings are passed on to the
 * owning view window or to the tab pages.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Library;
using Torvoza.Galtenix.Language;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using RoomLevelAreaWindow = Torvoza.Galtenix.Classes.RoomLevelAreaWindow;
using FunctionProgramTopWindow = galteNix2.FunctionProgramTopWindow;
using RfpZoneDataTopWindow = renraVo.RfpZoneDataTopWindow;
using ZoneTypeDetailWindow = renraVo.ZoneTypeDetailWindow;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomViewTabWindow : Vo.ProjectLibrary.DbItemTabWindow {
	public RoomViewTabWindow(params Vulcan.__Usual[] args) : base(args) { }

  /// <summary>
  /// Owning view window; focus, tab-key, IFC selection, status bar and standard-room group calls
  /// are forwarded to it.
  /// </summary>
  protected RoomViewWindow oViewWindow;
  /// <summary>
  /// Key of the layout now built: "RoomListOnly", "RoomLevel", "zone" or "zonetype";
  /// _NeedToChangeLayout compares against it to avoid rebuilding tabs.
  /// </summary>
  protected string cCurrentLayout;
  protected RoomItemListWindow oRoomListWindow;
  /// <summary>
  /// Area tab page created by _SetRoomLevelLayout; NotifyShowIfcPropertiesChanged calls it only
  /// when it is not empty.
  /// </summary>
  private RoomLevelAreaWindow oRoomLevelArea;
  /// <summary>
  /// Standard room list tab created by _SetZoneLayout; the RFP, surface-treatment, article and
  /// group commands read their selected record from it.
  /// </summary>
  private Torvoza.Galtenix.Main.StandardRoomSelectorWindow oStdRoomListWindow;
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void _SetRoomListOnlyLayout(params Vulcan.__Usual[] a) {
    // Only clears tabs down to ROOMLIST when the layout key differs; this layout adds no tabs of
    // its own.
    this._NeedToChangeLayout("RoomListOnly");
  }
  
  public virtual void ChildGotFocus(Vulcan.__Symbol symChildInFocus, object oSelectedObject) {
    this.oViewWindow.ChildGotFocus(symChildInFocus, oSelectedObject);
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void EditRFPNewWindow(params Vulcan.__Usual[] a) {
    RoomManager roomManager = ((RoomManager) this.oProject.RoomManager);
    // Same as EditRFP except that true is passed as the third argument.
    roomManager.EditRFP((AbstractRoom) ((DBRecordListWindowCommon) this.oStdRoomListWindow).GetSelectedDBRecord(new Vulcan.__Usual[0]), (ListWindowCommon) this.oStdRoomListWindow, true);
  }
  
  public virtual void OpenRoomArticleQuantityWindow(Domain.EquipmentListType oListType) {
    StandardRoom standardRoom;
    RoomManager roomManager = ((RoomManager) this.oProject.RoomManager);
    standardRoom = (StandardRoom) ((DBRecordListWindowCommon) this.oStdRoomListWindow).GetSelectedDBRecord(new Vulcan.__Usual[0]);
    // Does nothing when no record is selected or when the room's equipment type for the list type
    // is not above zero.
    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(standardRoom)) && standardRoom.EquipmentTypeFor(oListType) > 0) {
      roomManager.OpenRoomArticleQuantityWindow((AbstractRoom) standardRoom, (ListWindowCommon) this.oStdRoomListWindow, oListType, false);
    }
  }
  
  public virtual void SelectIfcArticles(Vulcan.__Array oIfcArticles) {
    this.oViewWindow.SelectIfcArticles(oIfcArticles);
  }
  
  /// <summary>
  /// Returns false and leaves the tabs alone when cLayout equals the current key; otherwise stores
  /// the key before any tabs are built and returns true.
  /// </summary>
  public virtual bool _NeedToChangeLayout(string cLayout) {
    bool lNeedToChange;
    if (this.cCurrentLayout == cLayout) {
      lNeedToChange = false;
      return lNeedToChange;
    }
    this.cCurrentLayout = cLayout;
    int nTab;
    int tabCount = (int) this.oTabControl.TabCount;
    // Walks from the last tab down to 1 so that deleting a tab never shifts the index of a tab
    // still to be visited; ROOMLIST is the only tab kept.
    for (nTab = tabCount; nTab >= 1; nTab = checked(nTab - 1)) {
      Vulcan.__Symbol tabPageSymName = this.oTabControl.GetTabPageSymName(nTab);
      if (tabPageSymName == new Vulcan.__Symbol("ROOMLIST")) {
        continue;
      }
      this.oTabControl.DeleteTab((Vulcan.__Usual) tabPageSymName);
    }
    lNeedToChange = true;
    return lNeedToChange;
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void _SetRoomLevelLayout(params Vulcan.__Usual[] a) {
    if (!this._NeedToChangeLayout("RoomLevel")) {
      return;
    }
    // With RoomRights of 4 or more no extra tabs are added, leaving only ROOMLIST; the key is
    // still recorded as "RoomLevel".
    if ((int)this.oProject.User.RoomRights < 4) {
      FunctionProgramTopWindow functionProgramTopWindow = new FunctionProgramTopWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
      this.oTabControl.AppendTab((Vulcan.__Usual) new Vulcan.__Symbol("FUNCTIONPROGRAM"), (Vulcan.__Usual) Language.GetLang("LANG_FUNCTION_PROGRAM"), __Usual.op_Implicit(functionProgramTopWindow), (Vulcan.__Usual) 0);
      PictureAndDocumentsTabPage pictureAndDocumentsTabPage = new PictureAndDocumentsTabPage(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
      // Only a RoomRights value of exactly 3 reaches this test as true, so that user gets the
      // pictures tab in read-only mode.
      if ((int)this.oProject.User.RoomRights > 2) {
        pictureAndDocumentsTabPage.SetReadOnly(true);
      }
      this.oTabControl.AppendTab((Vulcan.__Usual) new Vulcan.__Symbol("ROOMLEVELPICTUREANDDOCUMENT"), (Vulcan.__Usual) Language.GetLang("LANG_PICTURES_AND_DOCUMENTS"), (Vulcan.__Usual) pictureAndDocumentsTabPage, (Vulcan.__Usual) 0);
      this.oRoomLevelArea = new RoomLevelAreaWindow(this, this.oProject, this.oViewWindow);
      this.oTabControl.AppendTab((Vulcan.__Usual) new Vulcan.__Symbol("ROOMLEVELAREA"), (Vulcan.__Usual) Language.GetLang("LANG_AREA"), __Usual.op_Implicit(this.oRoomLevelArea), (Vulcan.__Usual) 0);
      this.oTabControl.SelectAll();
    }
    // ROOMLIST is selected whatever the rights, after the new tabs are appended.
    this.oTabControl.SelectTab((Vulcan.__Usual) new Vulcan.__Symbol("ROOMLIST"));
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void _SetZoneLayout(params Vulcan.__Usual[] a) {
    if (!this._NeedToChangeLayout("zone")) {
      return;
    }
    // Below RoomRights 4 the standard room list and RFP tabs are added; otherwise
    // oStdRoomListWindow keeps whatever value it had before.
    if ((int)this.oProject.User.RoomRights < 4) {
      RfpZoneDataTopWindow rfpZoneDataTopWindow = new RfpZoneDataTopWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
      this.oStdRoomListWindow = new Torvoza.Galtenix.Main.StandardRoomSelectorWindow(__Usual.op_Implicit(this), this.oProject, (Vulcan.__Usual) true);
      this.oTabControl.AppendTab((Vulcan.__Usual) new Vulcan.__Symbol("STANDARDROOMLIST"), (Vulcan.__Usual) Language.GetLang("LANG_STANDARD_ROOMS"), __Usual.op_Implicit(this.oStdRoomListWindow), (Vulcan.__Usual) 0);
      this.oTabControl.AppendTab((Vulcan.__Usual) new Vulcan.__Symbol("RFPZONEDATA"), (Vulcan.__Usual) Language.GetLang("LANG_RFP"), (Vulcan.__Usual) rfpZoneDataTopWindow, (Vulcan.__Usual) 0);
      this.oTabControl.SelectTab((Vulcan.__Usual) new Vulcan.__Symbol("ROOMLIST"));
    }
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void RemoveStandardRoomFromGroup(params Vulcan.__Usual[] a) {
    // Hands the record selected in the standard room list to the view window.
    this.oViewWindow.RemoveStandardRoomFromGroup((StandardRoom) ((DBRecordListWindowCommon) this.oStdRoomListWindow).GetSelectedDBRecord(new Vulcan.__Usual[0]));
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void EditRFP(params Vulcan.__Usual[] a) {
    RoomManager roomManager = ((RoomManager) this.oProject.RoomManager);
    // Passes false as the third argument, where EditRFPNewWindow passes true.
    roomManager.EditRFP((AbstractRoom) ((DBRecordListWindowCommon) this.oStdRoomListWindow).GetSelectedDBRecord(new Vulcan.__Usual[0]), (ListWindowCommon) this.oStdRoomListWindow, false);
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void EditRoomSurfaceTreatment(params Vulcan.__Usual[] a) {
    RoomManager roomManager = ((RoomManager) this.oProject.RoomManager);
    // Forwards the selected standard room and its list window to the project's room manager.
    roomManager.EditRoomSurfaceTreatment((AbstractRoom) ((DBRecordListWindowCommon) this.oStdRoomListWindow).GetSelectedDBRecord(new Vulcan.__Usual[0]), (ListWindowCommon) this.oStdRoomListWindow, true);
  }
  
  [ClipperCallingConvention(new string[] {})]
  public virtual void _SetZoneTypeLayout(params Vulcan.__Usual[] a) {
    if (!this._NeedToChangeLayout("zonetype")) {
      return;
    }
    // Unlike the room-level and zone layouts, this tab is added without a RoomRights check.
    ZoneTypeDetailWindow zoneTypeDetailWindow = new ZoneTypeDetailWindow(this, this.oProject, this.oViewWindow);
    // Inserted at position 1 rather than appended, then selected and repainted at once.
    this.oTabControl.InsertTab((Vulcan.__Usual) 1, (Vulcan.__Usual) new Vulcan.__Symbol("ZONETYPEDETAIL"), (Vulcan.__Usual) Language.GetLang("LANG_ZONE_TYPE"), (Vulcan.__Usual) zoneTypeDetailWindow, (Vulcan.__Usual) 0);
    this.oTabControl.SelectTab((Vulcan.__Usual) new Vulcan.__Symbol("ZONETYPEDETAIL"));
    zoneTypeDetailWindow.RePaint();
  }
  
  public virtual RoomItemListWindow RoomListWindow
  {
    get
    {
      return this.oRoomListWindow;
    }
  }
  
  public virtual string CurrentLayout
  {
    get
    {
      return this.cCurrentLayout;
    }
  }
  
  [ClipperCallingConvention(new string[] {"oItem", "lForceReload"})]
  public override bool Load(params Vulcan.__Usual[] a) {
    // Unpacks the Clipper-style arguments; a missing item or force-reload flag stays NIL.
    Vulcan.__Usual _oItem = Vulcan.__Usual._NIL;
    Vulcan.__Usual _lForceReload = Vulcan.__Usual._NIL;
    if ((a != null) && (a.Length > 0)) {
      _oItem = a[0];
      if (a.Length > 1) {
        _lForceReload = a[1];
      }
    }
    
    bool lLoaded = false;
    LevelItem levelItem;
    string cTxt = "";
    SearchViewWindowResult searchViewWindowResult = null;
    Icon icon = null;
    // Search level items are rejected before any layout, heading or icon change, so the window
    // keeps its previous state.
    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "SEARCHLEVELITEM")) {
      lLoaded = false;
      return lLoaded;
    }
    bool lLoadItem = true;
    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "LEVELITEM")) {
      levelItem = (LevelItem) Vulcan.__Usual.ToObject(_oItem);
      // Builds the heading as "TypeText: Label", for example TypeText "Floor" and Label "2" give
      // "Floor: 2"; with an empty TypeText only the label is used.
      if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) levelItem.TypeText)) {
        cTxt = string.Concat(levelItem.TypeText, ": ", levelItem.Label);
      } else {
        cTxt = levelItem.Label;
      }
    }
    // Tests run in this order and the first matching class decides the layout and icon; abstract
    // room levels get no icon, so it is hidden further down.
    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "ABSTRACTROOMLEVEL")) {
      this._SetRoomLevelLayout();
    } else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "ZONE")) {
      icon = new Icon((Vulcan.__Usual) new Resource_IDT_ZONES(), Vulcan.__Usual._NIL, (Vulcan.__Usual) 32, (Vulcan.__Usual) 32);
      this._SetZoneLayout();
    } else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "ZONETOPITEM")) {
      // The zone top item hides the tab control and skips loading entirely (lLoadItem false), so Load
      // returns false for it.
      this.TabControl.Hide();
      lLoadItem = false;
    } else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "ZONETYPE")) {
      icon = new Icon((Vulcan.__Usual) new Resource_IDT_ZONES(), Vulcan.__Usual._NIL, (Vulcan.__Usual) 32, (Vulcan.__Usual) 32);
      this._SetZoneTypeLayout();
    } else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "SEARCHVIEWWINDOWRESULT")) {
      searchViewWindowResult = (SearchViewWindowResult) Vulcan.__Usual.ToObject(_oItem);
      cTxt = string.Concat(Language.GetLang("LANG_SEARCH"), ": ", searchViewWindowResult.WhereConditionDescription);
      icon = new Icon((Vulcan.__Usual) new Resource_IDT_FIND(), Vulcan.__Usual._NIL, (Vulcan.__Usual) 32, (Vulcan.__Usual) 32);
      this._SetRoomListOnlyLayout();
    } else if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "IFCOBJECT") 
          || VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "IFCINFOLEVELITEM")) 
        || VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "IFCSPATIALSTRUCTUREELEMENTCONTAINER")) {
      icon = new Icon((Vulcan.__Usual) new Resource_IDT_IFC(), Vulcan.__Usual._NIL, (Vulcan.__Usual) 32, (Vulcan.__Usual) 32);
      this._SetRoomListOnlyLayout();
    } else {
      // Unknown item classes show an error box with the item as text, dump the call stack and
      // return false without touching the layout, heading or icon.
      new ErrorBox(Vulcan.__Usual._NIL, (Vulcan.__Usual) ("Load with unknown item in RoomViewTabWindow:Load()" + VulcanRTFuncs.Functions.AsString(_oItem))).Show();
      Library.Functions.DebugCallStack();
      lLoaded = false;
      return lLoaded;
    }
    // Undoes a Hide from an earlier zone top item load; the zone top item keeps the tab control
    // hidden.
    if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(_oItem, "ZONETOPITEM")) {
      this.oTabControl.Show();
    }
    if (lLoadItem) {
      // Search results bypass base.Load: the room list loads the result directly and oItem is
      // cleared, so the window holds no current item for a search.
      if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(searchViewWindowResult))) {
        lLoaded = base.Load(new Vulcan.__Usual[] {_oItem, _lForceReload});
      } else {
        lLoaded = this.oRoomListWindow.Load((DBRecord) searchViewWindowResult, (bool) _lForceReload);
        this.oItem = null;
      }
    }
    // The status bar gets the room list items only while ROOMLIST is the selected tab; otherwise
    // it is given null.
    if (this.oTabControl.SelectedTab == (Vulcan.__Usual) new Vulcan.__Symbol("ROOMLIST")) {
      this.oViewWindow.UpdateRoomStatusBarInfo(this.oRoomListWindow.Items, false);
    } else {
      this.oViewWindow.UpdateRoomStatusBarInfo((Vulcan.__Array) null, false);
    }
    // Item classes other than level items and search results leave cTxt empty, so the heading is
    // cleared.
    this.oHeading.TextValue = (Vulcan.__Usual) cTxt;
    // The fixed icon shows only for zones, zone types, search results and IFC items, each given a
    // 32 by 32 icon above.
    if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) icon)) {
      this.oFixedIcon.Hide();
    } else {
      this.oFixedIcon.SetIcon((Vulcan.__Usual) icon);
      this.oFixedIcon.Show();
    }
    return lLoaded;
  }
  
  public virtual Vulcan.__Symbol CurrentTab
  {
    get
    {
      // Returns the symbol name of the selected tab, such as ROOMLIST.
      return (Vulcan.__Symbol) this.oTabControl.SelectedTab;
    }
  }
  
  [ClipperCallingConvention(new string[] {})]
  public override Vulcan.__Usual SetFocus(params Vulcan.__Usual[] a) {
    // Sends SetFocus by late binding to the selected tab page, and only when both the tab control
    // and the selected page are present.
    if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual) this.oTabControl) && !VulcanRTFuncs.Functions.Empty(this.oTabControl.SelectedTabPage)) {
      VulcanRTFuncs.Functions.__InternalSend(this.oTabControl.SelectedTabPage, "SetFocus");
    }
    return Vulcan.__Usual._NIL;
  }
  
  [ClipperCallingConvention(new string[] {"oControl", "lNext"})]
  public virtual Vulcan.__Usual OnTabKey(params Vulcan.__Usual[] a) {
    Vulcan.__Usual _oControl = Vulcan.__Usual._NIL;
    Vulcan.__Usual _lNext = Vulcan.__Usual._NIL;
    if ((a != null) && (a.Length > 0)) {
      _oControl = a[0];
      if (a.Length > 1) {
        _lNext = a[1];
      }
    }
    
    // Packs the two arguments back into an array for the view window's Clipper-style OnTabKey.
    this.oViewWindow.OnTabKey(new Vulcan.__Usual[] {_oControl, _lNext});
    return Vulcan.__Usual._NIL;
  }
  
  public virtual void SelectTabPage(string cTabName) {
    // Selects by the name string rather than by a symbol.
    this.oTabControl.SelectTab((Vulcan.__Usual) cTabName);
  }
  
  public virtual void SetIfcViewer(Vo.ProjectLibrary.IfcViewerWindow oViewer) {
    uint nI;
    uint tabCount = (uint) this.oTabControl.TabCount;
    // Tab pages are numbered from 1 to TabCount; only pages that expose an IFCVIEWER assign
    // receive the viewer, found by late-bound name.
    for (nI = 1u; nI <= tabCount; nI = checked (nI + 1u)) {
      Vulcan.VO.Window oTabPage = (Vulcan.VO.Window) Vulcan.__Usual.ToObject(this.oTabControl.GetTabPage((Vulcan.__Usual) nI));
      if (VulcanRTFuncs.Functions.IsAssign(oTabPage, "IFCVIEWER")) {
        VulcanRTFuncs.Functions.IVarPut(oTabPage, "IFCVIEWER", (Vulcan.__Usual) oViewer);
      }
    }
  }
  
  public virtual void ShowIfcData(bool lShow) {
    uint nI;
    uint tabCount = (uint) this.oTabControl.TabCount;
    for (nI = 1u; nI <= tabCount; nI = checked (nI + 1u)) {
      Vulcan.VO.Window oTabPage = (Vulcan.VO.Window) Vulcan.__Usual.ToObject(this.oTabControl.GetTabPage((Vulcan.__Usual) nI));
      // Same pass over the tab pages as SetIfcViewer, setting SHOWIFCDATA on pages that expose
      // that assign.
      if (VulcanRTFuncs.Functions.IsAssign(oTabPage, "SHOWIFCDATA")) {
        VulcanRTFuncs.Functions.IVarPut(oTabPage, "SHOWIFCDATA", (Vulcan.__Usual) lShow);
      }
    }
  }
  
  [ClipperCallingConvention(new string[] {"oCNE"})]
  public override Vulcan.__Usual TabSelect(params Vulcan.__Usual[] a) {
    Vulcan.__Usual _oCNE = Vulcan.__Usual._NIL;
    if ((a != null) && (a.Length > 0)) {
      _oCNE = a[0];
    }
    
    unsafe {
      // Locks drawing of this window while the base class switches tabs, then unlocks by passing
      // null, so the change appears in one repaint.
      VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
      base.TabSelect(new Vulcan.__Usual[] {_oCNE});
      VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
      return Vulcan.__Usual._NIL;
    }
  }
  
  public virtual void NotifyShowIfcPropertiesChanged() {
    // The area page exists only after a room-level layout has been built.
    if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oRoomLevelArea))) {
      this.oRoomLevelArea.NotifyShowIfcPropertiesChanged();
    }
  }
}
