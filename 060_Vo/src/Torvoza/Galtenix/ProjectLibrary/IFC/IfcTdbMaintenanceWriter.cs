/*
 * Exports TDB maintenance routines to the IFC model as tasks, then links each selected system and
 * component instance to its routines; these are the two phases that IfcTdbSupplementWriter drives.
 * Both phases build SQL only from the Id lists that are non-empty. System Ids are bound before
 * component Ids to match the order of the placeholders. When both lists are empty, each phase
 * succeeds without running a query.
 */
using System;
using Vulcan;
using Vo.Library;
using Functions = VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary.IFC.Helpers;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    public class IfcTdbMaintenanceWriter : IfcTdbSupplementWriter
    {
        /// <summary>
        /// Shown for both progress steps of the base class.
        /// </summary>
        protected override string GetProgressDescription
        {
            get
            {
                var result = Language.Language.GetLang("LANG_EXPORTING_MAINTENANCE_ROUTINES");
                return result;
            }
        }

        public IfcTdbMaintenanceWriter(Project oProject):base(oProject)
        {
        }

        protected override Boolean _IfcExportSupplementCore(__Usual aSystemIds, __Array aComponentIds)
        {
            Boolean result;
            string cSQL = "";
            string cLimitWhereClause = "";
            var aWhereParams = new __Array();

            var bIsFirstClause = false;

            // The CASE turns interval codes 'a', 'h' and 'c' into localized labels embedded as SQL
            // literals, and any other code gives empty text. Labels pass through _QuoteSqlText so
            // that an apostrophe in a translation stays inside its literal.
            cSQL = @"SELECT
    m.id,
    m.maintenance_routine AS name,
    m.maintenance_description AS description,
    COALESCE(m.responsible_staff, text '') as work_method, " +
    String.Format(@"CASE m.interval_type WHEN '{0}' THEN '{1}' WHEN '{2}' THEN '{3}' WHEN '{4}' THEN '{5}' ELSE text '' END AS task_type ",
        "a", _QuoteSqlText(Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_ACTION")),
        "h", _QuoteSqlText(Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_HOURS")),
        "c", _QuoteSqlText(Language.Language.GetLang("LANG_TDB_MAINTENANCE_INTERVAL_TYPE_CALENDER"))) +
    "FROM tdb_maintenance m " +
    "WHERE m.id IN (";

            // Append systems where clause
            if (Functions.ALen(aSystemIds) > 0)
            {
                cLimitWhereClause = @"s.id=? " + Functions.Replicate(@" OR s.id=?", Functions.ALen(aSystemIds) - 1);
                Functions.AEval(aSystemIds, new Codeblock(aId => Functions.AAdd(aWhereParams, aId)));
                cSQL += @"SELECT DISTINCT
    ms.maintenance_id AS id
FROM tdb_maintenance_system ms
JOIN tdb_system s ON (s.id = ms.system_id)
WHERE (" + cLimitWhereClause + ") ";
                bIsFirstClause = true;
            }

            // Append components where clause
            if (Functions.ALen(aComponentIds) > 0)
            {
                // UNION removes maintenance Ids that match both a system and a component, so each
                // routine is exported once.
                cSQL += !bIsFirstClause ? "" : "UNION ";
                cLimitWhereClause = @"c.id=? " + Functions.Replicate(@" OR c.id=?", Functions.ALen(aComponentIds) - 1);
                Functions.AEval(aComponentIds, new Codeblock(aId => Functions.AAdd(aWhereParams, aId)));
                cSQL += @"SELECT DISTINCT
    mc.maintenance_id AS id
FROM tdb_maintenance_component mc
JOIN tdb_component c ON (c.id = mc.component_id)
WHERE (" + cLimitWhereClause + ") ";
                bIsFirstClause = true;
            }

            cSQL += ")";
            // The flag is set only when a subquery was added; with none the statement would end in
            // "IN ()", so the query is skipped and true returned.
            result = !bIsFirstClause || _UpdateModelUsingQueryFunction(cSQL, aWhereParams, "galteNix.midafen_maintenance", new __Array(), "UpdateOrCreateIfcTasks");

            return result;
        }

        protected override Boolean _IfcBindSupplementToMidafenObjects(__Usual aSystemIds, __Array aComponentIds)
        {
            Boolean result;
            string cSQL = "";
            string cLimitWhereClause = "";
            var aWhereParams = new __Array();

            var bIsFirstClause = false;

            // Append systems where clause
            if (Functions.ALen(aSystemIds) > 0)
            {
                cLimitWhereClause = @"s.id=? " + Functions.Replicate(@" OR s.id=?", Functions.ALen(aSystemIds) - 1);
                Functions.AEval(aSystemIds, new Codeblock(aId => Functions.AAdd(aWhereParams, aId)));
                // One row per system GUID with its maintenance Ids as text. Because of the left
                // joins, a system without routines still gets a row, with an array holding a
                // single empty string.
                cSQL += @"SELECT
    s.guid as objectGuid,
    array_agg(COALESCE(CAST(m.id AS text), text '')) as relatedObjectIds
FROM tdb_system s 
    LEFT JOIN tdb_maintenance_system ms ON (s.id = ms.system_id)  
    LEFT JOIN tdb_maintenance m ON (m.id = ms.maintenance_id)
WHERE (" + cLimitWhereClause + ") " +
"GROUP BY s.guid ";

                bIsFirstClause = true;
            }

            // Append components where clause
            if (Functions.ALen(aComponentIds) > 0)
            {
                // UNION ALL keeps the rows of both halves as they are, without removing
                // duplicates.
                cSQL += !bIsFirstClause ? "" : "UNION ALL ";
                cLimitWhereClause = @"c.id=? " + Functions.Replicate(@" OR c.id=?", Functions.ALen(aComponentIds) - 1);
                Functions.AEval(aComponentIds, new Codeblock(aId => Functions.AAdd(aWhereParams, aId)));
                // Grouped per import-instance GUID, so each IFC instance of a component gets its
                // own row, again with an empty-string entry when the component has no routines.
                cSQL += @"SELECT
    imp.instance_guid as objectGuid,
    array_agg(COALESCE(CAST(m.id AS text), text '')) as relatedObjectIds
FROM tdb_component_import_instances imp
    JOIN tdb_component c ON (imp.component = c.id)
    LEFT JOIN tdb_maintenance_component mc ON (c.id = mc.component_id)
    LEFT JOIN tdb_maintenance m ON (m.id = mc.maintenance_id)
WHERE (" + cLimitWhereClause + ")" +
"GROUP BY imp.instance_guid ";
                bIsFirstClause = true;
            }

            result = !bIsFirstClause || _UpdateModelUsingQueryFunction(cSQL, aWhereParams, "galteNix.objects_relationships",
                new __Array(new __Usual[] {"IfcTask", "IfcRelAssignsToProcess", "TaskId", "RelatingProcess", "MIDAFEN objects (systems/components) assigned to task", true}),
                "BindRelatedObjects");

            return result;
        }

        private static string _QuoteSqlText(string cText)
        {
            // Doubles single quotes for use inside an SQL string literal, so "it's" becomes
            // "it''s"; null gives an empty string.
            return cText == null ? "" : cText.Replace("'", "''");
        }
    }
}
