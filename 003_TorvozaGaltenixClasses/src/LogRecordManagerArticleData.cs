/*
 * Turns rows of the article change log into log records for the log view. GetLogQuery builds a
 * query split into SELECT, FROM and WHERE parts and merges in the caller's search restriction. The
 * query joins log_article to the article view and to its flag, group, element and field label
 * tables. BuildLogRecord then wraps each returned row tagged log_article in a LogRecordArticle.
 * LimitToObject narrows the restriction to one article. GetFieldDataRevertLog reads back a single
 * log entry and takes the old value from the column that matches the field's type.
 */
using System;
using System.Linq;
using Vulcan;
using VulcanRTFuncs;
using Vo.Library;
using Torvoza.Galtenix.Library;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerArticleData : LogRecordManager
	{
        public LogRecordManagerArticleData(Project oProject) : base(oProject)
        {
        }

		#region Properties
        /// <summary>
        /// Article log records use the project's article type window cache.
        /// </summary>
        public override WindowCache WindowCache
        {
            get
            {
                WindowCache cRes = null;
                cRes = oProject.ArticleTypeWindowCache;
                return cRes;
            }
        }
        /// <summary>
        /// Names the view that the action values offered for this log are read from.
        /// </summary>
        public override string LogTableToGetActionsFrom
        {
            get
            {
                string cRes = "";
                cRes = "log_article_action_field_view";
                return cRes;
            }
        }
         #endregion

		#region Methods

        public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
        {
            LogRecordNew oRec;

            // Only rows tagged log_article are handled here. GetLogQuery selects that same literal
            // as tablename, so its own rows pass this check.
            if (cLogTable != "log_article")
            {
                return;
            }

            // The record id comes from the log_id alias in the select list, not from the article's
            // id column that a.* also returns.
            oRec = new LogRecordArticle((int)oQuery.FieldGetByName("log_id"), oProject, this.cLogTable, Languages.Language.GetLang("LANG_ARTICLE_LOG"));

            ((LogRecordArticle)oRec).IsFieldData = ((CSQLQuery)oQuery).FieldGetBoolByName("is_field_data");
            
            // IsFieldData is set from is_field_data before Load runs. A record is added to aRes
            // only if Load succeeds, and it is editable only with write permission on article
            // windows.
            if (oRec.Load(oQuery))
            {
                oRec.Editable = oProject.User.HasPermission((int)EnumWindowType.Article, (int)EnumPermissions.Write);
                Functions.AAdd(aRes, __Usual.op_Implicit(oRec));
            }
        }

        public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction)
        {
            GetLogQueryInfo[] aRes;
            string cSelectPart = "";
            string cFromPart = "";
            string cWherePart = "";
            __Array aFromWhereParams;
            string cFieldExpression = "";

            // Builds the text shown in the field column. When there is an action, the field is
            // appended after ' - ' if it is non-empty; for example 'X' and 'Price' give 'X -
            // Price'. When there is no action, each non-empty label of flag, group, element and
            // field is followed by ' - ' and the trailing run is trimmed; for example flag 'A' and
            // group 'B' give 'A - B - ', then 'A - B'. trim(trailing ...) strips any trailing
            // spaces and hyphens.
            cFieldExpression = "CASE WHEN action IS NOT NULL THEN log.action || CASE WHEN length(field) > 0 THEN ' - ' || field ELSE '' END "
                + "ELSE trim(trailing ' - ' from "
                    + "CASE WHEN length(flag.name) > 0 THEN flag.name || ' - ' ELSE '' END || "
                    + "CASE WHEN length(group_rel.group_label) > 0 THEN group_rel.group_label || ' - ' ELSE '' END || "
                    + "CASE WHEN length(element.group_element_label) > 0 THEN element.group_element_label || ' - ' ELSE '' END || "
                    + "CASE WHEN length(FIELD.field_label) > 0 THEN FIELD.field_label || ' - ' ELSE '' END"
                    + ") "
                + "END ";

            // Adds derived columns besides the article columns: the tender level name, whether any
            // file is mapped to the article, and its image count. is_field_data is true exactly
            // when log.flag_no is not null.
            cSelectPart = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count "
                + ", 'log_article' as tablename "
                + ", log.id as log_id, log.time, log.username, log.old_value, log.new_value, log.note "
                + ", log.flag_no IS NOT NULL as is_field_data ";
            cSelectPart += ", log.change_list, cl.name as cl_name ";

            cSelectPart += ", log.article_id, log.source, log.flag_no, log.group_no, log.group_element_no, log.field_no, " + cFieldExpression + " as field, COALESCE(action, '') as action ";

            // Every join is LEFT, so a log row is kept even when its article or field definition
            // has no match. The label tables join on ever shorter prefixes of the flag, group,
            // element and field key.
            cFromPart = "FROM log_article log " +
                        "LEFT JOIN article_all_view a USING (article_id) " +
                        "LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                        "LEFT JOIN article_field FIELD USING (flag_no, group_no, group_element_no, field_no)  " + 
                        "LEFT JOIN article_group_element element USING (flag_no, group_no, group_element_no) " +
                        "LEFT JOIN article_group group_rel USING (flag_no, group_no) LEFT JOIN article_flag flag USING (flag_no) ";
            cFromPart += " LEFT JOIN change_list cl ON cl.ID = log.change_list ";


            // Placeholders bind in text order, so parameters are appended in the same order as
            // their fragments: restriction FROM, then LEFT FROM, then WHERE.
            aFromWhereParams = new __Array(new __Usual[0]);
            cFromPart += oRestriction.FromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.FromParams);

            cFromPart += oRestriction.LeftFromPart;
            global::Library.Functions.AAppend(aFromWhereParams, oRestriction.LeftFromParams);

            // With a blank restriction no WHERE clause is emitted and WhereParams are not added.
            if (!String.IsNullOrWhiteSpace(oRestriction.WherePart))
            {
                cWherePart += " WHERE " + oRestriction.WherePart;
                global::Library.Functions.AAppend(aFromWhereParams, oRestriction.WhereParams);
            }

            // Always returns a single query part. SelectParams is empty because this select list
            // has no placeholders.
            aRes = new GetLogQueryInfo[1];
            aRes[0] = new GetLogQueryInfo();
            aRes[0].SelectPart = cSelectPart;
            aRes[0].FromPart = cFromPart;
            aRes[0].WherePart = cWherePart;
            aRes[0].FromWhereParams = aFromWhereParams;
            aRes[0].SelectParams = new __Array(new __Usual[0]);

            return aRes;
        }

        /// <summary>
        /// Looks up one log_article row by the record's ID, together with the type of its
        /// article_field. Returns null, after closing the query, when the query fails or finds no
        /// row.
        /// </summary>
        public virtual FieldDataRevertLogRecord GetFieldDataRevertLog(LogRecordArticle oForLogRecord)
        {
            FieldDataRevertLogRecord oRec;
            SQLQuery oQuery;

            oQuery = new SQLQuery(oProject.Connection, "SELECT log.*, f.type FROM log_article log JOIN article_field f USING (flag_no, group_no, group_element_no, field_no) WHERE log.id = ?", new __Array(new __Usual[] { ((DBRecord)oForLogRecord).ID }), false);

            if (!((CSQLQuery)oQuery).Success || ((CSQLQuery)oQuery).EOF)
            {
                ((CSQLQuery)oQuery).Close();
                return null;
            }

            oRec = new FieldDataRevertLogRecord();

            // The key parts are read as strings, and the raw old_value text is kept beside the
            // typed old data.
            oRec.LogEntryId = ((CSQLQuery)oQuery).FieldGetIntByName("id");

            oRec.FlagNo = ((CSQLQuery)oQuery).FieldGetStringByName("flag_no");
            oRec.GroupNo = ((CSQLQuery)oQuery).FieldGetStringByName("group_no");
            oRec.GroupElementNo = ((CSQLQuery)oQuery).FieldGetStringByName("group_element_no");
            oRec.FieldNo = ((CSQLQuery)oQuery).FieldGetStringByName("field_no");

            oRec.LogOldValue = ((CSQLQuery)oQuery).FieldGetStringByName("old_value");
           
            // The field type picks the column that holds the old value. 'N' reads old_numeric_data
            // as a float, 'l' reads old_logical_data as a logical, 'X' reads old_html_data as a
            // string, and every other type reads old_text_data as a string.
            switch (global::Library.Functions.FromDBToString(oQuery.FieldGetByName("type")))
            {
                case "N":
                    oRec.OldData = global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName("old_numeric_data"));
                    break;
                case "l":
                    oRec.OldData = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName("old_logical_data"));
                    break;
                case "X":
                    oRec.OldData = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("old_html_data"));
                    break;
                default:
                    oRec.OldData = global::Library.Functions.FromDBToString(oQuery.FieldGetByName("old_text_data"));
                    break;
            }

            return oRec;
        }

        public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
        {
            Article oArticle;

            // Only ARTICLE objects are handled. Unless a restriction was already added, it adds
            // a.article_id = ? with display labels and the article number. It returns true for any
            // article even when nothing is added, and false for every other object without
            // touching the restriction.
            if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "ARTICLE"))
            {
                if (!lRestrictionAdded)
                {
                    oArticle = (Article)oLimitToObject;
                    oRestriction.AddWhereCondition("AND", "a.article_id=?", new __Array(new __Usual[] { ((DBRecord)oArticle).ID }), Languages.Language.GetLang("LANG_ARTICLE_NO"), Languages.Language.GetLang("LANG_SEARCH_EQUALS"), oArticle.ArticleNumber);
                }
                return true;
            }
            return false;
        }
		#endregion
	}
}
