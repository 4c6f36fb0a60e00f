/*
 * Field tree window fed by the project's article instance window cache; its tree view is built
 * right after base construction.
 */
using VulcanRTFuncs;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using DataWindow = Vulcan.VO.DataWindow;
using Torvoza.Galtenix.Classes;

public class OccurrenceFieldTreeWindow : FieldTreeWindow
{
	public OccurrenceFieldTreeWindow(Vulcan.VO.Window oOwner, Project oProject, Point oPoint, Dimension oDimension)
		: base(oOwner, oProject, oPoint, oDimension, oProject.ArticleInstanceWindowCache)
	{
		base.BuildTreeView();
	}
}
