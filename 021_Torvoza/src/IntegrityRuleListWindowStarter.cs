/*
 * Opens the integrity rule list as a hosted dialog for a project. If the room manager has no level
 * names, it shows an information box and stops instead. BuildWindow is the callback the dialog
 * service invokes with the parent handle, and it relies on Start having stored the project first.
 */
using System.Collections.Generic;
using Desktop.Common.Dialogs.Legacy;
using Languages;
using Torvoza.Galtenix;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using System;
using IntegrityRuleListWindow = Torvoza.Galtenix.Classes.IntegrityRuleListWindow;

public class IntegrityRuleListWindowStarter {
	protected Project oProject;
	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams) {
		IVulcanDialog retVal = null;
		retVal = (IVulcanDialog)new IntegrityRuleListWindow(oParentPointer, __Usual.op_Implicit(oProject));
		return retVal;
	}
	public virtual void Start(Project oProject) {
		this.oProject = oProject;
		if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames"))) {
			Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
			return;
		}
		VulcanDialogService.ShowDialog(this.BuildWindow);
	}
	public IntegrityRuleListWindowStarter() {
	}

}
