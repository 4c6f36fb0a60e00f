/*
 * Opens the room Excel updater dialog for a project, but only once the room manager has level
 * names defined. Start keeps the project and hands BuildWindow to the dialog service, which builds
 * the dialog with that project. Without level names, it shows an information box and opens no
 * dialog.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Functions = VulcanRTFuncs.Functions;
using Vulcan.Internal;
using Library;
using Domain;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using TaskDialogInterop;
using Domain.DynGui;
using Languages;
using Infrastructure;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;
using System.Collections.Generic;
using Desktop.Common.Dialogs.Legacy;

namespace renraVo
{
public class RoomExcelUpdaterDialogStarter

{
	/// <summary>
	/// Set by Start and read by BuildWindow, so BuildWindow only works after Start.
	/// </summary>
	protected Project oProject;

	/// <summary>
	/// Only the parent handle is used; the dialog parameters are ignored.
	/// </summary>
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
	{
		var oDia = new RoomExcelUpdaterDialog(oParentPointer, oProject);

		return oDia;
	}


	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		// The room manager's LevelNames value is read by name; an empty value means no levels are
		// defined.
		if(Functions.Empty(Functions.IVarGet(oProject.RoomManager, "LevelNames")))
		{
			Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
		}
		else
		{
			VulcanDialogService.ShowDialog(BuildWindow);
		}
	}

}
}
