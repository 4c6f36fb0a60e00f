/*
 * Editor pane for one maintenance routine, holding a single DETAIL tab with a
 * TdbMaintenanceDetailDialog. Notify sends routine changes back to the owning list: an ADD event
 * is passed on as ADD, and any other event as UPDATE, so the list shows the edited routine.
 */
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using TdbMaintenanceDetailDialog = Torvoza.Galtenix.Presentation.GUI.DialogContainers.TdbMaintenanceDetailDialog;

public class TdbMaintenanceTabWindow : DBItemTabInListWindow
{
	/// <summary>
	/// VO's Init(oOwner, oProject), as the maintenance routine view makes its editor pane: the routine's detail page
	/// (DETAIL) in the tab control Load and Save go through; its owner is the list Notify updates.
	/// </summary>
	public TdbMaintenanceTabWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args[0] is the owner and args[1] the project; an owner that is not a ListAndTabWindow
		// leaves oListWindow null, and Notify then updates nothing.
		oProject = (Project)__Usual.ToObject(args[1]);
		oListWindow = __Usual.ToObject(args[0]) as ListAndTabWindow;
		// Users with TDB rights of 2 or lower may edit.
		lUserCanEdit = (int)oProject.User.TdbRights <= 2;
		oTabControl = new Vo.Library.MyTabControl(this, -1, new Vulcan.VO.Point(0, 0), new Vulcan.VO.Dimension(600, 600));
		oDetailWin = new TdbMaintenanceDetailDialog(this, __Usual.op_Implicit(oProject), __Usual._NIL, (__Usual)false, (__Usual)false);
		oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), oDetailWin, 0);
		oTabControl.SelectTab(new __Symbol("DETAIL"));
	}

    protected TdbMaintenanceDetailDialog oDetailWin;
    [ClipperCallingConvention(new string[] { "sEvent", "oItem" })]
    public override __Usual Notify(params __Usual[] a)
    {
        __Usual sEvent = __Usual._NIL;
        __Usual oItem = __Usual._NIL;
        if(a != null && a.Length > 0) {
            sEvent = a[0];
            if(a.Length > 1) {
                oItem = a[1];
            }
        }
        // Events whose item is not a maintenance routine are ignored.
        if(!VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "TDBMAINTENANCE")) {
            return __Usual._NIL;
        }
        if(!VulcanRTFuncs.Functions.Empty(new __Usual(oListWindow)) && !VulcanRTFuncs.Functions.Empty(oItem) && VulcanRTFuncs.Functions.IsObject(oItem)) {
            // Any event other than ADD, including an unknown one, is passed on as UPDATE.
            if(sEvent == (__Usual)new __Symbol( "ADD" )) {
                ((DBRecordListWindowCommon)oListWindow)._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol( "ADD" ));
            }
            else {
                ((DBRecordListWindowCommon)oListWindow)._UpdateItem((DBRecord)__Usual.ToObject(oItem), new __Symbol( "UPDATE" ));
            }
        }
        return __Usual._NIL;
    }
}
