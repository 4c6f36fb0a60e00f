/*
 * Holds one field value of an existing article, stored in existing_article_data and keyed by
 * existing_article_id. It always counts as derived, so the common derived logic compares it
 * against the standard value that the manager's query supplies. It keeps the default
 * delete-when-equal rule, and Revert does nothing. The query-based constructor uses the article
 * type window cache.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;
using Infrastructure.DynGUI;
using Library = Vo.Library;
using System.Runtime.InteropServices;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public class ExistingArticleFieldData:DynamicDerivedFieldData {
    public override void Revert() {
    }

    public ExistingArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem):base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache) {
    }
    public ExistingArticleFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
    public  override void InitializeSettings(DBItem oItem) {
        if (!_CheckItem(oItem, new __Symbol("EXISTINGARTICLE")))
            return;
        ExistingArticle oEA  = (ExistingArticle)oItem;
        this.aIdParams = new __Array(new __Usual[]{(__Usual)"existing_article_id"});
        this.aIdValues = new __Array(new __Usual[]{(__Usual)((DBRecord)oEA).ID});
        this.cDataTable = "existing_article_data";
        // Every existing article value is compared with its standard, whatever the item's data.
        this.lIsDerived = true;
    }   
}

}
