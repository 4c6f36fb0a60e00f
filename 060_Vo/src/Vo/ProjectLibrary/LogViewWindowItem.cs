/*
 * Shows change logs in a four-pane window: filters, log rows, a note and change-list pane for the
 * selected rows, and a change pane for one row. SetLogViewType picks the log type and rebuilds the
 * columns through a _Set*SelectedView method or _AddSimpleLogs. Each of those ends in
 * _BuildLogFilterDialog, whose filter dialog SetLogViewType then draws and docks. SearchLog fills
 * the list from that dialog, and selection changes feed the note and change panes. RestoreOldValue
 * writes logged old values back into article fields. lClosing, shared by QueryClose and Resize,
 * stops pane sizing while a close is being decided.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Vulcan;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using RT = VulcanRTFuncs.Functions;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// A record list window that also implements IVulcanDialog. Its panes are filled in two stages:
	/// the constructor docks the note and change dialogs, and SetLogViewType docks the filter
	/// dialog.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class LogViewWindowItem : DBRecordListWindow2, Desktop.Common.Dialogs.Legacy.IVulcanDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oProject, cLogViewType, oLimitToItem [, cLogViewSubType]), as the managers' Show*Log and the
		/// log starter make it: the filter pane (1, SetLogViewType puts it there), the log rows (2, several can be
		/// selected), the selected rows' note and change list (3) and the selected row's change (4); then the log type's
		/// columns, filters and rows (SetLogViewType).
		/// </summary>
		public LogViewWindowItem(params Vulcan.__Usual[] args) : base(args)
		{
			// Set before any filter dialog exists, because _BuildLogFilterDialog passes this width
			// to each new LogFilterDialog and Resize gives pane 1 exactly this width.
			nFilterWidth = 250;
			DBRecordListWindowProperties oLogProperties = new DBRecordListWindowProperties();
			// Several rows can be selected so that RestoreOldValue and the note pane can work on
			// many log records at once.
			oLogProperties.lMultipleSelect = true;
			SetProperties(oLogProperties);
			ClearColumns();
			// One column of four panes. The numbers passed to SetPaneClient and SetPaneSize below
			// index into this layout.
			Layout = new Vulcan.VO.Dimension(1, 4);
			oCommentDialog = new LogCommentDialogNew(this, __Usual.op_Implicit(oProject));
			SetPaneClient(oCommentDialog, 3);
			oDiffDialog = new LogDiffDialog(this);
			SetPaneClient(oDiffDialog, 4);
			// The older VO start's log window (owner, project) chooses its type later.
			if (args.Length > 3)
			{
				// args[3] is the limit item. args[4], the sub type, is optional and becomes an
				// empty string when it is absent.
				SetLogViewType((string)args[2], __Usual.ToObject(args[3]), args.Length > 4 ? (string)args[4] : "");
			}
		}

		/// <summary>
		/// Passed to Show for the report box in RestoreOldValue and for the progress dialog in
		/// SearchLog.
		/// </summary>
		private const int ShowCentered = 3;

		protected LogCommentDialogNew oCommentDialog;
		protected LogDiffDialog oDiffDialog;
		/// <summary>
		/// Replaced by _BuildLogFilterDialog on every view change. SearchLog reads the log records
		/// through this dialog, so a view type must be set before a search.
		/// </summary>
		protected LogFilterDialog oFilterDialog;

		/// <summary>
		/// True while QueryClose is deciding and after it has agreed to close. Resize checks it,
		/// and WindowClosed exposes it.
		/// </summary>
		protected bool lClosing;
		protected int nFilterWidth;
		protected LogFilterGroupWithSearch oSearchGroup;
		/// <summary>
		/// Created only when a limit object is given, and passed to every log manager's
		/// LimitToObject call in _BuildLogFilterDialog.
		/// </summary>
		protected SearchViewWindowResult oLoadWithSearch;
		protected LogFilterGroupForLogs oFilterGroupForLogs;
		/// <summary>
		/// The log type now shown. SetLogViewType uses it to skip a repeated request and to decide
		/// whether column settings must be saved before the columns are rebuilt.
		/// </summary>
		protected string cCurrentViewType;

		public virtual void _SetArticleLogSelectedView(Article oLimitToArticle)
		{
			Caption = Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_ARTICLE");

			// Asks the article manager for its list columns, limited to ARTICLENUMBER and NAME.
			__Array aColumns = oProject.ArticleManager.DbRecordColumnsVAR(new __Array(new __Usual[0]), new __Array(new __Usual[] { new __Symbol("ARTICLENUMBER"), new __Symbol("NAME") }));
			for (uint i = 1; i <= RT.ALen(aColumns); i++)
			{
				DBRecordListColumn oColumnData = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i - 1));
				// Each article column is an access column through the ARTICLE symbol, so the value
				// is read from the article of each log row rather than from the row itself.
				AddAccessColumn(oColumnData.Name, new __Symbol("ARTICLE"), oColumnData.NameSym, oColumnData.Width, oColumnData.Type, oColumnData.IncludeOption);
			}
			_AddLogColumns(true);

			__Array aCreateSearch = new __Array(new __Usual[0]);
			RT.AAdd(aCreateSearch, __Usual.op_Implicit(new LogRecordManagerArticleData(oProject)));
			// The article view filters with the article manager's search and includes change
			// lists, but it shows no number filter.
			_BuildLogFilterDialog(aCreateSearch, oLimitToArticle, "", true, false, oProject.ArticleManager,
				Language.GetLang("LANG_SEARCH_ARTICLES"), false, false);
			ContextMenu oContextMenu = new ContextMenu(new __Array(new __Usual[] { 1320 }), __Usual.op_Implicit(oProject), 888, 888);
			// Bound to the RESTOREOLDVALUE symbol, which matches RestoreOldValue below. Only the
			// article view gets this menu entry.
			oContextMenu.AddItem(Language.GetLang("LANG_REVERT_TO_OLD_VALUE"), new __Symbol("RESTOREOLDVALUE"), 888, true);
			oListView.ContextMenu = oContextMenu;
		}

		public virtual void _SetPurchaseOccurrenceSelectedView(object oLimitToObject)
		{
			AddSimpleColumnCON(Language.GetLang("LANG_ACTION"), new __Symbol("ACTION"), 15);
			_AddLogColumns(false);
			Caption = Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_PURCHASE");
			// Purchase occurrences use no change list, no number filter and no search manager. The
			// search group is still built if a limit object is given, with only a clear button and
			// a fixed search.
			_BuildLogFilterDialog(new __Array(new __Usual[] { __Usual.op_Implicit(new LogRecordManagerSimplePurchaseOccurrence(oProject)) }), oLimitToObject, "", false, false, null, "", true, true);
			oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[0]), __Usual.op_Implicit(oProject), 888, 888);
		}

		public virtual bool WindowClosed
		{
			get
			{
				return lClosing;
			}
		}

		/// <summary>
		/// Appends the shared log columns after any view-specific columns, so the view's own
		/// columns always come first. The time column reads the When property by reflection, while
		/// the others are read by symbol.
		/// </summary>
		public virtual void _AddLogColumns(bool lUseChangeList)
		{
			AddSimpleColumnCON(Language.GetLang("LANG_FIELD"), new __Symbol("WHAT"), 15);
			AddSimpleColumnCON(Language.GetLang("LANG_OLD_VALUE"), new __Symbol("OLDVALUE"), 10);
			AddSimpleColumnCON(Language.GetLang("LANG_NEW_VALUE"), new __Symbol("NEWVALUE"), 12);
			AddSimpleReflectionColumn(Language.GetLang("LANG_TIME"), "When", 13);
			AddSimpleColumnCON(Language.GetLang("LANG_USERNAME"), new __Symbol("USER"), 10);
			if (lUseChangeList)
			{
				AddSimpleColumnCON(Language.GetLang("LANG_CHANGE_LIST"), new __Symbol("CHANGELISTNAME"), 9);
				// The change-list column and the note pane's change-list control are switched
				// together, so a view never shows one without the other.
				oCommentDialog.EnableChangeList(true);
			}
			else
			{
				oCommentDialog.EnableChangeList(false);
			}
			AddSimpleColumnCON(Language.GetLang("LANG_LOG_NOTE"), new __Symbol("COMMENT"), 9);
			AddSimpleColumnCON(Language.GetLang("LANG_LOG"), new __Symbol("LOGNAME"), 10);
		}

		/// <summary>
		/// Used for every log type that has no special view: the number and action columns come
		/// first, then the shared log columns, then the filter dialog built with the number filter.
		/// </summary>
		public virtual void _AddSimpleLogs(__Array aLogs, object oLimitToObject, string cLogViewSubType, bool lUseChangeList)
		{
			AddSimpleColumnCON(Language.GetLang("LANG_NO"), new __Symbol("ITEMNO"), 15);
			AddSimpleColumnCON(Language.GetLang("LANG_ACTION"), new __Symbol("ACTION"), 15);
			_AddLogColumns(lUseChangeList);
			_BuildLogFilterDialog(aLogs, oLimitToObject, cLogViewSubType, lUseChangeList, true, null, "", true, false);
			oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[0]), __Usual.op_Implicit(oProject), 888, 888);
		}

		/// <summary>
		/// Flattens a value for one report line: each CR LF becomes ";", and texts of nMaxLength-3
		/// or more characters are cut. With nMaxLength 60, a 70-character text becomes its first 57
		/// characters plus "...", which is 60 in all, and a 57-character text also gains "...".
		/// </summary>
		private string _GetSimpleTextReportValue(string cVal, int nMaxLength)
		{
			string cRetVal;

			string cText = RT.StrTran(cVal, "\r\n", ";");

			if (cText.Length >= (nMaxLength - 3))
			{
				cRetVal = cText.Substring(0, nMaxLength - 3) + "...";
			}
			else
			{
				cRetVal = cText;
			}

			return cRetVal;
		}

		public virtual void _BuildLogFilterDialog(__Array aLogs, object oLimitToObject, string cLogViewSubType, bool lUseChangeList, bool lIncludeNumberFilter, Manager oManager, string cSearchBorder, bool lOnlyClearSearchButton, bool lFixedSearch)
		{
			// A new filter dialog is made on each call. The old one is simply replaced, so any
			// filter state from the previous view type is dropped.
			oFilterDialog = new LogFilterDialog(__Usual.op_Implicit(this), oProject, nFilterWidth);

			__Array aLogsLimited;
			__Array aFilterGroups = new __Array(new __Usual[0]);
			// With a limit object, only the log managers that accept it are kept. Without one,
			// every manager passed in is used unchanged.
			if (!RT.Empty(__Usual.op_Implicit(oLimitToObject)))
			{
				aLogsLimited = new __Array(new __Usual[0]);
				oLoadWithSearch = new SearchViewWindowResult(0, oProject);

				bool lLogManagerLimited = false;
				for (uint index = 1; index <= RT.ALen(aLogs); index++)
				{
					LogRecordManager oLog = (LogRecordManager)__Usual.ToObject(aLogs.__GetElement((int)index - 1));
					// lLogManagerLimited tells each later manager whether an earlier one has
					// already accepted the limit. All of them fill the same oLoadWithSearch.
					if (oLog.LimitToObject(oLimitToObject, oLoadWithSearch, lLogManagerLimited))
					{
						lLogManagerLimited = true;
						RT.AAdd(aLogsLimited, __Usual.op_Implicit(oLog));
					}
				}
			}
			else
			{
				aLogsLimited = aLogs;
			}

			// A search group is added only when there is something to search for: a limit object
			// or a manager. Its position at the start of aFilterGroups puts it first.
			if (!RT.Empty(__Usual.op_Implicit(oLimitToObject)) || !RT.Empty(__Usual.op_Implicit(oManager)))
			{
				oSearchGroup = new LogFilterGroupWithSearch(oProject, oManager, cSearchBorder, lOnlyClearSearchButton, lFixedSearch);
				RT.AAdd(aFilterGroups, __Usual.op_Implicit(oSearchGroup));
			}

			// If no log manager is left, the filter dialog gets no groups at all, and neither the
			// groups nor the search group are assigned.
			if (RT.ALen(aLogsLimited) > 0)
			{
				oFilterGroupForLogs = new LogFilterGroupForLogs(__Usual.op_Implicit(oProject), aLogsLimited, cLogViewSubType);
				RT.AAdd(aFilterGroups, __Usual.op_Implicit(oFilterGroupForLogs));
				// The group order is search, log choice, date, the optional change list, then log
				// data, and DrawGroups receives them in this order.
				RT.AAdd(aFilterGroups, __Usual.op_Implicit(new LogFilterGroupDate(__Usual.op_Implicit(oProject))));

				if (lUseChangeList)
				{
					RT.AAdd(aFilterGroups, __Usual.op_Implicit(new LogFilterGroupChangelist(__Usual.op_Implicit(oProject))));
				}

				LogFilterGroupLogData logFilterGroupLogData = new LogFilterGroupLogData(oProject);
				logFilterGroupLogData.IncludeNumberFilter = lIncludeNumberFilter;
				RT.AAdd(aFilterGroups, __Usual.op_Implicit(logFilterGroupLogData));
				oFilterDialog.SetFilterGroups = aFilterGroups;
				oFilterDialog.SetSearchGroup = oSearchGroup;
			}
		}

		public virtual string GetCaption()
		{
			string cCaption;

			cCaption = (string)Caption;

			return cCaption;
		}

		/// <summary>
		/// Has an effect only once a log-choice group exists. The restriction text in the filter
		/// dialog is refreshed only when the group reports that the restriction was applied.
		/// </summary>
		public virtual void SetLogFieldRestriction(string cFieldRestriction)
		{
			if (!RT.Empty(__Usual.op_Implicit(oFilterGroupForLogs)))
			{
				if (oFilterGroupForLogs.SetLogFieldRestriction(cFieldRestriction))
				{
					oFilterDialog.UpdateRestrictionDesc();
				}
			}
		}

		/// <summary>
		/// Has to run before SearchLog, because it creates and docks the filter dialog that
		/// SearchLog reads. Room, article and purchase occurrence types get their own views; the
		/// other known types become a list of simple log managers; an unknown type falls back to an
		/// empty viewer.
		/// </summary>
		public virtual void SetLogViewType(string cType, object oLimitToItem, string cLogViewSubType)
		{
			string cCaption = "";

			if (cType == cCurrentViewType)
			{
				// already set
				return;
			}

			if (!RT.Empty(cCurrentViewType))
			{
				// Column settings are saved while cUniqueSavedListColumnsKey still holds the old
				// type, so each type keeps its own column layout. Nothing is written on the first
				// call, when no type is set yet.
				_WriteColumnSettings(false);
			}
			ClearColumns();
			DeleteAllColumns();

			if (cType == "ENUM_LOG_VIEW_TYPE_ROOM")
			{
				_SetRoomLogSelectedView((Room)oLimitToItem, cLogViewSubType);
			}
			else if (cType == "ENUM_LOG_VIEW_TYPE_ARTICLE")
			{
				_SetArticleLogSelectedView((Article)oLimitToItem);
			}
			else if (cType == "ENUM_LOG_VIEW_TYPE_PURCHASE_OCCURRENCE")
			{
				_SetPurchaseOccurrenceSelectedView(oLimitToItem);
			}
			else
			{
				// init var
				__Array aLogs = new __Array(new __Usual[0]);
				bool lUseChangeList = false;

				if (cType == "ENUM_LOG_VIEW_TYPE_PURCHASE")
				{
					cCaption = Language.GetLang("LANG_PURCHASE");

					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTenderGroup(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTender(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleOffer(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleAgreement(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleOrder(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleSupplier(oProject)));
				}
				else if (cType == "ENUM_LOG_VIEW_TYPE_STANDARD_ROOM")
				{
					lUseChangeList = true;
					cCaption = Language.GetLang("LANG_STANDARD_ROOM");

					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleStdRoomCoreLogs(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleStdRoomRFPLogs(oProject)));

					// Equipment logs are added only when this rights check passes, with one
					// manager per equipment list type.
					if (oProject.User.EquipmentRights < Domain.PermissionLevel.None)
					{
						foreach (Domain.EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
						{
							RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleStdRoomEquipmentLogs(oProject, oEquipmentListType)));
						}
					}
				}
				else if (cType == "ENUM_LOG_VIEW_TYPE_ZONE")
				{
					cCaption = Language.GetLang("LANG_ZONES");

					RT.AAdd(aLogs, __Usual.op_Implicit(new ZoneLog(oProject)));
					lUseChangeList = true;
				}
				else if (cType == "ENUM_LOG_VIEW_TYPE_FUNCTION_PROGRAM")
				{
					cCaption = Language.GetLang("LANG_FUNCTION_PROGRAM");

					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleFunctionProgramLogs(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleFunctionProgramLogProject(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleFunctionProgramLogRoomLevel(oProject)));
				}
				else if (cType == "ENUM_LOG_VIEW_TYPE_MIDAFEN")
				{
					cCaption = Language.GetLang("LANG_MIDAFEN");

					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerTdbSystemAndComponent(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTdbSystem(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTdbComponent(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTdbStandardComponent(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleTdbMaintenance(oProject)));
					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleSupplier(oProject)));
				}
				else if (cType == "ENUM_LOG_VIEW_TYPE_EXISTING_EQUIPMENT")
				{
					cCaption = Language.GetLang("LANG_EXISTING_EQUIPMENT");

					RT.AAdd(aLogs, __Usual.op_Implicit(new LogRecordManagerSimpleExistingEquipment(oProject)));
				}
				else
				{
					// Rewriting cType means the saved-columns key and DrawGroups below use the
					// NONE type, not the unknown name that was passed in.
					cType = "ENUM_LOG_VIEW_TYPE_NONE"; // force to default
					cCaption = Language.GetLang("LANG_CHOOSE");

					aLogs = new __Array(new __Usual[0]); // so that an empty viewer is shown
				}
				Caption = Language.GetLang("LANG_LOG") + " - " + cCaption;
				_AddSimpleLogs(aLogs, oLimitToItem, cLogViewSubType, lUseChangeList);
			}

			cCurrentViewType = cType;
			// The key is the class name, "_" and the type, for example the class name followed by
			// "_ENUM_LOG_VIEW_TYPE_ZONE". This is what separates the saved column layouts of each
			// type.
			oProperties.cUniqueSavedListColumnsKey = RT.AsString((__Usual)RT.ClassName(this)) + "_" + cType;
			// oFilterDialog is set here because every branch above ends in _BuildLogFilterDialog.
			oFilterDialog.DrawGroups(cType);
			SetPaneClient(oFilterDialog, 1);
			BuildListView();
		}

		/// <summary>
		/// Goes through the selected rows and reverts each article field log to its old value. Rows
		/// of any other class are passed over without a message. Each skipped or saved row adds one
		/// line to the report; an empty field whose old value is also empty adds nothing.
		/// </summary>
		public virtual void RestoreOldValue()
		{
			__Array aRecs;
			LogRecordArticle oResLog;
			FieldDataManager oAFieldManager;
			Domain.DynGui.FieldCache oFieldCache;
			DynamicFieldData oFieldData;
			FieldDataRevertLogRecord oRevertData;
			StringBuilder sbErrorReport = new StringBuilder();
			Domain.DynGui.WindowCache oCache;
			string cOldValue, cNewValue;

			aRecs = GetSelectedDBRecords();
			// One field manager serves all rows, and its Item is switched to each row's article
			// before that row's field is read.
			oAFieldManager = new ArticleFieldDataManager(oProject);
			oCache = oProject.ArticleTypeWindowCache;
			for (int i = 1; i <= (int)RT.ALen(aRecs); i++)
			{
				if (RT.IsInstanceOfUsual(aRecs.__GetElement(i - 1), "LOGRECORDARTICLE"))
				{
					oResLog = (LogRecordArticle)__Usual.ToObject(aRecs.__GetElement(i - 1));

					// ensure log is of valid type
					if (!oResLog.IsFieldData)
					{
						sbErrorReport.AppendFormat("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR"), oResLog.Article.ArticleNumber, oResLog.What, Language.GetLang("LANG_ONLY_DYNAMIC_GUI_FIELDS_SUPPORTED_FOR_UPDATE"));
						sbErrorReport.AppendLine();
						continue;
					}
					if (!oResLog.Editable)
					{
						sbErrorReport.AppendFormat("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR"), oResLog.Article.ArticleNumber, oResLog.What, Language.GetLang("LANG_PERMISSION_DENIED_FOR_EDITING") + " " + oResLog.Article.ArticleNumber);
						sbErrorReport.AppendLine();
						continue;
					}

					// get the data to change from log
					oRevertData = new LogRecordManagerArticleData(oProject).GetFieldDataRevertLog(oResLog);
					if (oRevertData == null)
					{
						sbErrorReport.AppendFormat("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR"), oResLog.Article.ArticleNumber, oResLog.What, "Unable to get value from log!");
						sbErrorReport.AppendLine();
						continue;
					}

					// get the field
					oFieldCache = oCache.GetField(oRevertData.FlagNo, oRevertData.GroupNo, oRevertData.GroupElementNo, oRevertData.FieldNo);
					if (oFieldCache == null)
					{
						sbErrorReport.AppendFormat("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR"), oResLog.Article.ArticleNumber, oResLog.What, "Unable to get current value!");
						sbErrorReport.AppendLine();
						continue;
					}

					// get the current data about the field and revert the value
					oAFieldManager.Item = oResLog.Article;
					oFieldData = oAFieldManager.GetFieldVulcan(oFieldCache);

					if (RT.Empty(__Usual.op_Implicit(oFieldData)))
					{
						if (RT.Empty(__Usual.op_Implicit(oRevertData.OldData)))
						{
							// if old value is empty it is because field data was empty...
							// in such cases we don't need to change anything
							continue;
						}
						// create the dynamic data since it does not exist
						oFieldData = oAFieldManager.Create(oFieldCache);
					}

					cOldValue = oRevertData.LogOldValue;
					// The reported value is the one in effect now: OverwrittenValue when it
					// differs from Value, otherwise Value.
					if (__Usual.__InexactNotEquals(oFieldData.Value, oFieldData.OverwrittenValue))
					{
						cNewValue = RT.AsString(oFieldData.OverwrittenValue);
					}
					else
					{
						cNewValue = RT.AsString(oFieldData.Value);
					}

					// set field data to old data
					oFieldData.Value = __Usual.op_Implicit(oRevertData.OldData);

					// save the data
					SaveResult saveResult = oAFieldManager.SaveOptimized();
					// A save that changes nothing adds no report line.
					if (saveResult == SaveResult.NoChanges)
					{
					}
					else if (saveResult == SaveResult.Success)
					{
						// A success line reads article number, field, then 'current' -> 'old',
						// each value cut to at most 60 characters.
						sbErrorReport.AppendFormat("{0} - {1}: {2}", oResLog.Article.ArticleNumber, oResLog.What, string.Format("'{0}' -> '{1}'", _GetSimpleTextReportValue(cNewValue, 60), _GetSimpleTextReportValue(cOldValue, 60)));
						sbErrorReport.AppendLine();
					}
					else
					{
						sbErrorReport.AppendFormat("{0}: {1} - {2}: {3}", Language.GetLang("LANG_ERROR"), oResLog.Article.ArticleNumber, oResLog.What, Language.GetLang("LANG_ERROR_SAVING_FIELD"));
						sbErrorReport.AppendLine();
					}
				}
			}

			// show error report
			string errMsg = sbErrorReport.ToString();
			// Success lines are in the report too, so the report, the refresh note and the reload
			// appear whenever at least one row was saved or failed.
			if (!string.IsNullOrEmpty(errMsg))
			{
				MLBoxOK oErrDlg = new MLBoxOK(this, Language.GetLang("LANG_INFORMATION"), errMsg); // "Information"
				oErrDlg.MLControl.ReadOnly = true;
				oErrDlg.MLControl.SelectNone();
				oErrDlg.OKControl.SetFocus();
				oErrDlg.Show(ShowCentered);

				// Remind user that a refresh might be needed
				System.Windows.MessageBox.Show(Language.GetLang("LANG_NOTE_REFRESH_MIGHT_BE_NEEDED"), Language.GetLang("LANG_INFORMATION"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk);

				// refresh list since revert changed
				SearchLog();
			}
		}

		public virtual void _SetRoomLogSelectedView(Room oLimitToRoom, string cLogViewSubType)
		{
			Caption = Language.GetLang("LANG_LOG") + " - " + Language.GetLang("LANG_ROOM");

			// Same column pattern as the article view, using the room manager with
			// ROOMFUNCTIONNUMBER and FULLNAME read through the ROOM symbol.
			__Array aColumns = oProject.RoomManager.DbRecordColumnsVAR(new __Array(new __Usual[0]), new __Array(new __Usual[] { new __Symbol("ROOMFUNCTIONNUMBER"), new __Symbol("FULLNAME") }));
			for (uint i = 1; i <= RT.ALen(aColumns); i++)
			{
				DBRecordListColumn oColumnData = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)i - 1));
				AddAccessColumn(oColumnData.Name, new __Symbol("ROOM"), oColumnData.NameSym, oColumnData.Width, oColumnData.Type, oColumnData.IncludeOption);
			}
			_AddLogColumns(true);

			__Array aCreateSearches = new __Array(new __Usual[0]);
			RT.AAdd(aCreateSearches, __Usual.op_Implicit(new LogRecordManagerRoomHistoryAndDeletedRoomHistory(oProject)));
			// The room RFP log is added only when this room rights check passes. The equipment
			// logs below follow the same pattern with the equipment rights.
			if (oProject.User.RoomRights < Domain.PermissionLevel.None)
			{
				RT.AAdd(aCreateSearches, __Usual.op_Implicit(new LogRecordManagerRoomRFP(oProject)));
			}

			if (oProject.User.EquipmentRights < Domain.PermissionLevel.None)
			{
				foreach (Domain.EquipmentListType oEquipmentListType in oProject.RoomPreferencesManager.EquipmentListTypes)
				{
					RT.AAdd(aCreateSearches, __Usual.op_Implicit(new LogRecordManagerEquipmentAndInstance(oProject, oEquipmentListType)));
				}
			}

			_BuildLogFilterDialog(aCreateSearches, oLimitToRoom, cLogViewSubType, true, false, oProject.RoomManager,
				Language.GetLang("LANG_SEARCH_ROOMS"), false, false);

			oListView.ContextMenu = new ContextMenu(new __Array(new __Usual[] { 1320 }), __Usual.op_Implicit(oProject), 888, 888);
		}

		public override void Delete(params __Usual[] a)
		{
		}

		public override void DoOpen(DBRecord oItem)
		{
			if (RT.Empty(__Usual.op_Implicit(oItem)))
			{
				oItem = GetSelectedDBRecord();
			}
		}

		public virtual EventHandler<int> DialogClosingEvent { get; set; }

		public override __Usual QueryClose(params __Usual[] oE)
		{
			__Usual oEvent = default(__Usual);
			if (oE != null && oE.Length > 0)
			{
				oEvent = oE[0];
			}
			bool lRet;
			// lClosing is set before the base and comment dialogs are asked, and cleared again if
			// either of them refuses to close.
			lClosing = true;

			// The comment dialog is asked only if the base agrees, since && stops early. This lets
			// the note pane refuse the close, for example over an unsaved note.
			lRet = (bool)base.QueryClose(oEvent) && (bool)oCommentDialog.QueryClose(oEvent);
			// Clearing lClosing on refusal turns pane resizing back on for the window that stays
			// open.
			lClosing = lRet;

			return lRet;
		}

		public virtual void Focus()
		{
			SetFocus();
		}

		public virtual unsafe IntPtr GetHandle()
		{
			return (IntPtr)Handle();
		}

		public virtual __Usual EndDialog(params __Usual[] nResult)
		{
			return __Usual.op_Implicit((object)null);
		}

		public override __Usual ListViewSelectionChanged(params __Usual[] oE)
		{
			__Usual oEvent = default(__Usual);
			if (oE != null && oE.Length > 0)
			{
				oEvent = oE[0];
			}
			// save edited comment
			oCommentDialog.QuerySave();

			__Array aSelected = GetSelectedDBRecords();

			oCommentDialog.LogRecords = aSelected;
			// The change pane shows a change only when exactly one row is selected. With none or
			// several it is cleared with null.
			if (RT.ALen(aSelected) == 1)
			{
				oDiffDialog.SetLogRecord((LogRecordNew)__Usual.ToObject(aSelected.__GetElement(0)));
			}
			else
			{
				oDiffDialog.SetLogRecord((LogRecordNew)null);
			}

			base.ListViewSelectionChanged(oEvent);
			return __Usual._NIL;
		}

		public override __Usual Resize(params __Usual[] oRE)
		{
			__Usual oResizeEvent = default(__Usual);
			if (oRE != null && oRE.Length > 0)
			{
				oResizeEvent = oRE[0];
			}
			base.Resize(oResizeEvent);

			// Sizing waits until both dialogs exist, and it is skipped while closing. Pane 3 is
			// never sized here.
			if (!RT.Empty(oFilterDialog) && !RT.Empty(oCommentDialog))
			{
				if (lClosing)
				{
					return __Usual._NIL;
				}
				object oEvent = __Usual.ToObject(oResizeEvent);
				SetPaneSize(new Vulcan.VO.Dimension(nFilterWidth, RT.IVarGet(oEvent, "Height")), 1);
				// The list takes two thirds of the height and the change pane takes one third,
				// both using integer division. For a height of 700, the list gets 700/3*2 = 466
				// and the change pane gets 233.
				SetPaneSize(new Vulcan.VO.Dimension(RT.IVarGet(oEvent, "Width") - nFilterWidth, RT.IVarGet(oEvent, "Height") / 3 * 2), 2);
				SetPaneSize(new Vulcan.VO.Dimension(RT.IVarGet(oEvent, "Width") - nFilterWidth, RT.IVarGet(oEvent, "Height") / 3), 4);
			}

			return __Usual._NIL;
		}

		public virtual void SearchLog(params __Usual[] a)
		{
			__Array aLogRecords;
			// Saves a pending note before the list is replaced, because the records behind it are
			// swapped out below.
			oCommentDialog.QuerySave();

			ProgressDialog progressDialog = new ProgressDialog(this);
			progressDialog.Show(ShowCentered);
			progressDialog.AppendProgress(Language.GetLang("LANG_READING")); // "Reading"

			aLogRecords = oFilterDialog.GetLogRecords();
			progressDialog.AppendProgress(Language.GetLang("LANG_FILLING_LIST"));
			// Replaces the list contents with the records the current filters return.
			// RestoreOldValue also calls this to show the reverted values.
			Items = aLogRecords;
			if (StatusBar != null)
			{
				RT.__InternalSend(StatusBar, "SetMessage", RT.AsString(RT.ALen(aLogRecords)) + " " + Language.GetLang("LANG_ENTRIES")); // "hits"
			}
			// Closes the progress dialog after the list and the status bar count have been
			// updated.
			progressDialog.EndDialog(1);
		}
	}
}
