/*
 * Opens the article image importer dialog for a project, but only when the project's room manager
 * has non-empty LevelNames; otherwise it shows an information box instead. Start stores the
 * project before handing BuildWindow to the dialog service, and BuildWindow reads that field, so
 * Start has to run first.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
[StructLayout(LayoutKind.Auto)]
public class ArticleImageImporterDialogStarter
{
	
	/// <summary>
	/// The dialog parameters are not used; only the parent handle and the stored project reach the
	/// dialog.
	/// </summary>
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
	{
		return new ArticleImageImporterDialog(oParentPointer, this.oProject);
	}
	
	public ArticleImageImporterDialogStarter()
	{
	}
	
	public virtual void Start(Project oProject)
	{
		this.oProject = oProject;
		if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
		{
			Library.Functions.InformationBox(Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED"), Languages.Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
		}
		else
		{
			VulcanDialogService.ShowDialog(new Func<IntPtr, System.Collections.Generic.IEnumerable<object>, IVulcanDialog>(this.BuildWindow));
		}
	}
	
	protected Project oProject;
}
