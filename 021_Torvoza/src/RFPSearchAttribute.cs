/*
 * Builds the SQL join and picks the field for a room search on a room data sheet field.
 * GetFromJoinClause appends five bind values to the caller's parameter array and returns a join on
 * a per-field alias. GetSearchAttribute lets the user pick a field in a selector dialog and wraps
 * it in a new attribute, or returns null.
 */
using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Library;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static Library.Functions;

public partial class RFPSearchAttribute : DynamicFieldSearchAttribute
{
    public override string GetFromJoinClause(__Array aParams)
    {
        string result;
        string owningField = "";

        // The five values are appended in the same order as the five ? placeholders in the
        // returned join, so reordering these lines binds the wrong values.
        AAdd(aParams, oFieldCache.FlagNo);
        AAdd(aParams, oFieldCache.GroupNo);
        AAdd(aParams, oFieldCache.GroupElementNo);
        AAdd(aParams, oFieldCache.FieldNo);
        AAdd(aParams, oProject.Number);
        // The alias is the prefix followed by the field's four numbers, so each selected field
        // gets its own alias in the query.
        owningField = cDynAliasPrefix + oFieldCache.FlagNo + oFieldCache.GroupNo + oFieldCache.GroupElementNo + oFieldCache.FieldNo;

        // Both %1 and %2 become the same alias; rows of the room data call join to the room table
        // aliased r through their room column.
        result = StringMergeArray("get_all_rfp_data_in_project(?,?,?,?,?) AS %1 ON (r.id = %2.room)", new __Array(owningField, owningField));

        return result;
    }

    public override DynamicFieldSearchAttribute GetSearchAttribute(Vulcan.VO.Window oOwnerWin)
    {

        DynamicFieldSearchAttribute result;
        RFPFieldTreeSelectorDialog oWin = new RFPFieldTreeSelectorDialog(oOwnerWin, oProject);
        oWin.Show(3);
        // A result of 1 counts as a confirmed choice, and a field must also have been selected;
        // any other outcome yields null.
        if (oWin.Result == 1 && !Empty(oWin.SelectedFieldCache))
        {
            result = new RFPSearchAttribute(oProject, "")
            {
                FieldCache = oWin.SelectedFieldCache
            };
        }
        else
        {
            result = null; 
        }
        return result;

    }
}
