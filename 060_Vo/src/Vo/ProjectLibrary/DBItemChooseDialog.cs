/*
 * A modal picker for database items: the constructor lays out a tab control, OK and Cancel and, in
 * multiple mode, a chosen list flanked by add and remove buttons. The add handlers read the search
 * list or the tree, depending on which tab is selected, skip entries that are empty or not
 * LEVELITEMDBITEMWRAPPER instances, and drop ID duplicates unless lAllowAddingItemMoreThanOnce is
 * set. OK and Add fill aItems with the wrapped DBItem values and end the dialog with 1, Cancel
 * ends it with 0, and ChoosenItem and ChoosenItems read aItems afterwards. In multiple mode OK is
 * disabled until the chosen list gets an entry, and again once it is emptied.
 */
namespace Vo.ProjectLibrary
{
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;
    using global::Vo.Library;
    using Torvoza.Galtenix.Classes;

    /// <summary>
    /// Abstract: nothing in this class creates the tab pages or assigns oTreeWindow and
    /// oSearchWindow, yet the add and OK methods read both.
    /// </summary>
    public abstract class DBItemChooseDialog : ResizableDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, lMultiple) as the room, item and IFD choosers create it: a
        /// modal dialog whose tab control the subclass fills with its "CHOOSE" tree and "SEARCH"
        /// list tabs. Picking several (lMultiple) adds the chosen list beside the tabs with its add
        /// (">", ">>") and remove ("<", "<<") buttons, and OK waits for a chosen item; picking one
        /// takes the selection of the active tab on OK (or the item opened there).
        /// </summary>
        public DBItemChooseDialog(params Vulcan.__Usual[] args)
            : base(args.Length < 2 ? args : new __Usual[] { args[0], __Usual._NIL, true })
        {
            // With fewer than two arguments the base receives them unchanged and no controls are
            // built, so every field keeps its default.
            if (args.Length < 2)
            {
                return;
            }
            this.oProject = (Project) __Usual.ToObject(args[1]);
            // Multiple mode needs a third argument that is a logical true; a missing, non-logical
            // or false third argument gives single-choice mode.
            bool lMultiple = args.Length > 2 && Functions.IsLogic(args[2]) && (bool) args[2];
            // Starts empty so that a cancelled dialog leaves ChoosenItems empty and ChoosenItem
            // null.
            this.aItems = new __Array(new __Usual[0]);
            int nTabWidth = lMultiple ? 400 : 650;
            // Worked sizes: multiple mode gives a 960-wide dialog with a 400-wide tab control,
            // while single mode gives 650 wide with the tab control filling it; the height is 500
            // either way.
            this.Size = new Dimension(650 + (lMultiple ? 310 : 0), 500);
            // Placed 40 down so the tab control sits below the OK/Cancel row at y 9.
            this.oTabControl = new MyTabControl(this, 100, new Point(0, 40), new Dimension(nTabWidth, 460));
            this.oTabControl.Show();
            if (lMultiple)
            {
                // The arrow buttons sit at x 410 and are 40 wide, filling the gap between the tab
                // control (0 to 400) and the chosen list starting at 460; each one's HyperLabel
                // symbol names the method of this class that it triggers.
                this.oAddButton = this._ChooseButton(101, 410, 140, ">", "ADDSELECTEDITEMS");
                this.oAddAllButton = this._ChooseButton(102, 410, 170, ">>", "ADDALLITEMS");
                this.oRemoveButton = this._ChooseButton(103, 410, 230, "<", "REMOVESELECTEDITEMS");
                this.oRemoveAllButton = this._ChooseButton(104, 410, 260, "<<", "REMOVEALLITEMS");
                // 460 plus 500 ends at 960, matching the widened dialog.
                this.oChosenList = new FastSortListView(this, 105, new Point(460, 40), new Dimension(500, 460));
                ListViewColumn oColumn = new ListViewColumn();
                // VALUE is the key under which every add stores the LevelItem and its label, and
                // from which OK and the duplicate checks read it back.
                oColumn.NameSym = new __Symbol("VALUE");
                oColumn.Caption = Languages.Language.GetLang("LANG_SELECTED");
                oColumn.Width = 60;
                this.oChosenList.AddColumn(oColumn);
                this.oChosenList.Show();
            }
            // nRight is 960 or 650, so OK lands at x 770 or 460 and Cancel at 860 or 560, both 80
            // wide.
            int nRight = (int) this.Size.Width;
            this.oOKButton = this._ChooseButton(1, nRight - 190, 9, Languages.Language.GetLang("LANG_OK"), "OK");
            this.oCancelButton = this._ChooseButton(2, nRight - 100, 9, Languages.Language.GetLang("LANG_CANCEL"), "CANCEL");
            if (lMultiple)
            {
                // In multiple mode OK only becomes enabled after an add puts a row in the chosen
                // list.
                this.oOKButton.Disable();
            }
        }

        /// <summary>
        /// Ids 1 and 2 (OK, Cancel) get 80-wide buttons; the higher arrow ids get 40-wide ones.
        /// </summary>
        private PushButton _ChooseButton(int nId, int nX, int nY, string cCaption, string cMethod)
        {
            PushButton oButton = new PushButton(this, nId, new Point(nX, nY), new Dimension(nId > 2 ? 40 : 80, 20));
            oButton.HyperLabel = new HyperLabel(new __Symbol(cMethod), cCaption);
            oButton.Show();
            return oButton;
        }

        protected Project oProject;
        protected FastSortListView oChosenList;
        protected MyTabControl oTabControl;
        protected DBItemChooseTreeWindow oTreeWindow;
        protected DBItemChooseDialogSearchWindow oSearchWindow;
        protected PushButton oOKButton;
        protected PushButton oCancelButton;
        protected PushButton oAddAllButton;
        protected PushButton oAddButton;
        protected PushButton oRemoveAllButton;
        protected PushButton oRemoveButton;
        /// <summary>
        /// Result of the dialog: the DBItem values picked, filled by OK or by Add in single mode
        /// and read through ChoosenItem and ChoosenItems.
        /// </summary>
        protected __Array aItems;
        /// <summary>
        /// Left false here, so every add compares IDs and drops duplicates unless this flag is set
        /// to true.
        /// </summary>
        protected bool lAllowAddingItemMoreThanOnce;

        public virtual void AddAllItems()
        {
            __Array a = default(__Array);
            // The source follows the selected tab: every row of the search list, or every item
            // GetLevelItems returns from the tree.
            if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("SEARCH"))
            {
                a = this.oSearchWindow.ListWindow.Items;
            }
            else
            {
                if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("CHOOSE"))
                {
                    a = this.oTreeWindow.GetLevelItems();
                }
            }
            // An empty source returns early and leaves the OK button as it was.
            if (Functions.ALen(a) == 0U)
            {
                return;
            }
            int count = (int) Functions.ALen(a);
            for (int c = 1; c <= count; c += 1)
            {
                // __GetElement is zero-based while the loop counts from 1, hence c - 1.
                LevelItem l = (LevelItem) __Usual.ToObject(a.__GetElement(c - 1));
                if (Functions.Empty(__Usual.op_Implicit(l)))
                {
                    continue;
                }
                // Only wrappers are admitted because OK later casts each chosen row's VALUE to
                // LevelItemDBItemWrapper.
                if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(l), "LEVELITEMDBITEMWRAPPER"))
                {
                    continue;
                }
                bool alreadyChosen = false;
                if (this.lAllowAddingItemMoreThanOnce == false)
                {
                    // Linear scan over the chosen list's 1-based rows comparing DBRecord IDs;
                    // adding 3 items to 10 chosen rows makes up to 30 comparisons.
                    int itemCount = (int) this.oChosenList.ItemCount;
                    for (int d = 1; d <= itemCount; d += 1)
                    {
                        LevelItem o;
                        o = (LevelItem) __Usual.ToObject(Functions.__InternalSend(this.oChosenList.GetItemAttributes(d), "GetValue", new __Usual[] { (__Usual) new __Symbol("VALUE") }));
                        if (((DBRecord) o).ID == ((DBRecord) l).ID)
                        {
                            alreadyChosen = true;
                            break;
                        }
                    }
                }
                if (alreadyChosen)
                {
                    continue;
                }
                ListViewItem lvi = new ListViewItem();
                lvi.SetValue(__Usual.op_Implicit(l), (__Usual) new __Symbol("VALUE"));
                lvi.SetText(l.Label, (__Usual) new __Symbol("VALUE"));
                this.oChosenList.AddItem(lvi);
            }
            // Enables OK once the list holds any row, whether or not this call added one.
            if (this.oChosenList.ItemCount > 0)
            {
                this.oOKButton.Enable();
            }
        }

        public virtual void AddSelectedItems()
        {
            __Array a = default(__Array);
            if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("SEARCH"))
            {
                a = this.oSearchWindow.ListWindow.GetSelectedDBRecords();
            }
            else
            {
                if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("CHOOSE"))
                {
                    // The tree contributes only its single selected value, wrapped in a
                    // one-element array so the loop below treats both tabs alike.
                    a = new __Array(new __Usual[]
                    {this.oTreeWindow.GetSelectedValue()});
                }
            }
            if (Functions.ALen(a) == 0U)
            {
                return;
            }
            // Walks the source backwards, so a selection [A, B, C] is appended to the chosen list
            // as C, B, A.
            for (int c = (int) Functions.ALen(a); c >= 1; c -= 1)
            {
                LevelItem l = (LevelItem) __Usual.ToObject(a.__GetElement(c - 1));
                if (Functions.Empty(__Usual.op_Implicit(l)))
                {
                    continue;
                }
                if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(l), "LEVELITEMDBITEMWRAPPER"))
                {
                    continue;
                }
                bool alreadyChosen = false;
                if (this.lAllowAddingItemMoreThanOnce == false)
                {
                    int itemCount = (int) this.oChosenList.ItemCount;
                    for (int d = 1; d <= itemCount; d += 1)
                    {
                        LevelItem o;
                        o = (LevelItem) __Usual.ToObject(Functions.__InternalSend(this.oChosenList.GetItemAttributes(d), "GetValue", new __Usual[] { (__Usual) new __Symbol("VALUE") }));
                        if (((DBRecord) o).ID == ((DBRecord) l).ID)
                        {
                            alreadyChosen = true;
                            break;
                        }
                    }
                }
                if (alreadyChosen)
                {
                    continue;
                }
                ListViewItem lvi = new ListViewItem();
                lvi.SetValue(__Usual.op_Implicit(l), (__Usual) new __Symbol("VALUE"));
                lvi.SetText(l.Label, (__Usual) new __Symbol("VALUE"));
                this.oChosenList.AddItem(lvi);
            }
            if (this.oChosenList.ItemCount > 0)
            {
                this.oOKButton.Enable();
            }
        }

        [ClipperCallingConvention(new string[] { "k" })]
        public override __Usual Show(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oEvent = a[0];
            }
            if (!Functions.Empty(this.oCancelButton))
            {
                // Cancel gets focus first, and the selected tab page then takes it if one exists,
                // so Cancel keeps focus only when there is no page.
                this.oCancelButton.SetFocus();
            }
            if (!Functions.Empty(this.oTabControl) && !Functions.Empty(this.oTabControl.SelectedTabPage))
            {
                Functions.__InternalSend(this.oTabControl.SelectedTabPage, "SetFocus", new __Usual[0]);
            }
            base.Show(oEvent);
            _retval = __Usual._NIL;
            return _retval;
        }

        [ClipperCallingConvention(new string[] { "oControlNotifyEvent" })]
        public override __Usual TabSelectionChanging(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            __Usual oControlNotifyEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oControlNotifyEvent = a[0];
            }
            // oAddAllButton exists only in multiple mode, so this guard skips single mode; the
            // button's state follows whichever tab SelectedTab reports during this notification.
            if (!Functions.Empty(this.oAddAllButton))
            {
                if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("SEARCH"))
                {
                    this.oAddAllButton.Disable();
                }
                else
                {
                    this.oAddAllButton.Enable();
                }
            }
            _retval = base.TabSelectionChanging(oControlNotifyEvent);
            return _retval;
        }

        public virtual unsafe void Add(LevelItem oLevelItem)
        {
            // Anything other than a wrapper is ignored, so it never becomes a result or a chosen
            // row.
            if (!Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLevelItem), "LEVELITEMDBITEMWRAPPER"))
            {
                return;
            }
            LevelItemDBItemWrapper o;
            // Single mode has no chosen list: the item opened becomes the sole result and the
            // dialog closes at once with 1.
            if (Functions.Empty(this.oChosenList))
            {
                o = (LevelItemDBItemWrapper) oLevelItem;
                this.aItems = new __Array(new __Usual[]
                {__Usual.op_Implicit(o.DBItem)});
                this.EndDialog(1);
                return;
            }
            if (this.lAllowAddingItemMoreThanOnce == false)
            {
                int itemCount = (int) this.oChosenList.ItemCount;
                for (int c = 1; c <= itemCount; c += 1)
                {
                    LevelItemDBItemWrapper r;
                    r = (LevelItemDBItemWrapper) __Usual.ToObject(Functions.__InternalSend(this.oChosenList.GetItemAttributes(c), "GetValue", new __Usual[] { (__Usual) new __Symbol("VALUE") }));
                    // An item whose ID is already chosen is ignored silently and OK is left as it
                    // was.
                    if (((DBRecord) r).ID == ((DBRecord) oLevelItem).ID)
                    {
                        return;
                    }
                }
            }
            ListViewItem t;
            t = new ListViewItem();
            t.SetValue(__Usual.op_Implicit(oLevelItem), (__Usual) new __Symbol("VALUE"));
            t.SetText(oLevelItem.Label, (__Usual) new __Symbol("VALUE"));
            // -2 is the Win32 LVSCW_AUTOSIZE_USEHEADER width, sizing column 0 to fit its header
            // and its current rows.
            VulcanVOWin32APILibrary.Functions.ListView_SetColumnWidth(this.oChosenList.Handle(), 0, -2);
            this.oChosenList.AddItem(t);
            this.oOKButton.Enable();
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Cancel(params __Usual[] a)
        {
            // Ends with 0 without touching aItems, so the caller sees whatever it held before.
            this.EndDialog(0);
        }

        public virtual void RemoveAllItems()
        {
            this.oChosenList.DeleteAll();
            // Checks the count after DeleteAll rather than assuming zero before disabling OK.
            if (this.oChosenList.ItemCount == 0)
            {
                this.oOKButton.Disable();
            }
        }

        public virtual DBItem ChoosenItem
        {
            get{
                DBItem _retval = default(DBItem);
                // A result only when exactly one item was picked; with 0 or 3 items this is null
                // and ChoosenItems must be used instead.
                if (Functions.ALen(this.aItems) == 1U)
                {
                    _retval = (DBItem) __Usual.ToObject(this.aItems.__GetElement(0));
                }
                else
                {
                    _retval = null;
                }
                return _retval;
            }}

        public virtual __Array ChoosenItems
        {
            get{
                __Array _retval = default(__Array);
                _retval = this.aItems;
                return _retval;
            }}

        public virtual void RemoveSelectedItems()
        {
            __Array aItemsToDelete;
            aItemsToDelete = (__Array) this.oChosenList.GetAllSelectedItems();
            if (Functions.ALen(aItemsToDelete) == 0U)
            {
                return;
            }
            // Deletes from the last selected entry backwards, so when the selection is in row
            // order each deletion only shifts rows after those still to be removed.
            for (int c = (int) Functions.ALen(aItemsToDelete); c >= 1; c -= 1)
            {
                ListViewItem l = (ListViewItem) __Usual.ToObject(aItemsToDelete.__GetElement(c - 1));
                if (Functions.Empty(l))
                {
                    continue;
                }
                this.oChosenList.DeleteItem(l.ItemIndex);
            }
            if (this.oChosenList.ItemCount == 0)
            {
                this.oOKButton.Disable();
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            // Both a double click here and the Return key remove the chosen list's selected row
            // and disable OK if the list becomes empty.
            this.Remove();
            _retval = __Usual._NIL;
            return _retval;
        }

        [ClipperCallingConvention(new string[] { "oListView" })]
        public virtual __Usual OnReturnKeyDown(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            this.Remove();
            _retval = __Usual._NIL;
            return _retval;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual MenuCommand(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oEvent = a[0];
            }
            base.MenuCommand(oEvent);
            // The base handles the command first; a menu item with id 1256 additionally toggles
            // between the two tabs.
            if (Functions.IVarGet(__Usual.ToObject(oEvent), "ItemId") == (__Usual) 1256)
            {
                this.SwitchTab();
            }
            _retval = __Usual._NIL;
            return _retval;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void OK(params __Usual[] a)
        {
            // Reset first, so a rejected selection below returns with aItems empty and the dialog
            // still open.
            this.aItems = new __Array(new __Usual[0]);
            if (Functions.Empty(this.oChosenList))
            {
                if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("SEARCH"))
                {
                    DBItemChooseDialogSearchListWindow o;
                    o = this.oSearchWindow.ListWindow;
                    // The search list's selected record must be a wrapper; its DBItem becomes the
                    // single result.
                    if (Functions.IsInstanceOfUsual(__Usual.op_Implicit(o.GetSelectedDBRecord()), "LEVELITEMDBITEMWRAPPER"))
                    {
                        LevelItemDBItemWrapper n;
                        n = (LevelItemDBItemWrapper) o.GetSelectedDBRecord();
                        Functions.AAdd(this.aItems, __Usual.op_Implicit(n.DBItem));
                    }
                    else
                    {
                        // Shows an error owned by the dialog's owner and returns without
                        // EndDialog, letting the user pick again.
                        global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_SELECTED_ITEM_IS_INVALID"), (Window) __Usual.ToObject(this.Owner));
                        return;
                    }
                }
                else
                {
                    if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("CHOOSE"))
                    {
                        TreeViewItem l;
                        l = this.oTreeWindow.GetSelectedItem();
                        // A tree selection counts only when a node is selected and its Value is a
                        // wrapper.
                        if (!Functions.Empty(l) && Functions.IsInstanceOfUsual(l.Value, "LEVELITEMDBITEMWRAPPER"))
                        {
                            LevelItemDBItemWrapper m;
                            m = (LevelItemDBItemWrapper) __Usual.ToObject(l.Value);
                            Functions.AAdd(this.aItems, __Usual.op_Implicit(m.DBItem));
                        }
                        else
                        {
                            global::Library.Functions.ErrorMsgBox(Languages.Language.GetLang("LANG_ERROR"), Languages.Language.GetLang("LANG_SELECTED_ITEM_IS_INVALID"), (Window) __Usual.ToObject(this.Owner));
                            return;
                        }
                    }
                }
            }
            else
            {
                // Multiple mode collects every chosen row in list order: rows A, B give aItems
                // {A.DBItem, B.DBItem}.
                int itemCount = (int) this.oChosenList.ItemCount;
                for (int c = 1; c <= itemCount; c += 1)
                {
                    ListViewItem l;
                    l = (ListViewItem) __Usual.ToObject(this.oChosenList.GetItemAttributes(c));
                    LevelItemDBItemWrapper o;
                    o = (LevelItemDBItemWrapper) __Usual.ToObject(l.GetValue((__Usual) new __Symbol("VALUE")));
                    Functions.AAdd(this.aItems, __Usual.op_Implicit(o.DBItem));
                }
            }
            this.EndDialog(1);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void Remove(params __Usual[] a)
        {
            ListViewItem l;
            // Removes at most the one row GetSelectedItem returns; nothing happens when no row is
            // selected.
            l = (ListViewItem) __Usual.ToObject(this.oChosenList.GetSelectedItem());
            if (!Functions.Empty(l))
            {
                this.oChosenList.DeleteItem(l.ItemIndex);
            }
            if (this.oChosenList.ItemCount == 0)
            {
                this.oOKButton.Disable();
            }
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public virtual __Usual SwitchTab(params __Usual[] a)
        {
            __Usual _retval = default(__Usual);
            // Toggles tabs: the " (F3)" suffix goes on the caption of the tab being left, and Add
            // All is disabled on CHOOSE and enabled on SEARCH, just as TabSelectionChanging sets
            // it.
            if (this.oTabControl.SelectedTab == (__Usual) new __Symbol("SEARCH"))
            {
                this.oTabControl.ChangeTabCaption(Languages.Language.GetLang("LANG_CHOOSE"), 0);
                this.oTabControl.ChangeTabCaption(Languages.Language.GetLang("LANG_SEARCH") + " (F3)", 1);
                this.oTabControl.SelectTab((__Usual) new __Symbol("CHOOSE"));
                if (!Functions.Empty(this.oAddAllButton))
                {
                    this.oAddAllButton.Disable();
                }
            }
            else
            {
                this.oTabControl.ChangeTabCaption(Languages.Language.GetLang("LANG_CHOOSE") + " (F3)", 0);
                this.oTabControl.ChangeTabCaption(Languages.Language.GetLang("LANG_SEARCH"), 1);
                this.oTabControl.SelectTab((__Usual) new __Symbol("SEARCH"));
                if (!Functions.Empty(this.oAddAllButton))
                {
                    this.oAddAllButton.Enable();
                }
            }
            // Moves focus into the page just selected so typing goes there immediately.
            Functions.__InternalSend(this.oTabControl.SelectedTabPage, "SetFocus", new __Usual[0]);
            _retval = __Usual._NIL;
            return _retval;
        }
    }
}
