/*
 * Opens the room-name editor for a project. Start stores the project and checks the room manager's
 * LevelNames: if they are empty it only shows an information box; otherwise it gives BuildWindow
 * to VulcanDialogService. BuildWindow reads the stored field, so Start has to set it before the
 * window is built.
 */
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using Languages;
using VulcanRTFuncs;

public class RoomNameEditorViewWindowStarter
{
	protected Project oProject;

	public virtual IVulcanDialog BuildWindow(System.IntPtr oParentPointer, IEnumerable<object> oDialogParams)
	{
		IVulcanDialog result;
		RoomNameEditorViewWindow oDialog;
		// The parent pointer and the project become args[0] and args[1] of the window's
		// constructor.
		oDialog = new RoomNameEditorViewWindow(
														(__Usual) oParentPointer,
														__Usual.op_Implicit(oProject)
														);
		result = oDialog;
		return result;
	}

	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		if (Functions.Empty(Functions.IVarGet((object)oProject.RoomManager,"LevelNames")))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"),Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"),(Window) null);
		}
		else
		{
			VulcanDialogService.ShowDialog(BuildWindow);
		}
	}
}
