/*
 * Loads, creates and checks the article field values for one article. Get runs a single query that
 * puts each article_data row next to the parent article's matching row. From that it works out the
 * tablename, has_std_data, the std_* values and the two source article numbers, which
 * ArticleFieldData and its base read in Load. Create wraps each row or field cache in an
 * ArticleFieldData bound to the current item. FlagIsReadOnly applies the user's per-flag
 * restriction on top of the manager's ReadOnly state.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;

using System.Runtime.InteropServices;
using Library = Vo.Library;
using Vo.Library;
using Infrastructure.DynGUI;
using Domain.Services.DynGUI;
using System.Linq;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleFieldDataManager : FieldDataManager, IArticleFieldDataManager
{
    public ArticleFieldDataManager(Project oProject) : base(oProject) { }

    public override void LoadById(int nID)
    {
        // The item is replaced by a newly built Article for the given id, and the query argument
        // passed is null.
        Item = new Article(nID, oProject, (SQLQuery)null, true);
    }
    public override bool MarkElements
    {
        get
        {
            // Elements are marked only for articles that inherit from a parent, which are the same
            // articles that ArticleFieldData treats as derived.
            return ((Article)oItem).ParentArticle != null;
        }
    }

    public override DynamicFieldData Create(SQLQuery oQuery)
    {
        return _Append(new ArticleFieldData(oQuery, oProject, oItem));
    }
    public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache) {
        DynamicFieldData retVal  = _Append(new ArticleFieldData(oFieldCache, oProject, oItem));
        return retVal;
    }
    public override bool FlagIsReadOnly(string cFlagNo)
    {
        bool lRetVal;
        // When the manager is read-only, every flag is read-only whatever the user's restrictions.
        // Otherwise a restricted user may edit only the listed flags. For example, with the
        // allowed flags {"A"}, flag "B" is read-only and flag "A" is editable.
        bool lIsInherited =   this.ReadOnly;
        if (oProject.User.IsArticleSpecificationFlagRestricted && ! lIsInherited) {
            lRetVal = !oProject.User.ArticleSpecificationFlags.Contains(cFlagNo);        
        }
        else {            
            lRetVal = lIsInherited;
        }
        return lRetVal;
    }
    public override __Array Get(string cFlagNo) {
        __Array aRetVal;
        // The tablename value is 'article_data' for the article's own rows, which matches
        // cDataTable in DynamicDerivedFieldDataCommon.Load. has_std_data is true only when the
        // parent has a matching row and the row is not inherited. parent_data_from points to the
        // parent row's inherited_from, falling back to the parent itself.
        string cSQL  = "SELECT d.*, f.type, CASE WHEN d.inherited_from IS NULL THEN 'article_data' ELSE 'inherited_data' END AS tablename, f.read_only, parent_data.article_id IS NOT NULL AND d.inherited_from IS NULL AS has_std_data, parent_data.text_data AS std_text_data, parent_data.numeric_data AS std_numeric_data, parent_data.logical_data AS std_logical_data, parent_data.html_data AS std_html_data, inherited_from.article_func_no AS inherited_from_article_func_no, parent_data_from.article_func_no AS parent_data_from_article_func_no FROM article_data d NATURAL JOIN article_field f JOIN article a ON (a.article_id = d.article_id) LEFT JOIN article_data parent_data ON (parent_data.article_id = a.parent_id AND parent_data.flag_no = d.flag_no AND parent_data.group_no = d.group_no AND parent_data.group_element_no = d.group_element_no AND parent_data.field_no = d.field_no) LEFT JOIN article inherited_from ON (inherited_from.article_id = d.inherited_from) LEFT JOIN article parent_data_from ON (parent_data_from.article_id = COALESCE(parent_data.inherited_from, parent_data.article_id)) WHERE d.article_id=? ORDER BY flag_no, group_no, group_element_no, field_no";
        
        // The article id fills the single placeholder.
        aRetVal  = _Get(cFlagNo, cSQL, new __Array(new __Usual[]{(__Usual)((DBRecord)oItem).ID}));
        return aRetVal;
    }
}

}
