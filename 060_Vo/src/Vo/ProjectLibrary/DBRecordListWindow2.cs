/*
 * Shows DBRecord objects in a list view whose columns are described by the DBRecordListColumn
 * entries kept in aColumns, and saves the user's column layout and sort under the current user's
 * registry hive. The Add*Column methods fill aColumns first. BuildListView then turns the visible,
 * permitted entries into list view columns and applies the saved widths, order and sort that
 * _ReadColumnSettings loads. _BuildListViewItem fills each row by fetching one value per column by
 * instance variable access, sub-record access, message send or reflection. Settings are written
 * back on Destroy and reset or rebuilt from EditColumnSettings. Copy, CopyMultiple and Delete act
 * on the selected records once the write checks pass.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanVOWin32APILibrary;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
using Control = Vulcan.VO.Control;

namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DBRecordListWindow2 : DBRecordListWindowCommon
    { 
        public DBRecordListWindow2(params Vulcan.__Usual[] args) : base(args) { }
	    #region Fields

	    /// <summary>
	    /// Column definitions in insertion order, read with 1-based indexes through __GetElement(i
	    /// - 1); BuildListView, _BuildListViewItem and the settings methods all walk this array.
	    /// </summary>
	    protected Vulcan.__Array aColumns;
	    protected DBRecordListWindowProperties oProperties;
	    /// <summary>
	    /// Acts as a flag. When true, BuildListView reloads registry settings first.
	    /// EditColumnSettings sets it to false so the next build keeps the in-memory edits, and
	    /// that build sets it back to true.
	    /// </summary>
	    protected __Usual lReadColumnSettingsInBuild;
	    /// <summary>
	    /// Column name symbols in display order, taken either from the registry or from the list
	    /// view's ColumnOrderArray; an empty array means no order is applied on build.
	    /// </summary>
	    protected __Array aSavedColOrder;
	    /// <summary>
	    /// An empty (null-string) symbol means no sort; BuildListView then falls back to
	    /// sDefaultSort.
	    /// </summary>
	    protected __Symbol sCurrentSort;
	    protected bool lCurrentSortDescending;
	    protected __Symbol sDefaultSort;
	    /// <summary>
	    /// When true, resetting the columns to default in EditColumnSettings also calls ClearSort.
	    /// </summary>
	    protected bool lClearSortOnReset;
	    protected bool lReadOnly;
	    /// <summary>
	    /// When true, Delete removes records without any confirmation box.
	    /// </summary>
	    protected bool lDoNotAskWhenDeleting;
	    #endregion Fields

        #region Constants

        /// <summary>
        /// Selects how a column's value is fetched from a record, matched in _GetDBRecordVal and
        /// _BuildListViewItem.
        /// </summary>
        private const int VAR_TYPE_ACCESS = 0;
        private const int VAR_TYPE_SEND = 1;
        private const int VAR_TYPE_UNDERSUBCLASS_ACCESS = 2;
        private const int VAR_TYPE_REFLECTION = 3;

        /// <summary>
        /// _ReadColumnSettings switches a column between these two include options depending on
        /// whether the column appears in the saved column list.
        /// </summary>
        private const int INCLUDE_MANUAL = 3;
        private const int INCLUDE_MANUAL_INTERNALAVAILABLE = 4;

        /// <summary>
        /// Permission level passed to HasPermission when checking whether a column may be added or
        /// shown.
        /// </summary>
        private const int ACCESS_READ = 3;

        /// <summary>
        /// Result codes of the column editor and of the count dialog: plain OK, or OK with reset to
        /// default layout.
        /// </summary>
        private const int DIALOG_OK = 1;
        private const int DIALOG_SET_DEFAULT = 2;

        /// <summary>
        /// Win32 virtual-key codes for Delete, Shift and Control, compared in OnKeyDown.
        /// </summary>
        private const uint VK_DELETE = 46;
        private const int VK_SHIFT = 16;
        private const int VK_CONTROL = 17;
        /// <summary>
        /// Win32 horizontal scroll bar selector for GetScrollPos.
        /// </summary>
        private const int SB_HORZ = 0;

        /// <summary>
        /// Predefined HKEY_CURRENT_USER root handle, passed to FabRegistry as a pointer.
        /// </summary>
        private const uint HKEY_CURRENT_USER = 0x80000001;
        #endregion

	    #region Methods

	    /// <summary>
	    /// Fills one list view row. For each shown column it fetches the value, stores the
	    /// formatted text plus a typed value under the column's NameSym, then sets the checkbox and
	    /// images, and finally stores the record itself as the value of the first list view column.
	    /// </summary>
	    public override void _BuildListViewItem(Vulcan.VO.ListViewItem oLVI, DBRecord oItem, uint nRowNo)
	    {
		    uint n;
		    ListViewColumn oCol;
		    __Usual oVal;
		    string cVal;
		    DBRecordListColumn oColumn;

		    n = (uint)ALen(aColumns);
		    for (uint i = 1; i <= n; i++)
		    {
			    oColumn = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));
			    if (oColumn.ShowCol == false)
				    continue;

			    // Reflection columns take a separate path because _GetDBRecordVal returns "" for
			    // this VarType.
			    if (oColumn.VarType == VAR_TYPE_REFLECTION)
			    {
				    object oValFromReflection;

				    oValFromReflection = _GetDBRecordValFromReflection(oItem, oColumn, nRowNo);
				    // A value recognized as a date is unboxed to DateTime before wrapping, so it
				    // goes through the DateTime conversion instead of the object conversion.
				    if (IsDate(__Usual.op_Implicit(oValFromReflection)))
				    {
					    oVal = (__Usual)(DateTime)oValFromReflection;
				    }
				    else
				    {
					    oVal = __Usual.op_Implicit(oValFromReflection);
				    }
			    }
			    else
			    {
				    oVal = _GetDBRecordVal(oItem, oColumn, nRowNo);
			    }

			    cVal = oColumn.FormatTextValue(oVal);

                oLVI.SetText(cVal, oColumn.NameSym);

                // Type "I" values are stored as integers and "N" or "Price" values as floats; any
                // other type keeps the raw value, so only these types get numeric values.
                if (oColumn.Type == "I")
                {
                    oLVI.SetValue(global::Library.Functions.FromDBToInt(oVal), oColumn.NameSym);
                }
                else if (oColumn.Type == "N" || oColumn.Type == "Price")
                {
                    oLVI.SetValue(global::Library.Functions.FromDBToFloat(oVal), oColumn.NameSym);
                }
                else
                {
                    oLVI.SetValue(oVal, oColumn.NameSym);
                }
            }

		    // With checkboxes on, the check state comes from the checkbox column's value, which is
		    // cast to bool; without such a column every row gets lDefaultCheckBoxValue.
		    if (oProperties.lCheckboxes)
		    {
			    if (Empty(__Usual.op_Implicit((object)oProperties.oCheckBoxColumn)) == false)
			    {
				    oVal = _GetDBRecordVal(oItem, oProperties.oCheckBoxColumn, nRowNo);
				    if ((bool)oVal)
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
            // Without list view columns the record cannot be attached to the row, so only a debug
            // message is written.
            if (oListView.ColumnCount == 0)
		    {
			    DebugOutput("ERROR - No columns set! - Alen(aCols)=", ALen(aColumns));
		    }
		    else
		    {
			    oCol = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(1));
			    // This replaces any value the loop stored under the first list view column's name
			    // symbol, so that column's value is the record object.
			    oLVI.SetValue(__Usual.op_Implicit((object)oItem), oCol.NameSym);
		    }
	    }


        /// <summary>
        /// Reads a column's raw value from a record according to its VarType. Access reads the
        /// instance variable named by Var. Sub-record access first reads VarExtra to get a nested
        /// DBRecord, then reads Var on it. Send calls the method named by Var with uParam.
        /// </summary>
        public virtual __Usual _GetDBRecordVal(DBRecord oItem, DBRecordListColumn oCol, uint nRowNo)
        {
            __Usual uVal;

            if (oCol.VarType == VAR_TYPE_ACCESS)
            {
                uVal = IVarGet(oItem, (string)oCol.Var);
            }
            else if (oCol.VarType == VAR_TYPE_UNDERSUBCLASS_ACCESS)
            {
                DBRecord oSubClass;

                oSubClass = (DBRecord)__Usual.ToObject(IVarGet(oItem, (string)oCol.VarExtra));
                // A missing sub-record gives "" instead of reading from an empty object.
                if (Empty(__Usual.op_Implicit((object)oSubClass)))
                    uVal = "";
                else
                    uVal = IVarGet(oSubClass, (string)oCol.Var);
            }
            else if (oCol.VarType == VAR_TYPE_SEND)
            {
                uVal = Send(__Usual.op_Implicit((object)oItem), oCol.Var, oCol.uParam);
            }
            else
            {
                // Reflection columns and unknown types end up here and give "".
                DebugOutput("Unknown VarType in column");
                uVal = "";
            }

            return uVal;
        }

	    /// <summary>
	    /// Write operations are refused, in this order, for a read-only window, a disabled
	    /// operation, or a user lacking nWritePermission in the window's permission group.
	    /// </summary>
	    public virtual bool _CanUserDoWriteOperation(bool lOperationEnabled)
	    {
		    if (lReadOnly)
			    return false;
		    if (!(lOperationEnabled))
			    return false;
		    if (!(oProject.User.HasPermission(oProperties.nPermissionGroup, oProperties.nWritePermission)))
			    return false;
		    return true;
	    }

	    /// <summary>
	    /// Returns the aColumns field itself, so callers that change the array change this window's
	    /// columns.
	    /// </summary>
	    public virtual __Array Columns
	    {
		    get 
		    {
			    return aColumns;
		    }
	    }

	    #region Main method

        /// <summary>
        /// Loads the saved layout for this window from the registry: column names, widths, display
        /// order and sort. It resets aSavedColOrder first, so a missing key or empty column list
        /// leaves no saved order. The sort fields are read before the empty-column check and stay
        /// set even when it returns early.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual unsafe void _ReadColumnSettings(params __Usual[] args)
        {
            uint i, nColumns, n, j;
            string cRegKey;
            FabRegistry oReg;
            bool lFound;
            __Array aColsAsString, aColWidthsAsString, aOrderAsString;
            __Array aCols, aColWidths, aOrder;

            if (Empty(__Usual.op_Implicit((object)oListView)))
            {
                DebugOutput("ERROR empty list view unable to read..");
                return;
            }

            aSavedColOrder = new __Array();
            oReg = new FabRegistry(@"Software\\galteNix\\", (void*)HKEY_CURRENT_USER);

            cRegKey = _GetWindowRegistryKey();

            if (oReg.KeyExist(cRegKey) == false)
                return;

            // All three lists are stored as string arrays and converted below: names and order to
            // symbols, widths to numbers with Val.
            aColsAsString = oReg.GetStringArray(cRegKey, "columns", new __Array());
            aColWidthsAsString = oReg.GetStringArray(cRegKey, "widths", new __Array());
            aOrderAsString = oReg.GetStringArray(cRegKey, "order", new __Array());

            sCurrentSort = String2Symbol(oReg.GetString(cRegKey, "sort", ""));
            lCurrentSortDescending = global::Library.Functions.FromDBToLogic(oReg.GetInt(cRegKey, "sort_descending", 0));


            if (Empty(aColsAsString))
                return;

            aCols = new __Array();
            aColWidths = new __Array();
            aOrder = new __Array();
            AEval(
                aColsAsString,
                new FuncCodeblock(block => AAdd(aCols, String2Symbol((string)block))));

            AEval(
                aColWidthsAsString,
                new FuncCodeblock(block => AAdd(aColWidths, Val((string)block))));

            AEval(
                aOrderAsString,
                new FuncCodeblock(block => AAdd(aOrder, String2Symbol((string)block))));

            // Widths are matched to names by position. Example: saved names {NAME, PRICE} with
            // widths {120, 60}. Defined columns NAME (option 4), PRICE (option 3) and CODE (option
            // 3) become NAME option 3 width 120, PRICE option 3 width 60, and CODE option 4
            // because it is absent from the saved list.
            nColumns = ALen(aColumns);
            n = ALen(aCols);
            for (i = 1; i <= nColumns; i++)
            {
                DBRecordListColumn oCol;

                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));
                lFound = false;
                for (j = 1; j <= n; j++)
                {
                    if ((__Usual)oCol.NameSym == aCols.__GetElement((int)(j) - 1))
                    {
                        oCol.Width = (int)aColWidths.__GetElement((int)(j) - 1);
                        if (oCol.IncludeOption == INCLUDE_MANUAL_INTERNALAVAILABLE)
                            oCol.IncludeOption = INCLUDE_MANUAL;
                        lFound = true;
                    }
                }
                if (!(lFound))
                {
                    if (oCol.IncludeOption == INCLUDE_MANUAL)
                        oCol.IncludeOption = INCLUDE_MANUAL_INTERNALAVAILABLE;
                }
            }

            // The order is only stored here; BuildListView applies it after the list view columns
            // exist.
            aSavedColOrder = aOrder;
        }
	    #endregion

	    #region Methods

	    /// <summary>
	    /// Handles keys after the base handler runs. Delete calls Delete. Ctrl+C (GetKeyState below
	    /// zero means the key is down) calls Copy, or CopyMultiple when Shift is also held and both
	    /// copy options are enabled.
	    /// </summary>
	    [ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
	    public override void OnKeyDown(params __Usual[] args)
	    {
		    __Usual lControl = default(__Usual), nKeyCode = default(__Usual);
		    if (args != null && args.Length > 0)
		    {
			    lControl = args[0];
			    if (args.Length > 1)
			    {
				    nKeyCode = args[1];
			    }
		    }

		    base.OnKeyDown(lControl, nKeyCode);
		    if (nKeyCode == (__Usual)VK_DELETE)
		    {
			    Delete();
		    }
		    else if ((nKeyCode == (__Usual)unchecked((int)'C')) && (VulcanVOWin32APILibrary.Functions.GetKeyState(VK_CONTROL) < 0))
		    {
			    if (oProperties.lEnableCopy && oProperties.lEnableCopyMultiple)
			    {
				    if (VulcanVOWin32APILibrary.Functions.GetKeyState(VK_SHIFT) < 0)
                    {
					    CopyMultiple();
				    }
				    else
				    {
					    Copy();
				    }
			    }
			    else
			    {
				    // When only one copy option is enabled the key goes to that one; if neither
				    // is, Copy is called and returns at its own enable check.
				    if (oProperties.lEnableCopyMultiple)
					    CopyMultiple();
				    else
					    Copy();
			    }
		    }
	    }
        #endregion

        #region Methods
        /// <summary>
        /// Writes every defined column, with its include option mapped to a short label, to the
        /// debug output.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void _DebugColumnSettings(params __Usual[] args)
        {
            uint i, nColumns;
            DBRecordListColumn oCol;
            string cIncl;

            nColumns = ALen(aColumns);

            DebugOutput("Number of columns: ", nColumns);

            for (i = 1; i <= nColumns; i++)
            {
                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));

                if (oCol.IncludeOption == 3)
                    cIncl = "ON";
                else if (oCol.IncludeOption == 4)
                    cIncl = "OFF";
                else if (oCol.IncludeOption == 1)
                    cIncl = "MAN";
                else if (oCol.IncludeOption == 2)
                    cIncl = "MAN_INT";
                else
                    cIncl = "OTHER: " + AsString(oCol.IncludeOption);
                DebugOutput(i, oCol.Name, oCol.NameSym, oCol.Type, cIncl, oCol.Var, oCol.VarExtra);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// With lClear true, deletes this window's registry section and forgets the saved order.
        /// Otherwise it saves the current list view columns.
        /// </summary>
        public virtual unsafe void _WriteColumnSettings(bool lClear)
        {
            uint i, n;
            ListViewColumn oCol;
            __Array aCols, aColWidths;
            FabRegistry oReg;
            string cRegKey;
            __Array aOrderAsString;

            if (Empty(__Usual.op_Implicit((object)oListView)))
            {
                DebugOutput("ERROR empty list view unable to save..");
                return;
            }

            aCols = new __Array();
            aColWidths = new __Array();
            aOrderAsString = new __Array();
            oReg = new FabRegistry("Software\\\\galteNix\\\\", (void*)HKEY_CURRENT_USER);

            cRegKey = _GetWindowRegistryKey();

            if (lClear)
            {
                //Clear current column order
                aSavedColOrder = new __Array();

                oReg.DeleteSection(cRegKey);
            }
            else
            {
                // GetColumn walks the columns in creation order, so names and widths are saved in
                // that order while the display order is saved separately from ColumnOrderArray.
                n = (uint)oListView.ColumnCount;
                for (i = 1; i <= n; i++)
                {
                    oCol = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(i));

                    AAdd(aCols, AsString(oCol.NameSym));
                    // Widths of 5 or less are saved as 5, e.g. a column dragged to width 2 is
                    // stored as "5".
                    AAdd(aColWidths, AsString(oCol.Width <= 5 ? (__Usual)5 : oCol.Width));
                }
                AEval((__Array)oListView.ColumnOrderArray, new FuncCodeblock(block => AAdd(aOrderAsString, Symbol2String((__Symbol)block))));
                // Nothing is written when the list view has no columns, which keeps any previously
                // saved settings.
                if (ALen(aCols) != 0)
                {
                    oReg.WriteStringArray(cRegKey, "columns", aCols);
                    oReg.WriteStringArray(cRegKey, "widths", aColWidths);
                    oReg.WriteStringArray(cRegKey, "order", aOrderAsString);

                    oReg.WriteString(cRegKey, "sort", Symbol2String(sCurrentSort));
                    // The descending flag is stored as 1 or 0; _ReadColumnSettings converts it
                    // back to a logical.
                    oReg.WriteInt(cRegKey, "sort_descending", (lCurrentSortDescending ? 1 : 0));
                }
            }
        }
		#endregion

		#region Methods

		/// <summary>
		/// Goes through AddColumn for each element, so columns the user may not read are dropped.
		/// The other Add*Column methods append without this check.
		/// </summary>
		public virtual void AddColumns(Vulcan.__Array aColumns)
        {
            uint i, n;

            n = ALen(aColumns);
            for (i = 1; i <= n; i++)
            {
                AddColumn((DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1)));
            }
        }


        /// <summary>
        /// Adds a column whose value is the result of sending sMethod to each record with uParam as
        /// its argument.
        /// </summary>
        public virtual void AddMethodColumn(string cName, __Symbol sMethod, __Usual uParam, int nWidth, string cType, int nIncludeOption)
        {
            AAdd(aColumns, __Usual.op_Implicit((object)new DBRecordListColumn(
                cName,
                Symbol2String(sMethod),
                VAR_TYPE_SEND,
                "",
                uParam,
                nWidth,
                cType,
                nIncludeOption)));
        }

        /// <summary>
        /// Finds public members named Var on the record's runtime type and invokes the first method
        /// or property getter found, with no arguments, so the member must take none. It gives ""
        /// when no such method or property exists.
        /// </summary>
        public virtual object _GetDBRecordValFromReflection(DBRecord oItem, DBRecordListColumn oCol, uint nRowNo)
        {
            System.Type t;
            System.Reflection.MethodInfo method;
            object temp;
            System.Reflection.MemberInfo[] props;
            t = oItem.GetType();

            props = t.GetMember((string)oCol.Var);

            for (int j = 1; j <= props.Length; j++)
            {
                if (props[j - 1].MemberType == System.Reflection.MemberTypes.Method)
                {
                    method = (System.Reflection.MethodInfo)props[j - 1];
                    temp = method.Invoke(oItem, new object[] { });
                    return temp;
                }
                else if (props[j - 1].MemberType == System.Reflection.MemberTypes.Property)
                {
                    System.Reflection.PropertyInfo prop = (System.Reflection.PropertyInfo)props[j - 1];
                    method = prop.GetGetMethod();
                    temp = method.Invoke(oItem, new object[] { });
                    return temp;
                }
            }

            return "";
        }

        /// <summary>
        /// Builds the registry path ProjectRegistryKey\listwindows\&lt;section&gt;. The section is
        /// the properties' unique key, or the window's class name when that key is empty, so
        /// windows of one class share settings unless a unique key is set.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual string _GetWindowRegistryKey(params __Usual[] args)
        {
            string cRes;
            string cSection;

			if (Empty(oProperties.cUniqueSavedListColumnsKey))
			{
				cSection = Symbol2String((__Symbol)ClassName(this));
			}
			else
			{
				cSection = oProperties.cUniqueSavedListColumnsKey;
			}

            cRes = oProject.ProjectRegistryKey + "\\listwindows\\" + cSection;

            return cRes;
        }

        /// <summary>
        /// Adds a sub-record column: sAccess names the instance variable holding the nested
        /// DBRecord (stored as VarExtra), and sVar is read from that nested record.
        /// </summary>
        public virtual void AddAccessColumn(string cName, __Symbol sAccess, __Symbol sVar, int nWidth, string cType, int nIncludeOption)
        {
            AAdd(aColumns, __Usual.op_Implicit((object)new DBRecordListColumn(
                cName,
                Symbol2String(sVar),
                VAR_TYPE_UNDERSUBCLASS_ACCESS,
                Symbol2String(sAccess),
                __Usual.op_Implicit((object)null),
                nWidth,
                cType,
                nIncludeOption)));
        }

        /// <summary>
        /// Only columns whose permission group grants read access are added; BuildListView checks
        /// the permission again when showing columns.
        /// </summary>
        public virtual void AddColumn(DBRecordListColumn oColumn)
        {
            if (oProject.User.HasPermission(oColumn.PermissionGroup, ACCESS_READ))
            {
                AAdd(aColumns, __Usual.op_Implicit((object)oColumn));
            }
        }

        /// <summary>
        /// Adds a column read directly from the instance variable sVar of each record.
        /// </summary>
        public virtual void AddSimpleColumn(string cName, __Symbol sVar, int nWidth, string cType, int nIncludeOption)
        {
            AAdd(aColumns, __Usual.op_Implicit((object)new DBRecordListColumn(
                cName,
                Symbol2String(sVar),
                VAR_TYPE_ACCESS,
                "",
                __Usual.op_Implicit((object)null),
                nWidth,
                cType,
                nIncludeOption)));
        }

        /// <summary>
        /// Shortcut for a character column with include option INCLUDE_MANUAL.
        /// </summary>
        public virtual void AddSimpleColumnCON(string cName, __Symbol sVar, int nWidth)
        {
            this.AddSimpleColumn(cName, sVar, nWidth, "C", INCLUDE_MANUAL);
        }

        public virtual void AddSimpleReflectionColumn(string cName, string sMethodName, int nWidth)
        {
            this.AddReflectionColumn(cName, sMethodName, nWidth, "C", INCLUDE_MANUAL);
        }

        /// <summary>
        /// Adds a column whose value _BuildListViewItem fetches through
        /// _GetDBRecordValFromReflection using sMethodName.
        /// </summary>
        public virtual void AddReflectionColumn(string cName, string sMethodName, int nWidth, string cType, int nIncludeOption)
        {
            AAdd(aColumns, __Usual.op_Implicit((object)new DBRecordListColumn(
                cName,
                sMethodName,
                VAR_TYPE_REFLECTION,
                "",
                __Usual.op_Implicit((object)null),
                nWidth,
                cType,
                nIncludeOption)));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Copies each selected record, saves the copy and inserts it after the selection. It stops
        /// at the first record whose Copy returns an empty value, so the later selected records are
        /// not copied.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void Copy(params __Usual[] args)
        {
            __Array aSelectedItems;
            DBRecord oRecord, oCopy;
            uint i, n;

            if (!(_CanUserDoWriteOperation(oProperties.lEnableCopy)))
                return;

            aSelectedItems = GetSelectedDBRecords();
            n = ALen(aSelectedItems);
            for (i = 1; i <= n; i++)
            {
                oRecord = (DBRecord)__Usual.ToObject(aSelectedItems.__GetElement((int)(i) - 1));
                oCopy = oRecord.Copy();
                if (Empty(__Usual.op_Implicit((object)oCopy)))
                    break;

                oCopy.Save();
                AddAfterSelected(oCopy);
            }
        }

        /// <summary>
        /// Creates list view columns from aColumns, then applies checkboxes, view, multiple
        /// selection, column order, sort and the optional context menu. It does nothing until
        /// SetProperties has supplied oProperties.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] args)
        {
            uint i, n;
            ListViewColumn oLCol;
            DBRecordListColumn oCol;
            __Array aFailedColumns;
            __Symbol sym;
            uint nScanRes;

            if (Empty(__Usual.op_Implicit((object)oProperties)))
            {
                return;
            }

            // The registry is read on every build except the first one after EditColumnSettings
            // cleared the flag, so editor changes are not overwritten by older saved values.
            if ((bool)lReadColumnSettingsInBuild)
            {
                _ReadColumnSettings();
            }
            else
            {
                lReadColumnSettingsInBuild = true;
            }

            n = ALen(aColumns);
            aFailedColumns = new __Array();
            // Hidden columns and columns the user cannot read are skipped. A column the list view
            // rejects is collected by name and reported once after the loop instead of stopping
            // the build.
            for (i = 1; i <= n; i++)
            {
                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));
                if ((oCol.ShowCol == false) || (((bool)this.oProject.User.HasPermission(oCol.PermissionGroup, ACCESS_READ)) == false))
                    continue;

                oLCol = new ListViewColumn();
                oLCol.NameSym = oCol.NameSym;
                oLCol.Caption = oCol.Name;
                oLCol.Width = oCol.Width;
                oLCol.Alignment = oCol.LVC_ALIGN;
                try
                {
                    oListView.AddColumn(__Usual.op_Implicit((object)oLCol));
                }
                catch
                {
                    aFailedColumns.Add(oCol.Name);
                }
            }

            if (Empty(aFailedColumns) == false)
            {
                ErrorMsgBox(Language.GetLang("LANG_ERROR"), Language.GetLang("LANG_COLUMN_IS_NOT_LOADED") + ":\n" + Array2String2(aFailedColumns) + ".\n\n" + Language.GetLang("LANG_RESTART_GALTENIX_IF_REPEATED") + ".", this);
            }

            if (oProperties.lCheckboxes)
                EnableCheckBoxes();

            oListView.ViewAs(oProperties.sDefaultView);

            if (oProperties.lMultipleSelect)
                MultipleSelect = true;

            if (Empty(aSavedColOrder) == false)
            {
                // A saved order with the same length as the built columns is applied directly.
                // Otherwise it is rebuilt: symbols with no shown column are removed and shown
                // columns missing from it are appended. E.g. saved {A, B, C} with shown A, C, D, E
                // gives {A, C, D, E}.
                if (ALen(aSavedColOrder) == oListView.ColumnCount)
                {
                    oListView.ColumnOrderArray = aSavedColOrder;
                }
                else
                {
                    //Remove old props
                    for (i = 1; i <= ALen(aSavedColOrder); i++)
                    {
                        sym = (__Symbol)aSavedColOrder.__GetElement((int)(i) - 1);
                        nScanRes = AScan(aColumns, (__Usual)(Codeblock)new FuncCodeblock(block => (__Usual)(IVarGet(__Usual.ToObject(block), "NameSym") == (__Usual)sym && (bool)IVarGet(__Usual.ToObject(block), "ShowCol"))));
                        if (nScanRes == 0)
                        {
                            ARemove(aSavedColOrder, (int)(i));
                            // ARemove shifts the remaining elements down, so the index steps back
                            // to examine the element that moved into this slot.
                            i--;
                        }
                    }

                    n = ALen(aColumns);
                    for (i = 1; i <= n; i++)
                    {
                        oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));

                        nScanRes = AScan(aSavedColOrder, oCol.NameSym);

                        if ((nScanRes == 0) && oCol.ShowCol)
                        {
                            AAdd(aSavedColOrder, oCol.NameSym);
                        }
                    }
                    // Errors from applying the rebuilt order are ignored so the list still opens
                    // with its default order.
                    try
                    {
                        //Force move check if columns are moved..
                        oListView.ColumnOrderArray = aSavedColOrder;
                    }
                    catch
                    {
                    }
                }
            }

            // With no saved sort the default sort is used, and no sort is applied if that is empty
            // too.
            if (sCurrentSort == new __Symbol((string)null))
            {
                sCurrentSort = sDefaultSort;
            }

            if (sCurrentSort != new __Symbol((string)null))
            {
                ListViewColumn oColToSort;

                // The sort is skipped when no list view column has the saved symbol, e.g. after
                // that column was hidden.
                oColToSort = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(sCurrentSort));
                if (oColToSort != null)
                {
                    oListView.SortByColumn(__Usual.op_Implicit((object)oColToSort), lCurrentSortDescending);
                }
            }

            if (oProperties.lShowViewMenu)
                oListView.ContextMenu = __Usual.op_Implicit((object)new ContextMenu((__Usual)new __Array(new __Usual[] { 1143, 1201, 1320 }), __Usual.op_Implicit((object)this.oProject), oProperties.nPermissionGroup, 888));
        }

        /// <summary>
        /// Only empties the definitions; existing list view columns stay until the next
        /// DeleteAllColumns and BuildListView.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ClearColumns(params __Usual[] args)
        {
            aColumns = new __Array();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gives the first defined column, or null when none are defined.
        /// </summary>
        public virtual DBRecordListColumn ColumnWithDbRecord
        {
            get 
            {
                if (ALen(aColumns) == 0)
                    return null;

                return (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement(1 - 1));
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Asks for a count and makes that many copies of each selected record. Each copy is made
        /// from the previous copy, not from the original: with count 3, the chain is original,
        /// copy1, copy2, copy3. Each copy is saved and inserted after the selection.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void CopyMultiple(params __Usual[] args)
        {
            __Array aSelectedItems;
            DBRecord oRecord;
            uint i, nNoOfCols, n;
            _DialogWindow oDialog;

            if (!(_CanUserDoWriteOperation(oProperties.lEnableCopyMultiple)))
                return;

            aSelectedItems = GetSelectedDBRecords();
            n = ALen(aSelectedItems);
            if (n > 0)
            {
                oDialog = new _DialogWindow(
                    __Usual.op_Implicit((object)this),
                    1,
                    Language.GetLang("LANG_COPY_MULTIPLE"),
                    (__Usual)new __Array(new __Usual[] { Language.GetLang("LANG_COUNT") }),
                    (__Usual)new __Array(new __Usual[] { "S" }),
                    (__Usual)new __Array(new __Usual[] { "1" }));
                oDialog.Show(3);
                if (oDialog.Result == DIALOG_OK)
                {
                    // Non-numeric or negative input becomes 0, so no copies are made.
                    nNoOfCols = (uint)Math.Max(0, (int)Val((string)oDialog.Values.__GetElement((int)(1) - 1)));
                    for (i = 1; i <= n; i++)
                    {
                        oRecord = (DBRecord)__Usual.ToObject(aSelectedItems.__GetElement((int)(i) - 1));
                        for (uint j = 1; j <= nNoOfCols; j++)
                        {
                            oRecord = oRecord.Copy();
                            // An empty copy ends this record's chain, but the next selected record
                            // is still processed.
                            if (Empty(__Usual.op_Implicit((object)oRecord)))
                                break;
                            oRecord.Save();
                            AddAfterSelected(oRecord);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the list view sort and resets the stored sort, so the next _WriteColumnSettings
        /// saves no sort.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual void ClearSort(params __Usual[] args)
        {
            oListView.RemoveSort();
            sCurrentSort = new __Symbol((string)null);
            lCurrentSortDescending = false;
        }

        /// <summary>
        /// Deletes the selected records after the write checks and, unless lDoNotAskWhenDeleting is
        /// set, a confirmation. A single record is named in the prompt when it has a name; several
        /// records share one prompt.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual unsafe void Delete(params __Usual[] args)
        {
            uint i, n;
            __Array aSelectedItems;
            DBRecord oRecord;
            string cMsg = "";

            if (_CanUserDoWriteOperation(oProperties.lEnableDelete) == false)
                return;

            aSelectedItems = GetSelectedDBRecords();
            n = ALen(aSelectedItems);
            if (n == 0)
                return;

            if (n == 1)
            {
                oRecord = (DBRecord)__Usual.ToObject(aSelectedItems.__GetElement(0));
                if (Empty(oRecord.Name) == false)
                    cMsg = Language.GetLang("LANG_CONFIRM_DELETE") + " " + oRecord.Name;
                else
                    cMsg = Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENT");
                if (lDoNotAskWhenDeleting || YesNoBox(Language.GetLang("LANG_DELETE"), cMsg, this))
                    Remove(oRecord);
            }
            else if (n > 1)
            {
                if (lDoNotAskWhenDeleting || YesNoBox(Language.GetLang("LANG_DELETE"), Language.GetLang("LANG_CONFIRM_DELETE_MARKED_ELEMENTS"), this))
                {
                    ShowWaitCursor();
                    // Redraw of the list view is suspended while several rows are removed and
                    // resumed by passing null afterwards.
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(oListView.Handle());
                    for (i = 1; i <= n; i++)
                    {
                        oRecord = (DBRecord)__Usual.ToObject(aSelectedItems.__GetElement((int)(i) - 1));
                        Remove(oRecord);
                    }
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
                    ShowNormalCursor();
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// On double-click, sends the method named by sDefaultAction to this window with the first
        /// selected record, but only if this window has such a method. It returns NIL.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
        {
            __Usual uRes;
            DBRecord oFirstSelectedRecord;

            oFirstSelectedRecord = GetSelectedDBRecord();
            if (IsMethod(this, (string)oProperties.sDefaultAction))
            {
                Send(__Usual.op_Implicit((object)this), oProperties.sDefaultAction, __Usual.op_Implicit((object)oFirstSelectedRecord));
            }
            uRes = __Usual._NIL;

            return uRes;
        }

        /// <summary>
        /// Saves the column settings before the window closes. Any exception is swallowed so the
        /// base Destroy still runs.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] args)
        {
            //Save settings
            try
            {
                _WriteColumnSettings(false);
            }
            catch
            {
            }

            return base.Destroy();
        }

        /// <summary>
        /// Opens the column editor on aColumns. On reset it clears the saved settings, and
        /// optionally the sort. On OK it takes the current display order. Either way it scrolls
        /// back to the left, notifies an owner that has a NOTIFY method, and rebuilds and refreshes
        /// the list with the edited columns.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public virtual unsafe void EditColumnSettings(params __Usual[] args)
        {
            var oWin = new DBRecordListColumnEditor(__Usual.op_Implicit((object)this), __Usual.op_Implicit((object)this.oProject), this.aColumns);
            oWin.Show(3);
            if (oWin.Result == DIALOG_OK || oWin.Result == DIALOG_SET_DEFAULT)
            {
                if (oWin.Result == DIALOG_SET_DEFAULT)
                {
                    _WriteColumnSettings(true);
                    if (lClearSortOnReset == true)
                        ClearSort();
                }
                else
                {
                    aSavedColOrder = (__Array)oListView.ColumnOrderArray;
                }

                lReadColumnSettingsInBuild = false;

                // The list view is scrolled back by its current horizontal offset before its
                // columns are rebuilt.
                int nOffset = VulcanVOWin32APILibrary.Functions.GetScrollPos(oListView.Handle(), SB_HORZ);

                if (nOffset != 0)
                {
                    oListView.Scroll(__Usual.op_Implicit((object)new Dimension(nOffset * -1, 0)));
                }

                if (IsMethod(__Usual.ToObject(this.Owner), "NOTIFY"))
                {
                    Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("COLUMNSETTINGSCHANGED"));
                }

                DeleteAllColumns();
                BuildListView();
                RefreshListView();
                
            }
        }

        /// <summary>
        /// Returns the first column with the given name symbol, or null.
        /// </summary>
        public virtual DBRecordListColumn GetColumnBySymName(__Symbol sNameSym)
        {
            uint i, n;
            DBRecordListColumn oCol;

            n = (uint)ALen(aColumns);
            for (i = 1; i <= n; i++)
            {
                oCol = (DBRecordListColumn)__Usual.ToObject(aColumns.__GetElement((int)(i) - 1));
                if (oCol.NameSym == sNameSym)
                    return oCol;
            }
            return null;
        }

        /// <summary>
        /// After the base handler runs, copies a row's checkbox state back to the record property
        /// named by the checkbox column's Var. This happens only when checkboxes and a checkbox
        /// column are configured and the record has an assign for that name.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListViewItemChanged(params __Usual[] args)
        {
            __Usual uRes = default(__Usual), uCtrlEvt = default(__Usual);
            DBRecord oRecord;

            if (args != null && args.Length > 0)
            {
                uCtrlEvt = args[0];
            }

            ListViewItemEvent oEvent;
            oEvent = (ListViewItemEvent)__Usual.ToObject(uCtrlEvt);
            uRes = base.ListViewItemChanged(__Usual.op_Implicit((object)oEvent));

            if (oProperties.lCheckboxes && !(Empty(__Usual.op_Implicit((object)oEvent))))
            {
                if (Empty(__Usual.op_Implicit((object)oProperties.oCheckBoxColumn)) == false)
                {
                    ListViewItem oItem;

                    oItem = oEvent.ListViewItem;
                    if (Empty(__Usual.op_Implicit((object)oItem)) == false)
                    {
                        oRecord = GetDBRecord(oItem);
                        if (Empty(__Usual.op_Implicit((object)oRecord)) == false)
                        {
                            if (IsAssign(oRecord, (string)oProperties.oCheckBoxColumn.Var))
                            {
                                IVarPut(oRecord, (string)oProperties.oCheckBoxColumn.Var, oItem.Checked);
                            }
                            else
                            {
                                DebugOutput("ERROR: No assign ", oProperties.oCheckBoxColumn.Var, " in ", __Usual.op_Implicit((object)oRecord), " Unable to write value back to object");
                            }
                        }
                    }
                }
            }

            return uRes;
        }

        /// <summary>
        /// Returns descriptors of up to nNoMaxHistory items after (lNext) or before the 1-based
        /// nIndex. Example with 10 items, index 8, max 5: next gives 9 and 10; previous gives 7, 6,
        /// 5, 4 and 3, nearest first. An out-of-range index, an empty item or an empty descriptor
        /// returns an empty array and drops anything collected so far.
        /// </summary>
        public override __Array GetNextListItems(bool lNext, int nNoMaxHistory, int nIndex)
        {
            __Array aRes;
            ListViewItem oItem;
            int nStopIndex, i, nNoItems;
            ListItemDesc oListDesc;
            DBRecord oRecord;

            aRes = new __Array();

            nNoItems = (int)oListView.ItemCount;
            if ((nIndex > nNoItems) || (nIndex < 1))
                return new __Array();

            if (lNext)
            {
                nStopIndex = (int)Min(nNoItems - nIndex, nNoMaxHistory);
                for (i = 1; i <= nStopIndex; i++)
                {
                    oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i + nIndex));
                    if (Empty(__Usual.op_Implicit((object)oItem)))
                        return new __Array();

                    oRecord = GetDBRecord(oItem);
                    oListDesc = (ListItemDesc)__Usual.ToObject(GetListItemDesc(__Usual.op_Implicit((object)oRecord), oRecord.Name));
                    if (Empty(__Usual.op_Implicit((object)oListDesc)))
                        return new __Array();

                    oListDesc.Index = i + nIndex;
                    AAdd(aRes, __Usual.op_Implicit((object)oListDesc));
                }
            }
            else
            {
                i = nIndex - 1;

                while ((__Usual)i >= Max(nIndex - nNoMaxHistory, 1))
                {

                    oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(i));
                    if (Empty(__Usual.op_Implicit((object)oItem)))
                        return new __Array();

                    oRecord = GetDBRecord(oItem);
                    oListDesc = (ListItemDesc)__Usual.ToObject(GetListItemDesc(__Usual.op_Implicit((object)oRecord), oRecord.Name));
                    if (Empty(__Usual.op_Implicit((object)oListDesc)))
                        return new __Array();

                    oListDesc.Index = i;
                    AAdd(aRes, __Usual.op_Implicit((object)oListDesc));
                    i--;
                }
            }
            return aRes;
        }

        /// <summary>
        /// Only records the sort; it does not sort the list view. The values are persisted by
        /// _WriteColumnSettings.
        /// </summary>
        public virtual void SaveSortOrder(__Symbol column, bool lDescending)
        {
            sCurrentSort = column;
            lCurrentSortDescending = lDescending;
        }

        /// <summary>
        /// Matches by the column's display Name, not its symbol, and counts only shown columns.
        /// </summary>
        public virtual bool IsColumnVisible(string cName)
        {
            bool bResult;

            bResult = AScan(this.aColumns, (__Usual)(Codeblock)new FuncCodeblock(block => (__Usual)(IVarGet(__Usual.ToObject(block), "Name") == (__Usual)cName && (bool)IVarGet(__Usual.ToObject(block), "ShowCol")))) != 0;

            return bResult;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Write-only; setting it to true makes _CanUserDoWriteOperation refuse Copy, CopyMultiple
        /// and Delete.
        /// </summary>
        public virtual bool ReadOnly
        {
            set 
            {
                lReadOnly = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Must be called before BuildListView and most other members, which read oProperties.
        /// </summary>
        public virtual void SetProperties(DBRecordListWindowProperties oProperties)
        {
            this.oProperties = oProperties;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Starts a new spreadsheet writer, exports this list with header style 14 and shows the
        /// writer only when both steps succeed.
        /// </summary>
        public override bool Export2Excel()
        {
            ExcelWriter oWriter;

            oWriter = new ExcelWriter();

            if (!oWriter.Start())
                return false;

            if (DoExport2Excel(oWriter, 14) == false)
                return false;

            oWriter.Show();
            return true;
        }
        #endregion


        /// <summary>
        /// oWriter must actually be an ExcelWriter. The header is cListHeader, or the window
        /// caption when that is empty. Only ExcelWrapperException is caught; it is reported, with
        /// the inner message when there is one, and gives false.
        /// </summary>
        public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
        {
            ExcelWriter oExcelWriter;

            try
            {
                oExcelWriter = (ExcelWriter)oWriter;
                oExcelWriter.AppendHeader((string)(Empty(cListHeader) ? Caption : (__Usual)cListHeader), nHeaderStyle);
                oExcelWriter.FillGeneratedInfo();
                oExcelWriter.WriteListWindow2(this);
            }
            catch (Integration.Office.ExcelWrapperException e)
            {
                if (!Empty(__Usual.op_Implicit((object)e.InnerException)))
                {
                    new Frontend.Controls.WPF.ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Language.GetLang("LANG_ERROR"), e.Message, e.InnerException.Message);
                }
                else
                {
                    new Frontend.Controls.WPF.ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Language.GetLang("LANG_ERROR"), e.Message, "");
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Wraps a one-argument lambda as a Codeblock so it can be passed to AEval and AScan; Eval
        /// hands the block's first argument to the lambda.
        /// </summary>
        private sealed class FuncCodeblock : Codeblock
        {
            private readonly Func<__Usual, __Usual> oFunc;

            internal FuncCodeblock(Func<__Usual, __Usual> oFunc) : base(1)
            {
                this.oFunc = oFunc;
            }

            public override __Usual Eval(params __Usual[] args)
            {
                return oFunc(_BlockArg(args, 0));
            }
        }
        #endregion
    } 
}
