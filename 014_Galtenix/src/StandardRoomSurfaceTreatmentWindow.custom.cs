/*
 * Window behaviour for standard rooms: IDs become StandardRoom objects, menu setup changes
 * nothing, printing needs a loaded room, and saving passes to the flat window.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Language;

public partial class StandardRoomSurfaceTreatmentWindow
{
    public override AbstractRoom CreateDbItemFromId(int nId)
    {
        return new StandardRoom(nId, oProject);
    }

    [ClipperCallingConvention(new string[] { "oME" })]
    public override __Usual MenuInit(params __Usual[] a)
    {
        __Usual oME = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

        // Returns NIL without calling base.MenuInit, so no menu items are touched here.
        return __Usual._NIL;
    }

    public virtual void PrintReport()
    {
        JrxmlReportManager oJRM = (JrxmlReportManager)oProject.ReportManager;
        // With no room loaded, no report is run.
        if (Functions.Empty(oRoom)) { return; };
        oJRM.RunReport(39, "&room-number=" + oRoom.RoomFunctionNumber);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual Boolean Save(params __Usual[] a)
    {
        return oFlatWindow.Save();
    }
}
