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
        // The articles the level tree reads (ArticleItemFactory), narrowed by the dialog's condition and, for an
        // equipment list type with responsibilities, to those responsibilities; searched in number and name.
        cSearchString = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code WHERE ";
        aSearchParams = new __Array();
        if (!VulcanRTFuncs.Functions.Empty(cWhereCondition))
        {
            cSearchString += "(" + cWhereCondition + ") AND ";
        }
        if (oListType != null)
        {
            cSearchString += "(NOT EXISTS (SELECT 1 FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id = ?) OR a.responsibility IN (SELECT responsibility FROM equipment_list_type_responsibility_map WHERE equipment_list_type_id = ?)) AND ";
            aSearchParams = new __Array(oListType.Id, oListType.Id);
        }
        aSearchAttr = new __Array("a.article_func_no", "a.name");
        cSearchOrderAttr = "a.article_func_no";
        oItemFactory = new Torvoza.Galtenix.Classes.ArticleItemFactory(__Usual.op_Implicit(oProject), oListType);
    }
}
