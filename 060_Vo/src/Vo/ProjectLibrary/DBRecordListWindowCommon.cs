/*
 * Keeps an array of DBRecord objects (aItems) in step with the rows of the inherited list view,
 * and maps each row back to its record through the value stored under the first column's name.
 * Add, AddNoFocus, AddAfterSelected, AddAfter and Remove change aItems and then pass the record to
 * _UpdateItem with an action symbol. _UpdateItem finds, creates, redraws or deletes the matching
 * row and moves selection and focus. RefreshListView instead rebuilds every row from aItems.
 * Subclasses supply row content through _BuildListViewItem and may hook PreAdd.
 */
using System;
using Vo;
using Vo.ProjectLibrary;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Classes;
using System.Windows.Forms;

namespace Vo.ProjectLibrary
{
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Runtime.InteropServices;
    using global::System.Windows.Forms;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Vulcan.VO;
    
    
    public abstract class DBRecordListWindowCommon : ListWindowCommon
    {
        /// <summary>
        /// VO's Init(oOwner, oProject): the project every record list reads; ListWindowCommon makes the list view,
        /// the subclass its columns. The properties dialog (Properties) starts with no bound GUI elements and no
        /// element or character widths: it is drawn from the columns' names and types at their default widths.
        /// </summary>
        public DBRecordListWindowCommon(params Vulcan.__Usual[] args) : base(args)
        {
            // The second constructor argument is taken as the project; if it is missing or is not
            // a Project, oProject stays null.
            oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
            aDialogGUIElements = new Vulcan.__Array();
            aDialogElementWidths = new Vulcan.__Array();
            aDialogCharacterWidths = new Vulcan.__Array();
        }

        
        protected Torvoza.Galtenix.Classes.Project oProject;
        
        /// <summary>
        /// Records shown by the list, as a 1-based Vulcan array; row numbers passed to
        /// _BuildListViewItem are positions in it. It stays null until the first Add-style call or
        /// until Items is set.
        /// </summary>
        protected Vulcan.__Array aItems;
        
        protected string cDialogCaption;
        
        protected Vulcan.__Array aDialogElementWidths;
        
        protected Vulcan.__Array aDialogCharacterWidths;
        
        protected Vulcan.__Array aDialogGUIElements;
        
        protected bool lGUIElementsDialogAsReadOnly;
        
        protected bool lDefaultCheckBoxValue;
        
        /// <summary>
        /// Insert position handed from AddAfter to _UpdateItem for the ADDAFTER action; it only
        /// matters during that call.
        /// </summary>
        protected uint nTmpAddAfter;
        
        public abstract override bool DoExport2Excel(Vo.Library.ExcelListWriter oWriter, int nHeaderStyle);
        
        /// <summary>
        /// The base version only writes a debug message, so every subclass has to fill oLVI's
        /// columns from oItem. It must also store oItem under the first column's name, because
        /// GetDBRecord, GetSelectedDBRecords and ItemsChecked read it from there. nRowNo is the
        /// record's 1-based position in aItems, or 0 when it is not in the array.
        /// </summary>
        public virtual void _BuildListViewItem(Vulcan.VO.ListViewItem oLVI, Torvoza.Galtenix.Classes.DBRecord oItem, uint nRowNo)
        {
            global::Library.Functions.DebugOutput("ERROR: must be overwritten", VulcanRTFuncs.Functions.ClassName(this));
        }
        
        public virtual void AddAfterSelected(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            // Empty covers both a null array and one with no elements, so the first add creates
            // the array.
            if (VulcanRTFuncs.Functions.Empty(aItems))
            {
                this.aItems = new Vulcan.__Array(new Vulcan.__Usual[] {
                });
            }

            // The record is appended to the end of aItems even though its row is placed after the
            // selection, so the array order and the row order can differ.
            VulcanRTFuncs.Functions.AAdd(this.aItems, (Vulcan.__Usual.op_Implicit((oDBRecord))));
            _UpdateItem(oDBRecord, new Vulcan.__Symbol("ADDAFTERSELECTED"));
        }
        
