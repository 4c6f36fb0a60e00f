/*
 * Builds a one-part SQL log query from fields and a from clause held in protected fields, and
 * turns matching rows into LogRecordSimple objects. GetLogQuery joins the restriction's from and
 * where pieces and may limit rows to the current project. It returns them as a single
 * GetLogQueryInfo. BuildLogRecord handles only rows belonging to this manager's unique log table.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Vo.Library;
using Domain.DynGui;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogRecordManagerSimpleLogs	: LogRecordManager {
        public LogRecordManagerSimpleLogs(Project oProject) : base(oProject)
        {
        }

		/// <summary>
		/// Column list and from clause placed in the query text as they stand.
		/// </summary>
		protected string cFields;
		protected string cFromClause;
		protected string cItemNoAttr;
		protected int nEditLogRecordPermissionGroup;

		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, Vulcan.__Array aRes) {
			// Rows from other log tables are skipped, so each manager builds records only for
			// LogTableUnique.
			if (cLogTable != LogTableUnique)
				return;
			var oLog = new LogRecordSimple((int)oQuery.FieldGetByName("log_id"), oProject, this.cLogTable, cLogName, lUseChangeList);
			if (oLog.Load(oQuery)) {
				// Editable comes from HasPermission with nEditLogRecordPermissionGroup and the
				// value 2. A record whose Load returns false is not added to aRes.
				oLog.Editable = oProject.User.HasPermission(nEditLogRecordPermissionGroup, 2);
				AAdd(aRes, Vulcan.__Usual.op_Implicit(oLog));
			}
			return ;
		}

		protected bool lUseChangeList;
		protected string cLimitLogToProjectAttrib;

		public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction) {
			dynamic aResult;
			var tempSelectPart = "";
			var tempFromPart = "";
			var tempWherePart = "";
			// The select text has a single ?, for the log name, so SelectParams holds only
			// cLogName.
			tempSelectPart = "SELECT " + cFields + ", ? as log_name, log.id as log_id, log.time ";
			Vulcan.__Array tempSelectParams = new Vulcan.__Array(new Vulcan.__Usual[] { cLogName });
			tempFromPart = cFromClause;
			Vulcan.__Array tempFromWhereParams = new Vulcan.__Array(new Vulcan.__Usual[] {});
			tempFromPart += oRestriction.FromPart;
			// Parameters are appended in the same order as the text they belong to. The order is
			// restriction from, left from, project number, then where, which matches the ? order
			// of FROM followed by WHERE.
			global::Library.Functions.AAppend(tempFromWhereParams, oRestriction.FromParams);
			tempFromPart += oRestriction.LeftFromPart;
			global::Library.Functions.AAppend(tempFromWhereParams, oRestriction.LeftFromParams);
			tempWherePart = "";
			if (!Empty(cLimitLogToProjectAttrib)) {
				// Keeps rows of this project or rows with no project. For example, attribute
				// log.project_id gives WHERE (log.project_id=? OR log.project_id IS NULL).
				tempWherePart = "WHERE (" + cLimitLogToProjectAttrib +"=? OR " + cLimitLogToProjectAttrib + " IS NULL)";
				AAdd(tempFromWhereParams, oProject.Number);
			}
			if (!Empty(oRestriction.WherePart)) {
				tempWherePart += ((Empty (tempWherePart)) ? "WHERE " : " AND ") + (string)(oRestriction.WherePart);
				// The marker REPLACE_WITH_OLD_FIELD_ID in the where text is replaced by the column
				// named in cItemNoAttr.
				if (InStr("REPLACE_WITH_OLD_FIELD_ID", tempWherePart))
					tempWherePart = StrTran(tempWherePart, "REPLACE_WITH_OLD_FIELD_ID", cItemNoAttr);
				global::Library.Functions.AAppend(tempFromWhereParams, oRestriction.WhereParams);
			}
			aResult = new GetLogQueryInfo[]
			{
				new GetLogQueryInfo()
			};
			aResult[0].SelectPart = tempSelectPart;
			
			aResult[0].FromPart = tempFromPart;
			
			aResult[0].WherePart = tempWherePart;
			aResult[0].FromWhereParams = tempFromWhereParams;
			aResult[0].SelectParams = tempSelectParams;
			return aResult;
		}
	}
}
