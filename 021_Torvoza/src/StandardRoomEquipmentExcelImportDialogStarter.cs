/*
 * Opens the standard room equipment Excel import dialog for a project. It first checks the room
 * manager's LevelNames and shows an information box and stops when it is empty. Start saves the
 * project before ShowDialog calls BuildWindow, because the dialog is built with that field.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Library;
using StandardRoomEquipmentExcelImportDialog = Torvoza.Galtenix.Classes.StandardRoomEquipmentExcelImportDialog;

public class StandardRoomEquipmentExcelImportDialogStarter
{
    protected Project oProject;

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        // This dialog type is the one from Torvoza.Galtenix.Classes, chosen by the using alias
        // above.
        return new StandardRoomEquipmentExcelImportDialog(oParentPointer, oProject);
    }

    public virtual void Start(Project oProject)
    {
        this.oProject = oProject;
        if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
        {
            Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"),
                Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
            return;
        }

        VulcanDialogService.ShowDialog(this.BuildWindow);
    }
}
