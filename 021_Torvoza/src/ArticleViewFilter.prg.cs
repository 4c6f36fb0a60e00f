/*
 * Article cache filter on the article_view source; SetItem only records the item and reports
 * success without testing it.
 */
#pragma warning disable 1591

using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Vo.ProjectLibrary;
public class ArticleViewFilter : DynamicCacheFilter
{
	
	public ArticleViewFilter(Project oProject) : 
			base(oProject, "article_view")
	{
	}
	
	public sealed override bool SetItem(DBItem oItem)
	{
		this.oItem = oItem;
		bool result = true;
		return result;
	}
}
