/*
 * Lists the rows of one database table in a list view and lets the user insert, edit and delete
 * them through a generated form. Subclasses supply the table name, field names, captions, types,
 * widths, ordering clause and id column through the protected fields, via InitializeSettings.
 * RefreshListView builds a SELECT from these settings and passes the open query to FillListView,
 * which rebuilds every row. Add and Properties open a DynamicGUIDialog and, when its result is 1,
 * run a parameterised INSERT or UPDATE. Remove runs a DELETE after a confirmation box, and the
 * key, Return and double-click handlers route to these three actions.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vo.ProjectLibrary;
using static VulcanRTFuncs.Functions;

namespace ProjectLibrary.Dialog
{
    public abstract class TableEditorDialog : ModelessDialog
    {
    	public TableEditorDialog(params Vulcan.__Usual[] args) : base(args) { }
        protected Project oProject;
        protected ListView oListView;
        protected __Array aButtons;
        protected string cTableName;
        /// <summary>
        /// Field names in display order, used both as the SQL column list and as the item symbols
        /// read in Properties; it must hold at least one name, because each builder loop reads the
        /// element after its last pass.
        /// </summary>
        protected __Array aListViewColumFields;
        protected __Array aListViewColumNames;
        protected __Array aListViewColumWidth;
        protected __Array aColumnTypes;
        protected __Array aColumnWidth;
        protected __Array aListViewColumType;
        /// <summary>
        /// Appended right after the table name with no separator, so a non-empty value has to begin
        /// with a space.
        /// </summary>
        protected string cOrderField;
        /// <summary>
        /// Key column: it goes into the WHERE clause of UPDATE and DELETE, and its value is stored
        /// as the first column's value of every row.
        /// </summary>
        protected string cIdAttr;

        protected abstract void InitializeSettings(DBItem oItem);

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Add(params __Usual[] args)
        {
            DynamicGUIDialog oDlg;
            SQLQuery oSQLQueryNewItem;
            string cFields;
            uint i;

            cFields = "";

            // The dialog gets no initial values (null), so the user starts from empty fields.
            oDlg = new DynamicGUIDialog(this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD"), aListViewColumNames, aColumnTypes, (__Array)null, true, aColumnWidth, aListViewColumWidth);
            oDlg.Show();

            if (oDlg.Result == 1)
            {
                cFields = " (";
                // The loop stops one short and leaves i at the last position, so the next line
                // adds the last field without a trailing comma; fields NAME and CITY give " (NAME,
                // CITY) VALUES (?, ?)".
                for (i = 1; i <= ALen(aListViewColumFields) - 1; i++)
                {
                    cFields = cFields + AsString(aListViewColumFields.__GetElement((int)i - 1)) + ", ";
                }
                cFields = cFields + AsString(aListViewColumFields.__GetElement((int)i - 1)) + ") VALUES (";

                for (i = 1; i <= ALen(aListViewColumFields) - 1; i++)
                {
                    cFields = cFields + "?, ";
                }

                cFields = cFields + "?)";

                // The dialog values are bound to the placeholders in order, so they must follow
                // the order of aListViewColumFields.
                oSQLQueryNewItem = new SQLQuery(oProject.Connection, "INSERT INTO " + cTableName + cFields, oDlg.Values, oProject.Debug);
                oSQLQueryNewItem.Close();

                // The whole list is reloaded because the id of the new row is not known here.
                this.RefreshListView();
            }

            oListView.SetFocus();
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oQueryIn" })]
        public virtual __Usual FillListView(params __Usual[] args)
        {
            ListViewItem oItem;
            uint w;
            uint nColumn;
            __Symbol cDB_Fieldname;

            __Usual oQueryIn = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oQueryIn = args[0];
            }

            SQLQuery oQuery = (SQLQuery)__Usual.ToObject(oQueryIn);

            oListView.DeleteAll();

            nColumn = (uint)oListView.ColumnCount;

            while (!oQuery.EOF)
            {
                oItem = new ListViewItem();
                for (w = 1; w <= nColumn; w++)
                {
                    // Each list column's NameSym names the database field that fills it.
                    cDB_Fieldname = (__Symbol)IVarGet(__Usual.ToObject(oListView.GetColumn(w)), "NameSym");

                    __Usual oValue = oQuery.FieldGetByName(Symbol2String(cDB_Fieldname));

                    // Text and value both start as strings, and the value may be replaced below
                    // for numeric columns and for the first column.
                    oItem.SetText(Library.Functions.FromDBToString(oValue), cDB_Fieldname);
                    oItem.SetValue(Library.Functions.FromDBToString(oQuery.FieldGetByName(Symbol2String(cDB_Fieldname))), cDB_Fieldname);

                    // The type array is optional; columns past its end keep string values.
                    if (!Empty(aListViewColumType) && ALen(aListViewColumType) >= w)
                    {
                        // For "N" and "Price" columns the value is stored as a float.
                        if (aListViewColumType.__GetElement((int)w - 1) == "N" || aListViewColumType.__GetElement((int)w - 1) == "Price")
                        {
                            oItem.SetValue(Library.Functions.FromDBToFloat(oQuery.FieldGetByName(Symbol2String(cDB_Fieldname))), cDB_Fieldname);
                        }
                    }

                    // The first column's value is replaced with the row id, which Properties and
                    // Remove read back as the key for their WHERE clause.
                    if (w == 1)
                    {
                        oItem.SetValue(oQuery.FieldGetByName(cIdAttr), cDB_Fieldname);
                    }
                }

                oItem.ItemIndex = (int)w;
                oListView.AddItem(oItem);

                oQuery.Skip(1);
            }

            // Selecting and focusing the first row gives the keyboard actions a target right after
            // loading.
            if (oListView.ItemCount > 0)
            {
                oItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(1));
                oItem.Selected = true;
                oItem.Focused = true;
                oListView.SetItemAttributes(oItem);
            }

            return __Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Properties(params __Usual[] args)
        {
            DynamicGUIDialog oDlg;
            SQLQuery oSQLQueryModItem;
            string cFields = "";
            uint i;

            ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());

            // With no selected row, nothing happens and no dialog opens.
            if (Empty(oItem))
            {
                return;
            }

            __Array flddata = new __Array();
            // Prefills the form with the item's current text for each field, looked up by the
            // field name as a symbol.
            for (i = 1; i <= ALen(aListViewColumFields); i++)
            {
                AAdd(flddata, oItem.GetText(String2Symbol((string)aListViewColumFields.__GetElement((int)i - 1))));
            }

            oDlg = new DynamicGUIDialog(this, 1, Torvoza.Galtenix.Language.Language.GetLang("LANG_EDIT"), aListViewColumNames, aColumnTypes, flddata, true, aColumnWidth);
            oDlg.Show();

            if (oDlg.Result == 1)
            {
                __Array aValues = oDlg.Values;
                __Array anSQLFieldDaten;
                // Kept aside to update the row's texts once the UPDATE succeeds.
                anSQLFieldDaten = AClone(aValues);

                // Same pattern as in Add: fields NAME and CITY give "NAME=?, CITY=?  WHERE ID=?"
                // when cIdAttr is ID.
                for (i = 1; i <= ALen(aListViewColumFields) - 1; i++)
                {
                    cFields = cFields + AsString(aListViewColumFields.__GetElement((int)i - 1)) + "=?, ";
                }
                cFields = cFields + AsString(aListViewColumFields.__GetElement((int)i - 1)) + "=? " + " WHERE " + cIdAttr + "=?";

                __Array aParameters = AClone(aValues);
                // The id goes last, so it binds to the WHERE placeholder after the SET
                // placeholders.
                AAdd(aParameters, oItem.GetValue(IVarGet(__Usual.ToObject(oListView.GetColumn(1)), "NameSym")));

                oSQLQueryModItem = new SQLQuery(oProject.Connection, "UPDATE " + cTableName + " SET " + cFields, aParameters, oProject.Debug);
                oSQLQueryModItem.Close();

                // On success only the texts are updated in place, so values set by FillListView,
                // including the id, stay as they were.
                if (oSQLQueryModItem.Success)
                {
                    for (i = 1; i <= ALen(aListViewColumFields); i++)
                    {
                        oItem.SetText(AsString(anSQLFieldDaten.__GetElement((int)i - 1)), String2Symbol((string)aListViewColumFields.__GetElement((int)i - 1)));
                    }

                    oListView.SetItemAttributes(oItem);
                }
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void RefreshListView(params __Usual[] args)
        {
            uint i;
            SQLQuery oSQLQuery;
            string cQuery = "";

            for (i = 1; i <= ALen(aListViewColumFields) - 1; i++)
            {
                cQuery = cQuery + AsString(aListViewColumFields.__GetElement((int)i - 1)) + ", ";
            }
            // The id column is selected after the display fields so FillListView can read it.
            cQuery = cQuery + AsString(aListViewColumFields.__GetElement((int)i - 1)) + ", " + cIdAttr;

            cQuery = "SELECT " + cQuery + " FROM " + cTableName + cOrderField;

            oSQLQuery = new SQLQuery(oProject.Connection, cQuery, (__Array)null, oProject.Debug);

            // The list is only rebuilt when the query worked, and the query is closed in both
            // cases.
            if (oSQLQuery.Success)
            {
                this.FillListView(__Usual.op_Implicit(oSQLQuery));
            }

            oSQLQuery.Close();
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oCon", "wKeyCode" })]
        public virtual __Usual OnKey(params __Usual[] args)
        {
            __Usual wKeyCode = default(__Usual);
            if (args != null && args.Length > 1)
            {
                wKeyCode = args[1];
            }

            // The key code is the second argument: Delete removes the selected row, Insert adds a
            // new one.
            if (wKeyCode == (uint)System.Windows.Forms.Keys.Delete)
            {
                this.Remove();
            }
            else if (wKeyCode == (uint)System.Windows.Forms.Keys.Insert)
            {
                this.Add();
            }

            return __Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oListViewMouseEvent" })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] args)
        {
            // Double-clicking a row opens the edit form for the selected item.
            this.Properties();

            return __Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual __Usual OnReturnKeyDown(params __Usual[] args)
        {
            // Return also opens the edit form, like a double-click.
            Properties();
            return __Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void Remove(params __Usual[] args)
        {
            string cQuery = "";

            ListViewItem oItem = (ListViewItem)__Usual.ToObject(oListView.GetSelectedItem());

            // With no selected row, no confirmation is shown and nothing is deleted.
            if (Empty(oItem))
            {
                return;
            }

            if (Library.Functions.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_WARNING"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_RECORD"), this))
            {
                // The row is deleted by its id, read from the first column's value.
                cQuery = "DELETE FROM " + cTableName + " WHERE " + cIdAttr + "=?";
                __Array aParameters = new __Array();
                AAdd(aParameters, oItem.GetValue(IVarGet(__Usual.ToObject(oListView.GetColumn(1)), "NameSym")));
                SQLQuery oSQLQueryDelItem = new SQLQuery(oProject.Connection, cQuery, aParameters, oProject.Debug);

                // The index is read before deleting; if it still falls within the remaining count
                // the same position is selected, otherwise the one before it, so deleting index 3
                // of 3 leaves 2 items and selects index 2.
                int nIndex = (int)oItem.ItemIndex;
                if (oSQLQueryDelItem.Success)
                {
                    oListView.DeleteItem(nIndex);
                    if (nIndex <= oListView.ItemCount)
                    {
                        oListView.SelectItem(nIndex);
                    }
                    else if (oListView.ItemCount > 0)
                    {
                        oListView.SelectItem(nIndex - 1);
                    }
                }
            }

            // Focus returns to the list whether or not a row was deleted.
            oListView.SetFocus();
        }
    }
}
