using Vulcan;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Project = Torvoza.Galtenix.Classes.Project;

// The field pickers of the advanced search: a search attribute on an item, occurrence or room data sheet
// field (ArticleSpec/RoomArticleSpec/OccurrenceSpec/RFPSearchAttribute.GetSearchAttribute) opens one with
// the owner window and the project, shows it modally and reads SelectedFieldCache when it closed with OK.
// Each is 060's DynamicFieldTreeSelectorDialog over the field tree of its kind; the base enables OK while a
// field (not a group) is selected.
public class ArticleSpecFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    public ArticleSpecFieldTreeSelectorDialog(params __Usual[] args) : base(args[0])
    {
        this.InitTree(new ArticleFieldTreeWindow(this, (Project)__Usual.ToObject(args[1]), new Point(0, 40), this.TreeSize()));
    }
}

public class OccurenceSpecFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    public OccurenceSpecFieldTreeSelectorDialog(params __Usual[] args) : base(args[0])
    {
        this.InitTree(new OccurrenceFieldTreeWindow(this, (Project)__Usual.ToObject(args[1]), new Point(0, 40), this.TreeSize()));
    }
}

public class RFPFieldTreeSelectorDialog : DynamicFieldTreeSelectorDialog
{
    public RFPFieldTreeSelectorDialog(Window oOwner, Project oProject) : base(__Usual.op_Implicit(oOwner))
    {
        this.InitTree(new RFPFieldTreeWindow(this, oProject, new Point(0, 40), this.TreeSize()));
    }
}
