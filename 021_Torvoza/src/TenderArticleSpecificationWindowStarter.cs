/*
 * Opens the tender article specification window as a dialog. Start stores its arguments in fields
 * and hands BuildWindow to VulcanDialogService.ShowDialog, which calls it with the parent handle.
 * BuildWindow reads those fields, so they must be set before ShowDialog.
 */
using System;
using Desktop.Common.Dialogs.Legacy;
using Domain.Services;
using Torvoza.Galtenix.Classes;
using Vo.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderArticleSpecificationWindowStarter
{
	Project oProject;
	DBItem oItem;
	ListWindowCommon oListWindow;
	bool lSetReadOnly;

	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
	{
		IVulcanDialog oDialog;

		var oWin = new TenderArticleSpesificationWindow(oParentPointer, Vulcan.__Usual.op_Implicit(this.oProject));

		oWin.ListWindow = this.oListWindow;
		// Loads with a forced reload and without saving first.
		oWin.Load(this.oItem, false, true);

		// Read only is applied after Load, so loading cannot undo it.
		if (this.lSetReadOnly)
		{
			oWin.SetReadOnly(true);
		}

		oDialog = oWin;

		return oDialog;
	}

	public virtual void Start(Project oProject, DBItem oItem, ListWindowCommon oListWindow, bool lSetReadOnly)
	{
		this.oProject = oProject;
		this.oItem = oItem;
		this.oListWindow = oListWindow;
		this.lSetReadOnly = lSetReadOnly;

		VulcanDialogService.ShowDialog(BuildWindow);
	}
}
