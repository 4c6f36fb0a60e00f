/*
 * Loads occurrence field values, either one occurrence at a time or for many managers in one
 * query. Get and LoadMultipleManagers read the same columns from occurrence_data joined with
 * article_field. Create feeds each row into an ArticleOccurrenceFieldData. The batch loader splits
 * a combined result set back onto the right managers and sets their lDataLoaded flags.
 */
using System;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

using Text = System.String;
using Vulcan;

using Languages;

using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Library=Vo.Library;
using Vo.Library;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
public class ArticleOccurrenceFieldDataManager:FieldDataManager { 
    public ArticleOccurrenceFieldDataManager(Project oProject) : base(oProject) { }

    public override DynamicFieldData Create(SQLQuery oQuery) {
        DynamicFieldData retVal  = _Append(new ArticleOccurrenceFieldData(oQuery, oProject, oItem));
        return retVal;
    }
    public override DynamicFieldData Create(Domain.DynGui.FieldCache oFieldCache) {
        DynamicFieldData retVal  = _Append(new ArticleOccurrenceFieldData(oFieldCache, oProject, oItem));
        return retVal;
    }
    public override __Array Get(string cFlagNo) {
        __Array retVal;
        // Get returns null, not an empty array, when there is no item or the item is not a
        // ROOMARTICLEOCCURRENCE instance.
        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem))) {
            retVal  = null;
        } else {
            if (!VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oItem), "ROOMARTICLEOCCURRENCE")) {
                retVal  = null;
            } else {
                retVal  = _Get(cFlagNo, "SELECT d.*, f.type FROM occurrence_data d NATURAL JOIN article_field f WHERE d.occurrence_id = ? ORDER BY flag_no, group_no, group_element_no, field_no", new __Array(new __Usual[]{(__Usual)this.OccurrenceId}));
            }
        }
        return retVal;
    }
    private int OccurrenceId {
        get {
            // This assumes oItem is a RoomArticleOccurrence; any other type makes the cast throw.
            int retVal  = ((RoomArticleOccurrence)oItem).OccurrenceID;
            return retVal;
        }
    }
    public override bool MarkElements {
        get {
            bool retVal  = false;
            return retVal;
        }
    }
    /// <summary>
    /// A null list and a list of only new items both count as success with no query.
    /// </summary>
    public static bool LoadMultipleManagers(IList<ArticleOccurrenceFieldDataManager> oManagersIn, Project oProject) {
        bool retVal;
        if (oManagersIn == null) {
            retVal = true;
        }
        else {
            var managers = new List<ArticleOccurrenceFieldDataManager>();
            foreach (var oManager in oManagersIn) {
                // New items are skipped, so their managers are neither cleared nor marked as
                // loaded.
                if (!oManager.Item.IsNew) {
                    managers.Add(oManager);
                }
            }
            
            if (managers.Count == 0) {
                retVal = true;
            }
            else {
                var paramArray = new __Array(new __Usual[] { });
                var query = new System.Text.StringBuilder();
                // The keys are occurrence ids as strings. A duplicate id among the managers makes
                // Dictionary.Add throw.
                var managersDict = new Dictionary<string, ArticleOccurrenceFieldDataManager>();
                query.Append("SELECT d.*, f.type FROM occurrence_data d NATURAL JOIN article_field f WHERE ");
                var firstRun = true;
                foreach (var oManager in managers) {
                    if (!firstRun)
                        query.Append("OR ");
                    firstRun = false;
                    // There is one placeholder per manager, joined by OR. For ids 5 and 9 this
                    // gives "WHERE (d.occurrence_id = ?) OR (d.occurrence_id = ?) ORDER BY ..."
                    // with the parameters [5, 9].
                    query.Append("(d.occurrence_id = ?) ");
                    VulcanRTFuncs.Functions.AAdd(paramArray, oManager.OccurrenceId);
                    managersDict.Add(VulcanRTFuncs.Functions.AsString(oManager.OccurrenceId), oManager);
                }        
                // Ordering by occurrence_id first keeps each occurrence's rows together, which the
                // loop below depends on to switch managers only once per occurrence.
                query.Append("ORDER BY occurrence_id, flag_no, group_no, group_element_no, field_no");
                var oQuery = new SQLQuery(oProject.Connection, query.ToString(), paramArray, false);
                if (!oQuery.Success) {
                    oQuery.Close();
                    retVal = false;
                } else {
                    ArticleOccurrenceFieldDataManager oCurrent = null;
                    while (!oQuery.EOF) {
                        int occId = oQuery.FieldGetIntByName("occurrence_id");
                        // When the occurrence id changes, the previous manager is marked loaded,
                        // and the next one has its old field data cleared before its rows are
                        // appended.
                        if (oCurrent == null || oCurrent.OccurrenceId != occId) {
                            if (oCurrent != null)
                                oCurrent.lDataLoaded = true;
                            var occIdStr = VulcanRTFuncs.Functions.AsString(occId);
                            if (!managersDict.ContainsKey(occIdStr)) {
                                // A row for an occurrence with no manager ends the load with false
                                // at once.
                                return false;
                            }
                            oCurrent = managersDict[occIdStr];
                            oCurrent.ClearDynamicFieldData();
                        }
                        oCurrent.Create(oQuery);
                        oQuery.Skip(1);
                    }
                    // The last group is marked here because the loop marks a manager only when the
                    // next occurrence begins. Managers that got no rows stay uncleared and
                    // unmarked.
                    if (oCurrent != null)
                        oCurrent.lDataLoaded = true;

                    oQuery.Close();
                    retVal = true;
                }
            }
        }
        return retVal;
    }
} // END CLASS

}