        /// <summary>
        /// With check boxes the method checks or unchecks every row; without them it selects or
        /// deselects every row. The method does nothing when the list has no columns or no rows.
        /// </summary>
        public override void _SelectAll(bool l)
        {
            uint n;
            uint nLen;
            Vulcan.VO.ListView oTmpLV;
            oTmpLV = this.oListView;
            nLen = ((uint)(oTmpLV.ItemCount));
            if (((((Vulcan.__Usual)(oTmpLV.ColumnCount)) == 0) 
                        || (nLen == 0)))
            {
                return;
            }

            if (!oTmpLV.CheckBoxes)
            {
                n = 1;
                // Rows are numbered from 1, so the loop runs from 1 to ItemCount inclusive.
                for (; (n <= nLen); n = (n + 1))
                {
                    this.oListView.SelectItem(n, l);
                }

                return;
            }

            n = 1;
            for (; (n <= nLen); n = (n + 1))
            {
                Vulcan.VO.ListViewItem oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(oTmpLV.GetItemAttributes(n))));		
                if (!VulcanRTFuncs.Functions.Empty(oLVI))
                {
                    oLVI.Checked = l;
                    // When cCheckBoxValueField names a field, the check state is also written into
                    // that field of the row's record, so the record matches what the user sees.
                    if (!VulcanRTFuncs.Functions.Empty(this.cCheckBoxValueField))
                    {
                        Torvoza.Galtenix.Classes.DBRecord oItem = this.GetDBRecord(oLVI);
                        VulcanRTFuncs.Functions.IVarPut(oItem, (string)VulcanRTFuncs.Functions.String2Symbol(this.cCheckBoxValueField), l);
                    }

                    // Changes to a fetched ListViewItem only reach the control once they are
                    // written back with SetItemAttributes.
                    oTmpLV.SetItemAttributes(oLVI);
                }
            }

        }
        
        /// <summary>
        /// Central routine for keeping one row in line with one record; sAction chooses what
        /// happens. ADD, ADDAFTER, ADDAFTERSELECTED and ADDNOFOCUS, or a record whose IsNew is
        /// true, create a row if none is found, unless the action is NOADD. REMOVE, or IsDeleted,
        /// deletes the row unless the action is NOREMOVE. Any other case rebuilds the found row.
        /// NOFOCUS and ADDNOFOCUS leave keyboard focus where it is.
        /// </summary>
        public virtual void _UpdateItem(Torvoza.Galtenix.Classes.DBRecord oItem, Vulcan.__Symbol sAction)
        {
            Vulcan.VO.ListViewItem oLVI = null;
            uint n = 0;
            Vulcan.VO.ListViewItem oLast;
            Vulcan.__Array a;
            uint j;
            uint nLen;
            uint nRowNo;
            bool lFoundViaVO;
            lFoundViaVO = false;
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                return;
            }

            try
            {
                // If the lookup throws, the exception is swallowed and oLVI stays null, so the
                // record is treated as having no row.
                oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(this.oListView.FindByValue(oItem))));
            }
            catch (Exception)
            {
            } 

            if ((((oItem.IsNew == true) 
                        || (sAction == new Vulcan.__Symbol("ADD")) 
                        || (sAction == new Vulcan.__Symbol("ADDAFTERSELECTED")) 
                        || (sAction == new Vulcan.__Symbol("ADDAFTER")) 
                        || (sAction == new Vulcan.__Symbol("ADDNOFOCUS"))) 
                        && (sAction != new Vulcan.__Symbol("NOADD")) 
                        && VulcanRTFuncs.Functions.Empty(oLVI)))
            {
                oLVI = new Vulcan.VO.ListViewItem();
                // Marks that the row was just created, so further down it is inserted into the
                // list rather than only written back.
                lFoundViaVO = true;
            }

            // A record with no row that does not qualify for a new one is ignored.
            if (VulcanRTFuncs.Functions.Empty(oLVI))
            {
            }
            else
            {
                if (((oItem.IsDeleted == true) 
                            || (sAction == new Vulcan.__Symbol("REMOVE"))) 
                            && (sAction != new Vulcan.__Symbol("NOREMOVE")))
                {
                    n = ((uint)(oLVI.ItemIndex));
                    this.oListView.DeleteItem(n);
                    // Example of moving the selection after a delete: with 5 rows, deleting row 3
                    // leaves 4 and selects the new row 3, which was the old row 4. Deleting row 5
                    // selects row 4. Deleting the only row leaves 0 rows and n - 1 is 0, so
                    // nothing is selected.
                    if ((n <= this.oListView.ItemCount))
                    {
                        this.oListView.SelectItem(n, true);
                        oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(this.oListView.GetItemAttributes(n))));
                        oLVI.Focused = true;
                        this.oListView.SetItemAttributes(oLVI);
                    }
                    else
                    {
                        if (((n - 1) != 0) 
                                    && (this.oListView.ItemCount > 0))
                        {
                            this.oListView.SelectItem((n - 1), true);
                            oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(this.oListView.GetItemAttributes((n - 1)))));
                            oLVI.Focused = true;
                            this.oListView.SetItemAttributes(oLVI);
                        }
                    }

                    this.oListView.SetFocus();
                }
                else
                {
                    // AScan returns 0 when the record is not in aItems. AddAfter calls this method
                    // before it inserts the record into aItems, so there nRowNo is 0 unless the
                    // same record is already in the array.
                    nRowNo = VulcanRTFuncs.Functions.AScan(this.aItems, (Vulcan.__Usual.op_Implicit((oItem))));
                    this._BuildListViewItem(oLVI, oItem, nRowNo);
                    if (lFoundViaVO)
                    {
                        // Every selected row is written back. For plain adds the selection is
                        // cleared first, so that only the new row ends up selected. n ends as the
                        // index of the last selected row, which ADDAFTERSELECTED uses as the
                        // insert position.
                        a = this.GetSelectedItems();
                        nLen = VulcanRTFuncs.Functions.ALen(a);
                        j = 1;
                        for (; (j <= nLen); j = (j + 1))
                        {
                            oLast = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(a.__GetElement(unchecked(((int)(j))) - 1))));
                            if (((sAction != new Vulcan.__Symbol("ADDAFTERSELECTED")) 
                                        && (sAction != new Vulcan.__Symbol("ADDNOFOCUS"))))
                            {
                                oLast.Selected = false;
                                oLast.Focused = false;
                            }

                            n = ((uint)(oLast.ItemIndex));
                            this.oListView.SetItemAttributes(oLast);
                        }

                        if (sAction != new Vulcan.__Symbol("ADDNOFOCUS"))
                        {
                            oLVI.Focused = true;
                            oLVI.Selected = true;
                        }

                        // n starts at 0, so with nothing selected ADDAFTERSELECTED falls through
                        // to AddItem and the row is appended.
                        if (((sAction == new Vulcan.__Symbol("ADDAFTERSELECTED")) 
                                    && (n != 0)))
                        {
                            this.oListView.InsertItem(oLVI, n);
                        }
                        else
                        {
                            if (sAction == new Vulcan.__Symbol("ADDAFTER"))
                            {
                                this.oListView.InsertItem(oLVI, this.nTmpAddAfter);
                            }
                            else
                            {
                                this.oListView.AddItem(oLVI);
                            }
                        }

                        // Positional inserts are not sorted, so they keep the place they were
                        // given. Other new rows are sorted into place and then scrolled into view,
                        // with ItemIndex read after the sort.
                        if (((sAction != new Vulcan.__Symbol("ADDAFTERSELECTED")) 
                                    && (sAction != new Vulcan.__Symbol("ADDAFTER"))))
                        {
                            this.oListView.DoSort();
                            this.oListView.EnsureVisible(oLVI.ItemIndex, true);
                        }
                    }
                    else
                    {
                        this.oListView.SetItemAttributes(oLVI);
                    }

                    if (((sAction != new Vulcan.__Symbol("NOFOCUS")) 
                                && (sAction != new Vulcan.__Symbol("ADDNOFOCUS"))))
                    {
                        this.oListView.SetFocus();
                    }
                }
            }

        }
        /// <summary>
        /// Codeblock used with AScan: it is true for an element of the same class as the context
        /// record and with an equal ID, whether or not it is the same object.
        /// </summary>
        private sealed class TypeAndIdMatchBlock : Codeblock
        {
            MatchContext oContext;
            Vulcan.__Usual Matches(Vulcan.__Usual o)
            {
                // The element's ID is read by instance-variable name, so every element is expected
                // to have an ID member.
                return ((Vulcan.__Usual)(((VulcanRTFuncs.Functions.ClassName(Vulcan.__Usual.ToObject(o)) == VulcanRTFuncs.Functions.ClassName(oContext.oDBRecord)) 
                                && (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(o), "ID") == oContext.oDBRecord.ID))));
            }
            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                Vulcan.__Usual o = _BlockArg(a, 0);
                return this.Matches(o);
            }
            [System.Diagnostics.DebuggerNonUserCode()]
            internal TypeAndIdMatchBlock(MatchContext oMatchContext) : 
                    base(1)
            {
                oContext = oMatchContext;
            }
        }
        /// <summary>
        /// Carries the record to compare against into TypeAndIdMatchBlock.
        /// </summary>
        private sealed class MatchContext
        {
            public Torvoza.Galtenix.Classes.DBRecord oDBRecord;
        }
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetSelectedDBRecords(params Vulcan.__Usual[] a)
        {
            // Returns null, not an empty array, when the list has no columns, so callers that take
            // ALen of the result get no array in that case.
            if ((oListView.ColumnCount == 0))
            {
                return null;
            }

            Vulcan.__Array aReturn = new Vulcan.__Array(new Vulcan.__Usual[] {
            });
            Vulcan.__Array aSelected = GetSelectedItems();
            uint nLen;
            Vulcan.VO.ListViewColumn oCol;
            nLen = VulcanRTFuncs.Functions.ALen(aSelected);
            oCol = ((Vulcan.VO.ListViewColumn)(Vulcan.__Usual.ToObject(this.oListView.GetColumn(1))));

            uint n;
            n = 1;
            for (; (n <= nLen); n = (n + 1))
            {
                // Each selected row's record is read through a late-bound GetValue call with the
                // first column's name symbol.
                Torvoza.Galtenix.Classes.DBRecord oItem = ((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.__InternalSend(aSelected.__GetElement(unchecked(((int)(n))) - 1), "GetValue", new Vulcan.__Usual[] { oCol.NameSym }))));
                VulcanRTFuncs.Functions.AAdd(aReturn, (Vulcan.__Usual.op_Implicit((oItem))));
            }

            return aReturn;
        }
        
        /// <summary>
        /// nItemPosistion is used both as the list insert position and as the array position minus
        /// one. The record is put into aItems at nItemPosistion + 1 by growing the array with NIL
        /// and shifting elements with AIns. For example, with 3 records and nItemPosistion 1, the
        /// array becomes old1, new, old2, old3.
        /// </summary>
        public virtual void AddAfter(Torvoza.Galtenix.Classes.DBRecord oItem, uint nItemPosistion)
        {
            this.nTmpAddAfter = nItemPosistion;
            if (VulcanRTFuncs.Functions.Empty(this.aItems))
            {
                this.aItems = new Vulcan.__Array(new Vulcan.__Usual[] {
                });
            }

            // The row is placed before aItems is changed, so _UpdateItem receives row number 0
            // from AScan.
            this._UpdateItem(oItem, new Vulcan.__Symbol("ADDAFTER"));
            VulcanRTFuncs.Functions.AAdd(this.aItems, __Usual._NIL);
            VulcanRTFuncs.Functions.AIns(this.aItems, (nItemPosistion + 1));
            this.aItems.__SetElement((Vulcan.__Usual.op_Implicit((oItem))), unchecked(((int)(nItemPosistion + 1))) - 1);
        }
        
        public virtual void Add(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            if (VulcanRTFuncs.Functions.Empty(this.aItems))
            {
                this.aItems = new Vulcan.__Array(new Vulcan.__Usual[] {
                });
            }

            VulcanRTFuncs.Functions.AAdd(this.aItems, (Vulcan.__Usual.op_Implicit((oDBRecord))));
            this._UpdateItem(oDBRecord, new Vulcan.__Symbol("ADD"));
        }
        
        /// <summary>
        /// Returns the records of checked rows in row order, skipping rows whose first-column value
        /// is empty. The array is empty, never null, when the list has no check boxes or no
        /// columns.
        /// </summary>
        public virtual Vulcan.__Array ItemsChecked
        {
            get
            {
                Vulcan.__Array aTmp = new Vulcan.__Array(new Vulcan.__Usual[] {});
                if ((!oListView.CheckBoxes) 
                            || (oListView.ColumnCount == 0))
                {
                    return aTmp;
                }
        
                Vulcan.VO.ListViewColumn oCol = ((Vulcan.VO.ListViewColumn)(Vulcan.__Usual.ToObject(oListView.GetColumn(1))));
                Vulcan.__Symbol sCol = ((Vulcan.__Symbol)(oCol.NameSym));
                uint j;
                uint nLen;
                nLen = ((uint)(oListView.ItemCount));
                j = 1;
                for (; (j <= nLen); j = (j + 1))
                {
                    Vulcan.VO.ListViewItem oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(oListView.GetItemAttributes(j))));
                    if (!VulcanRTFuncs.Functions.Empty(oLVI))
                    {
                        if (oLVI.Checked)
                        {
                            Torvoza.Galtenix.Classes.DBRecord oItem = ((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(oLVI.GetValue(sCol))));
                            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
                            {
                                VulcanRTFuncs.Functions.AAdd(aTmp, (Vulcan.__Usual.op_Implicit((oItem))));
                            }
                        }
                    }
                }

                return aTmp;
            }
        }
        public virtual bool Contains(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            // Compares elements with the record itself. ContainsByTypeAndID instead matches any
            // element with the same class name and ID.
            return VulcanRTFuncs.Functions.AScan(this.aItems, (Vulcan.__Usual.op_Implicit((oDBRecord)))) != 0;
        }
        
        /// <summary>
        /// Parameters arrive in Clipper calling convention: a missing item or default name stays
        /// NIL. They are handed to DBRecordListItemDesc with the default name first and the item
        /// second.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override Vulcan.__Usual GetListItemDesc(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oItem = __Usual._NIL;
            Vulcan.__Usual cDefaultName = __Usual._NIL;
            if (((a != null) 
                        && (a.Length > 0)))
            {
                oItem = a[0];
                if ((a.Length > 1))
                {
                    cDefaultName = a[1];
                }
            }

            return Vulcan.__Usual.op_Implicit(new Torvoza.Galtenix.Classes.DBRecordListItemDesc(cDefaultName, Vulcan.__Usual.op_Implicit(oItem)));
        }
        /// <summary>
        /// Like Add, but the new row neither takes the selection nor gets focus, and the current
        /// selection is kept.
        /// </summary>
        public virtual void AddNoFocus(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            if (VulcanRTFuncs.Functions.Empty(this.aItems))
            {
                this.aItems = new Vulcan.__Array(new Vulcan.__Usual[] {
                });
            }

            VulcanRTFuncs.Functions.AAdd(this.aItems, (Vulcan.__Usual.op_Implicit((oDBRecord))));
            this._UpdateItem(oDBRecord, new Vulcan.__Symbol("ADDNOFOCUS"));
        }
        public virtual bool ContainsByTypeAndID(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            MatchContext oContext = new MatchContext();
            oContext.oDBRecord = oDBRecord;
            Codeblock oBlock = new TypeAndIdMatchBlock(oContext);
            return VulcanRTFuncs.Functions.AScan(this.aItems, ((Vulcan.__Usual)(oBlock))) != 0;
        }
        
        /// <summary>
        /// Returns null when the list has no columns or oLVI is empty; otherwise returns the record
        /// stored under the first column's name.
        /// </summary>
        public virtual Torvoza.Galtenix.Classes.DBRecord GetDBRecord(Vulcan.VO.ListViewItem oLVI)
        {
            if ((oListView.ColumnCount <= 0))
            {
                return null;
            }

            Vulcan.VO.ListViewColumn oCol = ((Vulcan.VO.ListViewColumn)(Vulcan.__Usual.ToObject(this.oListView.GetColumn(1))));
            if (VulcanRTFuncs.Functions.Empty(oLVI))
            {
                return null;
            }

            Torvoza.Galtenix.Classes.DBRecord oItem = ((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(oLVI.GetValue(oCol.NameSym))));
            return oItem;
        }
        
        /// <summary>
        /// Returns 0 unless a subclass overrides it.
        /// </summary>
        public virtual int GetOverlayImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            int n = 0;
            return n;
        }
        public virtual bool DefaultCheckBoxValue
        {
            set
            {
                lDefaultCheckBoxValue = value;
            }
        }

        public virtual void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
        }
        /// <summary>
        /// Return is forwarded to the owner when the owner has an ONRETURNKEYDOWN method, passing
        /// the list view on; otherwise it acts like a double-click on the list.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oListView" })]
        public override Vulcan.__Usual OnReturnKeyDown(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oListView = __Usual._NIL;
            if (((a != null) 
                        && (a.Length > 0)))
            {
                oListView = a[0];
            }

            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "ONRETURNKEYDOWN"))
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new Vulcan.__Symbol("ONRETURNKEYDOWN"), oListView);
            }
            else
            {
                ListViewMouseButtonDoubleClick();
            }

            return __Usual._NIL;
        }
        
        public virtual void EnsureVisible(Torvoza.Galtenix.Classes.DBRecord oItem, bool lPartly)
        {
            // Seek looks the row up by the record value. If no row holds the record, nothing is
            // scrolled.
            Vulcan.VO.ListViewItem oLV2 = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(this.oListView.Seek(Vulcan.__Usual.op_Implicit(oItem), 1))));
            if (!VulcanRTFuncs.Functions.Empty(oLV2))
            {
                this.oListView.EnsureVisible(oLV2.ItemIndex, lPartly);
            }
        }
        
        /// <summary>
        /// Returns 0 unless a subclass overrides it.
        /// </summary>
        public virtual int GetImageIndex(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            int n = 0;
            return n;
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual Torvoza.Galtenix.Classes.DBRecord GetSelectedDBRecord(params Vulcan.__Usual[] a)
        {
            // With nothing selected, the empty item makes GetDBRecord return null.
            Vulcan.VO.ListViewItem oLV = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(oListView.GetSelectedItem())));
            return GetDBRecord(oLV);
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual int GetSelectedId(params Vulcan.__Usual[] a)
        {
            // Returns 0 unless a subclass overrides it.
            int n = 0;
            return n;
        }
        
        public virtual Vulcan.__Array Items
        {
            get
            {
                return this.aItems;
            }
            // Setting the array rebuilds every row at once, so rows are not updated one at a time
            // through _UpdateItem.
            set
            {
                this.aItems = value;
                this.RefreshListView();
            }
        }
        
        /// <summary>
        /// Deletes all rows and builds one per element of aItems, with its 1-based position as the
        /// row number. PreAdd runs just before each row is added, and the list is sorted once at
        /// the end.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void RefreshListView(params Vulcan.__Usual[] a)
        {
            uint n;
            uint nLen;
            // This local shadows the field of the same name and only caches it for the loop.
            Vulcan.__Array aItems;
            aItems = this.aItems;
            nLen = VulcanRTFuncs.Functions.ALen(aItems);
            this.oListView.DeleteAll();
            n = 1;
            for (; (n <= nLen); n = (n + 1))
            {
                Torvoza.Galtenix.Classes.DBRecord oItem = ((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.ArrayGet(aItems, n))));
                Vulcan.VO.ListViewItem oLVI = new Vulcan.VO.ListViewItem();
                this._BuildListViewItem(oLVI, oItem, n);
                this.PreAdd(oLVI, oItem);
                this.oListView.AddItem(oLVI);
            }

            this.oListView.DoSort();
        }

        public virtual void PreAdd(Vulcan.VO.ListViewItem oLVI, Torvoza.Galtenix.Classes.DBRecord oItem)
        {
        }

        /// <summary>
        /// Works only on records that are in aItems; returns false otherwise. A new record is
        /// deleted without saving and counts as removed. A stored record must also save its
        /// deletion successfully, or it stays in aItems and in the list.
        /// </summary>
        public virtual bool Remove(Torvoza.Galtenix.Classes.DBRecord oDBRecord)
        {
            bool l = false;
            uint n;
            n = VulcanRTFuncs.Functions.AScan(this.aItems, (Vulcan.__Usual.op_Implicit((oDBRecord))));
            if ((n != 0) == true)
            {
                if (oDBRecord.IsNew)
                {
                    l = true;
                    oDBRecord.Delete();
                }
                else
                {
                	oDBRecord.Delete();
                    if (oDBRecord.Save())
                    {
                        l = true;
                    }
                }

                if (l)
                {
                    // ADel shifts later elements down and ASize then drops the last slot, so the
                    // array shrinks by one.
                    VulcanRTFuncs.Functions.ADel(this.aItems, n);
                    VulcanRTFuncs.Functions.ASize(this.aItems, (VulcanRTFuncs.Functions.ALen(this.aItems) - 1));
                    if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "NOTIFY"))
                    {
                        // The owner is told about the removal with the UPDATE symbol and the
                        // record before its row is deleted.
                        VulcanRTFuncs.Functions.Send(this.Owner, new Vulcan.__Symbol("NOTIFY"), new Vulcan.__Symbol("UPDATE"), (Vulcan.__Usual.op_Implicit((oDBRecord))));
                    }

                    this._UpdateItem(oDBRecord, new Vulcan.__Symbol("REMOVE"));
                }
            }

            return l;
        }
        
        /// <summary>
        /// Clears any existing selection, then selects, focuses and scrolls to the record's row. If
        /// the record has no row, the list is left with nothing selected.
        /// </summary>
        public virtual void SelectDbRecord(Torvoza.Galtenix.Classes.DBRecord oItem)
        {
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oItem)))
            {
                return;
            }
        
            Vulcan.VO.ListViewItem oLVI;

            Vulcan.__Array aLasts = this.oListView.GetSelectedArray();
            uint i;
            uint nLen = VulcanRTFuncs.Functions.ALen(aLasts);
            for (i = 1; i <= nLen; i++)
            {
                oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(aLasts.__GetElement(unchecked(((int)(i))) - 1))));
                this.oListView.SelectItem(oLVI.ItemIndex, false);
            }

            oLVI = ((Vulcan.VO.ListViewItem)(Vulcan.__Usual.ToObject(this.oListView.Seek(Vulcan.__Usual.op_Implicit(oItem), 1))));
            if (VulcanRTFuncs.Functions.Empty(oLVI))
            {
                return;
            }

            oLVI.Focused = true;
            this.oListView.SetItemAttributes(oLVI);
            this.oListView.SelectItem(oLVI.ItemIndex);
            this.oListView.EnsureVisible(oLVI.ItemIndex, false);
            this.oListView.SetFocus();
        }
        
        /// <summary>
        /// Re-renders the row of every record in aItems with the UPDATE action. LockWindowUpdate
        /// stops the window from redrawing until it is unlocked by passing null, so the rows are
        /// not repainted one by one.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual unsafe void UpdateAllItems(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array aItems = this.aItems;
            uint i;
            uint nLen = VulcanRTFuncs.Functions.ALen(aItems);
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
            for (i = 1; i <= nLen; i++)
            {
                _UpdateItem(((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(aItems.__GetElement(unchecked(((int)(i))) - 1)))), new Vulcan.__Symbol("UPDATE"));
            }

            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void UpdateCurrentItem(params Vulcan.__Usual[] a)
        {
            // Only the record of the selected row as returned by GetSelectedItem is refreshed;
            // with no selection nothing happens.
            Torvoza.Galtenix.Classes.DBRecord oDBRecord = this.GetSelectedDBRecord();
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oDBRecord)) == false)
            {
                this._UpdateItem(oDBRecord, new Vulcan.__Symbol("UPDATE"));
            }
        }
        
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void UpdateSelectedItems(params Vulcan.__Usual[] a)
        {
            // Re-renders each selected row from its record with the UPDATE action.
            Vulcan.__Array aSelItems = this.GetSelectedDBRecords();
            uint i;
            uint nLen = VulcanRTFuncs.Functions.ALen(aSelItems);
            for (i = 1; i <= nLen; i++)
            {
                _UpdateItem(((Torvoza.Galtenix.Classes.DBRecord)(Vulcan.__Usual.ToObject(aSelItems.__GetElement(unchecked(((int)(i))) - 1)))), new Vulcan.__Symbol("UPDATE"));
            }
        }
    }
}
