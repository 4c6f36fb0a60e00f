/*
 * Shows DBRecord objects in a list view whose columns are described by DBRecordListColumn entries
 * held in aColumns. The Add*Column methods register columns, each tagged with how a cell value is
 * fetched: instance variable, method call, a variable of a parent record, or .NET reflection.
 * BuildListView turns the shown, readable columns into list view columns and applies the saved
 * order and sort, while _BuildListViewItem fills one row per record. Widths, inclusion, order and
 * sort persist per window under the current user's registry, read in BuildListView and written on
 * Destroy. SetProperties must run before BuildListView, which does nothing while oProperties is
 * null.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Vulcan;
using Torvoza.Galtenix.Classes;
using RT = VulcanRTFuncs.Functions;
using Win32 = VulcanVOWin32APILibrary.Functions;
using Lang = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Library
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class DBRecordListWindow2 : DBRecordListWindowCommon
	{
		public DBRecordListWindow2(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// Values of DBRecordListColumn.VarType: _GetDBRecordVal handles 0 to 2, and type 3 is
		/// routed to _GetDBRecordValFromReflection by _BuildListViewItem.
		/// </summary>
		private const int DBR_PARAM_TYPE_VAR = 0;
		private const int DBR_PARAM_TYPE_METHOD = 1;
		private const int DBR_PARAM_TYPE_VAR_PARENT = 2;
		private const int DBR_PARAM_TYPE_REFLECTION = 3;

		/// <summary>
		/// Values of DBRecordListColumn.IncludeOption; _ReadColumnSettings switches columns between
		/// ON and OFF_UNLESS_READ and leaves the two manual options untouched.
		/// </summary>
		private const int COL_OPTION_MANUAL = 1;
		private const int COL_OPTION_MANUAL_ALLOW_INTERRUPT = 2;
		private const int COL_OPTION_ON = 3;
		private const int COL_OPTION_OFF_UNLESS_READ = 4;

		/// <summary>
		/// Permission level passed to HasPermission when deciding whether the user may see a
		/// column.
		/// </summary>
		private const int DBR_PERMISSION_READ = 3;

		/// <summary>
		/// Predefined handle of the current-user registry hive, passed with REGISTRY_ROOT to
		/// FabRegistry when reading and writing column settings.
		/// </summary>
		private const uint HKEY_CURRENT_USER = 0x80000001u;
		private const string REGISTRY_ROOT = "Software\\\\galteNix\\\\";

		/// <summary>
		/// Virtual key codes for OnKey; VK_SHIFT and VK_CONTROL are polled with GetKeyState to
		/// detect modifier keys.
		/// </summary>
		private const uint VK_DELETE = 46u;
		private const int VK_SHIFT = 16;
		private const int VK_CONTROL = 17;
		private const int SB_HORZ = 0;

		/// <summary>
		/// Cursor shapes shown around a multi-record delete.
		/// </summary>
		private const int POINTER_WAIT = 5;
		private const int POINTER_ARROW = 6;
		private const int DIALOG_SHOW_STATE = 3;
		private const int EXCEL_HEADER_STYLE = 14;

		/// <summary>
		/// Menu item ids placed in the view context menu when oProperties.lShowViewMenu is set.
		/// </summary>
		private const int MNU_LIST2_DETAILED_VIEW = 1143;
		private const int MNU_LIST2_LARGE_ICONS = 1201;
		private const int MNU_LIST2_SMALL_ICONS = 1320;

		/// <summary>
		/// Every registered column, shown or hidden, in registration order; all per-column loops in
		/// this class walk it with 1-based indexes.
		/// </summary>
		protected __Array aColumns;
		protected DBRecordListWindowProperties oProperties;
		/// <summary>
		/// When false, the next BuildListView skips reading the registry and sets it back to true,
		/// so a rebuild after editing keeps the in-memory column settings.
		/// </summary>
		protected __Usual lReadColumnSettingsInBuild;
		/// <summary>
		/// Column symbols in display order, loaded from the registry or captured after editing, and
		/// applied by BuildListView.
		/// </summary>
		protected __Array aSavedColOrder;
		/// <summary>
		/// Column symbol the list is sorted by; when it is the empty symbol, BuildListView falls
		/// back to sDefaultSort.
		/// </summary>
		protected __Symbol sCurrentSort;
		protected bool lCurrentSortDescending;
		protected __Symbol sDefaultSort;
		protected bool lClearSortOnReset;
		protected bool lReadOnly;
		protected bool lDoNotAskWhenDeleting;

		/// <summary>
		/// Fills one list view row from a record: for each shown column it fetches the value,
		/// stores formatted text plus a typed sort value under the column's symbol, then sets
		/// checkbox and image state and keeps the record itself on the row.
		/// </summary>
		public override void _BuildListViewItem(Vulcan.VO.ListViewItem oLVI, DBRecord oItem, uint nRowNo)
		{
			DBRecordListColumn oCol;
			Vulcan.VO.ListViewColumn oColumn;
			__Usual uValue;
			string sValue;
			uint nCol;
			uint nColCount;

			nColCount = RT.ALen(aColumns);

			for (nCol = 1; nCol <= nColCount; nCol++)
			{
				oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)nCol - 1));

				// Hidden columns get neither text nor a sort value, matching BuildListView, which
				// creates no list view column for them.
				if (!oCol.ShowCol)
					continue;

				if (oCol.VarType == DBR_PARAM_TYPE_REFLECTION)
				{
					// Reflection returns a plain object; a date is cast to DateTime before
					// wrapping so the __Usual holds a date rather than an object.
					object varType = _GetDBRecordValFromReflection(oItem, oCol, nRowNo);
					if (RT.IsDate(__Usual.op_Implicit(varType)))
						uValue = (DateTime)varType;
					else
						uValue = __Usual.op_Implicit(varType);
				}
				else
				{
					uValue = _GetDBRecordVal(oItem, oCol, nRowNo);
				}
				sValue = oCol.FormatTextValue(uValue);
				oLVI.SetText(sValue, oCol.NameSym);

				// "I" stores an integer and "N" or "Price" a float, so sorting compares numbers
				// rather than formatted text.
				if (oCol.Type == "I")
					oLVI.SetValue(global::Library.Functions.FromDBToInt(uValue), oCol.NameSym); // Save value for sorting
				else if (oCol.Type == "N" || oCol.Type == "Price")
					oLVI.SetValue(global::Library.Functions.FromDBToFloat(uValue), oCol.NameSym); // Save value for sorting
				else
					oLVI.SetValue(uValue, oCol.NameSym); // Save value for sorting
			}

			if (oProperties.lCheckboxes)
			{
				if (oProperties.oCheckBoxColumn != null)
				{
					uValue = _GetDBRecordVal(oItem, oProperties.oCheckBoxColumn, nRowNo);
					// The checkbox column's value is cast to bool, so it must yield a logical
					// value.
					if ((bool)uValue)
						oLVI.Checked = true;
					else
						oLVI.Checked = false;
				}
				else
				{
					oLVI.Checked = oProperties.lDefaultCheckBoxValue;
				}
			}

			oLVI.ImageIndex = GetImageIndex(oItem);
			oLVI.OverlayImageIndex = GetOverlayImageIndex(oItem);

			// With no list view columns there is nowhere to attach the record, so only a debug
			// message is written and the row carries no record.
			if (oListView.ColumnCount == 0)
			{
				global::Library.Functions.DebugOutput("ERROR - No columns set! - Alen(aCols)=", RT.ALen(aColumns));
			}
			else
			{
				oColumn = (Vulcan.VO.ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));
				oLVI.SetValue(__Usual.op_Implicit((object)oItem), oColumn.NameSym); // Save the DB-record directly on the first column
			}
		}

		/// <summary>
		/// Builds the registry path for this window's settings: the project key, then
		/// "\listwindows\", then either the properties' unique key or, when that is empty, the
		/// class name, so windows of one class share settings unless a unique key is given.
		/// </summary>
		public virtual string _GetWindowRegistryKey(params __Usual[] args)
		{
			string cKey;
			string cTmp;

			cTmp = RT.Empty(oProperties.cUniqueSavedListColumnsKey) ? RT.Symbol2String((__Symbol)RT.ClassName(this)) : oProperties.cUniqueSavedListColumnsKey;
			cKey = oProject.ProjectRegistryKey + "\\listwindows\\" + cTmp;

			return cKey;
		}

		/// <summary>
		/// Loads saved column settings into aColumns and aSavedColOrder; the widths list is read in
		/// parallel with the columns list, so the width at index k belongs to the column at index
		/// k.
		/// </summary>
		public virtual unsafe void _ReadColumnSettings(params __Usual[] args)
		{
			uint n, nCount, nCols, nKey;
			__Array aColStrings, aWidthStrings, aOrderStrings;
			__Array aCols, aColWidths, aOrder;
			DBRecordListColumn oColumn;
			bool lColFound;
			FabRegistry oReg;
			string cKey;

			if (oListView == null)
			{
				global::Library.Functions.DebugOutput("ERROR empty list view unable to read..");
			}
			else
			{
				// Cleared before the key check, so a window with no saved settings keeps no stale
				// order from an earlier read.
				aSavedColOrder = new __Array(new __Usual[0]);
				oReg = new FabRegistry(REGISTRY_ROOT, (void*)HKEY_CURRENT_USER);

				cKey = _GetWindowRegistryKey();
				if (!oReg.KeyExist(cKey))
					return;

				aColStrings = oReg.GetStringArray(cKey, "columns", new __Array(new __Usual[0]));
				aWidthStrings = oReg.GetStringArray(cKey, "widths", new __Array(new __Usual[0]));
				aOrderStrings = oReg.GetStringArray(cKey, "order", new __Array(new __Usual[0]));
				sCurrentSort = RT.String2Symbol(oReg.GetString(cKey, "sort", ""));
				// Stored as 0 or 1 by _WriteColumnSettings.
				lCurrentSortDescending = global::Library.Functions.FromDBToLogic(oReg.GetInt(cKey, "sort_descending", 0));

				// With no saved columns, widths and include options stay as registered and only
				// the sort is taken.
				if (!RT.Empty(aColStrings))
				{
					aCols = new __Array(new __Usual[0]);
					aColWidths = new __Array(new __Usual[0]);
					aOrder = new __Array(new __Usual[0]);
					for (n = 1; n <= RT.ALen(aColStrings); n++)
						RT.AAdd(aCols, RT.String2Symbol((string)aColStrings.__GetElement((int)n - 1)));
					for (n = 1; n <= RT.ALen(aWidthStrings); n++)
						RT.AAdd(aColWidths, RT.Val((string)aWidthStrings.__GetElement((int)n - 1)));
					for (n = 1; n <= RT.ALen(aOrderStrings); n++)
						RT.AAdd(aOrder, RT.String2Symbol((string)aOrderStrings.__GetElement((int)n - 1)));

					nCols = RT.ALen(aColumns);
					nCount = RT.ALen(aCols);
					// Matches each registered column by symbol; e.g. saved columns {NAME, PRICE}
					// with widths {"120","80"} give PRICE width 80. A saved column that was
					// OFF_UNLESS_READ is promoted to ON, and an ON column missing from the saved
					// list is demoted to OFF_UNLESS_READ.
					for (n = 1; n <= nCols; n++)
					{
						oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
						lColFound = false;
						// The inner loop does not stop at a match, so if a symbol is saved twice
						// its last width wins.
						for (nKey = 1; nKey <= nCount; nKey++)
						{
							if ((__Usual)oColumn.NameSym == aCols.__GetElement((int)nKey - 1))
							{
								oColumn.Width = (int)aColWidths.__GetElement((int)nKey - 1);
								if (oColumn.IncludeOption == COL_OPTION_OFF_UNLESS_READ)
									oColumn.IncludeOption = COL_OPTION_ON;
								lColFound = true;
							}
						}
						if (!lColFound && oColumn.IncludeOption == COL_OPTION_ON)
							oColumn.IncludeOption = COL_OPTION_OFF_UNLESS_READ;
					}
					aSavedColOrder = aOrder;
				}
			}
		}

		/// <summary>
		/// A write operation needs all three: the window not read-only, the operation enabled in
		/// the properties, and the user holding the write permission in the properties' permission
		/// group.
		/// </summary>
		public virtual bool _CanUserDoWriteOperation(bool lOperationEnabled)
		{
			if (lReadOnly)
				return false;

			if (!lOperationEnabled)
				return false;

			if (!oProject.User.HasPermission(oProperties.nPermissionGroup, oProperties.nWritePermission))
				return false;

			return true;
		}

		/// <summary>
		/// Writes every registered column to debug output, translating the include option into a
		/// short label.
		/// </summary>
		public virtual void _DebugColumnSettings(params __Usual[] args)
		{
			uint n, nCols;
			DBRecordListColumn oColumn;
			string cInclude;

			nCols = RT.ALen(aColumns);
			global::Library.Functions.DebugOutput("Number of columns: ", nCols);
			for (n = 1; n <= nCols; n++)
			{
				oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
				if (oColumn.IncludeOption == COL_OPTION_ON)
					cInclude = "ON";
				else if (oColumn.IncludeOption == COL_OPTION_OFF_UNLESS_READ)
					cInclude = "OFF";
				else if (oColumn.IncludeOption == COL_OPTION_MANUAL)
					cInclude = "MAN";
				else if (oColumn.IncludeOption == COL_OPTION_MANUAL_ALLOW_INTERRUPT)
					cInclude = "MAN_INT";
				else
					cInclude = "OTHER: " + RT.AsString(oColumn.IncludeOption);
				global::Library.Functions.DebugOutput(n, oColumn.Name, oColumn.NameSym, oColumn.Type, cInclude, oColumn.Var, oColumn.VarExtra);
			}
		}

		/// <summary>
		/// Persists the list view's current columns, or deletes the whole saved section when lClear
		/// is set.
		/// </summary>
		public virtual unsafe void _WriteColumnSettings(bool lClear)
		{
			uint n, nCols;
			__Array aCols, aColWidths, aOrder, aColOrder;
			Vulcan.VO.ListViewColumn oColumn;
			FabRegistry oReg;
			string cKey;

			if (oListView == null)
			{
				global::Library.Functions.DebugOutput("ERROR empty list view unable to save..");
			}
			else
			{
				aCols = new __Array(new __Usual[0]);
				aColWidths = new __Array(new __Usual[0]);
				aOrder = new __Array(new __Usual[0]);
				oReg = new FabRegistry(REGISTRY_ROOT, (void*)HKEY_CURRENT_USER);

				cKey = _GetWindowRegistryKey();

				if (lClear)
				{
					// The in-memory order is also cleared so a following BuildListView applies no
					// stale order.
					aSavedColOrder = new __Array(new __Usual[0]);
					oReg.DeleteSection(cKey);
				}
				else
				{
					// Iterates list view columns, not aColumns, so only shown columns are saved;
					// on the next read any such hidden ON column is demoted to OFF_UNLESS_READ.
					nCols = (uint)oListView.ColumnCount;
					for (n = 1; n <= nCols; n++)
					{
						oColumn = (Vulcan.VO.ListViewColumn)__Usual.ToObject(oListView.GetColumn(n));
						RT.AAdd(aCols, RT.AsString(oColumn.NameSym));
						// Widths are clamped to at least 5, e.g. a collapsed width of 0 is saved
						// as 5, so a column cannot be restored invisible.
						__Usual uWidth = oColumn.Width <= 5 ? (__Usual)5 : oColumn.Width;
						RT.AAdd(aColWidths, RT.AsString(uWidth));
					}
					aColOrder = (__Array)oListView.ColumnOrderArray;
					for (n = 1; n <= RT.ALen(aColOrder); n++)
						RT.AAdd(aOrder, RT.AsString(aColOrder.__GetElement((int)n - 1)));

					// Nothing is written when the list view has no columns, so stored settings are
					// not overwritten by an empty list.
					if (RT.ALen(aCols) != 0)
					{
						oReg.WriteStringArray(cKey, "columns", aCols);
						oReg.WriteStringArray(cKey, "widths", aColWidths);
						oReg.WriteStringArray(cKey, "order", aOrder);
						oReg.WriteString(cKey, "sort", RT.Symbol2String(sCurrentSort));
						oReg.WriteInt(cKey, "sort_descending", lCurrentSortDescending ? 1 : 0);
					}
				}
			}
		}

		/// <summary>
		/// Reads a cell value by the column's VarType: an instance variable named by Var, a method
		/// named by Var called with uParam, or Var read from the parent record returned by the
		/// access named in VarExtra.
		/// </summary>
		public override __Usual _GetDBRecordVal(DBRecord oItem, DBRecordListColumn oCol, uint nRowNo)
		{
			__Usual uValue;
			DBRecord oParent;

			if (oCol.VarType == DBR_PARAM_TYPE_VAR)
			{
				uValue = RT.IVarGet(oItem, (string)oCol.Var);
			}
			else if (oCol.VarType == DBR_PARAM_TYPE_VAR_PARENT)
			{
				oParent = (DBRecord)__Usual.ToObject(RT.IVarGet(oItem, (string)oCol.VarExtra));
				// A record without a parent shows an empty string instead of failing on the null
				// object.
				if (oParent == null)
					uValue = "";
				else
					uValue = RT.IVarGet(oParent, (string)oCol.Var);
			}
			else if (oCol.VarType == DBR_PARAM_TYPE_METHOD)
			{
				uValue = RT.Send(__Usual.op_Implicit((object)oItem), oCol.Var, oCol.uParam);
			}
			else
			{
				// Reflection columns also land here, so callers must route them to
				// _GetDBRecordValFromReflection first.
				global::Library.Functions.DebugOutput("Unknown VarType in column");
				uValue = "";
			}

			return uValue;
		}

		/// <summary>
		/// Only records the sort; it does not re-sort, and the value is persisted later by
		/// _WriteColumnSettings.
		/// </summary>
		public virtual void SaveSortOrder(__Symbol column, bool lDescending)
		{
			sCurrentSort = column;
			lCurrentSortDescending = lDescending;
		}

		/// <summary>
		/// Finds public members named by the column's Var on the record's runtime type and returns
		/// the first method or property in the order GetMember lists them, invoked without
		/// arguments; fields are ignored and an empty string is returned when nothing matches.
		/// </summary>
		public override object _GetDBRecordValFromReflection(DBRecord oItem, DBRecordListColumn oCol, uint nRowNo)
		{
			Type oType = oItem.GetType();
			MemberInfo[] mi = oType.GetMember((string)oCol.Var);

			for (int i = 1; i <= mi.Length; i++)
			{
				if (mi[i - 1].MemberType == MemberTypes.Method)
				{
					MethodInfo get_method = (MethodInfo)mi[i - 1];
					// Read the value by invoking the parameterless method.
					object value = get_method.Invoke(oItem, new object[0]);
					return value;
				}
				else if (mi[i - 1].MemberType == MemberTypes.Property)
				{
					PropertyInfo pi = (PropertyInfo)mi[i - 1];
					// Get information about the get accessor.
					MethodInfo get_method = pi.GetGetMethod();
					// Read the value by invoking the parameterless Get accessor.
					object value = get_method.Invoke(oItem, new object[0]);
					return value;
				}
			}

			return "";
		}

		/// <summary>
		/// Writes the header, using cListHeader or the window caption when that is empty, then
		/// generated info and the list rows; only ExcelWrapperException is caught and shown,
		/// turning into false, while other exceptions propagate.
		/// </summary>
		public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
		{
			try
			{
				ExcelWriter oExcelWriter = (ExcelWriter)(object)oWriter;
				oExcelWriter.AppendHeader((string)(!RT.Empty(cListHeader) ? (__Usual)cListHeader : this.Caption), nHeaderStyle);
				oExcelWriter.FillGeneratedInfo();
				oExcelWriter.WriteListWindow2(this);
			}
			catch (ExcelWrapperException e)
			{
				new Vulcan.VO.ErrorBox(__Usual._NIL, e.Message).Show();
				return false;
			}
			return true;
		}

		/// <summary>
		/// sAccess names the access on each record that returns its parent record, and sVar the
		/// variable read from that parent.
		/// </summary>
		public virtual void AddAccessColumn(string cName, __Symbol sAccess, __Symbol sVar, int nWidth, string cType, int nIncludeOption)
		{
			RT.AAdd(aColumns, __Usual.op_Implicit(new DBRecordListColumn(cName, RT.Symbol2String(sVar), DBR_PARAM_TYPE_VAR_PARENT, RT.Symbol2String(sAccess), __Usual.op_Implicit((object)null), nWidth, cType, nIncludeOption)));
		}

		/// <summary>
		/// Columns the user may not read are dropped silently and never enter aColumns.
		/// </summary>
		public override void AddColumn(DBRecordListColumn oColumn)
		{
			if (oProject.User.HasPermission(oColumn.PermissionGroup, DBR_PERMISSION_READ))
				RT.AAdd(aColumns, __Usual.op_Implicit(oColumn));
		}

		/// <summary>
		/// The parameter shadows the field: the loop walks the argument, while AddColumn appends
		/// each entry to the field after its permission check.
		/// </summary>
		public virtual void AddColumns(__Array aColumns)
		{
			uint n, nCount;

			nCount = RT.ALen(aColumns);
			for (n = 1; n <= nCount; n++)
				AddColumn((DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1)));
		}

		/// <summary>
		/// Calls the window method named by sDefaultAction with the selected record; if no such
		/// method exists a double click does nothing.
		/// </summary>
		public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
		{
			DBRecord oItem;

			oItem = GetSelectedDBRecord();

			if (RT.IsMethod(this, (string)oProperties.sDefaultAction))
				RT.Send(this, oProperties.sDefaultAction, oItem);

			return __Usual._NIL;
		}

		public virtual void AddMethodColumn(string cName, __Symbol sMethod, __Usual uParam, int nWidth, string cType, int nIncludeOption)
		{
			RT.AAdd(aColumns, __Usual.op_Implicit(new DBRecordListColumn(cName, RT.Symbol2String(sMethod), DBR_PARAM_TYPE_METHOD, "", uParam, nWidth, cType, nIncludeOption)));
		}

		/// <summary>
		/// Deletes the selected records after confirmation unless lDoNotAskWhenDeleting is set;
		/// with nothing selected it does nothing.
		/// </summary>
		public virtual unsafe void Delete(params __Usual[] args)
		{
			DBRecord oDbRecord;
			string cTmp;
			uint n, nCount;
			__Array aItems;

			if (!_CanUserDoWriteOperation(oProperties.lEnableDelete))
				return;

			aItems = GetSelectedDBRecords();
			nCount = RT.ALen(aItems);
			if (nCount == 0)
			{
			}
			else if (nCount == 1)
			{
				oDbRecord = (DBRecord)__Usual.ToObject(aItems.__GetElement(0));

				// The prompt names the record when it has a name, otherwise uses a generic text.
				if (!RT.Empty(oDbRecord.Name))
					cTmp = Lang.GetLang("LANG_CONFIRM_DELETE") + " " + oDbRecord.Name;
				else
					cTmp = Lang.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT");

				if (!lDoNotAskWhenDeleting ? global::Library.Functions.YesNoBox(Lang.GetLang("LANG_DELETE"), cTmp, this) : true)
					Remove(oDbRecord);
			}
			else if (nCount > 1)
			{
				if (!lDoNotAskWhenDeleting ? global::Library.Functions.YesNoBox(Lang.GetLang("LANG_DELETE"), Lang.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this) : true)
				{
					Pointer = new Vulcan.VO.Pointer(POINTER_WAIT);

					// Repainting is locked while records are removed one by one and unlocked by
					// passing null afterwards.
					Win32.LockWindowUpdate(oListView.Handle());
					for (n = 1; n <= nCount; n++)
					{
						oDbRecord = (DBRecord)__Usual.ToObject(aItems.__GetElement((int)n - 1));
						Remove(oDbRecord);
					}
					Win32.LockWindowUpdate(null);

					Pointer = new Vulcan.VO.Pointer(POINTER_ARROW);
				}
			}
		}

		public virtual void AddSimpleColumn(string cName, __Symbol sVar, int nWidth, string cType, int nIncludeOption)
		{
			RT.AAdd(aColumns, __Usual.op_Implicit(new DBRecordListColumn(cName, RT.Symbol2String(sVar), DBR_PARAM_TYPE_VAR, "", __Usual.op_Implicit((object)null), nWidth, cType, nIncludeOption)));
		}

		public virtual void AddSimpleColumnCON(string cName, __Symbol sVar, int nWidth)
		{
			AddSimpleColumn(cName, sVar, nWidth, "C", COL_OPTION_ON);
		}

		public virtual void AddReflectionColumn(string cName, string sMethodName, int nWidth, string cType, int nIncludeOption)
		{
			RT.AAdd(aColumns, __Usual.op_Implicit(new DBRecordListColumn(cName, sMethodName, DBR_PARAM_TYPE_REFLECTION, "", __Usual.op_Implicit((object)null), nWidth, cType, nIncludeOption)));
		}

		public virtual void AddSimpleReflectionColumn(string cName, string sMethodName, int nWidth)
		{
			AddReflectionColumn(cName, sMethodName, nWidth, "C", COL_OPTION_ON);
		}

		/// <summary>
		/// Returns descriptors for up to nNoMaxHistory rows after or before the 1-based position
		/// nIndex. With 10 rows, nIndex 8 and a maximum of 5, forward gives rows 9 and 10; backward
		/// from nIndex 3 gives rows 2 and 1, nearest first. An index out of range, or any missing
		/// item or descriptor, yields an empty array rather than a partial one.
		/// </summary>
		public override __Array GetNextListItems(bool lNext, int nNoMaxHistory, int nIndex)
		{
			__Array aNewItems;
			Vulcan.VO.ListViewItem oListViewItem;
			int nCount, n, nTmp;
			DBRecord oDbRecord;
			ListItemDesc oListItemDesc;

			aNewItems = new __Array(new __Usual[0]);

			nCount = (int)oListView.ItemCount;
			if (nIndex > nCount || nIndex < 1)
				return new __Array(new __Usual[0]);

			if (lNext)
			{
				nTmp = Math.Min(nCount - nIndex, nNoMaxHistory);
				for (n = 1; n <= nTmp; n++)
				{
					oListViewItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(n + nIndex));
					if (oListViewItem == null)
						return new __Array(new __Usual[0]);
					oDbRecord = GetDBRecord(oListViewItem);
					oListItemDesc = (ListItemDesc)__Usual.ToObject(GetListItemDesc(__Usual.op_Implicit(oDbRecord), oDbRecord.Name));
					if (oListItemDesc == null)
						return new __Array(new __Usual[0]);
					oListItemDesc.Index = n + nIndex;
					RT.AAdd(aNewItems, oListItemDesc);
				}
			}
			else
			{
				// Get history items
				for (n = nIndex - 1; n >= Math.Max(nIndex - nNoMaxHistory, 1); n--)
				{
					oListViewItem = (Vulcan.VO.ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(n));
					if (oListViewItem == null)
						return new __Array(new __Usual[0]);
					oDbRecord = GetDBRecord(oListViewItem);
					oListItemDesc = (ListItemDesc)__Usual.ToObject(GetListItemDesc(__Usual.op_Implicit(oDbRecord), oDbRecord.Name));
					if (oListItemDesc == null)
						return new __Array(new __Usual[0]);
					oListItemDesc.Index = n;
					RT.AAdd(aNewItems, oListItemDesc);
				}
			}
			return aNewItems;
		}

		/// <summary>
		/// True when any registered column has this caption, whether or not it is shown or readable
		/// by the user.
		/// </summary>
		public virtual bool IsColumnVisible(string cName)
		{
			bool lVisible = false;
			uint n, nCount;
			DBRecordListColumn oCol;

			nCount = RT.ALen(aColumns);
			for (n = 1; n <= nCount; n++)
			{
				oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
				if (oCol.Name == cName)
				{
					lVisible = true;
					break;
				}
			}

			return lVisible;
		}

		/// <summary>
		/// Creates list view columns for shown columns the user may read, then sets checkboxes,
		/// view mode, multiple selection, column order, sort and the optional view menu.
		/// </summary>
		public override void BuildListView(params __Usual[] args)
		{
			uint n, nCols, k;
			Vulcan.VO.ListViewColumn oColumn;
			DBRecordListColumn oCol;
			__Array aNotLoaded;
			__Symbol sym;
			uint nTmp;

			if (oProperties == null)
				return;

			// Settings are read here only when the flag is set; otherwise the flag is re-armed so
			// the next build reads them again.
			if ((bool)lReadColumnSettingsInBuild)
				_ReadColumnSettings();
			else
				lReadColumnSettingsInBuild = true;

			nCols = RT.ALen(aColumns);
			aNotLoaded = new __Array(new __Usual[0]);
			for (n = 1; n <= nCols; n++)
			{
				oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
				if (!oCol.ShowCol || !oProject.User.HasPermission(oCol.PermissionGroup, DBR_PERMISSION_READ))
					continue;

				oColumn = new Vulcan.VO.ListViewColumn();
				oColumn.NameSym = oCol.NameSym;
				oColumn.Caption = oCol.Name;
				oColumn.Width = oCol.Width;
				oColumn.Alignment = oCol.LVC_ALIGN;
				// A column that fails to add is collected and all failures are reported in one
				// message box after the loop.
				try
				{
					oListView.AddColumn(oColumn);
				}
				catch
				{
					aNotLoaded.Add(oCol.Name);
				}
			}
			if (!RT.Empty(aNotLoaded))
			{
				global::Library.Functions.ErrorMsgBox(Lang.GetLang("LANG_ERROR"),
					string.Concat(Lang.GetLang("LANG_COLUMN_IS_NOT_LOADED"), ":\n", global::Library.Functions.Array2String2(aNotLoaded), ".\n\n", Lang.GetLang("LANG_RESTART_GALTENIX_IF_REPEATED"), "."),
					this);
			}

			if (oProperties.lCheckboxes)
				EnableCheckBoxes();
			oListView.ViewAs(oProperties.sDefaultView);

			if (oProperties.lMultipleSelect)
				MultipleSelect = true;

			if (!RT.Empty(aSavedColOrder))
			{
				// A saved order is applied as-is only when its length equals the created column
				// count.
				if ((__Usual)RT.ALen(aSavedColOrder) == oListView.ColumnCount)
				{
					oListView.ColumnOrderArray = aSavedColOrder;
				}
				else
				{
					// Try to fix the array
					for (n = 1; n <= RT.ALen(aSavedColOrder); n++)
					{
						// Each symbol with no registered column is removed and n is stepped back
						// so the element that moved into slot n is checked too; e.g. saved {A,B,X}
						// with A, B, C registered and shown becomes {A,B} and then {A,B,C}.
						sym = (__Symbol)aSavedColOrder.__GetElement((int)n - 1);
						nTmp = 0;
						for (k = 1; k <= RT.ALen(aColumns); k++)
						{
							oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)k - 1));
							if (oCol.NameSym == sym)
							{
								nTmp = k;
								break;
							}
						}
						if (nTmp == 0)
						{
							// Remove not existing column
							global::Library.Functions.aRemove(aSavedColOrder, (int)n);
							n--;
						}
					}
					nCols = RT.ALen(aColumns);
					for (n = 1; n <= nCols; n++)
					{
						oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
						// Will only add visible columns
						nTmp = RT.AScan(aSavedColOrder, oCol.NameSym);
						if (nTmp == 0 && oCol.ShowCol)
							RT.AAdd(aSavedColOrder, oCol.NameSym);
					}
					oListView.ColumnOrderArray = aSavedColOrder;
				}
			}

			// An empty current sort falls back to the default, and sorting happens only if that
			// column exists in the list view.
			if (sCurrentSort == new __Symbol((string)null))
				sCurrentSort = sDefaultSort;
			if (sCurrentSort != new __Symbol((string)null))
			{
				oColumn = (Vulcan.VO.ListViewColumn)__Usual.ToObject(oListView.GetColumn(sCurrentSort));
				if (oColumn != null)
					oListView.SortByColumn(oColumn, lCurrentSortDescending);
			}

			if (oProperties.lShowViewMenu)
			{
				oListView.ContextMenu = new ContextMenu(
					new __Array(new __Usual[] { MNU_LIST2_DETAILED_VIEW, MNU_LIST2_LARGE_ICONS, MNU_LIST2_SMALL_ICONS }),
					__Usual.op_Implicit(oProject), oProperties.nPermissionGroup, 888);
			}
		}

		public virtual void ClearColumns(params __Usual[] args)
		{
			aColumns = new __Array(new __Usual[0]);
		}

		/// <summary>
		/// Returns the field's own array, so changes a caller makes to it change this window's
		/// columns.
		/// </summary>
		public virtual __Array Columns
		{
			get { return aColumns; }
		}

		/// <summary>
		/// The first registered column, or null when none is registered.
		/// </summary>
		public virtual DBRecordListColumn ColumnWithDbRecord
		{
			get
			{
				if (RT.ALen(aColumns) == 0)
					return null;
				else
					return (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement(0));
			}
		}

		/// <summary>
		/// Copies each selected record, saves the copy and inserts it after the selection; a null
		/// copy stops the whole loop, leaving later records uncopied.
		/// </summary>
		public virtual void Copy(params __Usual[] args)
		{
			__Array aItems;
			uint n, nCount;
			DBRecord original, oDbRecord;

			if (!_CanUserDoWriteOperation(oProperties.lEnableCopy))
				return;

			aItems = GetSelectedDBRecords();
			nCount = RT.ALen(aItems);
			for (n = 1; n <= nCount; n++)
			{
				original = (DBRecord)__Usual.ToObject(aItems.__GetElement((int)n - 1));

				oDbRecord = original.Copy();
				if (oDbRecord == null)
					break;
				oDbRecord.Save();
				AddAfterSelected(oDbRecord);
			}
		}

		/// <summary>
		/// Asks for a repeat count and makes that many copies of each selected record; e.g. two
		/// records with count 3 give six new records.
		/// </summary>
		public virtual void CopyMultiple(params __Usual[] args)
		{
			__Array aItems;
			uint n, nCount;
			DBRecord oDbRecord;
			_DialogWindow dialog;
			uint nTimes;
			uint i;

			if (!_CanUserDoWriteOperation(oProperties.lEnableCopyMultiple))
				return;

			aItems = GetSelectedDBRecords();
			nCount = RT.ALen(aItems);

			if (nCount == 0)
				return;

			dialog = new _DialogWindow(this, 1, Lang.GetLang("LANG_COPY_MULTIPLE"),
				new __Array(new __Usual[] { Lang.GetLang("LANG_COUNT") }),
				new __Array(new __Usual[] { "S" }),
				new __Array(new __Usual[] { "1" }));
			dialog.Show(DIALOG_SHOW_STATE);
			if (dialog.Result == 1)
			{
				// A negative count is clamped to 0, so nothing is copied.
				nTimes = (uint)Math.Max(0, (int)RT.Val((string)dialog.Values.__GetElement(0)));

				for (n = 1; n <= nCount; n++)
				{
					oDbRecord = (DBRecord)__Usual.ToObject(aItems.__GetElement((int)n - 1));
					for (i = 1; i <= nTimes; i++)
					{
						// Each further copy is made from the previous copy, not the original; a
						// null copy ends only the current record's loop.
						oDbRecord = oDbRecord.Copy();
						if (oDbRecord == null)
							break;
						oDbRecord.Save();
						AddAfterSelected(oDbRecord);
					}
				}
			}
		}

		/// <summary>
		/// Settings are written before the base destroy, while the list view columns still exist.
		/// </summary>
		public override __Usual Destroy(params __Usual[] args)
		{
			_WriteColumnSettings(false);
			return base.Destroy();
		}

		public virtual void ClearSort(params __Usual[] args)
		{
			oListView.RemoveSort();
			sCurrentSort = new __Symbol((string)null);
			lCurrentSortDescending = false;
		}

		/// <summary>
		/// Opens the column editor; result 1 keeps the edited columns and captures the current
		/// order, result 2 resets settings, and either way the list view is rebuilt.
		/// </summary>
		public virtual unsafe void EditColumnSettings(params __Usual[] args)
		{
			bool lReinitColumns = true;
			DBRecordListColumnEditor dlg;

			dlg = new DBRecordListColumnEditor(this, oProject, aColumns);
			dlg.Show(DIALOG_SHOW_STATE);

			if (dlg.Result == 1 || dlg.Result == 2)
			{
				if (dlg.Result == 2) // reset column settings
				{
					_WriteColumnSettings(true);
					// lReinitColumns is always true here, so this clears the sort exactly when
					// lClearSortOnReset is set.
					if (lClearSortOnReset == lReinitColumns)
						ClearSort();
				}
				else
				{
					// Save new column order
					aSavedColOrder = (__Array)oListView.ColumnOrderArray;
				}

				// Stops the BuildListView below from reloading the registry, which would otherwise
				// overwrite the edited columns.
				lReadColumnSettingsInBuild = false;

				// HScroll the window to the left as for some reason the scrolling is broken after re-arrangement, this does fix the issue.
				int nScrollPos = Win32.GetScrollPos(oListView.Handle(), SB_HORZ);
				if (nScrollPos != 0)
					oListView.Scroll(new Vulcan.VO.Dimension(nScrollPos * -1, 0));

				// The owner is told only if it has a NOTIFY method.
				if (RT.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
					RT.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("COLUMNSETTINGSCHANGED"));

				// Old columns must go before rebuilding, and the rows are refreshed last so they
				// use the new columns.
				DeleteAllColumns();
				BuildListView();
				RefreshListView();
			}
		}

		/// <summary>
		/// Returns the first registered column with this symbol, or null.
		/// </summary>
		public virtual DBRecordListColumn GetColumnBySymName(__Symbol sNameSym)
		{
			uint n, nCount;
			DBRecordListColumn oCol;

			nCount = RT.ALen(aColumns);
			for (n = 1; n <= nCount; n++)
			{
				oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)n - 1));
				if (oCol.NameSym == sNameSym)
					return oCol;
			}
			return null;
		}

		/// <summary>
		/// After the base handling, writes a row's checkbox state back into its record through the
		/// checkbox column's variable, but only if the record has an assign of that name.
		/// </summary>
		public override __Usual ListViewItemChanged(params __Usual[] args)
		{
			__Usual oControlEvent = default(__Usual);
			__Usual uTmp;
			Vulcan.VO.ListViewItemEvent oWEvent;
			Vulcan.VO.ListViewItem oLVI;
			DBRecord oRec;

			if (args != null && args.Length > 0)
				oControlEvent = args[0];

			oWEvent = (Vulcan.VO.ListViewItemEvent)__Usual.ToObject(oControlEvent);
			uTmp = base.ListViewItemChanged(oWEvent);

			if (oProperties.lCheckboxes && oProperties.oCheckBoxColumn != null && oWEvent != null)
			{
				oLVI = oWEvent.ListViewItem;
				if (oLVI != null)
				{
					oRec = GetDBRecord(oLVI);
					if (oRec != null)
					{
						if (RT.IsAssign(oRec, (string)oProperties.oCheckBoxColumn.Var))
							RT.IVarPut(oRec, (string)oProperties.oCheckBoxColumn.Var, oLVI.Checked);
						else
							global::Library.Functions.DebugOutput("ERROR: No assign ", oProperties.oCheckBoxColumn.Var, " in ", oRec, " Unable to write value back to object");
					}
				}
			}
			return uTmp;
		}

		/// <summary>
		/// Must be called before BuildListView, which returns early while no properties are set.
		/// </summary>
		public override void SetProperties(DBRecordListWindowProperties oProperties)
		{
			this.oProperties = oProperties;
		}

		/// <summary>
		/// Runs base handling first, then Delete for the Delete key and a copy for Ctrl+C; a
		/// negative GetKeyState result means the key is held.
		/// </summary>
		public override __Usual OnKey(params __Usual[] args)
		{
			__Usual oControl = default(__Usual);
			__Usual wKeyCode = default(__Usual);

			if (args != null && args.Length > 0)
			{
				oControl = args[0];
				if (args.Length > 1)
					wKeyCode = args[1];
			}

			base.OnKey(oControl, wKeyCode);
			if (wKeyCode == (__Usual)VK_DELETE)
			{
				Delete();
			}
			else if (wKeyCode == (__Usual)(int)'C' && Win32.GetKeyState(VK_CONTROL) < 0)
			{
				// With both copy modes enabled Shift picks CopyMultiple; otherwise the enabled
				// mode is used, falling back to Copy, which checks its own flag and may do
				// nothing.
				if (oProperties.lEnableCopy && oProperties.lEnableCopyMultiple)
				{
					if (Win32.GetKeyState(VK_SHIFT) < 0)
						CopyMultiple();
					else
						Copy();
				}
				else if (oProperties.lEnableCopyMultiple)
				{
					CopyMultiple();
				}
				else
				{
					Copy();
				}
			}
			return __Usual._NIL;
		}

		/// <summary>
		/// Only a setter; once true, _CanUserDoWriteOperation rejects delete and copy.
		/// </summary>
		public override bool ReadOnly
		{
			set { lReadOnly = value; }
		}

		/// <summary>
		/// Returns false without writing if the writer cannot start or the export fails; the
		/// workbook is shown only after a full export.
		/// </summary>
		public override bool Export2Excel()
		{
			ExcelWriter oWriter;

			oWriter = new ExcelWriter();
			if (!oWriter.Start())
				return false;
			if (!DoExport2Excel(oWriter, EXCEL_HEADER_STYLE))
				return false;
			oWriter.Show();

			return true;
		}
	}
}
