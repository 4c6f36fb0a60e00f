/*
 * Implements the room list window's commands, which act on the currently selected room or rooms.
 * These cover opening equipment list windows after a permission check, removing rooms from a zone,
 * quick and advanced search, and sending the selected room's ID to external link objects. Small
 * codeblock classes read IDs from room objects, and context objects give those blocks shared
 * access to a query or a parameter array. The abstract base window forwards save notifications,
 * close requests and added items to its tab window.
 */
using System.Deployment.Application;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ServiceModel;
using VulcanVOGUIClasses;
using Vulcan.VO;
using VulcanRTFuncs;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;
using Vulcan;
using soltaDex;
using Domain = Torvoza.Galtenix.Classes;
using Infrastructure;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.WCF;
public partial class RoomItemListWindow : RoomListAndTabWindow
{ 
 public
 void OpenRoomArticleQuantityWindowCommon(Domain.EquipmentListType oListType, bool lNewWindow)
 {
 // Starts true and becomes false if the user lacks permission level 2 on any one of the list
 // type's responsibilities.
 bool lCreate = true;
 // With no list type or no selected room there is nothing to open, so the method returns without
 // any message.
 if (VulcanRTFuncs.Functions.Empty(oListType) || VulcanRTFuncs.Functions.Empty(GetSelectedRoom()))
 { 
 return ;}
 foreach (string cResponsibility in oListType.Responsibilities)
{ 
 {
 if (!oProject.User.HasResponsibilityPermission(cResponsibility,2))
 { 
 lCreate = false;}
 }}
 // The error is shown only when creation is not allowed and the room has no equipment type for
 // this list (EquipmentTypeFor returns 0). A user without the permission can still open a list
 // that already exists.
 if ((((!lCreate)) && (((GetSelectedRoom()).EquipmentTypeFor(oListType) == 0))))
 { 
 Library.Functions.ErrorMsgBox((Language.Language.GetLang("LANG_ERROR")),(Language.Language.GetLang("LANG_CANNOT_CREATE_EQUIPMENT_LIST")),this);
 }
 else
 { 
 // Passes this window as the owner. lNewWindow comes unchanged from the two public wrappers below.
 oManager.OpenRoomArticleQuantityWindow((Domain.AbstractRoom)(Domain.DBRecord)GetSelectedRoom(),this,oListType,lNewWindow);}
}
 public
 void OpenRoomArticleQuantityWindow(Domain.EquipmentListType oListType)
 { 
 OpenRoomArticleQuantityWindowCommon(oListType,false);
}
 public
 void OpenRoomArticleQuantityWindowNewWindow(Domain.EquipmentListType oListType)
 { 
 OpenRoomArticleQuantityWindowCommon(oListType,true);
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void OpenYellowNote(params Vulcan.__Usual[] a) {
 // Switches the room core tab to the NOTE view and passes the selected room wrapped in a
 // one-element array.
 _SwitchRoomCoreTab(new Vulcan.__Symbol("NOTE"),new Vulcan.__Array(new Vulcan.__Usual[] { GetSelectedRoom() }));
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 void RemoveRoomFromZone(params Vulcan.__Usual[] a) {
 // Does nothing unless the window is currently showing a zone level.
 if (oCurrentLevel is Domain.Zone)
 { 
 Vulcan.__Array aItems = GetSelectedRooms();
 // The Vulcan array is 1-based in ALen but indexed from 0 here. With 3 selected rooms, i runs from
 // 1 to 3 and reads indexes 0 to 2.
 for (
 uint i = 1;i <= VulcanRTFuncs.Functions.ALen(aItems);i+=1)
 { 
 // Only rooms that the zone reports as removed are taken out of the list. A room that fails to be
 // removed stays visible.
 if (((Domain.Zone)oCurrentLevel).RemoveRoom((Domain.AbstractRoom)aItems[(int)i - 1]))
 { 
 _UpdateItem((Domain.DBRecord)aItems[(int)i - 1],new Vulcan.__Symbol("REMOVE"));}
 }}
 }
 public
 void Search(string cSearch)
 { 
 Domain.SearchViewWindowResult oRes = new Domain.SearchViewWindowResult(0, oProject);
 string cOriginalSearch = "";
 // Keeps the user's text as typed for the condition's display, before the wildcards are rewritten.
 cOriginalSearch = cSearch;
 // Turns the user wildcard '*' into the SQL wildcard '%'. For example, "ab*c" becomes "ab%c" and
 // then "%ab%c%" after wrapping.
 cSearch = VulcanRTFuncs.Functions.StrTran(cSearch,"*","%");
 // Seven parameters, one for each ? placeholder in the condition below. All get the same
 // contains-pattern.
 Vulcan.__Array aWhereParams = VulcanRTFuncs.Functions.ArrayCreate((uint)7);
 VulcanRTFuncs.Functions.AFill(aWhereParams,"%"+ cSearch + "%");
 oRes.AddWhereCondition("AND","r.name ILIKE ? OR r.room_func_no ILIKE ? OR r.description ILIKE ? OR r.user_room_no  ILIKE ? OR r.arcitect_no ILIKE ? OR room_func_no ILIKE ? OR EXISTS (SELECT rd.room FROM room_description rd WHERE r.id = rd.room and rd.value ILIKE ?) ",aWhereParams,Language.Language.GetLang("LANG_QUICK_SEARCH"),Language.Language.GetLang("LANG_CONTAINS"),cOriginalSearch);
 // The search is built even if no room view window exists, but it is only loaded when one does.
 if (!VulcanRTFuncs.Functions.Empty(oRoomViewWindow))
 { 
 oRoomViewWindow.LoadSearch(oRes);}
 }
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 void SearchAdvanced(params Vulcan.__Usual[] a) {
 _SearchAdvanced(null);
}
 public
 void _SearchAdvanced(Domain.SearchViewWindowResult oRes)
 { 
 // A null result means the caller wants the search dialog. A result passed in skips the dialog and
 // loads directly.
 if (VulcanRTFuncs.Functions.Empty(oRes))
 { 
 RoomSearchViewWindow oSearchWindow = new RoomSearchViewWindow(this,oProject);
 oSearchWindow.Show(3);
 // Only a dialog result of 1 copies the built search; any other result leaves oRes empty, so
 // nothing is loaded.
 if ((oSearchWindow.Result == 1))
 { 
 oRes = oSearchWindow.SearchBuilderResult;}
 }
 if ((!VulcanRTFuncs.Functions.Empty(oRes)))
 { 
 oRoomViewWindow.LoadSearch(oRes);}
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void ShowRoomInArchiCAD(params Vulcan.__Usual[] a) {
 // Sends only the selected room's database ID to the link object.
 oArchiCadLink.SelectRoomById(((Domain.DBRecord)GetSelectedRoom()).ID);
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void ShowInRevit(params Vulcan.__Usual[] a) {
 oRevitLink.SelectRoomById(((Domain.DBRecord)GetSelectedRoom()).ID);
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void ShowRFPLogWindow(params Vulcan.__Usual[] a) 
            {
                oManager.ShowRFPLog((Domain.AbstractRoom)GetSelectedRoom());
            }

 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void ShowRoomLogWindow(params Vulcan.__Usual[] a) {
 oManager.ShowRoomLog((Domain.AbstractRoom)GetSelectedRoom());
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void UnmarkRoom(params Vulcan.__Usual[] a) {
 oManager.UnmarkRooms(GetSelectedRooms());
 // Refreshes the room core view after the marks are cleared.
 CurrentRoomCoreChanged();
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
 public
 override void UpdateSelectedItems(params Vulcan.__Usual[] a) {
 if (!VulcanRTFuncs.Functions.Empty(oRoomViewWindow))
 { 
 // With several rooms selected, the status bar sums the selected records (flag true). Otherwise it
 // uses all Items (flag false).
 if (SelectedCount > 1)
 { 
 oRoomViewWindow.UpdateRoomStatusBarInfo(GetSelectedDBRecords(),true);
 }
 else
 { 
 oRoomViewWindow.UpdateRoomStatusBarInfo(Items,false);}
 }
 base.UpdateSelectedItems();
}
 [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
 private sealed class RoomIdMatchesQueryBlock : Vulcan.Codeblock
 { 
 /// <summary>
 /// Shared context, so each Eval reads the query's current row rather than a value captured at
 /// creation.
 /// </summary>
 private RoomItemListWindow.QueryContext _context;
  private Vulcan.__Usual MatchesQueryId(Vulcan.__Usual x) {
 // Compares the item's ID with the raw "id" field, without conversion. The Int variant below
 // converts first.
 return (Vulcan.__Usual)(((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x),"ID")) == (_context.oQuery.FieldGetByName("id"))));
}
 public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {RoomItemListWindow.RoomIdMatchesQueryBlock block;Vulcan.__Usual result= (block = this).
MatchesQueryId(_BlockArg(a,0)
);return result;}
 internal RoomIdMatchesQueryBlock(RoomItemListWindow.QueryContext context) : base(1)
 {_context=context;}
}
 [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
 private sealed class AddRoomIdToWhereParamsBlock : Vulcan.Codeblock
 { 
 private RoomItemListWindow.WhereParamsContext _context;
  private Vulcan.__Usual AddRoomId(Vulcan.__Usual r) {
 // Appends the room's ID to the shared parameter array and returns what AAdd returns.
 return (Vulcan.__Usual)(((VulcanRTFuncs.Functions.AAdd((_context.aWhereParams),(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(r),"ID")))))
);
}
 public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {RoomItemListWindow.AddRoomIdToWhereParamsBlock block;Vulcan.__Usual result= (block = this).
AddRoomId(_BlockArg(a,0)
);return result;}
 internal AddRoomIdToWhereParamsBlock(RoomItemListWindow.WhereParamsContext context) : base(1)
 {_context=context;}
}
 [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
 private sealed class RoomIdBlock : Vulcan.Codeblock
 {
 private Vulcan.__Usual GetRoomId(Vulcan.__Usual x) {
 return (Vulcan.__Usual)(((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x),"ID")))
);
}
 public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {RoomItemListWindow.RoomIdBlock block;Vulcan.__Usual result= (block = this).
GetRoomId(_BlockArg(a,0)
);return result;}
 internal RoomIdBlock() : base(1)
 {}
}
 [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
 private sealed class RoomIdMatchesQueryIntBlock : Vulcan.Codeblock
 { 
 private RoomItemListWindow.IntQueryContext _context;
  private Vulcan.__Usual MatchesQueryIntId(Vulcan.__Usual x) {
 // Converts the query's "id" field with FromDBToInt before comparing, so an integer ID can match a
 // database value of a different type.
 return (Vulcan.__Usual)(((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x),"ID")) == (Library.Functions.FromDBToInt((_context.oQuery.FieldGetByName("id"))))));
}
 public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {RoomItemListWindow.RoomIdMatchesQueryIntBlock block;Vulcan.__Usual result= (block = this).
MatchesQueryIntId(_BlockArg(a,0)
);return result;}
 internal RoomIdMatchesQueryIntBlock(RoomItemListWindow.IntQueryContext context) : base(1)
 {_context=context;}
}
 [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
 private sealed class AttributeEntryBlock : Vulcan.Codeblock
 {
 private Vulcan.__Usual BuildAttributeEntry(Vulcan.__Usual x) {
 // Builds a pair of a display label and the object itself. An AttributeName of "Area" gives "Area
 // (IfcSpace.<first 40 characters of SelectStatement>)".
 return 
                                           (Vulcan.__Array)
                                           (new Vulcan.__Array(new Vulcan.__Usual[] { 
 (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x),"AttributeName")) + " (IfcSpace." + (VulcanRTFuncs.Functions.SubStr((VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x),"SelectStatement")),1,40)) + ")",x }));
}
 public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) {RoomItemListWindow.AttributeEntryBlock block;Vulcan.__Usual result= (block = this).
BuildAttributeEntry(_BlockArg(a,0)
);return result;}
 internal AttributeEntryBlock() : base(1)
 {}
}
 /// <summary>
 /// Holder objects whose public field is set by the creating code, so the codeblock sees that value
 /// when it runs.
 /// </summary>
 private sealed class IntQueryContext
 { 
 public Vo.Library.SQLQuery oQuery; 
 internal IntQueryContext()
 {}
}
 private sealed class QueryContext
 { 
 public Vo.Library.SQLQuery oQuery; 
 internal QueryContext()
 {}
}
 private sealed class WhereParamsContext
 { 
 public Vulcan.__Array aWhereParams; 
 internal WhereParamsContext()
 {}
}
}
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public abstract class RoomListAndTabWindow : Vo.ProjectLibrary.AbstractDBRecordListWindow
{ 
 protected RoomTabWindow oTabWindow; 
 protected Domain.DBRecord oLastChangedItem; 
 protected bool lShowRoomCore; 
 public virtual RoomTabWindow TabWindow{ get { return oTabWindow; } }
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "sEvent", "uExtra" })]
 public
 override Vulcan.__Usual Notify(params Vulcan.__Usual[] a) {
 // Clipper-style arguments: a missing first or second argument becomes NIL instead of throwing.
 Vulcan.__Usual sEvent = (a != null && a.Length > 0) ? ((Vulcan.__Usual)a[0]) : Vulcan.__Usual._NIL;
 Vulcan.__Usual uExtra = (a != null && a.Length > 1) ? ((Vulcan.__Usual)a[1]) : Vulcan.__Usual._NIL;
 // Only a SAVE event carrying a non-empty object updates the saved record's row in the list. Other
 // events are ignored.
 if ((sEvent == (Vulcan.__Usual)new Vulcan.__Symbol("SAVE")) && ((!VulcanRTFuncs.Functions.Empty((uExtra))) && (VulcanRTFuncs.Functions.IsObject((uExtra)))))
 { 
 _UpdateItem((Domain.DBRecord)uExtra,new Vulcan.__Symbol("UPDATE"));}
 return Vulcan.__Usual._NIL;
}
 [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEvent" })]
 public
 override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a) {
 Vulcan.__Usual oEvent = (a != null && a.Length > 0) ? ((Vulcan.__Usual)a[0]) : Vulcan.__Usual._NIL;
 bool lClose = (bool)(true);
 // Asks the tab window first, if there is one. Either window refusing keeps this window open.
 if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oTabWindow)))
 { 
 lClose = (bool)(oTabWindow.QueryClose(oEvent));}
 // base.QueryClose is the left operand of &&, so it runs even when the tab window has already
 // refused.
 return ((bool)base.QueryClose(oEvent) && (lClose));
}
 public
 override void Add(Domain.DBRecord oDBRecord)
 { 
 base.Add(oDBRecord);
 // Only DBITEM instances are reported to the tab window. Other records are added to the list
 // alone.
 if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oDBRecord,"DBITEM"))
 { 
 oTabWindow.NewItemAdded((Domain.DBItem)oDBRecord);}
}
}
