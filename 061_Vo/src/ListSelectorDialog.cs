/*
 * Shows a resizable dialog with a list view where the user picks one row, or ticks several rows
 * when checkboxes are on. Callers set the parallel column arrays (field names, captions, widths)
 * and call BuildListView to create the columns. They then fill rows from either an edmi
 * QueryResult or an SQLQuery, and each column's NameSym decides which result field feeds it. OK,
 * or a double-click without checkboxes, ends the dialog with 1 and records the choice: the
 * selected item in single mode, or in checkbox mode the checked items plus their first-column
 * values. The getters read those recorded results afterwards, and Cancel ends the dialog without
 * recording anything.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using soltaDex;
using soltaDex.edmiCOM;
using System.Runtime.InteropServices;
using SQLQuery = Vo.Library.SQLQuery;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ListSelectorDialog : ResizableDialog {
	public ListSelectorDialog(params __Usual[] args) : base(args) { }

    /// <summary>
    /// @type FastSortListView
    /// </summary>
	protected FastSortListView oListView;
    /// <summary>
    /// @type Vulcan.VO.ListViewItem
    /// </summary>
	protected Vulcan.VO.ListViewItem oListViewItem;
    /// <summary>
    /// @type Vulcan.VO.PushButton
    /// </summary>
	protected Vulcan.VO.PushButton oOkButton;
    /// <summary>
    /// @type Vulcan.VO.PushButton
    /// </summary>
	protected Vulcan.VO.PushButton oCancelButton;
    /// <summary>
    /// @type Array
    /// </summary>
	protected Vulcan.__Array aListViewColumFields;
    /// <summary>
    /// @type Array
    /// </summary>
	protected Vulcan.__Array aListViewColumNames;
    /// <summary>
    /// @type Array
    /// </summary>
	protected Vulcan.__Array aListViewColumWidth;
    /// <summary>
    /// @type logic
    /// </summary>
	protected bool lCheckboxes;
    /// <summary>
    /// @type Array
    /// </summary>
	protected Vulcan.__Array aSelectedValues;
    /// <summary>
    /// @type Array
    /// </summary>
	protected Vulcan.__Array aSelectedItems;
    /// <summary>
    /// @type symbol
    /// </summary>
	protected string cCheckBoxValueField;
    /// <summary>
    /// Sets the check state of every item to l, and is reached through SelectAll and DeselectAll.
    /// It does nothing unless checkboxes are on and at least one column exists.
    /// </summary>
    public override void _SelectAll(bool l)
    {
        uint nCount;
        uint n;
        ListView o = oListView;
        if (!o.CheckBoxes || o.ColumnCount == (Vulcan.__Usual)0)
        {
            return;
        }
        // Item positions are 1-based, so the loop runs from 1 through ItemCount inclusive.
        nCount = (uint)o.ItemCount;
        n = (uint)(1);
        while (n <= nCount)
        {
            ListViewItem oItem = (ListViewItem)Vulcan.__Usual.ToObject(o.GetItemAttributes(n));
            // Empty positions are skipped, and the changed item is written back with
            // SetItemAttributes so the new check state reaches the control.
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(oItem)))
            {
                oItem.Checked = l;
                o.SetItemAttributes((Vulcan.__Usual)(oItem));
            }
            n++;
        }
    }
    /// <summary>
    /// Keeps lCheckboxes in step with the control, since OKButton and the double-click handler
    /// branch on the field rather than on the control.
    /// </summary>
    public override bool CheckBoxes
    {
        set
        {
            lCheckboxes = value;
            oListView.CheckBoxes = (Vulcan.__Usual)value;

            // A context menu is attached only when checkboxes are turned on. It holds one submenu
            // with commands 1241 and 1242, whose HyperLabel names SELECTALL and DESELECTALL match
            // the SelectAll and DeselectAll methods below.
            if (value)
            {
                Menu o = new Menu();
                Menu oMenuChild = new Menu();
                oMenuChild.AppendItem(
                        new Vulcan.__Usual[]{
                            (Vulcan.__Usual)1241,
                            new Vulcan.VO.HyperLabel(
                                new Vulcan.__Symbol("SELECTALL"),
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_ALL"),
                                Vulcan.__Usual._NIL,
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_SELECT_ALL")
                        ) }
                );
                oMenuChild.AppendItem(
                        new Vulcan.__Usual[]{
                            (Vulcan.__Usual)1242,
                            new Vulcan.VO.HyperLabel(
                                new Vulcan.__Symbol("DESELECTALL"),
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_DESELECT_ALL"),
                                Vulcan.__Usual._NIL,
                                Torvoza.Galtenix.Language.Language.GetLang("LANG_DESELECT_ALL")
                        ) }
                );
                // The submenu is added to the top-level menu with an empty caption.
                o.AppendItem(new Vulcan.__Usual[]{(Vulcan.__Usual)oMenuChild, (Vulcan.__Usual)""});
                oListView.ContextMenu = o;
            }
        }
    }

    /// <summary>
    /// Adds one column per entry in aListViewColumNames, pairing entry n with entry n of the field
    /// and width arrays, so those two arrays must hold at least as many elements. Each field name
    /// becomes the column's NameSym, which both fill methods read to choose the result field, so
    /// this must run before filling. Example: fields {"ID","NAME"}, names {"Id","Name"} and widths
    /// {10,30} give two columns whose NameSym come from ID and NAME.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void BuildListView(params Vulcan.__Usual[] args)
    {
        uint nI;
        uint nLen;
        nLen = VulcanRTFuncs.Functions.ALen(aListViewColumNames);
        nI = 1;
        while (nI <= nLen)
        {
            ListViewColumn oListViewColumn = new ListViewColumn();
            // __GetElement is zero-based, hence nI - 1 for the 1-based counter.
            oListViewColumn.NameSym = VulcanRTFuncs.Functions.String2Symbol((string)(aListViewColumFields.__GetElement((checked((int)(nI) - 1)))));
            oListViewColumn.Caption = aListViewColumNames.__GetElement((checked((int)(nI) - 1)));
            oListViewColumn.Width = aListViewColumWidth.__GetElement((checked((int)(nI) - 1)));
            oListView.AddColumn(new Vulcan.__Usual[]{(Vulcan.__Usual)(oListViewColumn)});
            nI++;
        }
    }
    /// <summary>
    /// Closes and ends the dialog without a result value and leaves the recorded selections
    /// untouched.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void CancelButton(params Vulcan.__Usual[] args)
    {
        Close();
        EndDialog();
    }
    /// <summary>
    /// Returns the item stored through SetSelectedItem, which OKButton sets only in
    /// single-selection mode.
    /// </summary>
    public override ListViewItem GetSelectedItem
    {
        get
        {
            return oListViewItem;
        }
    }
    /// <summary>
    /// Names the result field that is read as a logic value to pre-check each row during filling.
    /// When it is empty, rows are added without setting Checked.
    /// </summary>
    public override string CheckBoxValueField
    {
        set
        {
            cCheckBoxValueField = value;
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public override void DeselectAll(params Vulcan.__Usual[] args)
    {
        _SelectAll(false);
    }
    /// <summary>
    /// Replaces the list contents with the rows of an edmi query result and keeps the previous
    /// selection position when it still fits.
    /// </summary>
    public override void FillFromEdmQuery(QueryResult oQuery)
    {
        ListViewItem oListViewItem;
        uint z;
        uint aRows;
        uint y;
        Vulcan.__Symbol sField;
        int nSelected = 0;

        // The index of the currently selected item is remembered before clearing, so it can be
        // reselected after refilling.
        if (oListView.ItemCount > (Vulcan.__Usual)0)
        {
            oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetSelectedItem());
            if (oListViewItem != Vulcan.__Usual._NIL)
            {
                nSelected = (int)(oListViewItem.ItemIndex);
            }
            oListView.DeleteAll();
        }
        // The conversion is checked, so a row count that does not fit a uint raises
        // OverflowException instead of wrapping. Rows are 0-based here, unlike the 1-based list
        // items.
        aRows = checked((uint)(oQuery.NumberOfRows));
        y = (uint)((oListView.ColumnCount));
        for (z = 0; z < aRows; z++)
        {
            oListViewItem = new ListViewItem();
            for (uint i = 1; i <= y; i++)
            {
                // The NameSym of each column, set by BuildListView, names the cell read for that
                // column.
                sField = (Vulcan.__Symbol)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListView.GetColumn(i)), "NameSym");
                oListViewItem.SetText(
                        new Vulcan.__Usual[]{
				            (Vulcan.__Usual)(Library.Functions.FromDBToString((Vulcan.__Usual)(oQuery.CellTextByName(z, VulcanRTFuncs.Functions.Symbol2String(sField))))),
                            (Vulcan.__Usual)sField }
                    );
                // The stored value is the row number z, not the cell text, so OKButton and
                // GetSelectedValues return these numbers for this fill path.
                oListViewItem.SetValue(
                        new Vulcan.__Usual[]{
                            (Vulcan.__Usual)z,
                            (Vulcan.__Usual)sField }
                    );
            }
            // Pre-checks the row from the logic value of cCheckBoxValueField when that field name
            // is set.
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(cCheckBoxValueField)))
            {
                oListViewItem.Checked = (Vulcan.__Usual)(Library.Functions.FromDBToLogic((Vulcan.__Usual)(oQuery.CellTextByName(z, cCheckBoxValueField))));
            }

            oListView.AddItem((Vulcan.__Usual)(oListViewItem));
        }
        // An index of 0 counts as no previous selection. Example: item 5 was selected and the new
        // result has 3 rows; 5 exceeds 3, so the first item is selected instead. An empty result
        // selects nothing but still focuses the list.
        if (!(nSelected == 0) && ((Vulcan.__Usual)nSelected <= oListView.ItemCount))
        {
            oListView.SelectItem(
                    new Vulcan.__Usual[]{
                        (Vulcan.__Usual)nSelected,
                        (Vulcan.__Usual)true }
                );
        }
        else if (oListView.ItemCount > (Vulcan.__Usual)0)
        {
            // The first item is both selected and focused, then written back so the control shows
            // it.
            oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetItemAttributes(1));
            oListViewItem.Selected = true;
            oListViewItem.Focused = true;
            oListView.SetItemAttributes((Vulcan.__Usual)(oListViewItem));
        }
        oListView.SetFocus();
    }
    /// <summary>
    /// Uses the same refill and reselect steps as FillFromEdmQuery, but walks an SQLQuery cursor
    /// from its current position to EOF. Earlier rows are not reread, and the query is left at EOF
    /// afterwards.
    /// </summary>
    public override void FillListView(SQLQuery oQuery)
    {
        ListViewItem oListViewItem;
        uint aRows;
        Vulcan.__Symbol sField;
        int nSelected = 0;

        if (oListView.ItemCount > (Vulcan.__Usual)0)
        {
            oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetSelectedItem());
            if (oListViewItem != Vulcan.__Usual._NIL)
            {
                nSelected = (int)(oListViewItem.ItemIndex);
            }
            oListView.DeleteAll();
        }
        // aRows holds the column count here, not a row count.
        aRows = (uint)((oListView.ColumnCount));
        while (!oQuery.EOF)
        {
            oListViewItem = new ListViewItem();
            for (uint i = 1; i <= aRows; i++)
            {
                sField = (Vulcan.__Symbol)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListView.GetColumn(i)), "NameSym");
                oListViewItem.SetText(
                        new Vulcan.__Usual[]{
                            (Vulcan.__Usual)(Library.Functions.FromDBToString(oQuery.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(sField)))),
                            (Vulcan.__Usual)sField }
                    );
                // Unlike the edmi path, the stored value is the same converted field text that is
                // displayed.
                oListViewItem.SetValue(
                        new Vulcan.__Usual[]{
                            (Vulcan.__Usual)(Library.Functions.FromDBToString(oQuery.FieldGetByName(VulcanRTFuncs.Functions.Symbol2String(sField)))),
				            (Vulcan.__Usual)sField }
                    );
            }
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(cCheckBoxValueField)))
            {
                oListViewItem.Checked = (Vulcan.__Usual)(Library.Functions.FromDBToLogic(oQuery.FieldGetByName(cCheckBoxValueField)));
            }

            oListView.AddItem((Vulcan.__Usual)(oListViewItem));
            // Skip(1) advances the cursor, and without it the loop would never reach EOF.
            oQuery.Skip(1);
        }
        if (!(nSelected == 0) && ((Vulcan.__Usual)nSelected <= oListView.ItemCount))
        {
            oListView.SelectItem(
                    new Vulcan.__Usual[]{
                        (Vulcan.__Usual)nSelected,
                        (Vulcan.__Usual)true }
                );
        }
        else if (oListView.ItemCount > (Vulcan.__Usual)0)
        {
            oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetItemAttributes(1));
            oListViewItem.Selected = true;
            oListViewItem.Focused = true;
            oListView.SetItemAttributes((Vulcan.__Usual)(oListViewItem));
        }
        oListView.SetFocus();
    }
    /// <summary>
    /// Returns the first-column values collected by OKButton in checkbox mode, not the ListViewItem
    /// objects. SelectedItems returns the same array.
    /// </summary>
    public override Vulcan.__Array GetSelectedItems
    {
        get
        {
            return aSelectedValues;
        }
    }
    /// <summary>
    /// Joins the collected values with ", " and wraps any value containing a comma in double
    /// quotes. Example: values A and B,C give A, "B,C". It returns an empty string when nothing was
    /// collected, and each element is cast to string.
    /// </summary>
    public override string GetSelectedItemsString
    {
        get
        {
            string c = "";
            string s = "";
            if (VulcanRTFuncs.Functions.ALen(aSelectedValues) != 0)
            {
                for (uint i = 1; i <= checked(VulcanRTFuncs.Functions.ALen(aSelectedValues)); i++)
                {
                    s = (string)(aSelectedValues.__GetElement((checked((int)(i) - 1))));
                    if (VulcanRTFuncs.Functions.InStr(",", s))
                    {
                        s = "\"" + s + "\"";
                    }
                    c += s;
                    if (i < checked(VulcanRTFuncs.Functions.ALen(aSelectedValues)))
                    {
                        c += ", ";
                    }
                }
            }
            return c;
        }
    }
    /// <summary>
    /// Calls the base handler first. Without checkboxes a double-click acts like OK; with
    /// checkboxes it toggles the check state of the selected item and writes it back instead of
    /// closing.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oListViewMouseEvent" })]
    public override Vulcan.__Usual ListViewMouseButtonDoubleClick(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual xRetValue, oListViewMouseEvent = default(Vulcan.__Usual);

        if (args != null && args.Length > 0)
        {
            oListViewMouseEvent = args[0];
        }
        base.ListViewMouseButtonDoubleClick(new Vulcan.__Usual[] { oListViewMouseEvent });
        if (!lCheckboxes)
        {
            OKButton();
        }
        else
        {
            ListViewItem oItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetSelectedItem());
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(oItem)))
            {
                if (oItem.Checked)
                {
                    oItem.Checked = false;
                }
                else
                {
                    oItem.Checked = true;
                }
                oListView.SetItemAttributes((Vulcan.__Usual)(oItem));
            }
        }
        xRetValue = Vulcan.__Usual._NIL;
        return xRetValue;
    }
    /// <summary>
    /// In single mode it returns without closing when no item is selected; otherwise it stores the
    /// item for GetSelectedItem and ends the dialog with 1.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void OKButton(params Vulcan.__Usual[] args)
    {
        ListViewItem oListViewItem;
        uint i;
        if (!lCheckboxes)
        {
            oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetSelectedItem());
            if (oListViewItem == Vulcan.__Usual._NIL)
            {
                return;
            }
            this.SetSelectedItem = oListViewItem;
            EndDialog((Vulcan.__Usual)1);
        }
        else
        {
            // Both arrays are rebuilt on every call, so earlier results are discarded.
            // aSelectedValues gets the value of each checked item under the first configured
            // field, and aSelectedItems gets the item itself so GetSelectedValues can read other
            // fields later.
            aSelectedValues = new Vulcan.__Array();
            aSelectedItems = new Vulcan.__Array();
            for (i = 1; (Vulcan.__Usual)i <= oListView.ItemCount; i++)
            {
                oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(oListView.GetItemAttributes(i));
                if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(oListViewItem)))
                {
                    if (oListViewItem.Checked)
                    {
                        VulcanRTFuncs.Functions.AAdd(aSelectedValues, oListViewItem.GetValue((Vulcan.__Usual)(VulcanRTFuncs.Functions.String2Symbol((string)(aListViewColumFields.__GetElement(0))))));
                        VulcanRTFuncs.Functions.AAdd(aSelectedItems, (Vulcan.__Usual)(oListViewItem));
                    }
                }
            }
            EndDialog((Vulcan.__Usual)1);
        }
    }
    /// <summary>
    /// Reads the value under sField from each item recorded by OKButton, in list order. When none
    /// were recorded, aRet keeps its default value rather than becoming a new empty array.
    /// </summary>
    public override Vulcan.__Array GetSelectedValues(Vulcan.__Symbol sField)
    {
        Vulcan.__Array aRet = default(Vulcan.__Array), xRetValue;
        ListViewItem oListViewItem;
        uint nLen;
        uint i;
        if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual)(aSelectedItems)))
        {
            nLen = VulcanRTFuncs.Functions.ALen(aSelectedItems);
            aRet = new Vulcan.__Array();
            for (i = 1; i <= nLen; i++)
            {
                oListViewItem = (ListViewItem)Vulcan.__Usual.ToObject(aSelectedItems.__GetElement((checked((int)(i) - 1))));
                VulcanRTFuncs.Functions.AAdd(aRet, oListViewItem.GetValue((Vulcan.__Usual)(sField)));
            }
        }
        xRetValue = (Vulcan.__Array)(aRet);
        return xRetValue;
    }
    public override Vulcan.__Array ListViewColumNames
    {
        set
        {
            aListViewColumNames = value;
        }
    }
    /// <summary>
    /// Joins the values from GetSelectedValues with ", " using AsString. The loop appends all
    /// values but the last with a separator, and the final append reuses i, which equals the length
    /// after the loop. Example: for values x, y, z the loop runs with i=1,2 to give "x, y, ", then
    /// i=3 appends z. With one value the loop does not run and i stays 1; the length is non-zero,
    /// so subtracting 1 cannot underflow.
    /// </summary>
    public override string GetSelectedValuesString(Vulcan.__Symbol sField)
    {
        string aRet, xRetValue;
        uint i;
        aRet = "";

        Vulcan.__Array selectedValues = GetSelectedValues(sField);
        if (VulcanRTFuncs.Functions.ALen(selectedValues) != 0)
        {
            for (i = 1; i <= checked(VulcanRTFuncs.Functions.ALen(selectedValues) - 1); i++)
            {
                aRet += (VulcanRTFuncs.Functions.AsString(selectedValues.__GetElement((checked((int)(i) - 1))))) + ", ";
            }
            aRet += (VulcanRTFuncs.Functions.AsString(selectedValues.__GetElement((checked((int)(i) - 1)))));
        }
        xRetValue = aRet;
        return xRetValue;
    }
    public override FastSortListView ListView
    {
        get
        {
            return oListView;
        }
    }
    public override Vulcan.__Array ListViewColumFields
    {
        set
        {
            aListViewColumFields = value;
        }
    }
    /// <summary>
    /// After the base handler runs, sorts the list by the column taken from the ListViewColumn
    /// property of the event.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oListViewColumnClickEvent" })]
    public override Vulcan.__Usual ListViewColumnClick(params Vulcan.__Usual[] args)
    {
        Vulcan.__Usual xRetValue, oListViewColumnClickEvent = default(Vulcan.__Usual);

        if (args != null && args.Length > 0)
        {
            oListViewColumnClickEvent = args[0];
        }
        base.ListViewColumnClick(new Vulcan.__Usual[] { oListViewColumnClickEvent });
        if (oListView != null)
        {
            oListView.SortByColumn(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oListViewColumnClickEvent), "ListViewColumn"), false);
        }
        xRetValue = Vulcan.__Usual._NIL;
        return xRetValue;
    }
    public override Vulcan.__Array ListViewColumWidth
    {
        set
        {
            aListViewColumWidth = value;
        }
    }
    [ClipperCallingConvention(new string[] { })]
    public override void SelectAll(params Vulcan.__Usual[] args)
    {
        _SelectAll(true);
    }
    public override Vulcan.__Array SelectedItems
    {
        get
        {
            return aSelectedValues;
        }
    }
    /// <summary>
    /// Write-only, and used by OKButton to store the single selection that GetSelectedItem reads
    /// back.
    /// </summary>
    public override ListViewItem SetSelectedItem
    {
        set
        {
            oListViewItem = value;
        }
    }

}
