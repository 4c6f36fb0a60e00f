/*
 * Holds one field value of an article's dynamic data in the article_data table and shows where it
 * came from. InitializeSettings keys the value on the article id and counts it as derived only
 * when the article has a parent article. Load first lets the common derived logic read the row. It
 * then adds the source article number to the tooltip and clears the from-standard flag. Revert
 * removes the overwritten value through a database function.
 */
using System;
using System.Linq;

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
    using Language = Languages.Language;
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public class ArticleFieldData:DynamicDerivedFieldData {
    public ArticleFieldData(SQLQuery oQuery, Project oProject, DBItem oItem):base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache) {
    }
    public ArticleFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
    public  override void InitializeSettings(DBItem oItem) {
        // When _CheckItem rejects the item for the ARTICLE symbol, nothing is configured here.
        if (!_CheckItem(oItem, new __Symbol("ARTICLE")))
            return;
        Article oA  = (Article)oItem;
        this.aIdParams = new __Array(new __Usual[]{(__Usual)"article_id"});
        this.aIdValues = new __Array(new __Usual[]{(__Usual)((DBRecord)oA).ID});
        this.cDataTable = "article_data";
        // Only articles with a parent compare their values against parent data.
        if(!(oA.ParentArticle == null))
            this.lIsDerived = true;        
        // Setting this to false stops GetSaveUpdate from deleting a value that equals its standard
        // value. GetSaveDelete then deletes such a value only when the standard value is empty.
        this.lDoDeleteIfDataEqualsStdData = false;
    }   
    public override bool Load(SQLQuery oQuery) {
        if (!base.Load(oQuery))
            return false;
        if (this.lIsDerived) {
            // Rows the base Load left unmarked, such as rows whose tablename is inherited_data,
            // get a plain "from <article number>" suffix from inherited_from_article_func_no.
            if (nMarkType == Infrastructure.DynGUI.MarkType.None) {
                cToolTipText += string.Format("{0} {1}", Language.GetLang("LANG_FROM"), ((CSQLQuery)oQuery).FieldGetStringByName("inherited_from_article_func_no"));
            }
            else if (nMarkType == Infrastructure.DynGUI.MarkType.Derived) {
                // For rows the base marked Derived (own, not read-only), the parent value's origin
                // is shown in parentheses, and only when that origin number is not empty.
                string from = ((CSQLQuery)oQuery).FieldGetStringByName("parent_data_from_article_func_no");
                this.lOverwritten = true;
                if (!VulcanRTFuncs.Functions.Empty(from))
                    cToolTipText += string.Format(" ({0} {1})", Language.GetLang("LANG_FROM"), from);
            }
            // This runs after base.Load, so it overrides the from-standard flag for every derived
            // article row. GetSaveUpdate and GetSaveDelete therefore never take their insert
            // branch for articles.
            this.lDataIsFromStandard = false;
        }
        return true;
    }
    public override void Revert() {
        __Array aParams;
        // The parameters must follow the placeholder order of delete_overwritten_article_data:
        // article id, flag, group, group element, field.
        aParams  = new __Array(new __Usual[]{});        
        VulcanRTFuncs.Functions.AAdd(aParams, this.aIdValues.__GetElement(0));
        VulcanRTFuncs.Functions.AAdd(aParams, FlagNo);
        VulcanRTFuncs.Functions.AAdd(aParams, GroupNo);
        VulcanRTFuncs.Functions.AAdd(aParams, GroupElementNo);
        VulcanRTFuncs.Functions.AAdd(aParams, FieldNo);
        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "select delete_overwritten_article_data(?,?,?,?,?)", aParams, new __Usual((object)null), false);
        // The query is closed straight away and no result is read.
        oQuery.Close();
    }
}

}
