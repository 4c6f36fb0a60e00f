/*
 * Loads and creates the field values of an existing article through the get_existing_article_data
 * database function. Each value becomes an ExistingArticleFieldData. Elements are always marked,
 * and the user's equipment rights decide whether the manager is read-only.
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
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public class ExistingArticleFieldDataManager:FieldDataManager, IExistingEquipmentFieldDataManager {
	public ExistingArticleFieldDataManager(Project oProject) : base(oProject)
	{
	}


    public override bool ReadOnly {
        get {
            // The rights value is compared as an int. For example, a value of 2 makes the manager
            // read-only, while 0 or 1 keeps it editable.
            bool lRetVal  = ((int)oProject.User.EquipmentRights ) > 1;
            return lRetVal;
        }
    }
    public override void LoadById(int nID) {
        // ExistingArticle is built from a usual array in this order: project, id, then null.
        this.Item = new ExistingArticle(new __Usual[]{new __Usual((object)oProject), (__Usual)nID, new __Usual((object)null)});
    }
    public override DynamicFieldData Create(SQLQuery oQuery) {
        DynamicFieldData retVal  = _Append(new ExistingArticleFieldData(oQuery, oProject, oItem));
        return retVal;
    }
    public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache) {
        DynamicFieldData retVal  = _Append(new ExistingArticleFieldData(oFieldCache, oProject, oItem));
        return retVal;
    }
    public override __Array Get(string cFlagNo) {
        __Array aRetVal;
        ExistingArticle oEA  = (ExistingArticle)oItem;
        // The function supplies the rows, with the item's id as its only argument.
        aRetVal  = _Get(cFlagNo, "SELECT * FROM get_existing_article_data(?) d NATURAL JOIN article_field f ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[]{(__Usual)((DBRecord)oEA).ID}));
        return aRetVal;
    }
    public override bool MarkElements {
        get {
            bool lRetVal  = true;
            return lRetVal;
        }
    }
}

}
