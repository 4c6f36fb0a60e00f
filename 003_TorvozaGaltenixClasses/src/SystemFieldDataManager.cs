/*
 * Loads and creates the field values of one system. Get reads system_data joined with system_field
 * for the item's id and passes the rows to _Get. Create wraps each row or field cache in a
 * SystemFieldData bound to the current item. Elements are never marked, and there is no LoadById
 * override here.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

// not in root namespace, so we have to reference:
using Text = System.String;
using Vulcan;


using Languages;

using System.Runtime.InteropServices;
using Library=Vo.Library;
using Vo.Library;
using Domain.DynGui;
using Domain.Services.DynGUI;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
public class SystemFieldDataManager:FieldDataManager {
    public override bool MarkElements {
        get {
            bool lRetVal  = false;
            return lRetVal;
        }
    }
    public override DynamicFieldData Create(SQLQuery oQuery) {
        DynamicFieldData retVal  = _Append(new SystemFieldData(oQuery, oProject, oItem));
        return retVal;
    }
    public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache) {
        DynamicFieldData retVal  = _Append(new SystemFieldData(oFieldCache, oProject, oItem));
        return retVal;
    }
    public override __Array Get(string cFlagNo) {
        __Array aRetVal;
        // Unlike the article queries, the field definitions come from system_field, and the rows
        // are filtered by system_id.
        string cSQL  = "SELECT d.*, f.type FROM system_data d NATURAL JOIN system_field f WHERE system_id=? ORDER BY flag_no, group_no, group_element_no, field_no";
        aRetVal  = _Get(cFlagNo, cSQL, new __Array(new __Usual[]{(__Usual)((DBRecord)oItem).ID}));
        return aRetVal;
    }
    public SystemFieldDataManager(Project oProject) : base(oProject) { }
}

}
