/*
 * Opens the room image import dialog for a project, but only when the room manager's LevelNames is
 * not empty; otherwise it shows an information box and returns. Start stores the project before
 * passing BuildWindow to ShowDialog, and BuildWindow reads that stored project.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Library;

public class RoomImageImporterDialogStarter
{
    protected Project oProject;

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        return new RoomImageImporterDialog(oParentPointer, oProject);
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
