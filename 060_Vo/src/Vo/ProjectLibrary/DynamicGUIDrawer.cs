/*
 * Lays out rows of GUI elements on a window and reports the area they cover. Rows are arrays of
 * GUIElement objects, collected through Add, AddRows or the cache-driven builders, which turn
 * group, flag and field definitions into label, field, checkbox and button elements. Draw sizes
 * the elements and stores each row's height in aRowHeights. It can split the rows into several
 * side-by-side columns of similar height, and it hands each row range to _DrawColumn, which places
 * elements in aligned columns while Y falls row by row. The resulting box is kept in oBB and can
 * grow to take in a heading row or a group-box border, while the width queries share cached
 * results from _CalculateSizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Domain.DynGui;
using Infrastructure;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using GroupBox = Vulcan.VO.GroupBox;
using static VulcanRTFuncs.Functions;
using VO = Vulcan.VO;

namespace Vo.ProjectLibrary
{
    public class DynamicGUIDrawer
    {
        /// <summary>
        /// The layout's rows. Each entry is an __Array of GUIElement objects drawn left to right,
        /// and rows may differ in length. When a heading is drawn, Draw inserts it at the front as
        /// a one-element row.
        /// </summary>
        protected __Array aGUIElements;
        /// <summary>
        /// Group element caches that AddGroupCacheOnlyData skipped because the field data manager
        /// held no data for them. It is replaced on every call of that method and is null before
        /// the first call.
        /// </summary>
        protected __Array aNotAddedGEC;
        /// <summary>
        /// One height per row, indexed like aGUIElements. Draw fills it before it calls
        /// _DrawColumn, which reads it by row number, so _DrawColumn depends on a preceding Draw
        /// pass over the same rows.
        /// </summary>
        protected __Array aRowHeights;
        /// <summary>
        /// Box covered by the latest Draw. Its origin is the lower-left corner, because rows are
        /// placed with falling Y from the start point. Size reads it.
        /// </summary>
        protected Vulcan.VO.BoundingBox oBB;
        /// <summary>
        /// Group box created by Draw when a border is drawn and returned by GroupBorder. It stays
        /// null until that happens.
        /// </summary>
        protected GroupBox oGroupBorder;
        /// <summary>
        /// Spacing, column widths, border and heading settings used by every layout step.
        /// AddGroupCache and AddGroupCacheOnlyData may switch the border on and set its label.
        /// </summary>
        protected DrawerProperties oProperties;
        /// <summary>
        /// The next three widths come from _CalculateSizes and belong to the label column stored in
        /// nPreviouslyCalculatedLabelColumn. The Get… width methods return them.
        /// </summary>
        private uint nMaxLabelWidth;
        private uint nMaxElemsWidthNoLabel;
        private uint nMaxElemsWidthHasLabel;
        private uint nPreviouslyCalculatedLabelColumn;

        /// <summary>
        /// Measures every row and splits the widths into three maxima: the widest label found in
        /// nLabelColumn, the widest rest of a row that has such a label, and the widest row without
        /// one. GetCalculatedWidth combines these into a total width.
        /// </summary>
        private void _CalculateSizes(VO.Window oWin, uint nLabelColumn)
        {
            // Widths are computed once for each label column value. While the value passed stays
            // the same as the last one, the rows are not scanned again.
            if (nPreviouslyCalculatedLabelColumn == nLabelColumn) return;
            // A window without a font gets the font of a fixed text control created on it, so the
            // elements have a font to measure their text with.
            if (Empty(oWin.Font))
            {
                oWin.Font = new Vulcan.VO.FixedText(new __Usual(oWin), (__Usual)(-1), new __Usual(new VO.Point()), new __Usual(new VO.Dimension()), (__Usual)"").ControlFont;
            }

            // All three maxima start from zero so that a new label column replaces the earlier
            // results instead of merging with them.
            nMaxLabelWidth = 0;
            nMaxElemsWidthNoLabel = 0;
            nMaxElemsWidthHasLabel = 0;
            uint nNoRows = ALen(aGUIElements);
            for (uint i = 1; i <= nNoRows; i = checked(i + 1))
            {
                int nRowWidth = 0;
                bool bHasLabel = false;
                // Rows can have different numbers of elements, so the column count is read again
                // for each row.
                uint nNoColsInRow = ALen((__Array)aGUIElements.__GetElement(checked((int)i - 1)));
                for (uint j = 1; j <= nNoColsInRow; j = checked(j + 1))
                {
                    GUIElement elem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[]
                    {
                        checked((int)i - 1),
                        checked((int)j - 1)
                    }));
                    // Only fixed texts (measured without a fixed width), multi-lines (measured
                    // with the drawer settings) and radios are resized here. Any other element is
                    // measured by its current Size.
                    if (IsInstanceOfUsual(new __Usual(elem), "GUIELEMENTFIXEDTEXT"))
                    {
                        GUIElementFixedText oFixedText = (GUIElementFixedText)elem;
                        oFixedText.CalculateSize(oWin, 0);
                    }
                    else if (IsInstanceOfUsual(new __Usual(elem), "GUIELEMENTMULTILINE"))
                    {
                        GUIElementMultiLine oMultiLine = (GUIElementMultiLine)elem;
                        oMultiLine.CalculateSize(oWin, oProperties);
                    }
                    else if (IsInstanceOfUsual(new __Usual(elem), "GUIELEMENTRADIO"))
                    {
                        GUIElementRadio oRadio = (GUIElementRadio)elem;
                        oRadio.CalculateSize(oWin);
                    }

                    int nElemWidth = elem.Size.Width;
                    // A fixed text in the label column counts toward the label width and marks the
                    // row as labelled. Any other element in that column is counted as part of the
                    // row's width instead.
                    if (j == nLabelColumn && IsInstanceOfUsual(new __Usual(elem), "GUIELEMENTFIXEDTEXT"))
                    {
                        nMaxLabelWidth = (uint)Max((__Usual)nMaxLabelWidth, (__Usual)nElemWidth);
                        bHasLabel = true;
                    }
                    else
                    {
                        // Spacing goes before each element outside the label column, so with label
                        // column 1 the gap after the label is included. Example with spacing 5 and
                        // the row [label 60, edit 100, button 40]: label width 60, row width
                        // 5+100+5+40 = 150.
                        if (j != nLabelColumn)
                            nRowWidth = checked(nRowWidth + oProperties.HorizontalSpacingBetweenElements);
                        nRowWidth = checked(nRowWidth + elem.Size.Width);
                    }
                }
                // Labelled and unlabelled rows are kept apart so that the label width is added
                // only to rows that actually have a label.
                if (bHasLabel)
                    nMaxElemsWidthHasLabel = (uint)Max((__Usual)nMaxElemsWidthHasLabel, (__Usual)nRowWidth);
                else
                    nMaxElemsWidthNoLabel = (uint)Max((__Usual)nMaxElemsWidthNoLabel, (__Usual)nRowWidth);
            }
            // Recording the column here is what lets the cache check above skip later calls made
            // with the same column.
            nPreviouslyCalculatedLabelColumn = nLabelColumn;
        }

        /// <summary>
        /// Draws all rows onto a window and returns the box they cover. The arguments are a WINDOW
        /// object, the top-left start point, the number of side-by-side columns, one alignment
        /// entry per drawn column, and an optional array that collects debug boxes as {element or
        /// NIL, box, Color}. The method sets aRowHeights and oBB, may insert a heading row into
        /// aGUIElements, and may create the group box.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oWin", "oPoint", "nNoCols", "aElementAlignment", "aBB" })]
        public virtual VO.BoundingBox Draw(params __Usual[] a)
        {
            // A missing trailing argument becomes a NIL usual, so every parameter can be left out.
            __Usual owin = a == null || a.Length <= 0 ? default(__Usual) : a[0];
            __Usual opoint = a == null || a.Length <= 1 ? default(__Usual) : a[1];
            __Usual nNoCols = a == null || a.Length <= 2 ? default(__Usual) : a[2];
            __Usual aElementAlignment = a == null || a.Length <= 3 ? default(__Usual) : a[3];
            __Usual aBB = a == null || a.Length <= 4 ? default(__Usual) : a[4];
            VO.BoundingBox boundingBox;
            VO.Font oHeadingFont = null;
            VO.Dimension oHeadingSize = null;
            bool lDebug = false;
            int nTotalHeight = 0;

            // When owin is anything other than a WINDOW object, an error box is shown and a
            // zero-sized box is returned. In that case oBB, aRowHeights and the rows are left
            // untouched.
            if (Empty(owin) || !IsObject(owin) || !IsInstanceOf(__Usual.ToObject(owin), "WINDOW"))
            {
                VO.ErrorBox errorBox = new VO.ErrorBox(__Usual._NIL,
                    (__Usual)("DynamicGUIDrawer:Draw() Unable to draw at window owin: " + AsString(owin)));
                ((VO.TextBox)errorBox).Show();
                boundingBox = new VO.BoundingBox(new __Usual(new VO.Point()), new __Usual(new VO.Dimension()));
            }
            else
            {
                // A missing column count, or one below 1, means a single column.
                if (Empty(nNoCols) || nNoCols < (__Usual)1)
                    nNoCols = (__Usual)1;
                // The start point defaults to (0,100). It marks the top edge of the layout,
                // because each following row is placed at a lower Y.
                Default(ref opoint, new __Usual(new VO.Point((__Usual)0, (__Usual)100)));

                // Each alignment entry becomes the number of element columns that _DrawColumn
                // aligns for that drawn column. When no array is given, every drawn column aligns
                // 2.
                if (Empty(aElementAlignment))
                {
                    aElementAlignment = (__Usual)ArrayCreate((uint)nNoCols);
                    AFill(aElementAlignment, (__Usual)2);
                }
                else
                {
                    __Array aAlign = (__Array)aElementAlignment;
                    // The caller's array is patched in place. It grows to nNoCols, and any NIL,
                    // non-numeric or negative entry becomes 2. Example: with nNoCols 3, {1}
                    // becomes {1,2,2}.
                    if ((__Usual)checked((int)ALen(aAlign)) < nNoCols)
                        ASize(aAlign, (uint)nNoCols);
                    for (int nCol = 1; (__Usual)nCol <= nNoCols; nCol = checked(nCol + 1))
                    {
                        __Usual uAlign = aAlign.__GetElement(checked(nCol - 1));
                        if (Empty(uAlign) || !IsNumeric(uAlign) || uAlign < (__Usual)0)
                            aAlign.__SetElement((__Usual)2, checked(nCol - 1));
                    }
                }

                // Passing any array for aBB switches debug collection on. Entries are appended to
                // that same array, so the caller can read them after the call.
                if (IsArray(aBB))
                    lDebug = true;
                // This is the same font fallback as in _CalculateSizes, applied here through
                // IVarGet and IVarPut on the usual.
                if (Empty(IVarGet(__Usual.ToObject(owin), "Font")))
                {
                    VO.FixedText fixedText = new VO.FixedText(owin, (__Usual)(-1),
                        new __Usual(new VO.Point()), new __Usual(new VO.Dimension()), (__Usual)"");
                    IVarPut(__Usual.ToObject(owin), "Font", fixedText.ControlFont);
                }

                // The number of configured fixed column widths. Element columns beyond this count
                // are sized from their content.
                int nColumnWidths = 0;
                if (!Empty((__Usual)oProperties.ColumnWidth))
                    nColumnWidths = checked((int)ALen(oProperties.ColumnWidth));

                // First pass over the rows. Elements are measured, each row's height is recorded
                // as that of its tallest element, and nTotalHeight is summed for the multi-column
                // split.
                int nNoRows = checked((int)ALen(aGUIElements));
                this.aRowHeights = ArrayCreate(checked((uint)nNoRows));
                for (int nRow = 1; nRow <= nNoRows; nRow = checked(nRow + 1))
                {
                    int nRowHeight = 0;
                    int nNoColsInRow = checked((int)ALen((__Array)aGUIElements.__GetElement(checked(nRow - 1))));
                    for (int nCol = 1; nCol <= nNoColsInRow; nCol = checked(nCol + 1))
                    {
                        GUIElement guiElem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[]
                        {
                            checked(nRow - 1),
                            checked(nCol - 1)
                        }));
                        bool lFollowsFixedText;
                        // A logical element that sits directly right of a fixed text and has no
                        // Label of its own takes that fixed text as its FixedText. An element in
                        // the first column has nothing to its left, so it never qualifies.
                        if (IsInstanceOf(guiElem, "GUIELEMENTLOGICAL"))
                            lFollowsFixedText = nCol > 1 && IsInstanceOf(
                                       __Usual.ToObject(aGUIElements.__GetElement(new int[]
                                       {
                                           checked(nRow - 1), checked(nCol - 1 - 1)
                                       })),
                                       "GUIELEMENTFIXEDTEXT");
                        else
                            lFollowsFixedText = false;
                        if (lFollowsFixedText)
                        {
                            GUIElementLogical oLogical = (GUIElementLogical)guiElem;
                            if (Empty(new __Usual(oLogical.Label)))
                                oLogical.FixedText = (GUIElementFixedText)__Usual.ToObject(aGUIElements.__GetElement(new int[]
                                {
                                    checked(nRow - 1), checked(nCol - 1 - 1)
                                }));
                        }

                        // Multi-lines are sized at this point so that guiElem.Height reflects
                        // their line count when the row height is taken below.
                        if (IsInstanceOf(guiElem, "GUIELEMENTMULTILINE"))
                        {
                            GUIElementMultiLine oMultiline = (GUIElementMultiLine)guiElem;
                            oMultiline.CalculateSize((VO.Window)__Usual.ToObject(owin), this.oProperties);
                        }

                        // A fixed text (headers excluded) in a column with a configured width is
                        // measured against that width. CropToColumnWidth is copied onto it first,
                        // because the measurement depends on it.
                        if (nColumnWidths >= nCol && IsInstanceOfUsual(new __Usual(guiElem), "GUIELEMENTFIXEDTEXT") &&
                            !IsInstanceOfUsual(new __Usual(guiElem), "GUIELEMENTHEADER"))
                        {
                            GUIElementFixedText oFixed = (GUIElementFixedText)guiElem;
                            oFixed.CropToFixedWidth = oProperties.CropToColumnWidth;
                            oFixed.CalculateSize((VO.Window)__Usual.ToObject(owin),
                                (int)oProperties.ColumnWidth.__GetElement(checked(nCol - 1)));
                        }

                        // Headers are measured with width 0, which takes them out of the
                        // fixed-column-width sizing.
                        if (IsInstanceOf(guiElem, "GUIELEMENTHEADER"))
                        {
                            GUIElementFixedText oFixed = (GUIElementHeader)guiElem;
                            oFixed.CalculateSize((VO.Window)__Usual.ToObject(owin), 0);
                        }
                        // A row with no elements records height 0.
                        nRowHeight = (int)Max((__Usual)nRowHeight, (__Usual)guiElem.Height);
                    }
                    aRowHeights.__SetElement((__Usual)nRowHeight, checked(nRow - 1));
                    nTotalHeight = checked(nTotalHeight + nRowHeight);
                }

                VO.Point oDrawPoint;
                // Sets where the element rows start. With a heading they start lower by the
                // heading's text height, leaving room for the heading drawn at oPoint afterwards.
                // With a border they move right by BorderPadding and down by 7 plus the larger of
                // BorderPadding and CaptionHeightBelowBorder. Example: padding 5, caption 12 and
                // point (0,100) give (5,81).
                if (oProperties.DrawGroupLabelAsHeading && !Empty((__Usual)oProperties.BorderLabel))
                {
                    // The heading font and its measured size are kept, because the header element
                    // created after the rows are drawn is built from them.
                    oHeadingFont = new VO.Font((__Usual)10);
                    oHeadingSize = global::Library.Functions.GetDisplayTextSize(oProperties.BorderLabel, oHeadingFont);
                    oDrawPoint = new VO.Point(IVarGet(__Usual.ToObject(opoint), "X"),
                        IVarGet(__Usual.ToObject(opoint), "Y") - (__Usual)oHeadingSize.Height);
                }
                else if (oProperties.DrawBorder)
                    oDrawPoint = new VO.Point(IVarGet(__Usual.ToObject(opoint), "X") + (__Usual)oProperties.BorderPadding,
                        IVarGet(__Usual.ToObject(opoint), "Y") -
                        ((__Usual)7 + Max((__Usual)oProperties.BorderPadding, (__Usual)oProperties.CaptionHeightBelowBorder)));
                else
                    oDrawPoint = new VO.Point(IVarGet(__Usual.ToObject(opoint), "X"),
                        IVarGet(__Usual.ToObject(opoint), "Y"));

                // With a single column, every row from 1 to the row count goes to _DrawColumn with
                // the first alignment entry.
                if (nNoCols == (__Usual)1)
                    this.oBB = this._DrawColumn((VO.Window)__Usual.ToObject(owin), oDrawPoint,
                        (uint)((__Array)aElementAlignment).__GetElement(0), 1U, ALen(this.aGUIElements), lDebug,
                        (__Array)aBB);
                else
                {
                    // Splits the rows into ranges of about nTotalHeight/nNoCols. Rows are summed
                    // until the sum exceeds that target. The row that crosses stays in the current
                    // column if its upper half still fits within the target; otherwise it opens
                    // the next range. The sum then restarts at 0. Example with heights 20,30,20,40
                    // and 2 columns: the target is 55; after row 3 the sum is 70, and 70−10 = 60 >
                    // 55, so rows 1–2 form one range and rows 3–4 the other. With heights 20,30,10
                    // the check 60−5 = 55 ≤ 55 keeps row 3 in the first range.
                    __Array colindex = new __Array(new __Usual[0]);
                    __VOFloat nHeightPerColumn = (__VOFloat)((__Usual)nTotalHeight / nNoCols);
                    __VOFloat nAccumulatedHeight = new __VOFloat(0d, 0, 0);
                    int nColStartRow = 1;
                    for (int nRow = 1; nRow <= nNoRows; nRow = checked(nRow + 1))
                    {
                        nAccumulatedHeight = (__VOFloat)((__Usual)nAccumulatedHeight + this.aRowHeights.__GetElement(checked(nRow - 1)));
                        if (nAccumulatedHeight > nHeightPerColumn)
                        {
                            if (nAccumulatedHeight - (__VOFloat)this.aRowHeights.__GetElement(checked(nRow - 1)) / new __VOFloat(2d, 0, 0) <= nHeightPerColumn)
                            {
                                AAdd(colindex, (__Usual)new __Array(new __Usual[] { (__Usual)nColStartRow, (__Usual)nRow }));
                                nColStartRow = checked(nRow + 1);
                            }
                            else
                            {
                                AAdd(colindex, (__Usual)new __Array(new __Usual[] { (__Usual)nColStartRow, (__Usual)checked(nRow - 1) }));
                                nColStartRow = nRow;
                            }
                            nAccumulatedHeight = new __VOFloat(0d, 0, 0);
                        }
                    }
                    // The last column takes all remaining rows. If the split produced fewer ranges
                    // than nNoCols, only those ranges are drawn.
                    AAdd(colindex, (__Usual)new __Array(new __Usual[] { (__Usual)nColStartRow, (__Usual)nNoRows }));

                    // Accumulators for the combined box. width sums each column plus the column
                    // spacing, height keeps the tallest column, and min keeps the lowest bottom
                    // edge; 999999 only seeds the minimum.
                    int width = 0;
                    int height = 0;
                    int x = oDrawPoint.X;
                    int min = 999999;
                    VO.Point oColumnPoint = new VO.Point((__Usual)x, (__Usual)oDrawPoint.Y);
                    // Each {start,end} range is drawn with its own column's alignment entry. oBB
                    // is overwritten for every column and rebuilt from the accumulators after the
                    // loop.
                    for (int nCol = 1; (__Usual)nCol <= nNoCols && nCol <= ALen(colindex); nCol = checked(nCol + 1))
                    {
                        this.oBB = this._DrawColumn((VO.Window)__Usual.ToObject(owin), oColumnPoint,
                            (uint)((__Array)aElementAlignment).__GetElement(checked(nCol - 1)),
                            (uint)colindex.__GetElement(new int[] { checked(nCol - 1), 0 }),
                            (uint)colindex.__GetElement(new int[] { checked(nCol - 1), 1 }), lDebug, (__Array)aBB);
                        min = (int)Min(this.oBB.Bottom, (__Usual)min);
                        width = (int)((__Usual)width + (this.oBB.Width + (__Usual)oProperties.HorizontalSpacingBetweenColumns));
                        height = (int)Max(this.oBB.Height, (__Usual)height);
                        // In debug mode, each drawn column's box is recorded with no element and a
                        // Color built from 4.
                        if (lDebug)
                        {
                            AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[]
                            {
                                new __Usual((object)null),
                                new __Usual(this.oBB),
                                new __Usual(new VO.Color((__Usual)4))
                            }));
                        }

                        // The next column starts after HorizontalSpacingBetweenColumns to the
                        // right of this one, at its top, so all columns begin on the same line.
                        oColumnPoint = new VO.Point(this.oBB.Right + (__Usual)this.oProperties.HorizontalSpacingBetweenColumns,
                            this.oBB.Top);
                    }
                    // Removes the spacing added after the last column. Example: columns 100 and
                    // 120 wide with spacing 10 give (100+10)+(120+10)−10 = 230.
                    width = checked(width - this.oProperties.HorizontalSpacingBetweenColumns);

                    // The combined box starts at the first column's X and at the lowest bottom, so
                    // it covers every column.
                    this.oBB = new VO.BoundingBox(new __Usual(new VO.Point((__Usual)x, (__Usual)min)),
                        new __Usual(new VO.Dimension((__Usual)width, (__Usual)height)));
                }

                // The heading is drawn only when there is a label and at least one row. It is
                // placed at the original point, above where the rows started.
                if (oProperties.DrawGroupLabelAsHeading)
                {
                    if (!Empty((__Usual)oProperties.BorderLabel) && ALen(aGUIElements) != 0U)
                    {
                        GUIElementHeader guiElementHeader = new GUIElementHeader(oProperties.BorderLabel,
                            oHeadingSize, oHeadingFont);
                        ((GUIElementFixedText)guiElementHeader).Draw((VO.Window)__Usual.ToObject(owin),
                            new VO.Point(IVarGet(__Usual.ToObject(opoint), "X"),
                                IVarGet(__Usual.ToObject(opoint), "Y")));
                        // The label background is applied only after Draw, because it is set on
                        // the header's Control.
                        if (!Empty(new __Usual(oProperties.BorderLabelBackground)))
                            guiElementHeader.Control.Background = new __Usual(oProperties.BorderLabelBackground);
                        // The header is tied to the group of the first element in the first row,
                        // taken through that element's GroupElementCache. If the first row is
                        // empty or that element has no cache, a debug warning is written and the
                        // header gets no cache.
                        bool lHasGroupElementCache;
                        if (ALen((__Array)aGUIElements.__GetElement(0)) != 0U)
                            lHasGroupElementCache = !Empty(IVarGet(
                                __Usual.ToObject(aGUIElements.__GetElement(new int[] { 0, 0 })),
                                "GroupElementCache"));
                        else
                            lHasGroupElementCache = false;

                        if (lHasGroupElementCache)
                        {
                            __Usual opGroupCache =
                                IVarGet(
                                    __Usual.ToObject(
                                        IVarGet(
                                            __Usual.ToObject(aGUIElements.__GetElement(new int[] { 0, 0 })),
                                            "GroupElementCache")), "Group");
                            // A new GroupElementCache wraps that group and carries the border
                            // label as its label, so the header links back to the group it titles.
                            guiElementHeader.GroupElementCache = new GroupElementCache(
                                (GroupCache)__Usual.ToObject(opGroupCache), "", oProperties.BorderLabel, "",
                                -1, "", 0);
                        }
                        else
                            global::Library.Functions.DebugOutput((__Usual)("WARNING: Unable to assign GroupElementCache to heading: \'" +
                                                          oProperties.BorderLabel + "\'"));

                        // Inserts the header as a new first row. ASize adds a NIL slot at the end,
                        // AIns(1) shifts every row right and drops that slot, and slot 0 then
                        // takes the header row. From this point GUIElements starts with the
                        // heading, and a later Draw treats it as an ordinary first row.
                        ASize(aGUIElements, checked(ALen(aGUIElements) + 1U));

                        AIns(aGUIElements, 1U);

                        aGUIElements.__SetElement((__Usual)new __Array(new __Usual[] { new __Usual(guiElementHeader) }),
                            0);

                        // The origin is the lower-left corner and stays where it is, so the added
                        // heading height extends the box upward over the heading.
                        this.oBB = new VO.BoundingBox(this.oBB.Origin,
                            new __Usual(new VO.Dimension(this.oBB.Width, this.oBB.Height + (__Usual)oHeadingSize.Height)));
                    }
                }
                else if (oProperties.DrawBorder)
                {
                    // In debug mode, the inner box of the rows is recorded before the border
                    // padding enlarges it.
                    if (lDebug)
                    {
                        AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[]
                        {
                            new __Usual((object)null),
                            new __Usual(new VO.BoundingBox(
                                new __Usual(new VO.Point(this.oBB.Left, this.oBB.Bottom)),
                                new __Usual(new VO.Dimension(this.oBB.Width, this.oBB.Height)))),
                            new __Usual(new VO.Color((__Usual)0))
                        }));
                    }

                    // Builds the border box. It starts at the original X and BorderPadding below
                    // the rows. Its width adds the padding on both sides, and its height adds the
                    // bottom padding plus the downward offset applied to the start point. Example:
                    // rows 150×200, padding 5, offset 19 give 160×224.
                    this.oBB = new VO.BoundingBox(
                        new __Usual(new VO.Point(IVarGet(__Usual.ToObject(opoint), "X"),
                            this.oBB.Bottom - (__Usual)this.oProperties.BorderPadding)),
                        new __Usual(new VO.Dimension(
                            this.oBB.Width + (__Usual)checked(2 * this.oProperties.BorderPadding),
                            this.oBB.Height + (__Usual)this.oProperties.BorderPadding +
                            (IVarGet(__Usual.ToObject(opoint), "Y") - (__Usual)oDrawPoint.Y))));
                    // The group box is created on the window at the border box, with the border
                    // label as caption. It takes the configured owner alignment and the window's
                    // background, and the given style flags are set before Show.
                    GroupBox groupBox = new GroupBox(owin, (__Usual)(-1), this.oBB.Origin, this.oBB.Size,
                        (__Usual)this.oProperties.BorderLabel);
                    ((Vulcan.VO.Control)groupBox).OwnerAlignment = this.oProperties.GroupOwnerAlignment;
                    ((Vulcan.VO.Control)groupBox).Background = IVarGet(__Usual.ToObject(owin), "Background");
                    ((Vulcan.VO.Control)groupBox).SetExStyle((__Usual)32U);
                    ((Vulcan.VO.Control)groupBox).SetStyle((__Usual)67108864U);
                    ((Vulcan.VO.Control)groupBox).SetStyle((__Usual)65536U, (__Usual)false);
                    ((Vulcan.VO.Control)groupBox).Show();
                    this.oGroupBorder = groupBox;
                }

                // In debug mode, the final box is always recorded last, with no element.
                if (lDebug)
                {
                    AAdd((__Array)aBB, (__Usual)new __Array(new __Usual[]
                    {
                        new __Usual((object)null),
                        new __Usual(this.oBB),
                        new __Usual(new VO.Color((__Usual)0))
                    }));
                }

                boundingBox = this.oBB;
            }

            return boundingBox;
        }


        /// <summary>
        /// Draws rows nElemStart through nElemEnd (1-based, inclusive), taking oPoint as the
        /// top-left corner and heights from aRowHeights. For each of the first nNoColsToAlign
        /// element columns it walks every row and draws that column's element at a shared X. In the
        /// last aligned column, any further elements in a row flow to the right of it. The returned
        /// box runs from the start X and the bottom of the last row to the rightmost drawn edge and
        /// the top.
        /// </summary>
        public virtual VO.BoundingBox _DrawColumn(VO.Window oWin, VO.Point oPoint, uint nNoColsToAlign, uint nElemStart,
            uint nElemEnd, bool lDebug, __Array a)
        {
            int nColStart = oPoint.X;
            int nTop = oPoint.Y;
            int nNewMax = 0;
            int nRowDrawAtY = 0;
            // The number of configured column widths. Only aligned columns within this count move
            // X by a fixed width.
            uint nColumnWidths = 0;
            if (!Empty((__Usual)this.oProperties.ColumnWidth))
                nColumnWidths = ALen(oProperties.ColumnWidth);
            int nDrawAtX = nColStart;
            // nRowDrawAtY restarts at the top for each aligned column, because the same rows are
            // walked once per column.
            for (uint nCol = 1; nCol <= nNoColsToAlign; nCol = checked(nCol + 1))
            {
                int nColMaxWidth = 0;
                nRowDrawAtY = nTop;
                for (uint nRow = nElemStart; nRow <= nElemEnd; nRow = checked(nRow + 1))
                {
                    int nRowHeight = (int)this.aRowHeights.__GetElement(checked((int)nRow - 1));
                    uint nNoCols = ALen((__Array)this.aGUIElements.__GetElement(checked((int)nRow - 1)));
                    // A row with fewer elements than the current column draws nothing in it, but Y
                    // still moves past that row.
                    if (nNoCols >= nCol)
                    {
                        GUIElement elem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[]
                        {
                            checked((int)nRow - 1),
                            checked((int)nCol - 1)
                        }));
                        // DefaultOwnerAlignment is applied only to elements that have no owner
                        // alignment of their own.
                        if (Empty(elem.OwnerAlignment) && !Empty(this.oProperties.DefaultOwnerAlignment))
                            elem.OwnerAlignment = this.oProperties.DefaultOwnerAlignment;
                        // When GroupWidth is set and a row's last element can take a width, that
                        // element stretches to end GroupWidth from the column start. Example:
                        // GroupWidth 300 with the element 120 in gives width 180. A result of 0 or
                        // below becomes 3.
                        if (nCol == nNoCols && !Empty((__Usual)this.oProperties.GroupWidth) && elem.CanAssignWidth)
                        {
                            int nWidth = checked(this.oProperties.GroupWidth - (nDrawAtX - nColStart));
                            if (nWidth <= 0)
                                nWidth = 3;
                            elem.Width = nWidth;
                            if (!Empty(this.oProperties.GroupWidthLastControlOwnerAlignment))
                                elem.OwnerAlignment = this.oProperties.GroupWidthLastControlOwnerAlignment;
                        }

                        // An element without a size, or with zero height, is treated as 20 high
                        // for vertical centering.
                        int h = 20;
                        if (!Empty(new __Usual(elem.Size)) && !Empty((__Usual)elem.Size.Height))
                            h = elem.Size.Height;
                        int nDrawAtY = nRowDrawAtY;
                        // An element shorter than its row is moved down by half the difference,
                        // except in the first element column, which stays top-aligned. Example:
                        // row 30 and element 20 give a draw point 5 lower.
                        if (h < nRowHeight && nCol > 1)
                            nDrawAtY = checked(nDrawAtY - (nRowHeight - h) / 2);
                        // The drawer settings are passed to each element before it draws.
                        elem.DrawerProperties = oProperties;
                        elem.Draw(oWin, new VO.Point((__Usual)nDrawAtX, (__Usual)nDrawAtY));
                        // The debug box is built from the element's lower edge, its Y minus its
                        // height, so that it lines up with the other boxes, whose origin is the
                        // lower-left corner.
                        if (lDebug)
                        {
                            AAdd(a, (__Usual)new __Array(new __Usual[]
                            {
                                new __Usual(elem),
                                new __Usual(new VO.BoundingBox(
                                    new __Usual(new VO.Point((__Usual)nDrawAtX, (__Usual)checked(nDrawAtY - elem.Size.Height))),
                                    new __Usual(elem.Size))),
                                new __Usual(new VO.Color((__Usual)2))
                            }));
                        }

                        // Multi-lines, radios whose Type is 1, and headers do not widen the
                        // column, so the next aligned column is not pushed right by them. nNewMax
                        // below still includes their right edges.
                        bool lCountWidth = true;
                        if (IsInstanceOf(elem, "GUIELEMENTMULTILINE"))
                            lCountWidth = false;
                        else if (IsInstanceOf(elem, "GUIELEMENTRADIO"))
                        {
                            GUIElementRadio guiElementRadio = (GUIElementRadio)elem;
                            if (guiElementRadio.Type == 1)
                                lCountWidth = false;
                        }
                        else if (IsInstanceOf(elem, "GUIELEMENTHEADER"))
                            lCountWidth = false;

                        if (lCountWidth)
                            nColMaxWidth = (int)Max((__Usual)nColMaxWidth, (__Usual)elem.Size.Width);
                        // nNewMax keeps the rightmost edge of anything drawn, and the returned
                        // width is built from it.
                        nNewMax = (int)Max((__Usual)nNewMax, (__Usual)checked(elem.Size.Width + nDrawAtX));
                        // When this is the last aligned column and the row has more elements, the
                        // rest are drawn one after another, each following the previous one plus
                        // HorizontalSpacingBetweenElements. They affect nNewMax but not
                        // nColMaxWidth.
                        if (nCol == nNoColsToAlign && nNoCols > nCol)
                        {
                            int nDrawAtXRest = checked(nDrawAtX + elem.Size.Width +
                                                       this.oProperties.HorizontalSpacingBetweenElements);
                            for (uint nRestCol = checked(nCol + 1); nRestCol <= nNoCols; nRestCol = checked(nRestCol + 1))
                            {
                                elem = (GUIElement)__Usual.ToObject(aGUIElements.__GetElement(new int[]
                                {
                                    checked((int)nRow - 1), checked((int)nRestCol - 1)
                                }));

                                if (Empty(elem.OwnerAlignment) && !Empty(this.oProperties.DefaultOwnerAlignment))
                                    elem.OwnerAlignment = this.oProperties.DefaultOwnerAlignment;
                                // The same GroupWidth rule as for aligned elements applies here.
                                // In this loop only a negative width becomes 3, so a result of 0
                                // is kept.
                                if (nRestCol == nNoCols && !Empty((__Usual)this.oProperties.GroupWidth) &&
                                    elem.CanAssignWidth)
                                {
                                    int nWidth = checked(this.oProperties.GroupWidth - (nDrawAtXRest - nColStart));
                                    if (nWidth < 0)
                                        nWidth = 3;
                                    elem.Width = nWidth;
                                    if (!Empty(this.oProperties.GroupWidthLastControlOwnerAlignment))
                                        elem.OwnerAlignment = this.oProperties.GroupWidthLastControlOwnerAlignment;
                                }

                                // The height fallback and vertical centering match the aligned
                                // elements, keyed on this element's own column number.
                                h = 20;
                                if (!Empty(new __Usual(elem.Size)) && !Empty((__Usual)elem.Size.Height))
                                    h = elem.Size.Height;
                                nDrawAtY = nRowDrawAtY;
                                if (h < nRowHeight && nRestCol > 1U)
                                    nDrawAtY = checked(nDrawAtY - (nRowHeight - h) / 2);
                                elem.DrawerProperties = this.oProperties;
                                elem.Draw(oWin, new VO.Point((__Usual)nDrawAtXRest, (__Usual)nDrawAtY));

                                if (lDebug)
                                {
                                    AAdd(a, (__Usual)new __Array(new __Usual[]
                                    {
                                        new __Usual(elem),
                                        new __Usual(new VO.BoundingBox(
                                            new __Usual(new VO.Point((__Usual)nDrawAtXRest, (__Usual)checked(nDrawAtY - elem.Size.Height))),
                                            new __Usual(elem.Size))),
                                        new __Usual(new VO.Color((__Usual)2))
                                    }));
                                }

                                // Each following element starts after this one's width plus the
                                // element spacing.
                                nDrawAtXRest = checked(nDrawAtXRest +
                                                       (elem.Size.Width +
                                                        this.oProperties.HorizontalSpacingBetweenElements));
                            }

                            // Removing the last added spacing leaves nDrawAtXRest at the last
                            // element's right edge.
                            nDrawAtXRest = checked(nDrawAtXRest - this.oProperties.HorizontalSpacingBetweenElements);
                            nNewMax = (int)Max((__Usual)nNewMax, (__Usual)nDrawAtXRest);
                        }
                    }

                    // The next row is placed lower by this row's height plus the row spacing.
                    nRowDrawAtY = checked(nRowDrawAtY - (nRowHeight + this.oProperties.VerticalSpacingBetweenRows));
                }

                // The next aligned column starts after the configured width for this column if one
                // exists, otherwise after the widest counted element, plus the spacing. Example:
                // widest 80 and spacing 5 move X by 85. If nothing was counted, X stays where it
                // is.
                if (nColumnWidths >= nCol)
                    nDrawAtX = (int)((__Usual)nDrawAtX + (this.oProperties.ColumnWidth.__GetElement(checked((int)nCol - 1)) +
                                                          (__Usual)this.oProperties.HorizontalSpacingBetweenElements));
                else if (nColMaxWidth > 0)
                    nDrawAtX = checked(nDrawAtX + (nColMaxWidth + this.oProperties.HorizontalSpacingBetweenElements));
            }

            // Removes the trailing spacing on both axes. Example: top 500, rows 20 and 30, row
            // spacing 4 give Y 476, then 442, then 446 after adding the spacing back, which is a
            // height of 54.
            nDrawAtX = checked(nDrawAtX - this.oProperties.HorizontalSpacingBetweenElements);
            nRowDrawAtY = checked(nRowDrawAtY + this.oProperties.VerticalSpacingBetweenRows);
            // The width reaches to whichever lies further right, the last drawn edge or the column
            // advance.
            nNewMax = (int)Max((__Usual)nNewMax, (__Usual)nDrawAtX);
            return new VO.BoundingBox(
                new __Usual(new VO.Point((__Usual)nColStart, (__Usual)nRowDrawAtY)),
                new __Usual(new VO.Dimension((__Usual)checked(nNewMax - nColStart), (__Usual)checked(nTop - nRowDrawAtY))));
        }

        /// <summary>
        /// Takes optional DrawerProperties; without them a new default instance is used. The drawer
        /// starts with no rows, and no width cache or bounding box exists yet.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oDrawerProperties" })]
        public DynamicGUIDrawer(params __Usual[] a)
        {
            __Usual oDrawerProperties = a == null || a.Length <= 0 ? default(__Usual) : a[0];
            Default(ref oDrawerProperties, new __Usual(new DrawerProperties()));
            oProperties = (DrawerProperties)__Usual.ToObject(oDrawerProperties);
            this.aGUIElements = new __Array(new __Usual[0]);
        }

        /// <summary>
        /// Appends one row. A string becomes a fixed-text label, and a second argument can add an
        /// element or an array of elements after it. A single GUIELEMENT makes a one-element row,
        /// and an array is used as the row itself. Any other argument writes a debug message and
        /// adds nothing; the result is NIL in every case.
        /// </summary>
        [ClipperCallingConvention(new string[] { "uIn1", "uIn2" })]
        public virtual __Usual Add(params __Usual[] a)
        {
            __Usual uIn1 = a == null || a.Length <= 0 ? default(__Usual) : a[0];
            __Usual uIn2 = a == null || a.Length <= 1 ? default(__Usual) : a[1];
            string text = "";
            __Array aRow;
            if (IsString(uIn1))
            {
                text = (string)uIn1;
                GUIElement guiElementFixedText = new GUIElementFixedText((__Usual)text);
                if (Empty(uIn2))
                {
                    aRow = new __Array(new __Usual[] { new __Usual(guiElementFixedText) });
                }
                else if (IsObject(uIn2) && IsInstanceOf(__Usual.ToObject(uIn2), "GUIELEMENT"))
                {
                    aRow = new __Array(new __Usual[] { new __Usual(guiElementFixedText), uIn2 });
                }
                else if (IsArray(uIn2))
                {
                    aRow = (__Array)uIn2;
                    // AAdd adds a slot at the end, and AIns(1) shifts everything right so that
                    // slot 0 is free for the label.
                    AAdd(aRow, __Usual._NIL);
                    AIns(aRow, 1U);
                    aRow.__SetElement(new __Usual(guiElementFixedText), 0);
                }
                else
                {
                    global::Library.Functions.DebugOutput((__Usual)"DynamicGUIDrawer:Add() unable to add. Param 2 unknown");
                    return __Usual._NIL;
                }
            }
            else if (IsObject(uIn1) && IsInstanceOf(__Usual.ToObject(uIn1), "GUIELEMENT"))
            {
                aRow = new __Array(new __Usual[] { uIn1 });
            }
            else if (IsArray(uIn1))
            {
                aRow = (__Array)uIn1;
            }
            else
            {
                global::Library.Functions.DebugOutput((__Usual)"DynamicGUIDrawer:Add() unable to add. Param 1 unknown");
                return __Usual._NIL;
            }

            // The row is added by reference, so later changes to the same array show up in the
            // layout.
            AAdd(this.aGUIElements, (__Usual)aRow);
            return __Usual._NIL;
        }

        /// <summary>A labelled row of one element (the VO callers pass the element as a usual).</summary>
        public virtual __Usual Add(string cLabel, GUIElement oElement)
        {
            return Add((__Usual)cLabel, __Usual.op_Implicit(oElement));
        }

        /// <summary>
        /// Returns the live row array itself. Changes made through it change what Draw lays out.
        /// </summary>
        public virtual __Array GUIElements
        {
            get
            {
                return this.aGUIElements;
            }
        }

        /// <summary>
        /// Adds rows only for the group's elements that pass the filter and for which
        /// oFieldDataManager holds data. The others are collected in NotAddedGroupElementCaches.
        /// Without a group or a field data manager, only a debug message is written and no rows are
        /// added.
        /// </summary>
        public virtual void AddGroupCacheOnlyData(GroupCache oGroupCache, FieldDataManager oFieldDataManager,
            IDynamicCacheFilter oFilter, VO.Window oWindow)
        {
            this.aNotAddedGEC = new __Array(new __Usual[0]);
            if (Empty(new __Usual(oGroupCache)))
            {
                global::Library.Functions.DebugOutput((__Usual)"WARNING: Empty groupcache - correct cache?");
            }
            else if (Empty(new __Usual(oFieldDataManager)))
            {
                global::Library.Functions.DebugOutput((__Usual)"ERROR: FieldDataManager must be passed in order to include/exclude fields");
            }
            else
            {
                // The filter is checked first, so elements it rejects are neither added nor listed
                // as not added.
                foreach (object current in (IEnumerable)oGroupCache.GroupElements)
                {
                    if (oFilter != null && !oFilter.Include((DynDataCache)current))
                        continue;
                    if (oFieldDataManager.ContainsDataOfGroupElement((GroupElementCache)current))
                        this.AddGroupElementCache((GroupElementCache)current, oWindow);
                    else
                        AAdd(this.aNotAddedGEC, new __Usual(current));
                }

                // For a framed group, the border is switched on with the group's label as caption,
                // which takes effect on the next Draw.
                if (oGroupCache.IsFramed)
                {
                    this.oProperties.DrawBorder = true;
                    this.oProperties.BorderLabel = ((DynDataCache)oGroupCache).Label;
                }
            }
        }

        /// <summary>
        /// Adds a Header1 heading for the flag when the filter includes it or when there is no
        /// filter. After that, each of its groups is added through AddGroupCache, with framed
        /// groups getting header rows instead of a border.
        /// </summary>
        public virtual void AddFlagCache(FlagCache oFlagCache, IDynamicCacheFilter oFilter, VO.Window oWindow,
            bool lAddCheckBoxBeforeLabel)
        {
            bool lIncludeHeading;
            if (oFilter != null)
                lIncludeHeading = oFilter.Include(oFlagCache);
            else
                lIncludeHeading = true;
            if (lIncludeHeading)
            {
                GUIElementHeader guiElementHeader = new GUIElementHeader(((DynDataCache)oFlagCache).Label, GUIElementHeaderStyle.Header1);
                this.Add(new __Usual(guiElementHeader));
            }

            // Groups are added column after column, in order, so they become successive rows. The
            // visual columns are decided later by nNoCols in Draw.
            foreach (IList<GroupCache> column in oFlagCache.Columns)
            {
                foreach (GroupCache groupCache in column)
                {
                    this.AddGroupCache(groupCache, oFilter, oWindow, true, lAddCheckBoxBeforeLabel);
                }
            }
        }

        /// <summary>
        /// Returns null until a Draw with a border has run.
        /// </summary>
        public virtual GroupBox GroupBorder
        {
            get { return this.oGroupBorder; }
        }

        /// <summary>
        /// Adds one row per group element that passes the filter. A framed group either gets a
        /// Header2 row, when a header element is asked for and its label is non-empty and included,
        /// or switches the border on with its label.
        /// </summary>
        public virtual void AddGroupCache(GroupCache oGroupCache, IDynamicCacheFilter oFilter, VO.Window oWindow,
            bool lAddGroupHeaderAsGuiElement, bool lAddCheckBoxBeforeLabel)
        {
            if (Empty(new __Usual(oGroupCache)))
                return;
            if (oGroupCache.IsFramed)
            {
                if (lAddGroupHeaderAsGuiElement)
                {
                    bool lAddHeading;
                    if (!Empty((__Usual)((DynDataCache)oGroupCache).Label))
                    {
                        if (oFilter != null)
                            lAddHeading = oFilter.Include(oGroupCache);
                        else
                            lAddHeading = true;
                    }
                    else
                        lAddHeading = false;
                    if (lAddHeading)
                    {
                        GUIElementHeader guiElementHeader =
                            new GUIElementHeader(((DynDataCache)oGroupCache).Label, GUIElementHeaderStyle.Header2);
                        this.Add(new __Usual(guiElementHeader));
                    }
                }
                else
                {
                    this.oProperties.DrawBorder = true;
                    this.oProperties.BorderLabel = ((DynDataCache)oGroupCache).Label;
                }
            }

            // Each element is checked against the filter on its own, whether or not the group's
            // heading was included.
            foreach (object current in (IEnumerable)oGroupCache.GroupElements)
            {
                if (oFilter != null && !oFilter.Include((DynDataCache)current))
                    continue;
                this.AddGroupElementCache((GroupElementCache)current, oWindow, lAddCheckBoxBeforeLabel);
            }
        }

        /// <summary>
        /// Returns the widest unlabelled row for the given label column. Widths are recomputed only
        /// when the column differs from the one last measured.
        /// </summary>
        public virtual uint GetMaxElemsWidthNoLabel(VO.Window oWin, uint nLabelColumn)
        {
            this._CalculateSizes(oWin, nLabelColumn);
            return this.nMaxElemsWidthNoLabel;
        }

        /// <summary>
        /// Uses label column 1, like the other overloads of the width queries.
        /// </summary>
        public virtual uint GetMaxElemsWidthNoLabel(VO.Window oWin)
        {
            return this.GetMaxElemsWidthNoLabel(oWin, 1U);
        }

        /// <summary>
        /// Builds the row without the leading checkbox column.
        /// </summary>
        public virtual __Array AddGroupElementCache(GroupElementCache oGEC, VO.Window oWindow)
        {
            return this.AddGroupElementCache(oGEC, oWindow, false);
        }

        /// <summary>
        /// Builds and appends one row for a group element. The order is an optional checkbox or
        /// spacer, the group label, then for each field an optional label before it, the field
        /// element and an optional label after it, and finally an optional remove button. The row
        /// is also returned.
        /// </summary>
        public virtual __Array AddGroupElementCache(GroupElementCache oGEC, VO.Window oWindow,
            bool lAddCheckBoxBeforeLabel)
        {
            if (Empty(new __Usual(oGEC)))
                return new __Array(new __Usual[0]);
            FieldCache oFieldFirst = null;
            string fieldDatabaseValue = "";
            string cText = "";
            string description = "";
            // lShowGroupLabel is cleared by field types that show the group label themselves
            // (radio fallback, labelled multi-line), so the group label is not repeated in the row.
            bool lShowGroupLabel = true;
            bool lHasEditableField = false;
            __Array aRow = new __Array(new __Usual[0]);
            // The group label is created up front but added only while the first field is handled,
            // and only if lShowGroupLabel is still set at that point.
            GUIElement groupLabel = new GUIElementFixedText((__Usual)((DynDataCache)oGEC).Label);
            groupLabel.GroupElementCache = oGEC;
            groupLabel.OwnerAlignment = (__Usual)oGEC.OwnerAlignment;
            IList<FieldCache> fields = oGEC.Fields;
            foreach (FieldCache current in fields)
            {
                if (Empty(new __Usual(oFieldFirst)))
                    oFieldFirst = current;
                // The type code is compared as an exact string below, so "l" and "L", or "d" and
                // "D", select different branches.
                fieldDatabaseValue = FieldDataTypeHelper.GetFieldDatabaseValue(current.Type);
                description = current.Description;
                GUIElementFixedText labelBefore = null;
                GUIElementFixedText labelAfter = null;
                GUIElement fieldElement;
                // LabelShow 1 puts the field's label before the element, and LabelShow 2 puts it
                // after.
                if (current.LabelShow == 1)
                {
                    labelBefore = new GUIElementFixedText((__Usual)((DynDataCache)current).Label);
                    labelBefore.OwnerAlignment = (__Usual)current.OwnerAlignment;
                }

                VO.Dimension dimension;
                // A field with both width and height uses both. A field with only a width gets
                // height 20. Otherwise the dimension stays null and the element chooses its own
                // size.
                if (current.Width > 0 && current.Height > 0)
                    dimension = new VO.Dimension((__Usual)current.Width, (__Usual)current.Height);
                else if (current.Width > 0)
                    dimension = new VO.Dimension((__Usual)current.Width, (__Usual)20);
                else
                    dimension = null;

                if (__StringEquals(fieldDatabaseValue, "B"))
                {
                    fieldElement = new GUIElementButton((__Usual)current.GuiText, (__Usual)current.GuiNumber,
                        (__Usual)current.DefaultText, (__Usual)description, new __Usual(dimension));
                }
                else if (__StringEquals(fieldDatabaseValue, "C"))
                {
                    fieldElement = new GUIElementText(new __Usual(dimension), (__Usual)description);
                }
                else if (__StringEquals(fieldDatabaseValue, "l"))
                {
                    fieldElement = new GUIElementLogical((__Usual)current.GuiLogic, (__Usual)description);
                }
                else if (__StringEquals(fieldDatabaseValue, "P"))
                {
                    fieldElement = new GUIElementDateTimePicker((__Usual)description, (__Usual)current.GuiNumber,
                        __Usual._NIL, new __Usual(dimension));
                }
                else if (__StringEquals(fieldDatabaseValue, "d"))
                {
                    cText = current.GuiText;
                    fieldElement = new GUIElementFixedText((__Usual)cText, new __Usual(dimension),
                        (__Usual)description, (__Usual)current.GuiLogic);
                }
                else if (__StringEquals(fieldDatabaseValue, "N"))
                {
                    int length;
                    int decimals;
                    if (!Empty((__Usual)current.GuiText))
                    {
                        try
                        {
                            string picture = current.GuiText.Trim("{}".ToCharArray());
                            __Usual commaPos = (__Usual)picture.IndexOf(",");
                            // A comma in first place fails this check, so the whole text goes to
                            // Convert.ToInt32, which raises a FormatException.
                            if (commaPos > (__Usual)0)
                            {
                                length = Convert.ToInt32(picture.Substring(0, (int)commaPos));
                                decimals = Convert.ToInt32(picture.Substring((int)(commaPos + (__Usual)1)));
                            }
                            else
                            {
                                length = Convert.ToInt32(picture);
                                decimals = 2;
                            }
                        }
                        catch (FormatException)
                        {
                            global::Library.Functions.ErrorMsgBox("", string.Format("{0}: {1}\\n{2}",
                                (object)global::Languages.Language.GetLang("LANG_FIELD"),
                                (object)current.No,
                                (object)global::Languages.Language.GetLang("LANG_INVALID_NUMMERICPICTURE")),
                                oWindow);
                            length = 7;
                            decimals = 2;
                        }
                    }
                    else
                    {
                        length = 7;
                        decimals = 2;
                    }

                    fieldElement = new GUIElementNumeric((__Usual)length, (__Usual)decimals, __Usual._NIL,
                        new __Usual(dimension), (__Usual)description);
                }
                else if (__StringEquals(fieldDatabaseValue, "R"))
                {
                    // The "R" fields are chosen by GuiNumber. 2 and 3 give a radio without a
                    // label. 4 gives a combo box built with 5 or 4, depending on GuiLogic. 6 and 7
                    // give a combo box built with GuiNumber. Any other value gives a radio that
                    // carries the group label and therefore hides the separate one.
                    if (current.GuiNumber == 2 || current.GuiNumber == 3)
                    {
                        fieldElement = new GUIElementRadio(
                            (__Usual)global::Library.Functions.ToVoArray((IEnumerable)(object[])current.DataEnum),
                            (__Usual)"", (__Usual)current.GuiLogic, (__Usual)current.GuiText,
                            (__Usual)current.GuiNumber, (__Usual)description);
                    }
                    else if (current.GuiNumber == 4)
                    {
                        if (current.GuiLogic)
                        {
                            fieldElement = new GUIElementComboBox(
                                (__Usual)global::Library.Functions.ToVoArray((IEnumerable)(object[])current.DataEnum),
                                (__Usual)5, new __Usual(dimension), (__Usual)description);
                        }
                        else
                        {
                            fieldElement = new GUIElementComboBox(
                                (__Usual)global::Library.Functions.ToVoArray((IEnumerable)(object[])current.DataEnum),
                                (__Usual)4, new __Usual(dimension), (__Usual)description);
                        }
                    }
                    else if (current.GuiNumber == 6 || current.GuiNumber == 7)
                    {
                        fieldElement = new GUIElementComboBox(
                            (__Usual)global::Library.Functions.ToVoArray((IEnumerable)(object[])current.DataEnum),
                            (__Usual)current.GuiNumber, new __Usual(dimension), (__Usual)description);
                    }
                    else
                    {
                        fieldElement = new GUIElementRadio(
                            (__Usual)global::Library.Functions.ToVoArray((IEnumerable)(object[])current.DataEnum),
                            (__Usual)((DynDataCache)oGEC).Label, (__Usual)current.GuiLogic, (__Usual)current.GuiText,
                            (__Usual)1, (__Usual)description);
                        lShowGroupLabel = false;
                    }
                }
                else if (fieldDatabaseValue == "D" || fieldDatabaseValue == "X")
                {
                    if (current.GuiLogic)
                    {
                        cText = ((DynDataCache)oGEC).Label;
                        lShowGroupLabel = false;
                    }
                    else
                    {
                        cText = "";
                    }
                    if (Empty((__Usual)((DynDataCache)oGEC).Label))
                        lShowGroupLabel = false;
                    int nLines = current.GuiNumber;
                    if (Empty((__Usual)nLines))
                        nLines = 1;
                    GUIElementMultiLine guiElementMultiLine = new GUIElementMultiLine(
                        (__Usual)new __Array(new __Usual[] { (__Usual)current.Width, (__Usual)current.Height }),
                        (__Usual)nLines, (__Usual)cText, (__Usual)description, new __Usual(oWindow),
                        (__Usual)oGEC.OwnerAlignment);
                    if (fieldDatabaseValue == "X")
                        guiElementMultiLine.RichText = true;
                    fieldElement = guiElementMultiLine;
                }
                else
                {
                    global::Library.Functions.DebugOutput((__Usual)"DynamicGUIDrawer:AddGroupCache() Unknown type!");
                    global::Library.Functions.DebugOutput((__Usual)("   Type: \'" + fieldDatabaseValue + "\' FlagNo: " + current.GroupElement.Group.Flag.FlagNo + " Group: " + current.GroupElement.Group.GroupNo + " Element: " + current.GroupElement.GroupElementNo + " Field: " + current.FieldNo));
                    continue;
                }

                if (current.LabelShow == 2)
                {
                    labelAfter = new GUIElementFixedText((__Usual)((DynDataCache)current).Label);
                }

                // Each element keeps its field and group caches, which link it back to its data.
                fieldElement.OwnerAlignment = (__Usual)current.OwnerAlignment;
                fieldElement.FieldCache = current;
                fieldElement.GroupElementCache = oGEC;
                // DefaultEnableVal is taken from the default that matches the kind: logical for
                // "l", number for "N", and text for everything else.
                if (__StringEquals(fieldDatabaseValue, "l"))
                    fieldElement.DefaultEnableVal = (__Usual)current.DefaultLogic;
                else if (__StringEquals(fieldDatabaseValue, "N"))
                    fieldElement.DefaultEnableVal = (__Usual)current.DefaultNumber;
                else
                    fieldElement.DefaultEnableVal = (__Usual)current.DefaultText;
                if (oFieldFirst == current && lShowGroupLabel)
                    AAdd(aRow, new __Usual(groupLabel));
                // The label element is also stored as the field's Label. A label after the field
                // replaces it.
                if (!Empty(new __Usual(labelBefore)))
                {
                    AAdd(aRow, new __Usual(labelBefore));
                    fieldElement.Label = labelBefore;
                }

                AAdd(aRow, new __Usual(fieldElement));
                if (!Empty(new __Usual(labelAfter)))
                {
                    AAdd(aRow, new __Usual(labelAfter));
                    fieldElement.Label = labelAfter;
                }

                fieldElement.SetReadOnly(current.ReadOnly);
                // The row counts as editable once any field is not read-only and has no
                // EnabledDisabledBy entries. That decides between checkbox and spacer below.
                if (!lHasEditableField)
                    lHasEditableField = !current.ReadOnly && (current.EnabledDisabledBy == null || current.EnabledDisabledBy.Length == 0);
            }

            // The remove button is always the last element of the row and carries the group
            // element cache.
            if (this.oProperties.DrawRemoveButton)
            {
                GUIElement elementRemoveButton = new GUIElementRemoveButton();
                elementRemoveButton.GroupElementCache = oGEC;
                AAdd(aRow, new __Usual(elementRemoveButton));
            }

            // An editable row gets a logical element as its first element. Otherwise an empty
            // 13×20 fixed text takes that place, so rows built with this flag still have one
            // element before their label.
            if (lAddCheckBoxBeforeLabel)
            {
                GUIElement guiElementFirst;
                if (lHasEditableField)
                {
                    guiElementFirst = new GUIElementLogical();
                }
                else
                {
                    guiElementFirst = new GUIElementFixedText((__Usual)"",
                        new __Usual(new VO.Dimension((__Usual)13, (__Usual)20)));
                }
                // The same grow-then-insert pattern as in Draw puts the new element into slot 0.
                ASize(aRow, checked(ALen(aRow) + 1U));
                AIns(aRow, 1U);
                aRow.__SetElement(new __Usual(guiElementFirst), 0);
            }
            this.Add((__Usual)aRow);
            return aRow;
        }

        /// <summary>
        /// Inserts the rows of an array after row nRowToInsertAfter. A missing, non-numeric or too
        /// large value appends them, and a negative value puts them at the front. The inserted rows
        /// keep their order.
        /// </summary>
        [ClipperCallingConvention(new string[] { "aGUIElements", "nRowToInsertAfter" })]
        public virtual __Usual AddRows(params __Usual[] a)
        {
            __Usual opArray = a == null || a.Length <= 0 ? default(__Usual) : a[0];
            __Usual nRowToInsertAfter = a == null || a.Length <= 1 ? default(__Usual) : a[1];
            uint nNoRows = ALen(this.aGUIElements);
            uint rows = ALen((__Array)opArray);
            uint nInsertAfter = 0U;
            if (Empty(nRowToInsertAfter) || !IsNumeric(nRowToInsertAfter) || nRowToInsertAfter > (__Usual)nNoRows)
                nInsertAfter = nNoRows;
            else if (nRowToInsertAfter < (__Usual)0)
                nInsertAfter = 0U;
            else
                nInsertAfter = (uint)nRowToInsertAfter;
            // Example: with 3 rows and 2 new rows inserted after row 1, the array grows to 5. The
            // first new row goes to slot 2 and the second to slot 3, each AIns dropping one
            // trailing NIL slot, so the order is row 1, new, new, row 2, row 3.
            ASize(this.aGUIElements, checked(nNoRows + rows));
            for (uint index = 1; index <= rows; index = checked(index + 1U))
            {
                AIns(this.aGUIElements, checked(index + nInsertAfter));
                this.aGUIElements.__SetElement(((__Array)opArray).__GetElement(checked((int)index - 1)),
                    checked((int)(index + nInsertAfter) - 1));
            }
            return __Usual._NIL;
        }

        /// <summary>
        /// Flattens all rows into one list of the elements that are not fixed text. Headers count
        /// as fixed text here, since GUIElementHeader is a fixed text, so labels and headers are
        /// left out.
        /// </summary>
        public virtual __Array DataGUIElements
        {
            get
            {
                var arrayRows = new __Array(new __Usual[0]);
                uint rows = ALen(this.aGUIElements);
                for (uint row = 1; row <= rows; row = checked(row + 1U))
                {
                    uint colsin = ALen((__Array)this.aGUIElements.__GetElement(checked((int)row - 1)));
                    for (uint index = 1; index <= colsin; index = checked(index + 1U))
                    {
                        __Usual element = this.aGUIElements.__GetElement(new int[]
                        {
                            checked((int)row - 1),
                            checked((int)index - 1)
                        });
                        if (!IsInstanceOf(__Usual.ToObject(element), "GUIELEMENTFIXEDTEXT"))
                            AAdd(arrayRows, element);
                    }
                }
                return arrayRows;
            }
        }

        /// <summary>
        /// Replacing the settings does not clear the widths cached by _CalculateSizes.
        /// </summary>
        public virtual DrawerProperties DrawerProperties
        {
            get { return this.oProperties; }
            set { this.oProperties = value; }
        }

        /// <summary>
        /// Total width is the larger of the widest label plus the widest labelled row and the
        /// widest unlabelled row. Example: 80 + 200 = 280 against 250 gives 280.
        /// </summary>
        public virtual uint GetCalculatedWidth(VO.Window oWin, uint nLabelColumn)
        {
            this._CalculateSizes(oWin, nLabelColumn);
            return (uint)Max((__Usual)checked(this.nMaxLabelWidth + this.nMaxElemsWidthHasLabel), (__Usual)this.nMaxElemsWidthNoLabel);
        }

        public virtual uint GetCalculatedWidth(VO.Window oWin)
        {
            return this.GetCalculatedWidth(oWin, 1U);
        }

        /// <summary>
        /// Returns the widest rest of a labelled row, not counting the label itself.
        /// </summary>
        public virtual uint GetMaxElemsWidthHasLabel(VO.Window oWin, uint nLabelColumn)
        {
            this._CalculateSizes(oWin, nLabelColumn);
            return this.nMaxElemsWidthHasLabel;
        }

        public virtual uint GetMaxElemsWidthHasLabel(VO.Window oWin)
        {
            return this.GetMaxElemsWidthHasLabel(oWin, 1U);
        }

        /// <summary>
        /// Returns the widest label found in the given label column.
        /// </summary>
        public virtual uint GetMaxLabelWidth(VO.Window oWin, uint nLabelColumn)
        {
            this._CalculateSizes(oWin, nLabelColumn);
            return this.nMaxLabelWidth;
        }

        public virtual uint GetMaxLabelWidth(VO.Window oWin)
        {
            return this.GetMaxLabelWidth(oWin, 1U);
        }

        /// <summary>
        /// Null until AddGroupCacheOnlyData has run, and replaced on each run.
        /// </summary>
        public virtual __Array NotAddedGroupElementCaches
        {
            get { return this.aNotAddedGEC; }
        }

        /// <summary>
        /// The size of the box from the latest Draw. It depends on oBB, which Draw sets.
        /// </summary>
        public virtual VO.Dimension Size
        {
            get { return (VO.Dimension)__Usual.ToObject(this.oBB.Size); }
        }
    }
}
