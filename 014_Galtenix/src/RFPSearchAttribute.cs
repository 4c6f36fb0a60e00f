/*
 * Builds the SQL join and parameters for searching rooms by one dynamic field, and lets the user
 * pick that field. GetFromJoinClause appends five values to the caller's parameter array and
 * returns a join to a set-returning function, aliased by the field's numbers. GetSearchAttribute
 * opens a field-tree dialog and returns a new attribute bound to the chosen field cache, or null.
 */
using System;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Usual = Vulcan.__Usual;
using Array = Vulcan.__Array;

public partial class RFPSearchAttribute : DynamicFieldSearchAttribute
{
    public RFPSearchAttribute(Project oProject, string cName) : base(oProject, cName) { }

    public override string GetFromJoinClause(Array aParams)
    {
        string cRetVal;
        string cPropertyCode = "";

        // The order of these five values must match the five positional placeholders in the clause
        // below: flag, group, group element, field, project.
        Functions.AAdd(aParams, oFieldCache.FlagNo);
        Functions.AAdd(aParams, oFieldCache.GroupNo);
        Functions.AAdd(aParams, oFieldCache.GroupElementNo);
        Functions.AAdd(aParams, oFieldCache.FieldNo);
        Functions.AAdd(aParams, oProject.Number);
        // The alias is the prefix followed by the four numbers, so FlagNo 1, GroupNo 2,
        // GroupElementNo 3 and FieldNo 4 give the prefix plus "1234".
        cPropertyCode = string.Concat(cDynAliasPrefix, oFieldCache.FlagNo, oFieldCache.GroupNo, oFieldCache.GroupElementNo, oFieldCache.FieldNo);

        // %1 and %2 both become the alias, and the enclosing query must name its room table r for
        // the ON condition to resolve.
        cRetVal = Library.Functions.StringMergeArray("get_all_rfp_data_in_project(?,?,?,?,?) AS %1 ON (r.id = %2.room)", new Array(new Usual[] { cPropertyCode, cPropertyCode }));
        return cRetVal;
    }

    public override DynamicFieldSearchAttribute GetSearchAttribute(Window oOwnerWin)
    {
        DynamicFieldSearchAttribute oRetVal;
        RFPSearchAttribute oAttribute;
        RFPFieldTreeSelectorDialog oFieldTreeDialog = new RFPFieldTreeSelectorDialog(oOwnerWin, oProject);
        oFieldTreeDialog.Show(3);

        // A new attribute is made only when the dialog result is 1 and a field cache was chosen;
        // otherwise the caller gets null and must handle it.
        if ((oFieldTreeDialog.Result == 1) && !(Functions.Empty(Vulcan.__Usual.op_Implicit(oFieldTreeDialog.SelectedFieldCache))))
        {
            oAttribute = new RFPSearchAttribute(oProject, "");
            oAttribute.FieldCache = oFieldTreeDialog.SelectedFieldCache;
            oRetVal = oAttribute;
        }
        else
            oRetVal = null;

        return oRetVal;
    }

}
