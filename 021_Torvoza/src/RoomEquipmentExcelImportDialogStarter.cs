/*
 * Opens the room equipment Excel import dialog for a project, but only when the project's room
 * manager reports level names. Start stores the project before handing BuildWindow to the dialog
 * service, and BuildWindow reads that stored project, so Start must run first.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Dialogs.Legacy;
using VulcanRTFuncs;
using Library;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Vulcan.VO;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class RoomEquipmentExcelImportDialogStarter
{
	protected Project oProject;
	/// <summary>
	/// The dialog parameters are ignored, and the dialog receives only the parent handle and the
	/// stored project.
	/// </summary>
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
	{
		IVulcanDialog oWindow;
		oWindow = new RoomEquipmentExcelImportDialog(oParentPointer, oProject);
		return oWindow;
	}

	public RoomEquipmentExcelImportDialogStarter()
	{
	}

	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		// LevelNames is read by name at run time, so an empty value shows the information box and
		// no dialog opens.
		if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
			return;
		}
		VulcanDialogService.ShowDialog((System.Func<IntPtr, System.Collections.Generic.IEnumerable<object>, IVulcanDialog>)BuildWindow);
	}
}
