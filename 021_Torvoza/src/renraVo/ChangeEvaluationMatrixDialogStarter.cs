/*
 * Opens the change-evaluation-matrix dialog for a project and a record: Start stores both in
 * fields and passes BuildWindow to VulcanDialogService.ShowDialog, and BuildWindow builds the
 * dialog from those fields.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
//
namespace renraVo{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class ChangeEvaluationMatrixDialogStarter
	{
		private Project oProject;
		
		private DBRecord oItem;
		
		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
		{
			return new ChangeEvaluationMatrixDialog(oParentPointer, Vulcan.__Usual.op_Implicit(this.oProject), Vulcan.__Usual.op_Implicit(this.oItem));
		}
		
		public virtual void Start(Project oProject, DBRecord oItem)
		{
			// Both fields are set before ShowDialog because BuildWindow reads them, not its
			// oDialogParams argument.
			this.oProject = oProject;
			this.oItem = oItem;
			
			VulcanDialogService.ShowDialog(this.BuildWindow);
		}
	}
}
