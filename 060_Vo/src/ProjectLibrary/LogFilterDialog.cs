/*
 * Builds a log-search dialog: the user picks a log type in a combo box and sets filters in a stack
 * of filter groups, and the dialog then runs one combined SQL query over the logs those groups
 * select. The groups are handed in through SetFilterGroups and SetSearchGroup, and DrawGroups then
 * lays them out one below another with a search button and a text summary underneath.
 * GetLogsToSearch and GetRestriction collect logs and conditions from the groups.
 * UpdateRestrictionDesc and GetLogRecords both build on those two results. When a redraw or hide
 * changes a group's height, MoveGroup shifts the later groups, the button and the summary by the
 * same amount. Before fetching rows, GetLogRecords counts matches per period and may offer to
 * narrow a date group to a recent window.
 */
using System.Linq;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;

namespace ProjectLibrary{
public class LogFilterDialog : DialogWindow
{ 
	// Fields
	protected Torvoza.Galtenix.Classes.Project		oProject			;
	/// <summary>
	/// Created in DrawGroups below the last group; MoveGroup shifts it along with the groups.
	/// </summary>
	protected PushButton							oSearchButton		;
	/// <summary>
	/// UpdateRestrictionDesc writes into this summary, so DrawGroups has to have created it before
	/// any handler that refreshes the summary runs.
	/// </summary>
	protected FixedText								oFilterDesc			;
	protected LogViewWindowItem					oLogViewWindow;
	/// <summary>
	/// The log-type combo that DrawGroups creates; ListBoxSelect tells it apart from the combos
	/// inside filter groups.
	/// </summary>
	protected ComboBox							oSelectLogsCB		;
	/// <summary>
	/// Filter groups in top-to-bottom order. MoveGroup and RedrawGroup address them with 1-based
	/// indexes.
	/// </summary>
	protected __Array							aFilterGroups		;
	/// <summary>
	/// One-shot flag: set just before GetLogRecords calls itself after the user accepts a narrower
	/// date window, so that pass skips the count check, and cleared there.
	/// </summary>
	protected  bool							lSkipQueryForBigResult	;
	/// <summary>
	/// Dialog width; the drawer box and its groups are drawn 25 pixels narrower.
	/// </summary>
	protected int								nFilterDialogWidth	;
	/// <summary>
	/// ClearAdvancedSearch looks this group up in aFilterGroups, so it is expected to be one of
	/// those groups too.
	/// </summary>
	protected LogFilterGroupWithSearch			oSearchGroup;

	[ClipperCallingConvention(new string [] {})]
	public virtual void AdvancedSearch(params __Usual[] args) { 
		oSearchGroup.AdvancedSearch(this);
		return ; 
	}

