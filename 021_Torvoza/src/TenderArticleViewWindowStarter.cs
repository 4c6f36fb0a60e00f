/*
 * Opens the tender article view window as a dialog. Start stores the project, item and list
 * window, then passes BuildWindow to VulcanDialogService.ShowDialog. Unlike the specification
 * starter, the item goes to the window's constructor instead of Load, and there is no read-only
 * option.
 */
using System;
using Desktop.Common.Dialogs.Legacy;
using Domain.Services;
using Torvoza.Galtenix.Classes;
using Vo.Library;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class TenderArticleViewWindowStarter
	{
		Project oProject;
		DBItem oItem;
		ListWindowCommon oListWindow;

		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, System.Collections.Generic.IEnumerable<object> oDialogParams)
		{
			IVulcanDialog oDialog;

			// The parent handle from the dialog service becomes the window's owner argument.
			var oWin = new galteNix.VO.TenderArticleViewWindow((Vulcan.__Usual)oParentPointer, Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(this.oItem));
			oWin.ListWindow = this.oListWindow;

			oDialog = oWin;

			return oDialog;
		}

		public virtual void Start(Project oProject, DBItem oItem, ListWindowCommon oListWindow)
		{
			this.oProject = oProject;
			this.oItem = oItem;
			this.oListWindow = oListWindow;

			VulcanDialogService.ShowDialog(BuildWindow);
		}
	}
