/*
 * Hosts a dialog where the user picks which logs to search and sets filter groups, keeps a live
 * text summary of the chosen logs and restrictions, and runs the combined log query. The owner
 * fills aFilterGroups through SetFilterGroups, and oSearchGroup through SetSearchGroup, before
 * DrawGroups lays out the log-type combo box, each group, the search button and the description.
 * Control events redraw the group that owns the changed combo box, shift the groups below it with
 * MoveGroup and refresh the summary with UpdateRestrictionDesc. GetLogRecords merges every group's
 * LogRecordManager queries into one UNION ALL statement. It first counts rows by age, so it can
 * offer a narrower date range when the result is large.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Languages;
using RT = VulcanRTFuncs.Functions;
using Lib = Library.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;

namespace Vo.ProjectLibrary
{
	public class LogFilterDialog : Vulcan.VO.DialogWindow
	{
		/// <summary>
		/// Standard Win32 MessageBox style flags and return codes, used for the large-result prompt
		/// in GetLogRecords.
		/// </summary>
		private const uint MB_YESNOCANCEL = 0x3u;
		private const uint MB_ICONQUESTION = 0x20u;
		private const int IDCANCEL = 2;
		private const int IDYES = 6;

		protected Project oProject;
		protected PushButton oSearchButton;
		protected FixedText oFilterDesc;
		/// <summary>
		/// Set only when the owner passed to the constructor is a LogViewWindowItem; otherwise it
		/// stays null.
		/// </summary>
		protected LogViewWindowItem oLogViewWindow;
		/// <summary>
		/// Created in DrawGroups and kept so ListBoxSelect can recognise events from the log-type
		/// combo box.
		/// </summary>
		protected Vulcan.VO.ComboBox oSelectLogsCB;
		/// <summary>
		/// Filter groups in on-screen order from top to bottom; RedrawGroup and MoveGroup address
		/// them by 1-based index.
		/// </summary>
		protected __Array aFilterGroups;
		/// <summary>
		/// One-shot flag set just before GetLogRecords calls itself after narrowing the date range,
		/// so the nested call skips the count query and clears the flag.
		/// </summary>
		protected bool lSkipQueryForBigResult;
		protected int nFilterDialogWidth;
		protected LogFilterGroupWithSearch oSearchGroup;

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void AdvancedSearch(params __Usual[] args)
		{
			// Needs oSearchGroup to have been set through SetSearchGroup.
			oSearchGroup.AdvancedSearch(this);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void ClearAdvancedSearch(params __Usual[] args)
		{
			oSearchGroup.ClearAdvancedSearch();

			if (oSearchGroup.HasOnlyClearButton)
			{
				// Finds the search group's 1-based position so the groups after it move up by its
				// height and fill the gap it leaves. If it is not found, the result is 0 and
				// MoveGroup starts from the first group.
				uint nIndex = RT.AScanExact(aFilterGroups, __Usual.op_Implicit(oSearchGroup));
				oSearchGroup.Hide();
				MoveGroup(nIndex + 1, (int)oSearchGroup.BoundingBox.Height);
			}

			UpdateRestrictionDesc();
		}

		/// <summary>
		/// Redraws one group in place and shifts the groups after it by however far its bottom edge
		/// moved. Y grows upward here, because DrawGroups lowers nTop for each row. So a group
		/// whose bottom goes from 300 to 260 gives nDiffY -40, and every later group moves down by
		/// 40.
		/// </summary>
		public virtual void RedrawGroup(uint nFilterGroupIndex, Vulcan.VO.ComboBox oCB)
		{
			uint nGroupLen = RT.ALen(aFilterGroups);
			if (nFilterGroupIndex < 1 || nFilterGroupIndex > nGroupLen)
			{
				Lib.DebugOutput("ERROR. group index out of bounce");
				return;
			}

			LogFilterGroup oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nFilterGroupIndex - 1));
			int nDiffY = 0;

			// The bottom is captured before Draw, which may change the group's height.
			int nTop = (int)oFilterGroup.BoundingBox.Bottom;

			oFilterGroup.Draw((int)oFilterGroup.BoundingBox.Left, (int)oFilterGroup.BoundingBox.Top, oCB, this);

			nDiffY = (int)oFilterGroup.BoundingBox.Bottom - nTop;

			if (nDiffY != 0)
			{
				MoveGroup(nFilterGroupIndex + 1, nDiffY);
			}

			UpdateRestrictionDesc();
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oDE" })]
		public override __Usual DateTimeSelectionChanged(params __Usual[] args)
		{
			__Usual oDE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oDE = args[0];
			}
			base.DateTimeSelectionChanged(oDE);
			// The summary is refreshed only for events that carry a control.
			if (!RT.Empty(oDE) && !RT.Empty(RT.IVarGet(__Usual.ToObject(oDE), "Control")))
			{
				UpdateRestrictionDesc();
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Must be set before DrawGroups, which decides from this array's length whether the dialog
		/// starts empty.
		/// </summary>
		public virtual __Array SetFilterGroups
		{
			set
			{
				aFilterGroups = value;
			}
		}

		/// <summary>
		/// Lays out the whole dialog from top to bottom; nTop starts just below the canvas top and
		/// drops past each drawn row.
		/// </summary>
		public virtual void DrawGroups(string cSelectedLogType)
		{
			this.Size = new Dimension(nFilterDialogWidth, 500);

			DrawerProperties oProps = new DrawerProperties();
			oProps.DrawBorder = true;
			oProps.BorderLabel = Language.GetLang("LANG_LOGS");
			oProps.ColumnWidth = new __Array(new __Usual[] { 85 });
			oProps.GroupWidth = nFilterDialogWidth - 25;

			int nLeft = 5;
			int nTop = (int)(RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Top") - 5);
			// With no filter groups yet, an instruction line is added, and the search button and
			// description are created but left hidden.
			bool lIsFirst = RT.ALen(aFilterGroups) == 0;

			DynamicGUIDrawer oGaltenix = new DynamicGUIDrawer(__Usual.op_Implicit(oProps));

			__Array aChoices = new __Array(new __Usual[0]);
			RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_CHOOSE"), "ENUM_LOG_VIEW_TYPE_NONE" }));

			// Each log type is offered only when the matching user right value is below 4; the
			// "choose" placeholder entry is always first.
			if ((int)oProject.User.RoomRights < 4)
			{
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_ROOM"), "ENUM_LOG_VIEW_TYPE_ROOM" }));
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_STANDARD_ROOM"), "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM" }));
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_ZONES"), "ENUM_LOG_VIEW_TYPE_ZONE" }));
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_FUNCTION_PROGRAM"), "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM" }));
			}

			if ((int)oProject.User.EquipmentRights < 4)
			{
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_ARTICLE"), "ENUM_LOG_VIEW_TYPE_ARTICLE" }));
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_EXISTING_EQUIPMENT"), "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT" }));
			}

			if ((int)oProject.User.TenderRights < 4)
			{
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_PURCHASE"), "ENUM_LOG_VIEW_TYPE_PURCHASE" }));
			}

			if ((int)oProject.User.TdbRights < 4)
			{
				RT.AAdd(aChoices, new __Array(new __Usual[] { Language.GetLang("LANG_MIDAFEN_SHORT"), "ENUM_LOG_VIEW_TYPE_MIDAFEN" }));
			}

			if (lIsFirst)
			{
				oGaltenix.Add(Language.GetLang("LANG_CHOOSE_LOGS_TO_SEARCH"));
			}

			GUIElementComboBox oSelectLogs = new GUIElementComboBox(aChoices, 4, __Usual._NIL, __Usual._NIL, false);
			oSelectLogs.DefaultVal = cSelectedLogType;
			oGaltenix.Add(__Usual.op_Implicit(oSelectLogs));

			BoundingBox oBB;
			oBB = oGaltenix.Draw(this, new Point(nLeft, nTop));
			oSelectLogsCB = (Vulcan.VO.ComboBox)oSelectLogs.Control;
			nTop = (int)(nTop - (oBB.Height + 5));

			uint nGroupLen = RT.ALen(aFilterGroups);
			LogFilterGroup oFilterGroup;
			for (uint nOuter = 1; nOuter <= nGroupLen; nOuter++)
			{
				oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nOuter - 1));
				oFilterGroup.DrawerProperties = oProps;
				oFilterGroup.Draw(nLeft, nTop, null, this);
				nTop = (int)oFilterGroup.BoundingBox.Bottom;
			}

			// The button and description are placed relative to the bottom of the last group.
			// MoveGroup later shifts both by the same amount as the groups.
			oSearchButton = new PushButton(this, -1, new Point(oBB.Right - 100, nTop - 30), new Dimension(100, 20), "", 65537);
			oSearchButton.HyperLabel = new HyperLabel(new __Symbol("SEARCHLOG"), Language.GetLang("LANG_SEARCH"), Language.GetLang("LANG_SEARCH"));

			oFilterDesc = new FixedText(this, -1, new Point(oBB.Left, nTop - 135), new Dimension(oBB.Width, 100));
			oFilterDesc.OwnerAlignment = 1152u;

			if (!lIsFirst)
			{
				oSearchButton.Show();
				oFilterDesc.Show();
			}

			// Needs the oFilterDesc created just above.
			UpdateRestrictionDesc();
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oCE" })]
		public override __Usual EditChange(params __Usual[] args)
		{
			__Usual oCE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oCE = args[0];
			}
			base.EditChange(oCE);
			// The summary is refreshed only when the event's control is not null.
			if (__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oCE), "Control")) != null)
			{
				UpdateRestrictionDesc();
			}
			return __Usual._NIL;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Array GetLogRecords(params __Usual[] args)
		{
			__Array aRecords;
			__Array aLogs;
			SearchViewWindowResult oRestriction;
			string cTxtSql;
			string cCountSql;
			string cWhereSql = "";
			string cTableName = "";
			__Array aWhereParams;
			__Array aWhereCountParams;
			uint nMax;

			// nMaxResult is the row count at or above which a narrower window is offered. nDelta
			// is the row count at or below which a window is too small to narrow to.
			int nMaxResult = 750;
			int nDelta = 10;

			int nResult;
			int nCount7;
			int nCount30;
			int nCount90;
			int nCount365;
			int nCount = 0;
			int nEntryType;

			oRestriction = GetRestriction();

			aLogs = GetLogsToSearch();

			nMax = RT.ALen(aLogs);

			if (nMax == 0)
			{
				Lib.DebugOutput("error - no logs to search from!");
				return new __Array(new __Usual[0]);
			}

			cTxtSql = "";

			// The count query sums, over all UNION ALL parts, the total rows and the rows from the
			// last 7, 30, 90 and 365 days, with the parts wrapped in a derived table.
			cCountSql = "SELECT sum(tot_count) as tot_count, sum(count_7) as count_7, sum(count_30) as count_30, sum(count_90) as count_90, sum(count_365) as count_365 FROM (";
			cWhereSql = "SELECT count(*) as tot_count, count(case when time > CURRENT_DATE-7 THEN 1 ELSE NULL END) as count_7, count(case when time > CURRENT_DATE-30 THEN 1 ELSE NULL END) as count_30, count(case when time > CURRENT_DATE-90 THEN 1 ELSE NULL END) as count_90, count(case when time > CURRENT_DATE-365 THEN 1 ELSE NULL END) as count_365";

			aWhereParams = new __Array(new __Usual[0]);
			aWhereCountParams = new __Array(new __Usual[0]);
			bool lIsFirst = true;

			for (uint nIndex = 1; nIndex <= nMax; nIndex++)
			{
				LogRecordManager oRecordManager = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nIndex - 1));

				GetLogQueryInfo[] aTmp = oRecordManager.GetLogQuery(oRestriction);

				foreach (GetLogQueryInfo oTmp in aTmp)
				{
					if (!lIsFirst)
					{
						cTxtSql += " UNION ALL ";
						cCountSql += " UNION ALL ";
					}

					cTxtSql += oTmp.SelectPart + " " + oTmp.FromPart + " " + oTmp.WherePart;
					// Parameters are appended in placeholder order: select part first, then
					// from/where. The count query reuses only FromPart and WherePart, so it takes
					// only FromWhereParams.
					Lib.AAppend(aWhereParams, oTmp.SelectParams);
					Lib.AAppend(aWhereParams, oTmp.FromWhereParams);

					cCountSql += cWhereSql + " " + oTmp.FromPart + " " + oTmp.WherePart;
					Lib.AAppend(aWhereCountParams, oTmp.FromWhereParams);

					// This is checked against the accumulated data SQL, so once any part uses
					// purchase_occurrence it runs again for every later part. Each AScan replaces
					// only the first parameter equal to the marker string in that array.
					if (RT.At("purchase_occurrence(?,?,?)", cTxtSql) != 0)
					{
						int nPos = (int)RT.AScan(aWhereParams, "article-occurence-type");
						if (nPos > 0) aWhereParams.__SetElement("all-only-room", nPos - 1);
						nPos = (int)RT.AScan(aWhereParams, "article-occurence-restriction");
						if (nPos > 0) aWhereParams.__SetElement(1, nPos - 1);

						nPos = (int)RT.AScan(aWhereCountParams, "article-occurence-type");
						if (nPos > 0) aWhereCountParams.__SetElement("all-only-room", nPos - 1);
						nPos = (int)RT.AScan(aWhereCountParams, "article-occurence-restriction");
						if (nPos > 0) aWhereCountParams.__SetElement(1, nPos - 1);
					}

					lIsFirst = false;
				}
			}

			// don´t forget the end brackets and order by:
			cTxtSql += " ORDER BY time DESC";
			cCountSql += ") as counts";

			// query with count for summerized values:
			if (lSkipQueryForBigResult)
			{
				// The nested call after narrowing clears the flag so the next search counts again.
				lSkipQueryForBigResult = false;
			}
			else
			{
				SQLQuery oCountQuery = new SQLQuery(oProject.Connection, cCountSql, aWhereCountParams, false);
				if (!oCountQuery.Success)
				{
					oCountQuery.Close();
					return new __Array(new __Usual[0]);
				}

				nResult = Lib.FromDBToInt(oCountQuery.FieldGetByName("tot_count"));
				nCount7 = Lib.FromDBToInt(oCountQuery.FieldGetByName("count_7"));
				nCount30 = Lib.FromDBToInt(oCountQuery.FieldGetByName("count_30"));
				nCount90 = Lib.FromDBToInt(oCountQuery.FieldGetByName("count_90"));
				nCount365 = Lib.FromDBToInt(oCountQuery.FieldGetByName("count_365"));

				// Chooses the widest window that holds fewer than nMaxResult rows, or stops when
				// the next narrower window would hold nDelta rows or fewer. For example, a total
				// of 2000, with 1500 in 365 days, 800 in 90, 300 in 30 and 50 in 7, gives
				// nEntryType 30 and nCount 300.
				if (nResult < nMaxResult || nCount365 <= nDelta)
				{
					nEntryType = 0;
				}
				else if (nCount365 < nMaxResult || nCount90 <= nDelta)
				{
					nEntryType = 365;
					nCount = nCount365;
				}
				else if (nCount90 < nMaxResult || nCount30 <= nDelta)
				{
					nEntryType = 90;
					nCount = nCount90;
				}
				else if (nCount30 < nMaxResult || nCount7 <= nDelta)
				{
					nEntryType = 30;
					nCount = nCount30;
				}
				else
				{
					nEntryType = 7;
					nCount = nCount7;
				}

				// A window that already holds every row would not shrink the result, so no prompt
				// is shown.
				if (nCount >= nResult && nEntryType > 0)
				{
					nEntryType = 0;
				}

				if (nEntryType > 0)
				{
					// The message merges the total, the window in days, the rows in that window
					// and the total again, in that order.
					WarningBox oWarningBox = new WarningBox(this, Language.GetLang("LANG_MANY_ROWS"),
						Lib.StringMergeArray(Language.GetLang("LANG_MANY_LOG_ROWS_WARNING"), new __Array(new __Usual[] { nResult, nEntryType, nCount, nResult })));

					oWarningBox.TYPE = MB_YESNOCANCEL | MB_ICONQUESTION;
					int nReturn = (int)oWarningBox.Show();

					// Cancel returns nothing; No falls through and runs the full query.
					if (nReturn == IDCANCEL)
					{
						oCountQuery.Close();
						return new __Array(new __Usual[0]);
					}
					else if (nReturn == IDYES)
					{
						uint nMax2 = RT.ALen(aFilterGroups);
						for (uint nFilterIndex = 1; nFilterIndex <= nMax2; nFilterIndex++)
						{
							// Only the first date group found is used. It is redrawn when
							// ForceDataTypeFromToDate returns true, given the chosen day count,
							// and the search is run again with the count query skipped. Without a
							// date group, the full query runs.
							if (RT.IsInstanceOfUsual(aFilterGroups.__GetElement((int)nFilterIndex - 1), "LOGFILTERGROUPDATE"))
							{
								LogFilterGroupDate oDateGroup = (LogFilterGroupDate)__Usual.ToObject(aFilterGroups.__GetElement((int)nFilterIndex - 1));
								if (oDateGroup.ForceDataTypeFromToDate())
								{
									RedrawGroup(nFilterIndex, null);
								}

								oDateGroup.SetRollbackDays(nEntryType);
								UpdateRestrictionDesc();

								lSkipQueryForBigResult = true;
								return GetLogRecords();
							}
						}
					}
				}
			}

			// finalize the query
			SQLQuery oQuery = new SQLQuery(oProject.Connection, cTxtSql, aWhereParams, false);

			if (!oQuery.Success)
			{
				oQuery.Close();
				return new __Array(new __Usual[0]);
			}

			aRecords = new __Array(new __Usual[0]);

			// Each row is passed with its tablename column to every selected LogRecordManager, and
			// all of them share aRecords.
			while (!oQuery.EOF)
			{
				cTableName = (string)oQuery.FieldGetByName("tablename");
				for (uint nIndex = 1; nIndex <= nMax; nIndex++)
				{
					LogRecordManager oRecordManager = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nIndex - 1));
					oRecordManager.BuildLogRecord(oQuery, cTableName, aRecords);
				}
				oQuery.Skip(1);
			}

			return aRecords;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Array GetLogsToSearch(params __Usual[] args)
		{
			__Array aOutLogs;

			aOutLogs = new __Array(new __Usual[0]);

			uint nGroupLen = RT.ALen(aFilterGroups);
			for (uint nIndex = 1; nIndex <= nGroupLen; nIndex++)
			{
				LogFilterGroup oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nIndex - 1));
				Lib.AAppend(aOutLogs, oFilterGroup.GetLogs());
			}

			return aOutLogs;
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual SearchViewWindowResult GetRestriction(params __Usual[] args)
		{
			SearchViewWindowResult oWhere = new SearchViewWindowResult(0, oProject);

			uint nGroupLen = RT.ALen(aFilterGroups);
			for (uint nIndex = 1; nIndex <= nGroupLen; nIndex++)
			{
				LogFilterGroup oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nIndex - 1));
				oFilterGroup.GetRestriction(oWhere);
			}

			return oWhere;
		}

		public LogFilterDialog(__Usual oOwner, Project oProject, int nFilterDialogWidth)
			: base(oOwner, "IDD_DEFDLG", false)
		{
			if (RT.IsInstanceOfUsual(oOwner, "LOGVIEWWINDOWITEM"))
			{
				oLogViewWindow = (LogViewWindowItem)__Usual.ToObject(oOwner);
			}

			this.oProject = oProject;
			this.nFilterDialogWidth = nFilterDialogWidth;
			// Starts with no filter groups until SetFilterGroups replaces the array.
			aFilterGroups = new __Array(new __Usual[0]);
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
		public override __Usual ListBoxSelect(params __Usual[] args)
		{
			__Usual oControlEvent = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oControlEvent = args[0];
			}
			base.ListBoxSelect(oControlEvent);

			// A change of the log-type combo box is passed to the owning view window and returns
			// early, without refreshing the summary here.
			ControlEvent oCtrlEvent = (ControlEvent)__Usual.ToObject(oControlEvent);
			if (RT.Empty(oCtrlEvent) || RT.Empty(__Usual.op_Implicit(oCtrlEvent.Control)))
			{
				return __Usual._NIL;
			}
			else if ((object)oCtrlEvent.Control == (object)oSelectLogsCB)
			{
				oLogViewWindow.SetLogViewType((string)oSelectLogsCB.Value, null, "");
				return __Usual._NIL;
			}

			// Finds the group whose CBControlsToGetEventsFrom holds the event's control; lIsDone
			// stops the outer loop after the first match.
			bool lIsDone = false;
			uint nGroupLen = RT.ALen(aFilterGroups);
			LogFilterGroup oFilterGroup;
			for (uint nOuter = 1; nOuter <= nGroupLen; nOuter++)
			{
				if (lIsDone)
				{
					break;
				}

				oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nOuter - 1));
				__Array aCbControls = oFilterGroup.CBControlsToGetEventsFrom;
				uint nGroupCBLen = RT.ALen(aCbControls);

				for (uint nInner = 1; nInner <= nGroupCBLen; nInner++)
				{
					if ((__Usual)oCtrlEvent.Control == aCbControls.__GetElement((int)nInner - 1))
					{
						lIsDone = true;
						RedrawGroup(nOuter, (Vulcan.VO.ComboBox)oCtrlEvent.Control);
						break;
					}
				}
			}

			UpdateRestrictionDesc();

			return __Usual._NIL;
		}

		/// <summary>
		/// Shifts the groups from nFilterGroupIndex to the end, along with the search button and
		/// description, by nDiffY. An index of one past the last group is accepted, so that only
		/// the button and description move.
		/// </summary>
		public virtual unsafe void MoveGroup(uint nFilterGroupIndex, int nDiffY)
		{
			uint nGroupLen = RT.ALen(aFilterGroups);

			if (nFilterGroupIndex < 1 || nFilterGroupIndex > nGroupLen + 1)
			{
				Lib.DebugOutput("ERROR. group index out of bounce");
				return;
			}

			// LockWindowUpdate holds back repainting of the dialog until it is released with null
			// at the end, so all the moves appear together.
			Win32.LockWindowUpdate(this.Handle());

			nGroupLen = RT.ALen(aFilterGroups);
			for (uint nIndex = nFilterGroupIndex; nIndex <= nGroupLen; nIndex++)
			{
				LogFilterGroup oFilterGroup = (LogFilterGroup)__Usual.ToObject(aFilterGroups.__GetElement((int)nIndex - 1));
				oFilterGroup.MoveY(nDiffY);
			}

			// Alignment is cleared while the origin is set by hand, then restored to the value
			// DrawGroups gave it.
			oFilterDesc.OwnerAlignment = 0;

			oSearchButton.Origin = new Point(RT.IVarGet(__Usual.ToObject(oSearchButton.Origin), "X"), RT.IVarGet(__Usual.ToObject(oSearchButton.Origin), "Y") + nDiffY);
			oFilterDesc.Origin = new Point(RT.IVarGet(__Usual.ToObject(oFilterDesc.Origin), "X"), RT.IVarGet(__Usual.ToObject(oFilterDesc.Origin), "Y") + nDiffY);

			oFilterDesc.OwnerAlignment = 1152u;

			Win32.LockWindowUpdate(null);
		}

		public virtual LogFilterGroupWithSearch SetSearchGroup
		{
			set
			{
				oSearchGroup = value;
			}
		}

		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual void UpdateRestrictionDesc(params __Usual[] args)
		{
			string cDesc = "";
			string cNoRest = "";
			__Array aLogs;
			SearchViewWindowResult oRestriction;

			aLogs = GetLogsToSearch();
			oRestriction = GetRestriction();

			cDesc = Language.GetLang("LANG_SEARCHING_LOGS_FOR") + ": " + "\r\n";
			uint nLogLen = RT.ALen(aLogs);
			for (uint nLogIndex = 1; nLogIndex <= nLogLen; nLogIndex++)
			{
				LogRecordManager oRecordManager = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)nLogIndex - 1));
				cDesc += (nLogIndex > 1 ? ", " : "") + oRecordManager.LogName;
			}
			cDesc += "\r\n\r\n";

			cNoRest = oRestriction.WhereConditionDescription;

			if (RT.Empty(cNoRest))
			{
				cDesc += Language.GetLang("LANG_NO_RESTRICTION") + "!";
			}
			else
			{
				cDesc += Language.GetLang("LANG_RESTRICTION") + "\r\n" + cNoRest;
			}

			oFilterDesc.TextValue = cDesc;
		}
	}
}
