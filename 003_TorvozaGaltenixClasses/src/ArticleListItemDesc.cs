/*
 * Filters article list entries by list type: anything that is not an article is left out, type 1
 * keeps articles with no offered article, type 2 keeps those with one, and any other type keeps
 * every article.
 */
namespace Torvoza.Galtenix.Classes
{
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class ArticleListItemDesc : DBRecordListItemDesc
{
public override bool IncludeItem(int nType)
{
	if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oItem), "ARTICLE"))
	{
		Article oArticle = (Article)oItem;
		if (nType == 1)
		{
			if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle.OfferedArticle)))
			{
				return false;
			}
		}
		else if (nType == 2)
		{
			if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle.OfferedArticle)))
			{
				return false;
			}
		}
		return true;
	}
	return false;
}
}
}
