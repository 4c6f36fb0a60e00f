using Vulcan;
using Vo.ProjectLibrary;

// The article choose dialogs' two tabs (held nowhere; their VO Init, which built the article levels
// and the search from these values, is lost like the other windows'): the choose-dialog tree and
// search windows in the form the article choose dialogs create them (owner, project, where
// condition, equipment list type[, multiple choice]).
public class ArticleLevelChooseTreeWindow : DBItemChooseTreeWindow
{
    public ArticleLevelChooseTreeWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject, string cWhereCondition, Domain.EquipmentListType oListType)
        : base(oOwner, __Usual.op_Implicit(oProject), cWhereCondition, __Usual.op_Implicit(oListType))
    {
    }
}

public class ArticleSearchWindow : DBItemChooseDialogSearchWindow
{
    public ArticleSearchWindow(__Usual oOwner, Torvoza.Galtenix.Classes.Project oProject, string cWhereCondition, Domain.EquipmentListType oListType, bool lMultiple)
        : base(oOwner, __Usual.op_Implicit(oProject), cWhereCondition, __Usual.op_Implicit(oListType), lMultiple)
    {
        this.oProject = oProject;
    }
}
