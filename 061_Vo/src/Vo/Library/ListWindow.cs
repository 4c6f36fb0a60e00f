/*
 * Builds list-view columns from parallel arrays of fields, captions, widths and type codes, fills
 * the rows from an SQL query and exports the list to Excel. Set the arrays first, then call
 * BuildListView; FillListView reads each column's NameSym to fetch the matching query field by
 * name. Type codes control right-hand alignment, price formatting and whether a cell's value is
 * numeric. Optional methods on this window or its Owner, found by name at run time, can supply
 * item descriptions, image indexes and status bar text.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Integration.Office;
using Languages;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
namespace Vo.Library
{
    [StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public class ListWindow : ListWindowCommon
    {
        public ListWindow(params __Usual[] args) : base(args) { }

        /// <summary>
        /// Each element is either a field name string or a two-element array whose parts are joined
        /// into one name. It is indexed in step with the caption and width arrays.
        /// </summary>
        protected __Array aListViewColumFields = null;
        protected __Array aListViewColumNames = null;
        protected __Array aListViewColumWidth = null;
        protected __Array aListViewColumType = null;

        public virtual __Array ListViewColumNames
        {
            get
            {
                return aListViewColumNames;
            }
            set
            {
                aListViewColumNames = value;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public override void BuildListView(params __Usual[] a)
        {
            // The caption array sets the column count, so the field and width arrays need at least
            // as many elements. The 1-based counter i becomes a 0-based index with i - 1.
            for (var i = 1u; i <= ALen(aListViewColumNames); i += 1)
            {
                var oListViewColumn = new ListViewColumn();
                if (IsString(aListViewColumFields[(int)i - 1]))
                {
                    oListViewColumn.NameSym = String2Symbol((string)aListViewColumFields[(int)i - 1]);
                }
                else if (IsArray(aListViewColumFields[(int)i - 1]))
                {
                    // The two parts are turned into strings and joined before the symbol is made.
                    // For example, the parts "A" and "B" give the column symbol for "AB".
                    oListViewColumn.NameSym = String2Symbol(AsString(aListViewColumFields[(int)i - 1, 0]) + AsString(aListViewColumFields[(int)i - 1, 1]));
                }
                oListViewColumn.Caption = aListViewColumNames[(int)i - 1];
                oListViewColumn.Width = aListViewColumWidth[(int)i - 1];
                // The type array is optional. When it holds something, it must be at least as long
                // as the captions, because it is indexed here with no length check.
                if (!Empty(aListViewColumType))
                {
                    if (aListViewColumType[(int)i - 1] == "N" || aListViewColumType[(int)i - 1] == "Price" || aListViewColumType[(int)i - 1] == "R" || aListViewColumType[(int)i - 1] == "I" || aListViewColumType[(int)i - 1] == "IP")
                    {
                        // Only these five type codes get Alignment 1. Every other column keeps the
                        // default alignment.
                        oListViewColumn.Alignment = 1u;
                    }
                }
                oListView.AddColumn(oListViewColumn);
            }
        }

        /// <summary>
        /// The header is cListHeader, or Caption when cListHeader is empty. An
        /// ExcelWrapperException is shown in an ErrorBox and gives false. Any other exception goes
        /// up to the caller.
        /// </summary>
        public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
        {
            try
            {
                oWriter.AppendHeader((string)(!Empty(cListHeader) ? (__Usual)cListHeader : Caption), nHeaderStyle);
                oWriter.FillGeneratedInfo();
                oWriter.WriteListWindow(this, ListViewColumNames, ListViewColumType);
                return true;
            }
            catch (Integration.Office.ExcelWrapperException e)
            {
                new ErrorBox(__Usual._NIL, e.Message).Show();
                return false;
            }
        }

        [ClipperCallingConvention(new string[] { "oQueryIn", "lClear" })]
        public virtual __Usual FillListView(params __Usual[] a)
        {
            // Arguments are read by position from the params array, and a missing one becomes NIL.
            __Usual oQueryIn = a?.Length > 0 ? a[0] : __Usual._NIL;
            var oQuery = (SQLQuery)__Usual.ToObject(oQueryIn);
            int i = 0;
            __Usual lClear = a?.Length > 1 ? a[1] : __Usual._NIL;
            // If no lClear is passed, it is true, so existing rows are replaced by default.
            VulcanRTFuncs.Functions.Default(ref lClear, true);
            __Usual s = __Usual._NIL;
            // When the argument is empty or not an SQLQuery instance, the list view is left as it
            // is and NIL is returned.
            if (Empty(__Usual.op_Implicit(oQuery)) || !IsInstanceOf(oQuery, "SQLQUERY"))
            {
                s = __Usual._NIL;
            }
            else
            {
                var iItemCount = (int)oListView.ItemCount;
                // When lClear is false, the new rows are added after the rows already in the list.
                if (iItemCount > 0 && lClear)
                {
                    oListView.DeleteAll();
                }
                var iColumCount = (uint)oListView.ColumnCount;
                ListViewItem oListViewItem;
                uint j;
                // Reading starts at the query's current position and runs to EOF. The query is not
                // rewound, and Skip(1) below moves it forward.
                while (!oQuery.EOF)
                {
                    oListViewItem = new ListViewItem();
                    for (j = 1u; j <= iColumCount; j++)
                    {
                        var jCol = (ListViewColumn)__Usual.ToObject(oListView.GetColumn(j));
                        var jSym = (__Symbol)jCol.NameSym;
                        __Usual cVal = oQuery.FieldGetByName(Symbol2String(jSym));
                        // A "Price" column with a non-blank value is converted to float and
                        // formatted with the "999,999,999" mask. A NIL or blank value shows as one
                        // space. The length check lets a shorter type array leave later columns to
                        // the general cases.
                        if (!Empty(aListViewColumType) && ALen(aListViewColumType) >= j && aListViewColumType[(int)j - 1] == "Price")
                        {
                            if (cVal != __Usual._NIL && Trim(AsString(cVal)).Length > 0)
                            {
                                oListViewItem.SetText(Transform(global::Library.Functions.FromDBToFloat(cVal), "999,999,999"), jSym);
                            }
                            else
                            {
                                oListViewItem.SetText(" ", jSym);
                            }
                        }
                        else if (IsDate(cVal))
                        {
                            oListViewItem.SetText(FormatDateString(cVal), jSym);
                        }
                        else if (IsLogic(cVal))
                        {
                            // A logical value is shown as the localized yes or no text rather than
                            // as a raw boolean.
                            oListViewItem.SetText(cVal ? Language.GetLang("LANG_YES") : Language.GetLang("LANG_ANSWER_NO"), jSym);
                        }
                        else
                        {
                            // Each CRLF is replaced by ";" so that multi-line text stays on one
                            // row.
                            oListViewItem.SetText(StrTran(global::Library.Functions.FromDBToString(cVal), "\r\n", ";"), jSym);
                        }
                        // The item's value is stored apart from its display text. By default it is
                        // the field read as a string.
                        oListViewItem.SetValue(global::Library.Functions.FromDBToString(oQuery.FieldGetByName(Symbol2String(jSym))), jSym);

                        // For "N" and "Price" columns, the string value is overwritten with the
                        // field read as a float.
                        if (!Empty(aListViewColumType) && ALen(aListViewColumType) >= j && (aListViewColumType[(int)j - 1] == "N" || aListViewColumType[(int)j - 1] == "Price"))
                        {
                            oListViewItem.SetValue(global::Library.Functions.FromDBToFloat(oQuery.FieldGetByName(Symbol2String(jSym))), jSym);
                        }
                    }

                    // If this window has a GETLISTITEMDESC method, its result becomes the value of
                    // the first column. The method receives the query and the first column's field
                    // as a string. The text set in the loop stays unless it is empty, in which
                    // case it is replaced by a space.
                    if (IsMethod(this, "GETLISTITEMDESC"))
                    {
                        if (iColumCount > 0)
                        {
                            var jSym = (__Symbol)((ListViewColumn)__Usual.ToObject(oListView.GetColumn(1))).NameSym;
                            oListViewItem.SetValue(Send(this, new __Symbol("GETLISTITEMDESC"), __Usual.op_Implicit(oQuery), global::Library.Functions.FromDBToString(oQuery.FieldGetByName(Symbol2String(jSym)))), jSym);
                            if (Empty(oListViewItem.GetText(jSym)))
                            {
                                oListViewItem.SetText(" ", jSym);
                            }
                        }
                    }

                    // When a checkbox field is named, each row's checked state comes from that
                    // query field.
                    if (!Empty(cCheckBoxValueField))
                    {
                        oListViewItem.Checked = global::Library.Functions.FromDBToLogic(oQuery.FieldGetByName(cCheckBoxValueField));
                    }

                    // The Owner's hook runs first and this window's hook second, so this window's
                    // image index wins when both exist.
                    if (IsMethod(__Usual.ToObject(this.Owner), "GETIMAGEINDEX"))
                    {
                        oListViewItem.ImageIndex = Send(this.Owner, new __Symbol("GetImageIndex"), __Usual.op_Implicit(oQuery));
                    }
                    if (IsMethod(this, "GETIMAGEINDEX"))
                    {
                        oListViewItem.ImageIndex = Send(this, new __Symbol("GETIMAGEINDEX"), __Usual.op_Implicit(oQuery));
                    }
                    // The Owner is called once per row here. It is called once more through
                    // FlushStatusBarInfo after the loop ends.
                    if (IsMethod(__Usual.ToObject(this.Owner), "GENERATESTATUSBARINFO"))
                    {
                        Send(this.Owner, new __Symbol("GenerateStatusBarInfo"), __Usual.op_Implicit(oQuery), this);
                    }

                    // ItemIndex receives the row position the item takes when appended.
                    oListViewItem.ItemIndex = (int)oListView.ItemCount + 1;
                    oListView.AddItem(oListViewItem);

                    oQuery.Skip(1);

                    i = i + 1;
                }

                // After filling, the first row is selected and focused by writing its attributes
                // back to the list view.
                if (oListView.ItemCount > 0)
                {
                    oListViewItem = (ListViewItem)__Usual.ToObject(oListView.GetItemAttributes(1));
                    oListViewItem.Selected = true;
                    oListViewItem.Focused = true;
                    oListView.SetItemAttributes(oListViewItem);
                }
                if (IsMethod(__Usual.ToObject(this.Owner), "FLUSHSTATUSBARINFO"))
                {
                    Send(this.Owner, new __Symbol("FlushStatusBarInfo"), this);
                }

                return __Usual._NIL;
            }
            return s;
        }

        /// <summary>
        /// This property is write-only, and it is used only by BuildListView.
        /// </summary>
        public virtual __Array ListViewColumFields
        {
            set
            {
                aListViewColumFields = value;
            }
        }

        public virtual __Array ListViewColumType
        {
            set
            {
                aListViewColumType = value;
            }
            get
            {
                return aListViewColumType;
            }
        }
        /// <summary>
        /// This property is write-only. BuildListView reads the width array by the same index as
        /// the captions.
        /// </summary>
        public virtual __Array ListViewColumWidth
        {
            set
            {
                aListViewColumWidth = value;
            }
        }

    }
}