	[ClipperCallingConvention(new string [] {})]
	public virtual void ClearAdvancedSearch(params __Usual[] args) { 
		// After clearing, a group left with only its clear button is hidden. The groups after it
		// are shifted by its height to close its space. If AScanExact does not find it, aLoc is 0
		// and every group is moved.
		uint aLoc;
		oSearchGroup.ClearAdvancedSearch();
		if (oSearchGroup.HasOnlyClearButton) {
			aLoc = VulcanRTFuncs.Functions.AScanExact(aFilterGroups,__Usual.op_Implicit(oSearchGroup));
			((LogFilterGroup)oSearchGroup).Hide();
			MoveGroup(aLoc + 1, (int)oSearchGroup.BoundingBox.Height);
		}		
		UpdateRestrictionDesc(); 
	}

//	This event will appear when one of the DateSelection objects has changed
	[ClipperCallingConvention(new string [] {"oDE"})]
	public override __Usual DateTimeSelectionChanged(params __Usual[] args) { 
		// A missing argument becomes NIL.
		__Usual oDE		= args == null || args.Length  < 1 ? __Usual._NIL  : args[0];
		
		base.DateTimeSelectionChanged(oDE);

		// Only events that carry a control refresh the summary.
		if (!VulcanRTFuncs.Functions.Empty(oDE) && !VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oDE), "Control"))) { 
			UpdateRestrictionDesc();
		}
		return __Usual._NIL; 
	}

	[ClipperCallingConvention(new string [] {"oCE"})]
	public override __Usual EditChange(params __Usual[] args) { 
		__Usual oCE		= args == null || args.Length  < 1 ? __Usual._NIL  : args[0];
		base.EditChange(oCE);
		// As with date changes, the summary is refreshed only when the event names a control.
		if (this != __Usual._NIL && VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") != __Usual._NIL) {
			UpdateRestrictionDesc();
		}
		return __Usual._NIL; 
	}

	/// <summary>
	/// Lays out the dialog from the top of the canvas: an optional hint, then the log-type combo
	/// inside a bordered drawer box, then each group under the previous one, then the button and
	/// summary. Y values shrink as items go down.
	/// </summary>
	public virtual void DrawGroups(string cSelectedLogType) { 
		
		this.Size		= new Dimension(nFilterDialogWidth, 500); 
		DrawerProperties	cDrawerProps	= new DrawerProperties();
		cDrawerProps.DrawBorder							= true ;
		cDrawerProps.BorderLabel						= Torvoza.Galtenix.Language.Language.GetLang("LANG_LOGS");//"LOGS";
		cDrawerProps.ColumnWidth						= new __Array(new __Usual[]{85});
		cDrawerProps.GroupWidth							= nFilterDialogWidth - 25;
		int					l		= 5;
		// Start 5 pixels below the top of the canvas area.
		int                 _lastY							= (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Top") - 5); 
		uint				n;
		uint				_cnt;
		LogFilterGroup		_fg;
		DynamicGUIDrawer dyDrawer							= new DynamicGUIDrawer(__Usual.op_Implicit(cDrawerProps)); 

		// With no groups only the hint and combo are useful, so the button and summary are left
		// hidden below.
		bool lFilterGroupsAreEmpty = VulcanRTFuncs.Functions.ALen(aFilterGroups) == 0;

		// The first entry lets the user choose no log type; each entry pairs display text with the
		// value passed on when it is selected.
		__Array aLogTypes = new __Array(new __Usual[]{
			new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE"),"ENUM_LOG_VIEW_TYPE_NONE"})});

		// Each rights value below 4 adds the log types for that area, so a user can see a
		// different set of types per area.
		if (oProject.User.RoomRights < 4) {
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_ROOM"),"ENUM_LOG_VIEW_TYPE_ROOM"}));
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_STANDARD_ROOM"),"ENUM_LOG_VIEW_TYPE_STANDARD_ROOM"}));
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_ZONES"),"ENUM_LOG_VIEW_TYPE_ZONE"}));
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_FUNCTION_PROGRAM"),"ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM"}));
		}
		if (oProject.User.EquipmentRights < 4) {
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE"),"ENUM_LOG_VIEW_TYPE_ARTICLE"}));
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_EXISTING_EQUIPMENT"),"ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT"}));
		}
		if (oProject.User.TenderRights < 4) {
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_PURCHASE"),"ENUM_LOG_VIEW_TYPE_PURCHASE"}));
		}
		if (oProject.User.TdbRights < 4) {
			VulcanRTFuncs.Functions.AAdd(aLogTypes, new __Array(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_MIDAFEN_SHORT"),"ENUM_LOG_VIEW_TYPE_MIDAFEN"}));
		}

		if (lFilterGroupsAreEmpty) {
			dyDrawer.Add(new __Usual[]{Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_LOGS_TO_SEARCH")});
		}

		GUIElementComboBox cbSelLogs = new GUIElementComboBox(aLogTypes, 4, __Usual._NIL, __Usual._NIL, false);
		// Preselects the type given by the caller.
		cbSelLogs.DefaultVal						= cSelectedLogType;
		dyDrawer.Add(new __Usual[]{__Usual.op_Implicit(cbSelLogs)});


		// The combo's underlying control only exists after the drawer has drawn it, which is why
		// oSelectLogsCB is read afterwards.
		BoundingBox bbox = dyDrawer.Draw(new __Usual[]{this, new Point(l, _lastY)});
		oSelectLogsCB								= (ComboBox)cbSelLogs.Control;

		// The first group starts 5 pixels below the drawer box.
		_lastY = (int)(_lastY - (bbox.Height + 5));
		n = (uint)VulcanRTFuncs.Functions.ALen(aFilterGroups);
		// Every group shares the drawer properties; each starts where the previous group's bottom
		// ended.
		for (_cnt = 1; _cnt <= n; ++_cnt) {
			_fg										= (LogFilterGroup)__Usual.ToObject(aFilterGroups[_cnt-1]);
			_fg.DrawerProperties					= cDrawerProps;
			_fg.Draw(l,  _lastY, null, this);
			_lastY									= (int)_fg.BoundingBox.Bottom;
		}
		// The button is 100 wide, right-aligned to the box and 30 below the last group; the
		// summary spans the box width, 100 high, 135 below the last group.
		this.oSearchButton							= new PushButton(new __Usual[] {this, -1, new Point(bbox.Right - 100, _lastY - 30), new Dimension(100, 20), "",65537});
		this.oSearchButton.HyperLabel				= new HyperLabel(new __Usual[] {new __Symbol("SEARCHLOG"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCH")});
		this.oFilterDesc							= new FixedText(new __Usual[] {this, -1, new Point(bbox.Left, _lastY - 135), new Dimension(bbox.Width, 100)});
		oFilterDesc.OwnerAlignment					= 1152u;

		// Both controls are shown only when there are filter groups.
		if (!lFilterGroupsAreEmpty) {
			oSearchButton.Show();
			oFilterDesc.Show();
		}
		UpdateRestrictionDesc();
	}

	[ClipperCallingConvention(new string [] {})]
	public virtual __Array GetLogRecords(params __Usual[] args) {
		__Array result;

		// Row thresholds for the date-window check below: under 750 rows is acceptable, 10 or
		// fewer means a window is too narrow to be worth using.
		int nLimitSmall		= 750;
		int nLimitLarge		= 10;

		SearchViewWindowResult cRestriction = GetRestriction();
		__Array aLogs			= GetLogsToSearch();
		uint nLogs = VulcanRTFuncs.Functions.ALen(aLogs);

		// With no logs selected nothing is queried and an empty array is returned.
		if (nLogs == 0) {
			Library.Functions.DebugOutput(new __Usual[] {"error - no logs to search from!"});
			result = new __Array();
		} else {
			__Array aWhereparams,aQuery,aAdjustedQuery,aRecords;
			bool lFirst;
			uint n1,n2, count2;
			LogRecordManager cManager;
			SQLQuery _pSQL;
			string cSQL			= "";
			string cCountSQL	= "";
			string cTableName	= "";
			string cSQLCount	= "";

			cSQL = "";
			// The count query sums, over every unioned part, the total and the rows newer than 7,
			// 30, 90 and 365 days.
			cCountSQL = "SELECT sum(tot_count) as tot_count, sum(count_7) as count_7, sum(count_30) as count_30, sum(count_90) as count_90, sum(count_365) as count_365 FROM (";
			cSQLCount = "SELECT count(*) as tot_count, count(case when time > CURRENT_DATE-7 THEN 1 ELSE NULL END) as count_7, count(case when time > CURRENT_DATE-30 THEN 1 ELSE NULL END) as count_30, count(case when time > CURRENT_DATE-90 THEN 1 ELSE NULL END) as count_90, count(case when time > CURRENT_DATE-365 THEN 1 ELSE NULL END) as count_365";
			aWhereparams = new __Array();

			// UNION ALL is placed only between parts, never before the first.
			lFirst = true;
			for (n1 = 1; n1 <= nLogs; ++n1) {
				cManager = (LogRecordManager)__Usual.ToObject(aLogs[n1-1]);
				// Each returned part is used by position: element 0 only in the record query,
				// elements 1 and 2 in both queries, element 3 holds its parameters.
				aQuery = cManager.GetLogQuery(cRestriction);
				count2 = VulcanRTFuncs.Functions.ALen(aQuery);
				for (n2 = 1; n2 <= count2; ++n2) {
					if (lFirst) {
						lFirst = false;
					}
					else { 
						cSQL += " UNION ALL ";
						cCountSQL += " UNION ALL ";
					}
					aAdjustedQuery					= (__Array)aQuery[n2-1];
					cSQL += aAdjustedQuery[0] + " " + aAdjustedQuery[1] + " " + aAdjustedQuery[2];
					cCountSQL += cSQLCount + " " + aAdjustedQuery[1] + " " + aAdjustedQuery[2];
					// Parameters are appended in part order, so the single list matches the
					// placeholders of both the record and the count query.
					Library.Functions.AAppend(aWhereparams,(__Array)aAdjustedQuery[3]);
					// Once the record SQL contains this call, the first parameters equal to these
					// two marker strings are replaced with other values. The check runs on the
					// whole text built so far, so it repeats for every later part.
					if (VulcanRTFuncs.Functions.At("purchase_occurrence(?,?,?)",cSQL)!=0) {
						uint nPos = VulcanRTFuncs.Functions.AScan(aWhereparams,"article-occurence-type");
						if (nPos != 0) aWhereparams[nPos - 1] = "all-only-room";
						nPos = VulcanRTFuncs.Functions.AScan(aWhereparams,"article-occurence-restriction");
						if (nPos != 0) aWhereparams[nPos - 1] = 1;
					}
				}
			}
			// Newest rows first; the count subquery is closed and aliased.
			cSQL += " ORDER BY time DESC";
			cCountSQL += ") as counts";

			// This is the pass started after the user accepted narrowing, so the count check is
			// skipped.
			if (lSkipQueryForBigResult) {
				lSkipQueryForBigResult=false;//Reset
			}
			else{
				_pSQL = new SQLQuery(oProject.Connection, cCountSQL, aWhereparams, oProject.Debug, false);
				// A failed count query ends the search with an empty array.
				if (!_pSQL.Success) {
					//Query not ok.
					_pSQL.Close();
					return new __Array();
				}
				 else {
					int tot_count = Library.Functions.FromDBToInt(_pSQL.FieldGetByName("tot_count"));
					int count_7   = Library.Functions.FromDBToInt(_pSQL.FieldGetByName("count_7"));
					int count_30  = Library.Functions.FromDBToInt(_pSQL.FieldGetByName("count_30"));
					int count_90  = Library.Functions.FromDBToInt(_pSQL.FieldGetByName("count_90"));
					int count_365 = Library.Functions.FromDBToInt(_pSQL.FieldGetByName("count_365"));
					int days_rollback = 0;
					int count_in = 0;
					// Picks the widest period with under 750 rows, or stops one step earlier when
					// the next shorter period holds 10 or fewer. Example: total 5000, 365 days
					// 3000, 90 days 900, 30 days 400 gives a 30-day window with 400 rows.
					if(tot_count < nLimitSmall || count_365 <= nLimitLarge) {
						days_rollback = 0;
					} else if(count_365 < nLimitSmall || count_90 <= nLimitLarge  ){
						days_rollback = 365;
						count_in = count_365; 
					} else if(count_90 < nLimitSmall || count_30 <= nLimitLarge  ){
						days_rollback = 90;
						count_in = count_90; 
					} else if(count_30 < nLimitSmall || count_7 <= nLimitLarge  ){
						days_rollback = 30; 
						count_in = count_30; 
					} else {
						days_rollback = 7; 
						count_in = count_7; 
					}

					// A window that holds every row would not shrink the result.
					if (count_in >= tot_count) {
						//no point filtering
						days_rollback = 0;
					}

					if (days_rollback > 0) {
						// The message is filled with the total, the window length, the rows in it
						// and the total again.
						WarningBox oWarningBox = new WarningBox(this, Torvoza.Galtenix.Language.Language.GetLang("LANG_MANY_ROWS"),
							Library.Functions.StringMergeArray(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANY_LOG_ROWS_WARNING"), new __Array(new __Usual[]{tot_count, days_rollback, count_in, tot_count})));
						oWarningBox.TYPE = 35u;
						int nReply = (int)oWarningBox.Show();
						// Reply 1 cancels the search with an empty array, reply 6 applies the
						// window, and any other reply runs the full query.
						if (nReply == 1) {
							_pSQL.Close();
							return new __Array();
						}
						
						if (nReply == 6) {
							// Only the first date group is changed. If its type is forced to a
							// from-to date it is redrawn, its rollback is set, and the search
							// restarts with the rebuilt restriction. Without a date group the full
							// query runs.
							for (n2 = 1; n2 <= VulcanRTFuncs.Functions.ALen(aFilterGroups); ++n2) {
								if (VulcanRTFuncs.Functions.IsInstanceOfUsual(aFilterGroups[n2-1], "LOGFILTERGROUPDATE")) {
									LogFilterGroupDate cgrp = (LogFilterGroupDate)__Usual.ToObject(aFilterGroups[n2-1]);
									if (cgrp.ForceDataTypeFromToDate()) {
										this.RedrawGroup(n2, null);
									}
									cgrp.SetRollbackDays(days_rollback);
									UpdateRestrictionDesc();
									lSkipQueryForBigResult = true;
									return GetLogRecords(); 
								}
							}
						}
					}

				}
			}
			// The record query uses the same parameter list as the count query.
			_pSQL = new SQLQuery(oProject.Connection, cSQL, aWhereparams, oProject.Debug, false);
			if (!_pSQL.Success) {
				_pSQL.Close();
				result = new __Array();
			}
			else {
				aRecords = new __Array();
				// Every row's table name is passed to every manager, and each call can add to
				// aRecords.
				while(!_pSQL.EOF) {
					cTableName=(string)_pSQL.FieldGetByName("tablename");
					for (n2 = 1; n2 <= nLogs; ++n2) {
						cManager = (LogRecordManager)__Usual.ToObject(aLogs[n2-1]);
						cManager.BuildLogRecord(_pSQL,cTableName,aRecords);
					}
					_pSQL.Skip(1);
				}
				result = aRecords;
			}
		}
		return result;
	}

	[ClipperCallingConvention(new string [] {"oControlEvent"})]
	public override __Usual ListBoxSelect(params __Usual[] args) { 
		__Usual oControlEvent = args == null || args.Length  < 1 ? __Usual._NIL  : args[0];
		uint n,_cnt;
		uint _cnt2,_count2;
		LogFilterGroup u;
		bool lFound = false;

		// A selection in the log-type combo only switches the log view type and returns without
		// refreshing the summary.
		base.ListBoxSelect(oControlEvent);
		ControlEvent ce =(ControlEvent)__Usual.ToObject(oControlEvent);
		if (VulcanRTFuncs.Functions.Empty(ce) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(ce.Control))) {
			return __Usual._NIL;
		}
		else {
			if (ce.Control==oSelectLogsCB) {
				oLogViewWindow.SetLogViewType((string)oSelectLogsCB.Value,null,"");
				return __Usual._NIL;
			}
		}
		n = VulcanRTFuncs.Functions.ALen(aFilterGroups);
		// Stops at the first group that owns the selected combo and redraws just that group with
		// it; the inner break plus lFound end both loops.
		for (_cnt = 1; _cnt <= n && !lFound; ++_cnt) {
			u = (LogFilterGroup)__Usual.ToObject(aFilterGroups[_cnt-1]);
			__Array cs = u.CBControlsToGetEventsFrom;
			_count2=VulcanRTFuncs.Functions.ALen(cs);
			for (_cnt2=1; _cnt2 <= _count2; ++_cnt2) {
				if (ce.Control == cs[_cnt2-1]) {
					lFound = true;
					RedrawGroup(_cnt, (ComboBox)ce.Control);
					break;
				}
			}
			
		}
		UpdateRestrictionDesc();
		return __Usual._NIL; 
	}

	[ClipperCallingConvention(new string [] {})]
	public virtual __Array GetLogsToSearch(params __Usual[] args) {
		uint n,_cnt;
		__Array		result	= new __Array();
		LogFilterGroup u;
		n = VulcanRTFuncs.Functions.ALen(aFilterGroups);
		for (_cnt = 1; _cnt <= n; ++_cnt) {
			u = (LogFilterGroup)__Usual.ToObject(aFilterGroups[_cnt-1]);
			Library.Functions.AAppend(result, u.GetLogs());
		}
		return result; 
	}

	[ClipperCallingConvention(new string [] {})]
	public virtual SearchViewWindowResult GetRestriction(params __Usual[] args) {
		uint n,_cnt;
		SearchViewWindowResult result = new SearchViewWindowResult(0, oProject);

		LogFilterGroup u;
		n = VulcanRTFuncs.Functions.ALen(aFilterGroups);
		for (_cnt = 1; _cnt <= n; ++_cnt) {
			u = (LogFilterGroup)__Usual.ToObject(aFilterGroups[_cnt-1]);
			u.GetRestriction(result);
		}

		return result; 
	}

	public virtual unsafe void MoveGroup(uint nFilterGroupIndex,int nDiffY) {
		uint n;
		uint j;
		// The index is 1-based. One past the last group moves only the button and the summary.
		if (nFilterGroupIndex < 1 || nFilterGroupIndex > VulcanRTFuncs.Functions.ALen(aFilterGroups) + 1) {
			Library.Functions.DebugOutput(new __Usual[]{"ERROR. group index out of bounce"});
		}
		else {
			// Repainting is suspended while several controls move, and released at the end.
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
			n = VulcanRTFuncs.Functions.ALen(aFilterGroups);
			// Groups from the given index to the last move by nDiffY; an index one past the last
			// moves none.
			for (j = nFilterGroupIndex; j <= n; ++j) {
				LogFilterGroup u = (LogFilterGroup)__Usual.ToObject(aFilterGroups[j-1]);
				u.MoveY(nDiffY);
			}
			// Alignment is switched off while the summary's origin changes, then restored to the
			// value DrawGroups uses.
			oFilterDesc.OwnerAlignment=0u;
			oSearchButton.Origin=new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oSearchButton.Origin),"X"),VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oSearchButton.Origin),"Y")+nDiffY);
			oFilterDesc.Origin=new Point(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFilterDesc.Origin),"X"),VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oFilterDesc.Origin),"Y")+nDiffY);
			oFilterDesc.OwnerAlignment=1152u;
			VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
		}
	}

	public virtual void RedrawGroup(uint nFilterGroupIndex, ComboBox oCB) {
		uint n = VulcanRTFuncs.Functions.ALen(aFilterGroups);
		if (nFilterGroupIndex < 1 || nFilterGroupIndex > n) {
			Library.Functions.DebugOutput(new __Usual[]{"ERROR. group index out of bounce"});
		}
		else {
			LogFilterGroup t					= (LogFilterGroup)__Usual.ToObject(aFilterGroups[nFilterGroupIndex-1]);
			int oldY, newY, diffY;
			// The group is redrawn at its same top-left corner, and the change in its bottom is
			// applied to everything after it. Example: bottom 200 before and 140 after gives -60.
			oldY          = (int)(t.BoundingBox.Bottom); 
			t.Draw((int)t.BoundingBox.Left, (int)t.BoundingBox.Top, oCB, this);
			newY          = (int)(t.BoundingBox.Bottom);
			diffY         = newY - oldY;
			if (diffY != 0) {
				MoveGroup(nFilterGroupIndex + 1, diffY);
			}
			UpdateRestrictionDesc();
		}
	}

	/// <summary>
	/// Write-only; the array given here drives layout, queries and the summary, so it must be set
	/// before DrawGroups.
	/// </summary>
	public virtual __Array SetFilterGroups {
		set { 
			aFilterGroups = value; 
		} 
	}

	public virtual LogFilterGroupWithSearch SetSearchGroup {
		set {
			oSearchGroup=value;
		}
	}

	/// <summary>
	/// Builds the summary: a header, the comma-separated log names, a blank line, then either a
	/// no-restriction note or a restriction header with the combined condition text.
	/// </summary>
	[ClipperCallingConvention(new string [] {})]
	public virtual void UpdateRestrictionDesc(params __Usual[] args) { 
		__Array cLogs			= GetLogsToSearch(); 
		string cWhereCondDesc;
		SearchViewWindowResult	cRestriction		= GetRestriction(); 
		LogRecordManager g		;
		string cLogString		= "";
		string desc				= "";
		cLogString				= Torvoza.Galtenix.Language.Language.GetLang("LANG_SEARCHING_LOGS_FOR") + ": " +"\r\n";
		uint n		,_cnt;

		n = VulcanRTFuncs.Functions.ALen(cLogs);
		for (_cnt = 1; _cnt <= n; ++_cnt) {
			g						= (LogRecordManager)__Usual.ToObject(cLogs[_cnt-1]);
			// Example: logs A and B give "A, B".
			cLogString				+= (_cnt > 1 ? ", " : "") +g.LogName;
		}
		cLogString				+= "\r\n\r\n"; 
		cWhereCondDesc			= cRestriction.WhereConditionDescription;
		if (VulcanRTFuncs.Functions.Empty(cWhereCondDesc)) {
			desc				= cLogString + Torvoza.Galtenix.Language.Language.GetLang("LANG_NO_RESTRICTION")+"!";
		}
		else {
			desc				= Torvoza.Galtenix.Language.Language.GetLang("LANG_RESTRICTION")+"\r\n"+cWhereCondDesc;
			desc				=  cLogString + desc;
		}
		this.oFilterDesc.TextValue			= desc;
	}
}
}
