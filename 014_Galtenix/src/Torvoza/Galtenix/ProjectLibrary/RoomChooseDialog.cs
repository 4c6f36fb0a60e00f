/*
 * A chooser dialog for rooms with two tabs, a level tree and a search view, built over one shared
 * where-condition. Initialize builds both windows from the same filtered condition and opens
 * whichever tab the stored preference names. Close saves the tab that is showing back to that
 * preference, so the next dialog opens on the same tab.
 */
using System;
using Vulcan;
using Vulcan.Internal;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Vulcan.VO;
using Project = Torvoza.Galtenix.Classes.Project;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;

namespace Torvoza.Galtenix.ProjectLibrary
{
    using Language = Torvoza.Galtenix.Language.Language;
	public class RoomChooseDialog : Vo.ProjectLibrary.DBItemChooseDialog
	{
		public RoomChooseDialog(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple)
			: base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple)
		{
			// The shorter constructors pass an empty condition, all-projects off and no
			// parameters, so the only filter left is the deleted flag.
			this.Initialize(oOwner, oProject, lMultiple, "", false, null);
		}

		public RoomChooseDialog(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects)
			: base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple)
		{
			this.Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects, null);
		}

		public RoomChooseDialog(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, Vulcan.__Array aWhereParams)
			: base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple)
		{
			this.Initialize(oOwner, oProject, lMultiple, cWhereCondition, lAllProjects, aWhereParams);
		}

		private void Initialize(Window oOwner, Project oProject, bool lMultiple, string cWhereCondition, bool lAllProjects, Vulcan.__Array aWhereParams)
		{
			// Non-deleted records are always required: "level = 3" becomes "level = 3 and deleted
			// is false", and an empty condition becomes " deleted is false".
			if (!VulcanRTFuncs.Functions.Empty(cWhereCondition)) cWhereCondition += " and deleted is false";
			else cWhereCondition = " deleted is false";

			// The pointer is set here before the child windows are built, then set to another
			// value once setup ends.
			this.Pointer = new Pointer(5);

			// this.oProject, the copy held by the base class, is used here rather than the
			// oProject parameter; both tabs get the same condition and parameters.
			oTreeWindow = new RoomLevelChooseTreeWindow(this, this.oProject, cWhereCondition, lAllProjects, aWhereParams);
			this.oTabControl.AppendTab(new Symbol("CHOOSE"), Language.GetLang("LANG_CHOOSE"), oTreeWindow, 0);

			oSearchWindow = new RoomSearchWindow(this, this.oProject, cWhereCondition, lAllProjects, aWhereParams, lMultiple);
			this.oTabControl.AppendTab(new Symbol("SEARCH"),
				Language.GetLang("LANG_SEARCH") + " (F3)", oSearchWindow, 0);

			// This preference is read here and written again by Close, so the tab choice carries
			// over from one dialog to the next.
			var lSelectSearchFirst = this.oProject.AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst");
			if (lSelectSearchFirst)
				this.oTabControl.SelectTab(new Symbol("SEARCH"));
			else
				this.oTabControl.SelectTab(new Symbol("CHOOSE"));
			this.Pointer = new Pointer(6);
		}

		[ClipperCallingConvention("oEvent")]
		public override Usual Close(params Usual[] args)
		{
			Usual uReturn = Usual.Nil;
			Usual oEvent = default(Usual);

			if (args != null && args.Length > 0)
			{
				oEvent = args[0];
			}

			bool lSelectSearchFirst = false;
			// Any tab other than SEARCH counts as CHOOSE, so false is stored.
			if (this.oTabControl.SelectedTab == new Symbol("SEARCH"))
				lSelectSearchFirst = true;

			// The value is saved before base.Close runs, while the selected tab can still be read.
			oProject.AppData.SetGlobalRegistryPreferenceValue(
				"SearchAndNavigateViewSelectSearchFirst",
				lSelectSearchFirst);

			uReturn = base.Close(oEvent);
			return uReturn;
		}
	}
}
