/*
 * Builds a two-tab dialog for picking articles: a tree tab that browses article levels and a
 * search tab, both given the same where condition and optional equipment list type. Every
 * constructor hands its arguments to Initialize, which creates both tab windows and picks the
 * starting tab. The starting tab comes from a stored preference unless the caller passes it. Close
 * writes that preference back from the tab selected at closing, so the next dialog opens on the
 * tab the user left.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

public class ArticleChooseDialog : Vo.ProjectLibrary.DBItemChooseDialog
{
	public ArticleChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition) : base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple) 
	{
		// The preference is true when the search tab was selected the last time one of these
		// dialogs was closed.
		bool lSelectSearch = oProject.AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst");
		this.Initialize( lMultiple, cWhereCondition, null, lSelectSearch);

		return ;
	}

	public ArticleChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, Domain.EquipmentListType oListType) : base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple) 
	{
		bool lSelectSearch = oProject.AppData.GetPreferenceValueAsLogic("SearchAndNavigateViewSelectSearchFirst");
		this.Initialize( lMultiple, cWhereCondition, oListType, lSelectSearch);

		return ;
	}

	public ArticleChooseDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject, bool lMultiple, string cWhereCondition, Domain.EquipmentListType oListType, bool lSelectSearch) : base(oOwner, Vulcan.__Usual.op_Implicit(oProject), lMultiple) 
	{
		this.Initialize( lMultiple, cWhereCondition, oListType, lSelectSearch);

		return ;
	}

	/// <summary>
	/// Passes the query only to the search tab's window, so the tree tab keeps its current
	/// contents.
	/// </summary>
	public virtual void Refresh(Vo.Library.SQLQuery oQuery)
	{
		oSearchWindow.Refresh(oQuery);
		return ;
	}

	[ClipperCallingConvention("oEvent")]
	public override __Usual Close(params __Usual[] args)
	{
		__Usual oEvent = args != null && args.Length >= 1 ? args[0] : __Usual.NIL;
		__Usual result_ = __Usual.NIL;
		bool SearchSelected = false;
		if (oTabControl.SelectedTab == (__Usual)new __Symbol("SEARCH")) 
		{
			SearchSelected = true;
		}
		// Stored before the base close runs, while the tab control still reports the selected tab.
		oProject.AppData.SetUserProjectPreferenceValue("SearchAndNavigateViewSelectSearchFirst", SearchSelected);
		result_ = base.Close(oEvent);

		return result_;
	}

	private void Initialize(bool lMultiple, string cWhereCondition, Domain.EquipmentListType oListType, bool lSelectSearch)
	{
		Library.Functions.ShowWaitCursor();
		oTreeWindow = new ArticleLevelChooseTreeWindow( this, this.oProject, cWhereCondition, oListType);
		oTabControl.AppendTab( (__Usual)new __Symbol("CHOOSE"), Languages.Language.GetLang("LANG_CHOOSE"), oTreeWindow, 0);
		oSearchWindow = new ArticleSearchWindow( this, oProject, cWhereCondition, oListType, lMultiple);
		oTabControl.AppendTab( (__Usual)new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH") + " (F3)", oSearchWindow, 0);
		// Both tabs are selected in turn, which leaves CHOOSE active; the search tab ends up
		// selected only when lSelectSearch is true.
		oTabControl.SelectTab( (__Usual)new __Symbol("SEARCH"));
		oTabControl.SelectTab( (__Usual)new __Symbol("CHOOSE"));
		if (lSelectSearch)
		{
			oTabControl.SelectTab( (__Usual)new __Symbol("SEARCH"));
		}

		Library.Functions.ShowNormalCursor();
		return ;
	}

}
