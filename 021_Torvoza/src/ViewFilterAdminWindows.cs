using Vulcan;
using Vo.ProjectLibrary;
using Project = Torvoza.Galtenix.Classes.Project;

// The view filter admin windows the project window and the dialog starters open (held nowhere; their VO
// Init, which named the filter table, is lost): DynamicViewFilterAdminWindow under the names and in the
// form (owner, project) their callers create them, as their sibling RfpViewAdminWindow.
public class ArticleViewAdminWindow : DynamicViewFilterAdminWindow
{
	public ArticleViewAdminWindow(__Usual oOwner, Project oProject) : base(oOwner, __Usual.op_Implicit(oProject)) { }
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
