/*
 * Manages the change logs for components. GetLogQuery builds three SQL query parts that together
 * cover component log history. The first covers components with no standard component, plus log
 * rows whose component is no longer in the project. The second covers standard-component log rows
 * for fields the component has no data row of its own for. The third covers the component's own
 * log rows when it is based on a standard component. BuildLogRecord turns each returned row from
 * either component log table into a LogRecordSimple. DynFlagsForLog lists the flags the log window
 * offers, and LimitToObject narrows a search to one TdbComponent.
 */
namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	using System;
	using Torvoza.Galtenix.Library;
	using Languages;

	using Vulcan;
	using Vo.Library;

	using global::Library;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbComponent : LogRecordManagerSimpleLogs
	{
        public LogRecordManagerSimpleTdbComponent(Project oProject) : base(oProject)
        {
        }



		public override void BuildLogRecord(SQLQuery oQuery, string cLogTable, __Array aRes)
		{
			// Rows are matched by the literal 'tablename' column that GetLogQuery writes into each
			// SELECT, so the two names here must stay in step with those literals.
			if (cLogTable != "tdb_standard_component_log" && cLogTable != "tdb_component_log")
			{
				// if it's another log, the result should alraedy be added	
				return;
			}

			// The log_id column is cast straight to int, and the record is added to aRes only if
			// Load accepts the row.
			LogRecordSimple oLogRecordSimple = new LogRecordSimple((int)oQuery.FieldGetByName("log_id"), this.oProject, cLogTable, this.cLogName, false);

			if (oLogRecordSimple.Load(oQuery))
			{
				// Editability is decided per record from the current user's permission check, not
				// from the record itself.
				oLogRecordSimple.Editable = this.oProject.User.HasPermission(6, 2);
				VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oLogRecordSimple));
			}
		}



		/// <summary>
		/// Returns null rather than an empty array when the project has no window cache. Otherwise
		/// it returns the flags placed under spec, then component, then comp_and_sys, in that
		/// order. A flag returned under more than one placement is added once for each.
		/// </summary>
		public override __Array DynFlagsForLog
		{
			get
			{
				__Array aRes = new __Array(new __Usual[0]);

				Domain.DynGui.WindowCache oWindowCache = this.oProject.MidafenWindowCache;

				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oWindowCache)))
				{
					return null;
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("spec"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("component"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("comp_and_sys"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				return aRes;
			}
		}

		public override GetLogQueryInfo[] GetLogQuery(SearchViewWindowResult oRestriction)
		{
			GetLogQueryInfo[] aRes;
			string cSelectPart, cFromPart, cWherePart;
			// Single quotes are doubled so the log name can sit inside a SQL string literal; a
			// null name becomes an empty literal.
			string cLogNameSql = (this.cLogName ?? "").Replace("'", "''");


			// non standard
			cSelectPart = "SELECT COALESCE(c.component_number, 'id:'||log.component_id) as item_no, " +
				cFields + ", 'tdb_component_log' AS tablename , '" + cLogNameSql + "' as log_name, log.id as log_id, log.time ";

			// The LEFT JOIN keeps log rows whose component is gone from the project, and the c.id
			// IS NULL test below lets them through. Their item_no falls back to the raw id, so
			// component_id 42 shows as 'id:42'.
			cFromPart = "FROM tdb_component_log log LEFT JOIN tdb_component c ON (log.component_id = c.id AND c.project_id = ?) ";

			__Array aFromWhereParams = new __Array(new __Usual[0]);

			// Parameters are positional. The project number fills the ? in the JOIN, and the
			// restriction's own parameters are appended after it to match the order of
			// placeholders in FROM, then WHERE.
			VulcanRTFuncs.Functions.AAdd(aFromWhereParams, oProject.Number); // parameter of JOIN

			cWherePart = " WHERE (c.standard_component_id IS NULL OR c.id IS NULL) ";

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				cWherePart += " AND " + oRestriction.WherePart;
				// A restriction may carry this placeholder token; each part swaps in its own
				// item_no expression, so the token resolves against component_id here and
				// standard_component_id in the second part.
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", cWherePart))
				{
					cWherePart = VulcanRTFuncs.Functions.StrTran(cWherePart, "REPLACE_WITH_OLD_FIELD_ID", "COALESCE(c.component_number, 'id:'||log.component_id)");
				}

				global::Library.Functions.AAppend(aFromWhereParams, oRestriction.WhereParams);
			}

			GetLogQueryInfo oRes = new GetLogQueryInfo();

			oRes.SelectPart = cSelectPart;
			oRes.FromPart = cFromPart;
			oRes.WherePart = cWherePart;
			oRes.FromWhereParams = aFromWhereParams;
			oRes.SelectParams = new __Array(new __Usual[0]);

			// standard component and name didn't change
			cSelectPart = "SELECT COALESCE(c.component_number, 'id:'||log.standard_component_id) as item_no, " +
				cFields + ", 'tdb_standard_component_log' AS tablename , '" + cLogNameSql + "' as log_name, log.id as log_id, log.time ";

			// This inner join matches one standard log row against every component in the project
			// built on that standard component, so one row can appear once for each such
			// component.
			cFromPart = "FROM tdb_standard_component_log log JOIN tdb_component c ON (log.standard_component_id = c.standard_component_id AND c.project_id = ?) ";

			aFromWhereParams = new __Array(new __Usual[0]);

			VulcanRTFuncs.Functions.AAdd(aFromWhereParams, oProject.Number); // parameter of JOIN

			// A standard log row is shown for a component only if that component has no data row
			// of its own for the same flag, group, group element and field.
			cWherePart = " WHERE c.standard_component_id IS NOT NULL AND NOT EXISTS (SELECT * FROM tdb_data_component rd WHERE flag_no=log.flag_no AND group_no=log.group_no AND group_element_no=log.group_element_no AND field_no=log.field_no AND rd.component_id=c.id) ";

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				cWherePart += " AND " + oRestriction.WherePart;
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", cWherePart))
				{
					cWherePart = VulcanRTFuncs.Functions.StrTran(cWherePart, "REPLACE_WITH_OLD_FIELD_ID", "COALESCE(c.component_number, 'id:'||log.standard_component_id)");
				}

				global::Library.Functions.AAppend(aFromWhereParams, oRestriction.WhereParams);
			}

			GetLogQueryInfo oRes2 = new GetLogQueryInfo();

			oRes2.SelectPart = cSelectPart;
			oRes2.FromPart = cFromPart;
			oRes2.WherePart = cWherePart;
			oRes2.FromWhereParams = aFromWhereParams;
			oRes2.SelectParams = new __Array(new __Usual[0]);


			// standard component, name changed 

			cSelectPart = "SELECT COALESCE(c.component_number, 'id:'||log.component_id) as item_no, " +
				cFields + ", 'tdb_component_log' AS tablename , '" + cLogNameSql + "' as log_name, log.id as log_id, log.time ";

			cFromPart = "FROM tdb_component_log log JOIN tdb_component c ON (log.component_id = c.id AND c.project_id = ?) ";

			// Each part gets a fresh parameter array, so the three results never share one array.
			aFromWhereParams = new __Array(new __Usual[0]);

			VulcanRTFuncs.Functions.AAdd(aFromWhereParams, oProject.Number); // parameter of JOIN

			cWherePart = " WHERE c.standard_component_id IS NOT NULL ";

			if (!VulcanRTFuncs.Functions.Empty(oRestriction.WherePart))
			{
				cWherePart += " AND " + oRestriction.WherePart;
				if (VulcanRTFuncs.Functions.InStr("REPLACE_WITH_OLD_FIELD_ID", cWherePart))
				{
					cWherePart = VulcanRTFuncs.Functions.StrTran(cWherePart, "REPLACE_WITH_OLD_FIELD_ID", "COALESCE(c.component_number, 'id:'||log.component_id)");
				}

				global::Library.Functions.AAppend(aFromWhereParams, oRestriction.WhereParams);
			}

			GetLogQueryInfo oRes3 = new GetLogQueryInfo();

			oRes3.SelectPart = cSelectPart;
			oRes3.FromPart = cFromPart;
			oRes3.WherePart = cWherePart;
			oRes3.FromWhereParams = aFromWhereParams;
			oRes3.SelectParams = new __Array(new __Usual[0]);


			// The caller receives the parts in this order: non-standard, inherited standard, and
			// the component's own rows.
			aRes = new GetLogQueryInfo[] { oRes, oRes2, oRes3 };

			return aRes;
		}



		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "TDBCOMPONENT"))
			{
				TdbComponent oTdbComponent = (TdbComponent)oLimitToObject;

				// The condition uses alias c, which all three FROM parts define. Its label shows
				// the component number.
				oRestriction.AddWhereCondition("AND", "c.id=?", new __Array(new __Usual[] { oTdbComponent.ID }), Language.GetLang("LANG_COMPONENT"), Language.GetLang("LANG_SEARCH_EQUALS"), oTdbComponent.Number);

				return true;
			}

			return false;
		}

	}
}
