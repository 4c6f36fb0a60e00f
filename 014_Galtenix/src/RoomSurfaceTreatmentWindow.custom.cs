/*
 * Room finishes window behaviour: list filtering, building rooms from IDs, deletion, printing and
 * menu setup. Saving and date changes are passed on to its RoomSurfaceFlatWindow.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

public partial class RoomSurfaceTreatmentWindow
{
    public override Boolean CheckListItemDesc(ListItemDesc oLID)
    {
        return oLID.IncludeItem(4);
    }

    public override AbstractRoom CreateDbItemFromId(int nId)
    {
        return new Room(nId, oProject);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void DeleteRoomSurfaceTreatment(params __Usual[] a)
    {
        // The window closes only when the room manager reports that the deletion succeeded.
        if (oRoomManager.DeleteRoomSurfaceTreatment(__Usual.op_Implicit(oRoom))) { EndWindow(); };
    }

    [ClipperCallingConvention(new string[] { "oDE" })]
    public override __Usual DateTimeSelectionChanged(params __Usual[] a)
    {
        __Usual oDE; oDE = a != null && a.Length > 0 ? a[0] : __Usual._NIL; ;
        RoomSurfaceFlatWindow oFW = (RoomSurfaceFlatWindow)oFlatWindow;
        base.DateTimeSelectionChanged(oDE);
        // The picked date is set only for this reload and cleared right after. Later loads, such
        // as the one in Save, therefore return to current data.
        oFW.dDate = (__VODate)((DateTimeSelectedEvent)__Usual.ToObject(oDE)).SelectedDate;
        Load(oRoom, true);
        oFW.dDate = default(__VODate);
        return __Usual._NIL;
    }

    public virtual void PrintReport()
    {
        JrxmlReportManager oJRM = (JrxmlReportManager)oProject.ReportManager;
        oJRM.RunReport(38, "&room-number=" + oRoom.RoomFunctionNumber);
    }

    [ClipperCallingConvention(new string[] { })]
    public override void EnableAccelerators(params __Usual[] a)
    {
        Accelerator = new _Accelerator(15);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual Boolean Save(params __Usual[] a)
    {
        // After saving, the info panel is refreshed and the flat window reloaded with lSavingFirst
        // false; the reload's result is returned.
        oFlatWindow.Save();
        Room.GetLastChangedRoomSurfaceTreatment();
        oFlatWindow.UpdateInfo(oRoom);
        return oFlatWindow.Load(oRoom, false);
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

        // Only a ROOMMENU gets this item and the log submenu enabled; base.MenuInit is not called
        // and NIL is returned.
        if (Functions.IsInstanceOf(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu")), "ROOMMENU"))
        {
            _Menu oMenu = (_Menu)__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oME), "Menu"));

            oMenu.EnableItem(1041);
            oMenu.EnableSubMenu(Language.GetLang("LANG_LOG"), true);
        }
        ;

        return __Usual._NIL;
    }
}
