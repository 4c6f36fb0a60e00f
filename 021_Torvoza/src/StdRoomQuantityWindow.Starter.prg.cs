/*
 * Start copies the project, list type, flags, owning list window and room into fields, then passes
 * BuildWindow to VulcanDialogService.ShowDialog. BuildWindow reads those fields to create the
 * quantity window, attach the list window and fill it from the room, so Start must set them before
 * the dialog is shown.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Languages;
using Torvoza.Galtenix.Classes;
using Domain;
using Desktop.Common.Dialogs.Legacy;
using Vo.Library;

public class StdRoomArticleQuantityWindowStarter
{
    Project oProject;
    bool lUseButtonWindow;
    EquipmentListType oListType;
    bool lEquipmentTemplate;
    ListWindowCommon oListWindow;
    StandardRoom oRoom;

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        var oWindow = new StdRoomArticleQuantityWindow(oParentPointer, oProject, lUseButtonWindow, oListType, lEquipmentTemplate);
        oWindow.ListWindow = oListWindow;
        oWindow.FillData(oRoom);
        return oWindow;
    }
    public virtual void Start(Project oProject, bool lUseButtonWindow, EquipmentListType oListType, bool lEquipmentTemplate, ListWindowCommon oListWindow, StandardRoom oRoom)
    {
        this.oProject = oProject;
        this.lUseButtonWindow = lUseButtonWindow;
        this.oListType = oListType;
        this.lEquipmentTemplate = lEquipmentTemplate;
        this.oListWindow = oListWindow;
        this.oRoom = oRoom;

        // BuildWindow is passed as a delegate, so its fields are read only when the service calls
        // it.
        VulcanDialogService.ShowDialog(BuildWindow);
    }
}
