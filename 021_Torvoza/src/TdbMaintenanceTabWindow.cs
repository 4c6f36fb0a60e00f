using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using TdbMaintenanceDetailDialog = Torvoza.Galtenix.Presentation.GUI.DialogContainers.TdbMaintenanceDetailDialog;

/// <summary>
/// Tab window that passes changes to a maintenance routine on to the list window.
/// </summary>
public class TdbMaintenanceTabWindow : DBItemTabInListWindow
{
	public TdbMaintenanceTabWindow(params Vulcan.__Usual[] args) : base(args) { }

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
            // An ADD event adds the row; every other event updates the existing row.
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
