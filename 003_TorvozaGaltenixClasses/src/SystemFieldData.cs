/*
 * Holds one field value of a system, stored in system_data and keyed by system_id. It derives
 * directly from DynamicFieldData, so there is no standard-value handling. Load only passes on the
 * base result, and Revert does nothing. The query-based constructor uses the article type window
 * cache.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;
using Infrastructure.DynGUI;

using Domain.DynGui;

using Library=Vo.Library;
using System.Runtime.InteropServices;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public class SystemFieldData:DynamicFieldData {
    public SystemFieldData(SQLQuery oQuery, Project oProject, DBItem oItem):base(oQuery, oProject, oItem, oProject.ArticleTypeWindowCache) {
    }
    public SystemFieldData(Domain.DynGui.FieldCache oFC, Project oProject, DBItem oItem):base(oFC, oProject, oItem) {
    }
    public  override void InitializeSettings(DBItem oItem) {
        // When _CheckItem rejects the item for the VULCANSYSTEM symbol, no id or table is
        // configured.
        if (!_CheckItem(oItem, new __Symbol("VULCANSYSTEM")))
            return;
        VulcanSystem oS  = (VulcanSystem)oItem;
        this.aIdParams = new __Array(new __Usual[]{(__Usual)"system_id"});
        this.aIdValues = new __Array(new __Usual[]{(__Usual)((DBRecord)oS).ID});
        this.cDataTable = "system_data";
    }   
    public override bool Load(SQLQuery oQuery) {
        if (!base.Load(oQuery))
            return false;               
        return true;
    }
    public override void Revert() {
    }
}

}
