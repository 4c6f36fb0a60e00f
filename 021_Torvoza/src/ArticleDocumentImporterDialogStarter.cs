/*
 * Opens the document import dialog for a project only when the project's room manager has level
 * names; otherwise it shows an information box. Start stores the project first because
 * BuildWindow, called back by VulcanDialogService, reads it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Vulcan.VO;
using Desktop.Common.Dialogs.Legacy;

using Library;
using Torvoza.Galtenix.Classes;
using Language = Languages.Language;

public class ArticleDocumentImporterDialogStarter
{
	protected Project oProject;

	public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams) {
		return new ArticleDocumentImporterDialog(oParentPointer, oProject);
	}

	public virtual void Start(Project oProject) {
		this.oProject = oProject;
		if (VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oProject.RoomManager, "LevelNames")))
			Library.Functions.InformationBox(Language.GetLang("LANG_NO_LEVELS_DEFINED"), Language.GetLang("LANG_NO_LEVELS_DEFINED_TEXT"), null);
		else
			VulcanDialogService.ShowDialog(BuildWindow);
	}
}
