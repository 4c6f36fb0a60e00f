using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Domain;

namespace Vo
{
	/// <summary>
	/// Existing equipment list item descriptor.
	/// </summary>
	public class ExistingArticleListItemDesc : DBRecordListItemDesc
	{

		/// <summary>
		/// The item is an existing article and its article is not empty
		/// </summary>
		public override bool IncludeItem(int nType)
		{
			// Items that are not existing articles, or whose article is empty, are left out of the
			// list.
			if (Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oItem), "EXISTINGARTICLE") == false)
			{
				return false;
			}
			ExistingArticle oExistingArticle = (ExistingArticle)oItem;

			if (Functions.Empty(__Usual.op_Implicit((object)oExistingArticle.Article)))
			{
				return false;
			}

			return true;
		}
	}
}
