/*
 * Extends a database record list window with optional extra columns whose values come from
 * additional joined SQL expressions, not from the record objects. BuildListView collects the
 * visible extra columns into aExtraCols and gives each a 1-based DataColIndex. _BuildQueryParts
 * adds their joins and SELECT aliases to the query. _FillExtraDataForRow turns one result row into
 * an array ordered like aExtraCols, and rows of aExtraColData are read back by row number and
 * DataColIndex when a cell is drawn. ShowExtraCols hides the extra columns by saving their names
 * and widths and setting the width to zero, then restores them later. EditColumnSettings and
 * _WriteColumnSettings un-hide the columns first, so settings are handled with their real
 * visibility.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;

using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

using VulcanRTFuncs;

using System.Windows.Forms;


namespace Torvoza.Galtenix.ProjectLibrary
{
    public abstract class AbstractDBRecordListWindow : DBRecordListWindow2
    {
        public AbstractDBRecordListWindow(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Only assigned through the IfcViewer setter; no member in this class reads it.
        /// </summary>
        protected IfcViewerWindow oIfcViewer;

        /// <summary>
        /// Raw flag set by ShowIfcData; ShowIfcDataView also requires the project to have a
        /// non-empty EDM before it reports true.
        /// </summary>
        protected bool lShowIfcDataView;

        /// <summary>
        /// One array per list row, indexed by row number minus one; each inner array holds values
        /// by DataColIndex minus one, and UpdateSelectedItems replaces whole rows.
        /// </summary>
        protected __Array aExtraColData;

        /// <summary>
        /// Rebuilt by BuildListView from the extra columns that are visible at that moment, in
        /// column order, so position k here matches DataColIndex k.
        /// </summary>
        protected __Array aExtraCols;

        /// <summary>
        /// Names of the extra columns hidden by ShowExtraCols(false); kept parallel to
        /// aHiddenExtraColWidths, so the same position gives that column's saved width.
        /// </summary>
        protected __Array aHiddenExtraCols;

        protected __Array aHiddenExtraColWidths;

        /// <summary>
        /// True while the extra columns are collapsed to zero width; ShowExtraCols uses it so that
        /// repeated hide or show calls do nothing.
        /// </summary>
        protected bool lExtraColsHidden;


        /// <summary>
        /// UpdateSelectedItems calls this with a null level and a null search result, passing the
        /// selected records as aOnlyThisItems and an empty array for the implementation to fill
        /// with SQL parameters.
        /// </summary>
        public abstract override string _BuildQuery(Torvoza.Galtenix.Classes.LevelItem oLevel, __Array aOnlyThisItems, Torvoza.Galtenix.Classes.SearchViewWindowResult oAdvancedSearchRes, __Array aParamsOut);

        /// <summary>
        /// Must return the 1-based list row for the current query row; UpdateSelectedItems ignores
        /// 0 and values past the end of aExtraColData.
        /// </summary>
        public abstract override int GetItemIndexByQueryResult(SQLQuery oQuery);

        public override IfcViewerWindow IfcViewer
        {
            set
            {
                this.oIfcViewer = value;
                return;
            }
        }

        /// <summary>
        /// Empty columns give an empty string, extra columns are served from the cached
        /// aExtraColData by row, and every other column type is left to the base class.
        /// </summary>
        public override __Usual _GetDBRecordVal(DBRecord oItem, DBRecordListColumn oColIn, uint nRowNo)
        {
            AbstractDBRecordListWindow self = this;
            __Usual result;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oColIn)))
            {
                result = (__Usual)"";
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oColIn), "DBRECORDLISTCOLUMNEXTRA"))
            {
                result = __Usual.op_Implicit(self._GetExtraColumnValue((DBRecordListColumnExtra)(object)oColIn, nRowNo));
            }
            else
            {
                result = base._GetDBRecordVal(oItem, oColIn, nRowNo);
            }
            return result;
        }

        [ClipperCallingConvention(new string[] { })]
        public override QueryPartsResult _BuildQueryParts(params __Usual[] a)
        {
            QueryPartsResult result;
            // Only extra columns take part; the result carries their join clauses with the
            // parameters those clauses fill, plus a select fragment.
            System.Text.StringBuilder sbSelect = new System.Text.StringBuilder();
            string cPart = "";
            QueryPartsResult queryPartsResult = new QueryPartsResult(0, (Project)null);
            uint nLen = Functions.ALen(this.aColumns);
            for (uint nI = 1u; nI <= nLen; nI += 1u)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.aColumns.__GetElement((int)nI - 1), "DBRECORDLISTCOLUMNEXTRA"))
                {
                    DBRecordListColumnExtra oColExtra = (DBRecordListColumnExtra)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                    // A column is skipped when it has no select expression, or when it is not
                    // shown, unless it is only temporarily hidden by ShowExtraCols, so hiding does
                    // not remove the column from the query.
                    if ((!oColExtra.ShowCol && !(this.lExtraColsHidden && Functions.AScan(new __Usual[] { (__Usual)this.aHiddenExtraCols, (__Usual)oColExtra.NameSym }) != 0u)) || VulcanRTFuncs.Functions.Empty((__Usual)oColExtra.cSelectDataAttribute))
                    {
                        continue;
                    }
                    // Each clause gets its own fresh parameter array, so the parameters stay
                    // paired with the clause that produced them.
                    __Array containedValues = new __Array(new __Usual[0]);
                    cPart = oColExtra.GetFromLeftJoinClause(containedValues);
                    queryPartsResult.AddLeftFromPart(cPart, containedValues);
                    containedValues = new __Array(new __Usual[0]);
                    cPart = oColExtra.GetFromJoinClause(containedValues);
                    queryPartsResult.AddFromPart(cPart, containedValues);
                    // Each column adds ", <select expression> AS <alias>", so for expression X and
                    // alias A the fragment is ", X AS A"; it begins with a comma and is empty when
                    // no extra column qualifies.
                    sbSelect.Append(", ").Append(oColExtra.cSelectDataAttribute).Append(" AS ").Append(oColExtra.cGetDataAttribute);
                }
            }
            queryPartsResult.SelectPart = sbSelect.ToString();
            result = queryPartsResult;
            return result;
        }

        /// <summary>
        /// Same dispatch as _GetDBRecordVal, but returns a plain object instead of a usual.
        /// </summary>
        public override object _GetDBRecordValFromReflection(DBRecord oItem, DBRecordListColumn oCol, uint nRowNo)
        {
            AbstractDBRecordListWindow self = this;
            object result;
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oCol)))
            {
                result = "";
            }
            else if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol), "DBRECORDLISTCOLUMNEXTRA"))
            {
                result = self._GetExtraColumnValue((DBRecordListColumnExtra)(object)oCol, nRowNo);
            }
            else
            {
                result = base._GetDBRecordValFromReflection(oItem, oCol, nRowNo);
            }
            return result;
        }

        /// <summary>
        /// Builds the row array that UpdateSelectedItems stores in aExtraColData, reading each
        /// column's value from the current query row by its alias.
        /// </summary>
        public override __Array _FillExtraDataForRow(SQLQuery oQuery)
        {
            uint nLen = Functions.ALen(this.aExtraCols);
            __Array result = new __Array(new __Usual[0]);
            for (uint nI = 1u; nI <= nLen; nI += 1u)
            {
                DBRecordListColumnExtra oColExtra = (DBRecordListColumnExtra)__Usual.ToObject(this.aExtraCols.__GetElement((int)nI - 1));
                // While the columns are hidden their ShowCol is false, so the hidden flag keeps
                // them in the row; otherwise the positions would no longer match DataColIndex.
                if (!oColExtra.ShowCol && !this.lExtraColsHidden)
                {
                    continue;
                }
                // Types "DT" and "D" are read as date/time values; every other type is read as a
                // generic field value.
                if (oColExtra.Type == "DT" || oColExtra.Type == "D")
                {
                    Functions.AAdd(result, (__Usual)oQuery.FieldGetDateTimeByName(oColExtra.cGetDataAttribute));
                }
                else
                {
                    Functions.AAdd(result, oQuery.FieldGetByName(oColExtra.cGetDataAttribute));
                }
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string for an out-of-range row, a hidden column or an out-of-range
        /// DataColIndex. Otherwise, for example, row 3 with DataColIndex 2 reads the element at
        /// zero-based position [2][1].
        /// </summary>
        private object _GetExtraColumnValue(DBRecordListColumnExtra oCol, uint nRowNo)
        {
            object result;
            if (nRowNo == 0u || nRowNo > Functions.ALen(this.aExtraColData))
            {
                result = "";
            }
            else if (!oCol.ShowCol)
            {
                result = "";
            }
            else if (oCol.DataColIndex > Functions.ALen((__Array)this.aExtraColData.__GetElement((int)nRowNo - 1)) || oCol.DataColIndex == 0u)
            {
                result = "";
            }
            else
            {
                result = __Usual.ToObject(this.aExtraColData.__GetElement(new int[]
                {
                    (int)nRowNo - 1,
                    (int)oCol.DataColIndex - 1
                }));
            }
            return result;
        }

        public override void _WriteColumnSettings(bool lClear)
        {
            // Showing the extra columns first means the base class writes their real ShowCol flags
            // and widths rather than the zero widths used while hidden; they stay visible
            // afterwards.
            if (!lClear)
            {
                this.ShowExtraCols(true);
            }
            base._WriteColumnSettings(lClear);
            return;
        }

        /// <summary>
        /// No IFC synchronisation is done for this list.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void IfcSync(params __Usual[] a)
        {
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            // The base build runs first, so aColumns is complete before the extra-column indexes
            // are assigned.
            base.BuildListView(new __Usual[0]);
            this.aExtraCols = new __Array(new __Usual[0]);
            uint nLen = Functions.ALen(this.aColumns);
            uint nDataColIndex = 1u;
            // Example: the columns plain, extraA (shown), extraB (not shown), extraC (shown) give
            // extraA index 1 and extraC index 2, while extraB is left out of aExtraCols and its
            // index is not changed.
            for (uint nI = 1u; nI <= nLen; nI += 1u)
            {
                if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.aColumns.__GetElement((int)nI - 1), "DBRECORDLISTCOLUMNEXTRA"))
                {
                    DBRecordListColumnExtra oColExtra = (DBRecordListColumnExtra)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                    if (oColExtra.ShowCol)
                    {
                        Functions.AAdd(this.aExtraCols, __Usual.op_Implicit((object)oColExtra));
                        oColExtra.DataColIndex = nDataColIndex;
                        nDataColIndex = checked(nDataColIndex + 1u);
                    }
                }
            }
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        public override void EditColumnSettings(params __Usual[] a)
        {
            // Set when the list of visible extra columns changes, so the owner is asked to reload
            // its data too.
            bool lAllCoolsChanged = false;
            __Array aOldExtraCols = new __Array(new __Usual[0]);
            __Array aNewExtraCols = new __Array(new __Usual[0]);
            uint nLen = Functions.ALen(this.aColumns);
            // Records the visible extra column names in order before the editor runs, to compare
            // with the result afterwards.
            for (uint nI = 1u; nI <= nLen; nI += 1u)
            {
                DBRecordListColumn oCol = (DBRecordListColumn)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                if (oCol.ShowCol && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol), "DBRECORDLISTCOLUMNEXTRA"))
                {
                    Functions.AAdd(aOldExtraCols, (__Usual)oCol.NameSym);
                }
            }
            // Restoring the columns clears the hidden flag, so it is set back to true to remember
            // that they must be hidden again after the rebuild.
            if (this.lExtraColsHidden)
            {
                this.ShowExtraCols(true);
                this.lExtraColsHidden = true;
            }
            DBRecordListColumnEditor oEditor = new DBRecordListColumnEditor(new __Usual[]
            {
                __Usual.op_Implicit((object)this),
                __Usual.op_Implicit((object)this.oProject),
                (__Usual)this.aColumns
            });
            oEditor.Show(new __Usual[]
            {
                (__Usual)3
            });
            // Result 2 clears the stored column settings; result 1 keeps the current on-screen
            // column order in aSavedColOrder. Any other result leaves the list as it was.
            if (oEditor.Result == (__Usual)1 || oEditor.Result == (__Usual)2)
            {
                if (oEditor.Result == (__Usual)2)
                {
                    this._WriteColumnSettings(true);
                }
                else
                {
                    this.aSavedColOrder = (__Array)this.oListView.ColumnOrderArray;
                }
                nLen = Functions.ALen(this.aColumns);
                for (uint nI = 1u; nI <= nLen; nI += 1u)
                {
                    DBRecordListColumn oCol = (DBRecordListColumn)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                    if (oCol.ShowCol && VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit((object)oCol), "DBRECORDLISTCOLUMNEXTRA"))
                    {
                        Functions.AAdd(aNewExtraCols, (__Usual)oCol.NameSym);
                    }
                }
                // Compares by position: an empty old list, a different count or any different name
                // at the same position counts as changed. An empty new list never counts as
                // changed.
                if (Functions.ALen(aNewExtraCols) != 0u)
                {
                    if (Functions.ALen(aOldExtraCols) == 0u)
                    {
                        lAllCoolsChanged = true;
                    }
                    else if (Functions.ALen(aNewExtraCols) != Functions.ALen(aOldExtraCols))
                    {
                        lAllCoolsChanged = true;
                    }
                    else
                    {
                        nLen = Functions.ALen(aNewExtraCols);
                        for (uint nI = 1u; nI <= nLen; nI += 1u)
                        {
                            if (__Usual.__InexactNotEquals(aNewExtraCols.__GetElement((int)nI - 1), aOldExtraCols.__GetElement((int)nI - 1)))
                            {
                                lAllCoolsChanged = true;
                                break;
                            }
                        }
                    }
                }
                // The columns are rebuilt from aColumns as edited, so stored settings are not read
                // back during this build.
                this.lReadColumnSettingsInBuild = (__Usual)false;
                this.DeleteAllColumns();
                this.BuildListView(new __Usual[0]);
                // The flag must be cleared before calling ShowExtraCols(false), because that call
                // does nothing while the flag is already true.
                if (this.lExtraColsHidden)
                {
                    this.lExtraColsHidden = false;
                    this.ShowExtraCols(false);
                }
                // The owner is only notified when it has a REFRESHLISTVIEW method; this list is
                // refreshed in every case.
                if (lAllCoolsChanged && Functions.IsMethod(__Usual.ToObject(this.Owner), "REFRESHLISTVIEW"))
                {
                    Functions.Send(new __Usual[]
                    {
                        this.Owner,
                        (__Usual)new __Symbol("REFRESHLISTVIEW")
                    });
                }
                this.RefreshListView(new __Usual[0]);
            }
            return;
        }

        /// <summary>
        /// Hiding saves each visible extra column's name and width and sets the width to 0; showing
        /// restores the widths saved in the parallel arrays. Asking for the state that is already
        /// current does nothing.
        /// </summary>
        public override void ShowExtraCols(bool lShow)
        {
            uint nLen = Functions.ALen(this.aColumns);
            uint nI;
            if (lShow)
            {
                if (this.lExtraColsHidden)
                {
                    nI = 1u;
                    while (nI <= nLen)
                    {
                        if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.aColumns.__GetElement((int)nI - 1), "DBRECORDLISTCOLUMNEXTRA"))
                        {
                            DBRecordListColumnExtra oColExtra = (DBRecordListColumnExtra)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                            uint nPos = Functions.AScan(new __Usual[]
                            {
                                (__Usual)this.aHiddenExtraCols,
                                (__Usual)oColExtra.NameSym
                            });
                            // Only columns found in the saved name list are restored, using the
                            // width at the same position; a column missing from the list view is
                            // logged and keeps its current width.
                            if (nPos != 0u)
                            {
                                oColExtra.ShowCol = true;
                                Vulcan.VO.ListViewColumn listViewColumn = (Vulcan.VO.ListViewColumn)__Usual.ToObject(this.oListView.GetColumn(new __Usual[]
                                {
                                    (__Usual)oColExtra.NameSym
                                }));
                                if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)listViewColumn)))
                                {
                                    global::Library.Functions.DebugOutput(new __Usual[]
                                    {
                                        (__Usual)"ERROR - about to show a column that does not exist in list",
                                        (__Usual)oColExtra.NameSym
                                    });
                                }
                                else
                                {
                                    listViewColumn.Width = this.aHiddenExtraColWidths.__GetElement((int)nPos - 1);
                                }
                            }
                        }
                        nI = checked(nI + 1u);
                    }
                    // The saved lists are cleared only after every column has been restored,
                    // because the loop needs them to find the widths.
                    this.aHiddenExtraCols = new __Array(new __Usual[0]);
                    this.aHiddenExtraColWidths = new __Array(new __Usual[0]);
                    this.lExtraColsHidden = false;
                    return;
                }
            }
            else if (!this.lExtraColsHidden)
            {
                // Both saved lists are started empty, so each hide records only the columns
                // visible at that moment.
                this.aHiddenExtraCols = new __Array(new __Usual[0]);
                this.aHiddenExtraColWidths = new __Array(new __Usual[0]);
                nI = 1u;
                while (nI <= nLen)
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOfUsual(this.aColumns.__GetElement((int)nI - 1), "DBRECORDLISTCOLUMNEXTRA"))
                    {
                        DBRecordListColumnExtra oColExtra = (DBRecordListColumnExtra)__Usual.ToObject(this.aColumns.__GetElement((int)nI - 1));
                        if (oColExtra.ShowCol)
                        {
                            oColExtra.ShowCol = false;
                            Functions.AAdd(this.aHiddenExtraCols, (__Usual)oColExtra.NameSym);
                            Vulcan.VO.ListViewColumn listViewColumn = (Vulcan.VO.ListViewColumn)__Usual.ToObject(this.oListView.GetColumn(new __Usual[]
                            {
                                (__Usual)oColExtra.NameSym
                            }));
                            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)listViewColumn)))
                            {
                                global::Library.Functions.DebugOutput(new __Usual[]
                                {
                                    (__Usual)"ERROR: about to hide a column that does not exist:",
                                    (__Usual)oColExtra.NameSym
                                });
                                // A width of 10 is stored for a column missing from the list view,
                                // so the names and widths stay the same length.
                                Functions.AAdd(this.aHiddenExtraColWidths, (__Usual)10);
                            }
                            else
                            {
                                Functions.AAdd(this.aHiddenExtraColWidths, listViewColumn.Width);
                                // The column is collapsed to zero width rather than removed, so it
                                // stays in the list view and in the query.
                                listViewColumn.Width = (__Usual)0;
                            }
                        }
                    }
                    nI = checked(nI + 1u);
                }
                this.lExtraColsHidden = true;
            }
        }

        public override bool ShowIfcData
        {
            set
            {
                this.lShowIfcDataView = value;
                return;
            }
        }

        /// <summary>
        /// True only when the flag set by ShowIfcData is on and the project's EDM is not empty.
        /// </summary>
        public override bool ShowIfcDataView
        {
            get
            {
                bool result;
                if (this.lShowIfcDataView && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)this.oProject.EDM)))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
                return result;
            }
        }

        /// <summary>
        /// Re-queries only the selected records and refreshes their rows in aExtraColData before
        /// the base update; this is skipped when there are no extra columns or no selection.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void UpdateSelectedItems(params __Usual[] a)
        {
            __Array items = null;
            string cSql = "";
            if (Functions.ALen(this.aExtraCols) != 0u)
            {
                items = this.GetSelectedDBRecords(new __Usual[0]);
                if (Functions.ALen(items) != 0u)
                {
                    __Array paParams = new __Array(new __Usual[0]);
                    cSql = this._BuildQuery(null, items, null, paParams);
                    SQLQuery sQLQuery = new SQLQuery(new __Usual[]
                    {
                        __Usual.op_Implicit((object)this.oProject.Connection),
                        (__Usual)cSql,
                        (__Usual)paParams,
                        this.oProject.Debug,
                        (__Usual)false
                    });
                    // On a failed query the method closes it and returns early, so the base
                    // UpdateSelectedItems does not run either.
                    if (!sQLQuery.Success)
                    {
                        sQLQuery.Close();
                        return;
                    }
                    while (!sQLQuery.EOF)
                    {
                        // The checked conversion throws if the returned index is negative; 0 or an
                        // index past the cached rows leaves the cache unchanged.
                        uint nIndex = checked((uint)this.GetItemIndexByQueryResult(sQLQuery));
                        if (nIndex != 0u && nIndex <= Functions.ALen(this.aExtraColData))
                        {
                            __Array value = this._FillExtraDataForRow(sQLQuery);
                            this.aExtraColData.__SetElement((__Usual)value, (int)nIndex - 1);
                        }
                        sQLQuery.Skip(1);
                    }
                    sQLQuery.Close();
                }
            }
            // Runs after the cache is refreshed, so the base update sees the new extra-column
            // values.
            base.UpdateSelectedItems(new __Usual[0]);
            return;
        }
    }
}
