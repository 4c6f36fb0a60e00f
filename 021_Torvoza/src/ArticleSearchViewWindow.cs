/*
 * Search window for articles whose search field list holds a separator, the article manager's own
 * search attributes, another separator, and then pickers for an article specification field and an
 * occurrence specification.
 */
using Vulcan;
using Vulcan.VO;
using System.Windows;
using VulcanRTFuncs;
using Desktop.Common.Dialogs.Legacy;

using Library;
using Torvoza.Galtenix.Classes;
using Language = Languages.Language;

public class ArticleSearchViewWindow : Vo.ProjectLibrary.AbstractSearchViewWindow {
	// VO's Init(oOwner, oProject, lShowPurchaseData): the saved searches and their kind are the article manager's.
	public ArticleSearchViewWindow(params Vulcan.__Usual[] args) : base(args) { oManager = oProject.ArticleManager; }
	bool lShowPurchaseData;
	public override void BuildSearchFields(params Vulcan.__Usual[] args) {
		ArticleManager oMgr = (ArticleManager)oProject.ArticleManager;

		aSearchFields = new Vulcan.__Array();
		VulcanRTFuncs.Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new Torvoza.Galtenix.Classes.SearchSeparatorAttribute()));
		// FilterPurchaseData is set from lShowPurchaseData only around the SearchAttribs call and
		// put back to false straight after, so the manager does not keep the setting.
		oMgr.FilterPurchaseData = lShowPurchaseData;
		Vulcan.__Array attribs = oMgr.SearchAttribs();
		oMgr.FilterPurchaseData = false;
		Library.Functions.AAppend(aSearchFields, attribs);
		VulcanRTFuncs.Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new Torvoza.Galtenix.Classes.SearchSeparatorAttribute()));
		VulcanRTFuncs.Functions.AAdd(aSearchFields, new ArticleSpecSearchAttribute(oProject, Language.GetLang("LANG_CHOOSE_ARTICLE_SPESIFICATION")));
		// The occurrence picker links a.article_id in the search query to article_id on its own
		// side.
		VulcanRTFuncs.Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new OccurrenceSpecSearchAttribute(oProject, Language.GetLang("LANG_CHOOSE_OCCURRENCE_SPECIFICATION"), "a.article_id", "article_id")));
	}
}
