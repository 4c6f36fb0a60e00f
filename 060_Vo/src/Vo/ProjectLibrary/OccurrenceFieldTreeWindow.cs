/*
 * A FieldTreeWindow whose window cache is the project's ArticleInstanceWindowCache; the tree view
 * is built right after the base constructor has received that cache.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;


namespace Vo.ProjectLibrary
{
	public class OccurrenceFieldTreeWindow : FieldTreeWindow
	{
		public OccurrenceFieldTreeWindow(Window oOwner, Torvoza.Galtenix.Classes.Project oProject, Point oPoint, Dimension oDimension)
				: base(oOwner, oProject, oPoint, oDimension, oProject.ArticleInstanceWindowCache)
		{
			BuildTreeView();
		}
	}
}
