using Vulcan;
using Vo.ProjectLibrary;
using Project = Torvoza.Galtenix.Classes.Project;

// The view filter admin windows the project window and the dialog starters open (held nowhere; their VO
// Init, which named the filter table, is lost): DynamicViewFilterAdminWindow under the names and in the
// form (owner, project) their callers create them, as their sibling RfpViewAdminWindow. The item kind
// makes its panes as that sibling, over article_view/article_view_type and the item manager's filters.
public class ArticleViewAdminWindow : DynamicViewFilterAdminWindow
{
	public ArticleViewAdminWindow(__Usual oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject))
	{
		InitPanes(new DynamicViewFilterAdminDetailWindow(this, __Usual.op_Implicit(oProject), "article_view", "article_view_type", "type"), oProject.ArticleWindowCache, "article_view", "article_view_type");
		oDetail.ViewFilterManager = oTrees.ViewFilterManager = ((ArticleManager)oProject.ArticleManager).ArticleViewFilterManager;
	}
}

public class TdbTypeViewAdminWindow : DynamicViewFilterAdminWindow
{
	public TdbTypeViewAdminWindow(__Usual oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class TdbUserViewAdminWindow : DynamicViewFilterAdminWindow
{
	public TdbUserViewAdminWindow(__Usual oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { }
}

public class RfpZoneAdminWindow : DynamicViewFilterAdminWindow
{
	public RfpZoneAdminWindow(__Usual oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { }
}
