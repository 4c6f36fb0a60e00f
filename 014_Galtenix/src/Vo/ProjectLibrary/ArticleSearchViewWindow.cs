/*
 * Builds the article search window's field list. The list holds a separator, the article manager's
 * own search attributes, another separator, and then the article specification and occurrence
 * specification attributes. The manager's purchase-data filter follows this window's flag only
 * while its attributes are fetched.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Library;
using Torvoza.Galtenix.Language;

namespace Vo.ProjectLibrary
{
	public class ArticleSearchViewWindow : AbstractSearchViewWindow
	{
		public ArticleSearchViewWindow(params Vulcan.__Usual[] args) : base(args) { }
		// Fields
		
		private bool lShowPurchaseData;
		
		// Methods
		[ClipperCallingConvention]
		public override void BuildSearchFields(params __Usual[] args)
		{
			ArticleManager oManager = (ArticleManager) oProject.@ArticleManager;
			// The list is rebuilt from nothing on every call, so repeated calls do not add entries
			// twice.
			aSearchFields = new __Array(new __Usual[0]);
			VulcanRTFuncs.Functions.AAdd(aSearchFields, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.SearchSeparatorAttribute(new __Usual[0])));
			// The filter is set just for the SearchAttribs call and is then forced back to false,
			// whatever lShowPurchaseData holds.
			oManager.@FilterPurchaseData = lShowPurchaseData;
			__Array aArticleAttribs = oManager.@SearchAttribs();
			oManager.@FilterPurchaseData = false;
			global::Library.Functions.AAppend(aSearchFields, aArticleAttribs);
			VulcanRTFuncs.Functions.AAdd(aSearchFields, __Usual.op_Implicit(new Torvoza.Galtenix.Classes.SearchSeparatorAttribute(new __Usual[0])));
			VulcanRTFuncs.Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new Torvoza.Galtenix.Classes.ArticleSpecSearchAttribute(oProject, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_ARTICLE_SPESIFICATION"))));
			// "a.article_id" assumes the outer article query uses alias a. "article_id" is the
			// occurrence_version column compared against it.
			VulcanRTFuncs.Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new Torvoza.Galtenix.Classes.OccurrenceSpecSearchAttribute(oProject, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_OCCURRENCE_SPECIFICATION"), "a.article_id", "article_id")));
		}
	}
}
