/*
 * Loads up to 30 of the newest log rows for the record shown in this detail window, and hands
 * export requests to the list window holding those rows. Load asks the log record manager for one
 * query per log source and joins them with UNION ALL. It runs the combined query and has the
 * manager turn each row into list items.
 */
namespace Vo.ProjectLibrary
{
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vulcan;
using Vo.Library;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class SimpleLogViewWindow : DBItemDetailWindow
{
	public SimpleLogViewWindow(params Vulcan.__Usual[] args) : base(args) { }

	/// <summary>
	/// List window that shows the built log items and performs the Excel and Word exports.
	/// </summary>
	protected DBRecordListWindow2 oLogWin;
	protected __Symbol sNoAccess = new __Symbol("NO");

	protected LogRecordManagerSimpleLogs oLogRecordManager;

	public override bool Export2Excel()
	{
		bool lSuccess;
		lSuccess = oLogWin.Export2Excel();
		return lSuccess;
	}


	public override bool Export2Word()
	{
		bool lSuccess;
		lSuccess = oLogWin.Export2Word();
		return lSuccess;
	}


	public override bool Load(DBRecord oItem, bool lForceReload)
	{

		string cWhereClause = "";

		DBItem oItem2 = (DBItem)oItem;
		if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			oItem2.GetLastChanged(new __Usual[0]);
		}

		if (!base.Load(oItem, true))
		{
			return false;
		}

		// An empty record clears the list and counts as success without running any query.
		if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
		{
			oLogWin.Items = new __Array(new __Usual[0]);
			return true;
		}


		SearchViewWindowResult oSVWRes = new SearchViewWindowResult(0, oProject);
		string cNoAccess = (string)VulcanRTFuncs.Functions.IVarGet(oItem, (string)sNoAccess);

		// The item's value read through sNoAccess is bound as a parameter for the ILIKE match
		// rather than pasted into the SQL.
		oSVWRes.AddWhereCondition("AND", "REPLACE_WITH_OLD_FIELD_ID ILIKE ?", new __Array(new __Usual[] { cNoAccess }), "", "", "");
		GetLogQueryInfo[] aLogQueryInfos = oLogRecordManager.GetLogQuery(oSVWRes);

		__Array oParams = new __Array(new __Usual[0]);
		bool lisfirst = true;

		foreach (GetLogQueryInfo oLogQuery in aLogQueryInfos)
		{
			if (!lisfirst)
			{
				cWhereClause = cWhereClause + " UNION ALL ";
			}

			cWhereClause = cWhereClause + oLogQuery.SelectPart + " " + oLogQuery.FromPart + " " + oLogQuery.WherePart;

			// Select parameters come before from/where parameters for each query, matching the
			// order of the ? marks in the text. For two queries the order is select1, fw1,
			// select2, fw2.
			global::Library.Functions.AAppend(oParams, oLogQuery.SelectParams);
			global::Library.Functions.AAppend(oParams, oLogQuery.FromWhereParams);
			lisfirst = false;

		}


		// The ordering and limit apply to the whole union, so the result holds 30 rows at most
		// across all sources, newest first.
		cWhereClause = cWhereClause + " ORDER BY time DESC LIMIT 30";

		SQLQuery oQuery = new SQLQuery(oProject.Connection, cWhereClause, oParams, false);


		// On failure the list keeps its previous items.
		if (!oQuery.Success)
		{
			oQuery.Close();
			return false;
		}

		__Array oItems = new __Array(new __Usual[0]);
		string cRecordName = "";

		while (!oQuery.EOF)
		{
			// The tablename column tells BuildLogRecord which kind of log the row came from.
			cRecordName = (string)oQuery.FieldGetByName("tablename");
			oLogRecordManager.BuildLogRecord(oQuery, cRecordName, oItems);
			oQuery.Skip(1);
		}
		oQuery.Close();
		oLogWin.Items = oItems;
		return true;
	}

}

}
