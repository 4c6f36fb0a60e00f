// FlatFlagSubWindow.cs

using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using VO = Vulcan.VO;

namespace Vo.ProjectLibrary
{
    // a FlatFlagSubWindow which can show itself as header
    public class FlatFlagSubWindow : DynamicFlagWindow
    {
    	/// <summary>
    	/// VO's Init(oFlatWin, oProject, oFlagCache, oDrawerProperties) as FlatFlagWindow.DrawControls makes one
    	/// flag's panel: the flat window it reports moves, removals and row heights to, and no text elements
    	/// expanded yet (DrawControls adds those it draws expanded).
    	/// </summary>
    	public FlatFlagSubWindow(params Vulcan.__Usual[] args) : base(args)
    	{
    	    oFlatWin = (FlatFlagWindow)__Usual.ToObject(args[0]);
    	    aExpandedTextGUIElements = new __Array(new __Usual[0]);
    	}
        // internal values
        protected uint nPosition;
        protected FlatFlagWindow oFlatWin;
        protected Boolean lDrawHeader;        // draw heading of flag?
        protected Boolean lDrawAllHeaders;     // even if 0 tabs have been inserted
        protected Boolean lDrawAddDynamicFieldButton;
        protected uint nHeaderHeight;         // height of heading
        protected uint nLastInsertedRow;           // last inserted row number
        protected PushButton oAddFieldPB;
        protected Boolean lAutoSaveOnRemoveElement;     // ask to save before a delete
        protected __Array aExpandedTextGUIElements;
        protected uint nXOffetOfExpandedGUIElements;
        protected Boolean lExpandTextGUIElementeHeight;

        // contains _CacheMoveMessages messages
        private __Array aCachedMoveMessages = null;
        private Dictionary<GUIElement, int> oCacheMoveControlMessages;

        /// <summary>
        /// The flag's name, as its heading shows it; GroupElementCacheSelectorDialog lists the panels by it.
        /// </summary>
        public virtual string FlagName
        {
            get { return oFlagCache.Name; }
        }

        // returns a row of the GUI elements (1-based like the VO arrays)
        private static __Array _GetRow(__Array aRows, uint nRow)
        {
            return (__Array)aRows.__GetElement((int)nRow - 1);
        }

        // returns an element of the GUI elements (1-based like the VO arrays)
        private static GUIElement _GetGUIElement(__Array aRows, uint nRow, uint nCol)
        {
            return (GUIElement)__Usual.ToObject(aRows.__GetElement(new int[] { (int)nRow - 1, (int)nCol - 1 }));
        }

        // Draws the heading of the flag
        public virtual unsafe void __DrawFlagHeading(params __Usual[] xParams)
        {
            VO.Font oFont = new Vulcan.VO.Font(11);
            oFont.Italic = true;
            oFont.Underline = true;

            string cName = "";
            cName = oFlagCache.Name;
            Dimension oSz = global::Library.Functions.GetDisplayTextSize(cName, oFont);

            // scroll up
            VulcanVOWin32APILibrary.Functions.ScrollWindow(this.Handle(), 0, oSz.Height, null, null);

            // draw flag name
            int nFlagX = oDrawOrigin.X;
            int nFlagY = oDrawOrigin.Y + oDrawSize.Height - oSz.Height;

            // if the sub window can insert new fields, some space is needed
            if (lDrawAddDynamicFieldButton)
            {
                oAddFieldPB = new PushButton(this, -1, new VO.Point(nFlagX, nFlagY), new Dimension(20, 20));
                oAddFieldPB.ToolTipText = Languages.Language.GetLang("LANG_ADD_TREATMENT");
                oAddFieldPB.HyperLabel = new HyperLabel(new __Symbol("ADDDYNAMICFIELD"), "+", "", "");
                oAddFieldPB.Show();
                nFlagX += 25;
            }

            FixedText oFlagNameText = new VO.FixedText(this, -1,
                new VO.Point(nFlagX, nFlagY),
                new Dimension(oSz.Width, oSz.Height), cName);
            oFlagNameText.Background = new VO.Brush(new VO.Color(7));
            oFlagNameText.OwnerAlignment = 1152u;
            oFlagNameText.ControlFont = oFont;
            oFlagNameText.Show();

            // set new drawing offset
            oDrawSize = new VO.Dimension(Functions.Max(oDrawSize.Width, oSz.Width), oDrawSize.Height + oSz.Height);
            nHeaderHeight = (uint)oSz.Height;
        }


        /// <summary>
        /// debug function
        /// </summary>
        private void _DebugGuiElements()
        {
            __Array aRows, aCols;
            uint nRow, nCol;
            GUIElement oGUIElement;

            aRows = oGUIElementCollection.GUIElements;
            uint nRows = ALen(aRows);
            if (nRows > 0)
            {
                for (nRow = 1; nRow <= nRows; nRow++)
                {
                    aCols = _GetRow(aRows, nRow);
                    uint nCols = ALen(aCols);

                    for (nCol = 1; nCol <= nCols; nCol++)
                    {
                        oGUIElement = _GetGUIElement(aRows, nRow, nCol);

                        if (IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTFIXEDTEXT"))
                        {
                        }
                        else
                        {
                        }
                    }
                }
            }
        }




        public virtual bool AutoSaveOnRemoveElement
        {
            set
            {
                lAutoSaveOnRemoveElement = value;
            }
        }

        /// <summary>
        /// creates elements if a data group element should be inserted
        /// </summary>
        /// <param name="oGEC"></param>
        /// <returns>bounding box of the inserted elements</returns>
        public virtual unsafe BoundingBox __InsertGroupElementCache(Domain.DynGui.GroupElementCache oGEC)
        {
            BoundingBox oSize = null;
            __Array aRows;
            GUIElement oGUIElement;
            uint i = 0;
            uint j = 0;
            uint nRowsCount;
            uint nCol;

            // calculate where to draw the flag:
            // if rows are empty, position is under the headline
            //    (which is at DrawOrigin + Width - Height)
            // if filled with other control, find correct position
            aRows = oGUIElementCollection.GUIElements;
            nRowsCount = ALen(aRows);

            GUIElement oSameGroupLastElem = null;
            uint nSameGroupLastElemCol = 0;

            GUIElement oAbsoluteLastElem = null;
            uint nAbsoluteLastElemCol = 0;

            bool lFoundSameGroup = false;

            // Rows are scanned top to bottom and only the first element of each row is checked,
            // because every element in a row shares one GroupElementCache.
            for (i = 1; i <= nRowsCount; i++)
            {
                if (ALen(_GetRow(aRows, i)) > 0)
                {
                    oGUIElement = _GetGUIElement(aRows, i, 1);
                    if (oGUIElement.GroupElementCache.Group == oGEC.Group)
                    {
                        lFoundSameGroup = true;

                        // as long as oGEC is before the oGUIElement.GroupElementCache, oGUIElement is the
                        //  correct insert
                        if (((Domain.DynGui.DynDataCache)oGEC).Position < ((Domain.DynGui.DynDataCache)oGUIElement.GroupElementCache).Position)
                        {
                            oAbsoluteLastElem = oGUIElement;
                            nAbsoluteLastElemCol = i;
                            break;
                        }
                    }
                    else
                    {
                        // groups differ

                        // have we find a previous group?
                        if (lFoundSameGroup)
                        {
                            oAbsoluteLastElem = oGUIElement;
                            nAbsoluteLastElemCol = i;
                            break;
                        }
                        else
                            if (oGEC.Group.ColumnPosition < oGUIElement.GroupElementCache.Group.ColumnPosition ||
                                (oGEC.Group.ColumnPosition == oGUIElement.GroupElementCache.Group.ColumnPosition &&
                                    oGEC.Group.RowPosition <= oGUIElement.GroupElementCache.Group.RowPosition))
                            {
                                // if group is more left or above of the last one, insert before this element
                                oAbsoluteLastElem = oGUIElement;
                                nAbsoluteLastElemCol = i;
                                break;
                            }
                    }

                    // Remembers the last row passed over, so when no row needs to come after the
                    // new one it is added below this row.
                    oSameGroupLastElem = oGUIElement;
                    nSameGroupLastElemCol = i;
                }
            }

            Point oNewOrigin = null;
            uint nInsertRow = 0;
            bool lMoveLowerElements = false;

            if (nAbsoluteLastElemCol != 0)
            {
                // replace this element
                oNewOrigin = new Point(oAbsoluteLastElem.Origin.X, oAbsoluteLastElem.Origin.Y + oAbsoluteLastElem.Height);
                nInsertRow = nAbsoluteLastElemCol;
                lMoveLowerElements = true;
            }
            else if (nSameGroupLastElemCol != 0)
            {
                // Starts at Int32.MaxValue so the first element gives the minimum; the lowest edge
                // of the last row decides where the new row starts below it.
                int yMax = Int32.MaxValue;

                nCol = ALen(_GetRow(aRows, nSameGroupLastElemCol));
                for (i = 1; i <= nCol; i++)
                {
                    oGUIElement = _GetGUIElement(aRows, nSameGroupLastElemCol, i);
                    yMax = (int)Min(yMax, oGUIElement.Origin.Y);
                }

                oNewOrigin = new Point(oSameGroupLastElem.Origin.X,
                    yMax - oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows);

                // Appending after the last row goes at the end of the collection.
                nInsertRow = nRowsCount + 1;
            }
            else
            {
                // hm... no idea where to draw a flag?!...
                // o.k.: just draw it under the header flag...
                oNewOrigin = new Point(oDrawerProperties.LeftRightSpacing, 
                    IVarGet(__Usual.ToObject(CanvasArea), "Height") - oDrawerProperties.TopSpacing - nHeaderHeight);
                nInsertRow = 1;
            }

            if (oGEC.Group.IsFramed)
            {
                // These drawer properties are shared and are set again for each inserted group, so
                // a framed group never keeps an older label.
                oDrawerProperties.GroupDrawerProperties.DrawBorder = true;
                oDrawerProperties.GroupDrawerProperties.BorderLabel = ((Domain.DynGui.DynDataCache)oGEC.Group).Label;

                // but is the border not false, if there is another border (of the header) above?
                // check ist, ob das element darman das selbe element ist
                for (i = 1; i <= nRowsCount; i++)
                {
                    if (ALen(_GetRow(aRows, i)) > 0)
                    {
                        oGUIElement = _GetGUIElement(aRows, i, 1);
                        // A header element of the same group already draws the frame, so a second
                        // border is turned off.
                        if (IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTHEADER") &&
                            oGUIElement.GroupElementCache.Group == oGEC.Group)
                        {
                            oDrawerProperties.GroupDrawerProperties.DrawBorder = false;
                            oDrawerProperties.GroupDrawerProperties.BorderLabel = "";
                            break;
                        }
                    }
                }
            }

            DynamicGUIDrawer oGUIDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oDrawerProperties.GroupDrawerProperties));
            oGUIDrawer.AddGroupElementCache(oGEC, this);

            // draw all needed elements
            oSize = oGUIDrawer.Draw(this, oNewOrigin, 1, new __Array(new __Usual[] { 2 }));

            // inserting must be done later: DrawControls must adjust controls first

            __Array aNewElems = oGUIDrawer.GUIElements;


            if (nXOffetOfExpandedGUIElements != 0)
            {
                uint nNewRowsCount = ALen(aNewElems);
                for (i = 1; i <= nNewRowsCount; i++)
                {
                    uint nNewCols = ALen(_GetRow(aNewElems, i));
                    if (nNewCols > 1)
                    {
                        // The element before the last column is taken because the last column
                        // holds the remove button; only text elements there get their width
                        // expanded.
                        oGUIElement = _GetGUIElement(aNewElems, i, nNewCols - 1);
                        if ((IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTMULTILINE") ||
                            IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTTEXT")))
                        {
                            AAdd(aExpandedTextGUIElements, __Usual.op_Implicit(oGUIElement));
                        }
                    }
                }
            }

            if (lMoveLowerElements)
            {
                // move lower elements down
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)__InternalSend(Owner, "Handle", new __Usual[0]));

                for (i = nInsertRow; i <= nRowsCount; i++)
                {
                    nCol = ALen(_GetRow(aRows, i));
                    for (j = 1; j <= nCol; j++)
                    {

                        oGUIElement = _GetGUIElement(aRows, i, j);

                        // Rows from the insert point on move down by the new height plus row
                        // spacing to make room.
                        oGUIElement.MoveY((int)(-(oSize.Height + oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows)));

                    }
                }
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            }

            // insert newly created elements
            uint anNewElemsLen = ALen(aNewElems);
            for (i = 1; i <= anNewElemsLen; i++)
            {
                // nLastInsertedRow is read by AddGroupElements to focus the first inserted row.
                nLastInsertedRow = nInsertRow + i - 1;
                // Inserting happens only after the existing rows are moved, so the loop above does
                // not move the new rows.
                oGUIElementCollection.InsertGUIElementsRow((int)nLastInsertedRow, _GetRow(aNewElems, i));
                uint nLen = ALen(_GetRow(aNewElems, i));
                for (j = 1; j <= nLen; j++)
                {
                    oGUIElement = _GetGUIElement(aNewElems, i, j);
                    oGUIElement.ForceChanged = true;
                }
            }

            GUIElementCollection oTmpGUIElementCollection = new GUIElementCollection(aNewElems);
            // Enable state is only set for the new elements, not for the whole collection.
            oTmpGUIElementCollection.UpdateEnableDisableByControls();

            ControlValueHasChanged(null);

            return oSize;
        }

        /// <summary>
        /// add new GUI elements to the flag
        /// each sub-array contains the elements for one row
        /// </summary>
        /// <param name="aGroupElementCaches"></param>
        public virtual void AddGroupElements(__Array aGroupElementCaches)
        {
            // flag has elements?
            if (Empty(aGroupElementCaches)) return;

            int nTopSpacingOffset = 0;
            bool lRedrawHeader = false;

            // at the beginning, the flagwindow doesn't have any height
            // create one - with no rows!
            if (oDrawSize.Height == 0 )
            {
                // The first group gives the window its spacing border before any row height is
                // added, and sets up the heading to be drawn.
                oDrawSize = new Dimension(2 * oDrawerProperties.LeftRightSpacing,
                    2 * oDrawerProperties.TopSpacing);
                lRedrawHeader = lDrawHeader;
            }
            else if(lDrawAllHeaders && ALen(oGUIElementCollection.GUIElements) == 0)
            {
                // With forced headers the heading was drawn while the window was empty, so the top
                // spacing is added again when the first rows come in.
                nTopSpacingOffset = 2 * oDrawerProperties.TopSpacing;
                
            }

            uint nHeight = 0;
            uint nWidth = 0;

            uint nLenFacos = Functions.ALen(aGroupElementCaches);

            uint nFirstInsertRow = 0;

            for(uint i = 1; i <= nLenFacos; i++)
            {
                BoundingBox oElementBounding = __InsertGroupElementCache((Domain.DynGui.GroupElementCache)__Usual.ToObject(aGroupElementCaches.__GetElement((int)i - 1)));

                // The height is added up in __Usual so the sum of the bounding box heights is done
                // in that type before being stored as uint.
                nHeight = (uint)((__Usual)nHeight + oElementBounding.Height);
                nWidth = (uint)Functions.Max(nWidth, oElementBounding.Width);

                // remember first inserted row - to set focus onto first row after they have been inserted
                if (i == 1)
                {
                    // Only the first insert is kept; each call changes nLastInsertedRow.
                    nFirstInsertRow = nLastInsertedRow;
                }

                uint nFoundPos = Functions.AScan(aNotAddedGroupElementCaches, aGroupElementCaches.__GetElement((int)i - 1));
                if(nFoundPos != 0)
                {
                    // An added cache leaves the not-added list. ADel leaves an empty slot at the
                    // end, so ASize cuts it off.
                    Functions.ADel(aNotAddedGroupElementCaches, nFoundPos);
                    Functions.ASize(aNotAddedGroupElementCaches, Functions.ALen(aNotAddedGroupElementCaches) -1);
                }
                else
                {
                    global::Library.Functions.DebugOutput("ERROR: Unable to delete new element - not found");
                }
            }

            if(nHeight != 0)
            {
                oDrawSize = new Dimension(Functions.Max(oDrawSize.Width, (int)nWidth + 2 * oDrawerProperties.LeftRightSpacing),
                    oDrawSize.Height + (int)nHeight + nTopSpacingOffset);
            
                // if header flag -> redraw flag headers
                if (lRedrawHeader)
                {
                    // The window is placed before drawing the heading so the heading uses the new
                    // size; it is placed again after the heading adds height.
                    oFlatWin.ResizeAndMove(nPosition);
                    __DrawFlagHeading();
                }

                // sizedrawer / resize must be called after all elements have been inserted! so the FlatWindow can see properly how
                // large the flags is
                oFlatWin.ResizeAndMove(nPosition);
                // nur für das erste inserted row, die ganze DF nach oben setzen
                if (oGUIElementCollection.SetRowFocus(nFirstInsertRow))
                {
                    // gehe alle Controls der ersten eingefügten Zeile durch
                    uint nCols = ALen(_GetRow(oGUIElementCollection.GUIElements, nFirstInsertRow));
                    for (uint j = 1; j <= nCols; j++)
                    {
                        GUIElement oElem = _GetGUIElement(oGUIElementCollection.GUIElements, nFirstInsertRow, j);

                        // Fixed texts take no focus, so only input controls are scrolled into
                        // view.
                        if(!IsInstanceOf(oElem, "GUIELEMENTFIXEDTEXT"))
                        {
                            // get the position of the active edit control
                            // tell flatwinwow to always scroll to make the control visible
                            oFlatWin.EnsureVisible(nPosition,
                                new BoundingBox(oElem.Control.Origin, oElem.Control.Size));
                        
                        }
                    }
                }
            }
        }

        /// <summary>
        /// remove an element
        /// </summary>
        /// <param name="oGEC"></param>
        /// <returns></returns>
        public virtual unsafe Boolean __RemoveGroupElementCache(Domain.DynGui.GroupElementCache oGEC)
        {
            __Array aRows = oGUIElementCollection.GUIElements;
            uint nRow = 0;
            uint nColumn = 0;
            uint nFoundRow = 0;
            GUIElement oGUIElement;

            // search for row
            uint nRows = ALen(aRows);
            for (nRow = 1; nRow <= nRows; nRow++)
            {
                // row exists?
                if (ALen(_GetRow(aRows, nRow)) > 0)
                {
                    // check if it contains the correct group
                    oGUIElement = _GetGUIElement(aRows, nRow, 1);
                    if (oGUIElement.GroupElementCache == oGEC)
                    {
                        // remove the full row
                        nFoundRow = nRow;
                        break;
                    }
                }
            }

            if (nFoundRow != 0)
            {
                // maybe ask if elements in non saved GUIElements-form should be saved away?
                uint nNumColumns = ALen(_GetRow(aRows, nFoundRow));
                if (nNumColumns > 0)
                {
                    oGUIElement = _GetGUIElement(aRows, nFoundRow, 1);
                    // When auto-save is on and there are changes, the user must agree to save
                    // first; saying no or a failed save keeps the row.
                    if (lAutoSaveOnRemoveElement &&
                        oFlatWin.HasChanged)
                    {
                        if (!global::Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_CONFIRM_SAVE"),
                            Languages.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW_SAVE_FIRST") +
                            oGEC.FullName + "\r\n" + Languages.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW"), this))
                        {
                            return false;
                        }

                        if (!oFlatWin.Save())
                        {
                            return false;
                        }
                    }
                    else
                    {
                        if (!global::Library.Functions.YesNoWarningBox(Languages.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW_CAPTION"),
                            Languages.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oGEC.FullName + "\r\n" +
                            Languages.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW"), this))
                        {
                            return false;
                        }
                    }
                }

                // delete each element
                for (nColumn = 1; nColumn <= nNumColumns; nColumn++)
                {
                    oGUIElement = _GetGUIElement(aRows, nFoundRow, nColumn);

                    // remove the sucker!
                    oGUIElement.Delete();
                    oGUIElement.Hide();

                    this.ControlValueHasChanged(oGUIElement);
                }

                // remove row
                // (move all rows down before removing it from the array)

                uint nRowHeight = (uint)oGUIElementCollection.GetRowHeight(nFoundRow);

                // if a lot of rows are removed and all labels are created again, we get flickering
                // -> so lets lock the window and update manually
                VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)__InternalSend(Owner, "Handle", new __Usual[0]));

                for (uint i = nFoundRow + 1; i <= nRows; i++)
                {
                    uint nCols = ALen(_GetRow(aRows, i));
                    for (uint j = 1; j <= nCols; j++)
                    {
                        oGUIElement = _GetGUIElement(aRows, i, j);

                        // Rows below move up by the removed height plus spacing, the reverse of
                        // the move on insert.
                        oGUIElement.MoveY((int)(nRowHeight + oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows));
                    }
                }

                VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);


                // an expanded text element of this row must be removed from the list of expanded elements
                if (nXOffetOfExpandedGUIElements != 0 && ALen(_GetRow(aRows, nFoundRow)) > 1)
                { 
                    // Uses the same column before last as __InsertGroupElementCache, so the entry
                    // added there is the one removed.
                    oGUIElement = _GetGUIElement(aRows, nFoundRow, ALen(_GetRow(aRows, nFoundRow)) - 1);
                    if ((IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTMULTILINE") || IsInstanceOfUsual(__Usual.op_Implicit(oGUIElement), "GUIELEMENTTEXT")))
                    {
                        uint nPos = AScan(aExpandedTextGUIElements, __Usual.op_Implicit(oGUIElement));
                        if (nPos != 0)
                        {
                            Functions.ADel(aExpandedTextGUIElements, nPos);
                            Functions.ASize(aExpandedTextGUIElements, Functions.ALen(aExpandedTextGUIElements) - 1);
                        }
                    }

                }

                // the window automatically checks if all rows are empty and then removes all subwindows, set focus onto first page field and redraws
                oGUIElementCollection.RemoveGUIElementsRow((int)nFoundRow);
                // The removed cache is added back, and the list is sorted so the "+" button offers
                // it in group order.
                AAdd(aNotAddedGroupElementCaches, __Usual.op_Implicit(oGEC));

                ASort(aNotAddedGroupElementCaches, __Usual._NIL, __Usual._NIL, new GroupElementCacheSortBlock());

                // Only the row height is taken off, not the spacing between rows.
                oDrawSize = new Dimension(oDrawSize.Width, oDrawSize.Height - (int)nRowHeight);

                // With auto-save the removal is saved at once; if saving fails false is returned,
                // though the row is already gone from the window.
                if (lAutoSaveOnRemoveElement)
                {
                    if (!oFlatWin.Save())
                        return false;

                    // sidedrawer calls element.Delete and all sub elements
                    oFDM.RemoveGroupElement(oGEC);
                }
            }


            return true;
        }

        public virtual void _CacheMoveMessages(Boolean lStart)
        {
            
            __Array aRows = oGUIElementCollection.GUIElements;
            if (lStart)
            {    
                // One slot per row, filled with zero. The row count is fixed here, so rows
                // inserted or removed between the start and end calls would leave the slots out of
                // step with the rows.
                aCachedMoveMessages = ArrayCreate(ALen(aRows));
                AFill(aCachedMoveMessages, 0);
                oCacheMoveControlMessages = new Dictionary<GUIElement, int>();

            }
            else
            {
                uint i, j, nRows, nCols;
                nRows = Functions.ALen(aRows);
                int nSum = 0;

                GUIElement oGUIElement;
                for(i = 1; i<= nRows; i++)
                {
                    // new row
                    nCols = ALen(_GetRow(aRows, i));
                    for(j = 1; j <= nCols; j++)
                    {
                        oGUIElement = _GetGUIElement(aRows, i, j);

                        // MoveY with a negative value moves down here: Y grows upward in this
                        // window, so a taller row above pushes this row down.
                        oGUIElement.MoveY(-nSum);
                    }
                    // The offset is summed after moving row i, so each row moves by the total
                    // change of the rows above it and never by its own. Example: changes 10 and 5
                    // in rows 1 and 2 move row 1 by 0, row 2 by -10 and row 3 by -15.
                    nSum = (int)(nSum + aCachedMoveMessages.__GetElement((int)i - 1));
                }

                // now move text controls higher, so they are middled to edit fields
                foreach(var oKeyPair in oCacheMoveControlMessages)
                {
                    oGUIElement = oKeyPair.Key;
                    // These are the half-height offsets collected in _ResizeRowHeight, applied
                    // once after all rows are placed so that non-text controls stay centred in
                    // their grown row.
                    oGUIElement.MoveY(-oKeyPair.Value);
                }
                // Setting this to null turns caching off, so later _ResizeRowHeight calls move
                // controls at once again.
                aCachedMoveMessages = null;
            }

        }

        // size has changed or an element has changed and resize coordinates
        // WARNING: expects rows to be sorted!
        public virtual void _ResizeRowHeight(GUIElement oChangedGUIElem, int nDiffY)
        {
            
            // A non-empty cache means Load is running between _CacheMoveMessages(true) and
            // (false); moves are then recorded, not done.
            Boolean lCacheMoveMessages = !Empty(aCachedMoveMessages);
            
            __Array aRows = oGUIElementCollection.GUIElements;

            uint nRowsCount = ALen(aRows), nRow = 0, nCol, nColsCount, nFoundRow = 0;
            GUIElement oGUIElem;

            for (nRow = 1; nRow <= nRowsCount; nRow++)
            {
                nColsCount = ALen(_GetRow(aRows, nRow));
                for (nCol = 1; nCol <= nColsCount; nCol++)
                {
                    if (_GetGUIElement(aRows, nRow, nCol) == oChangedGUIElem)
                    {
                        nFoundRow = nRow;
                        break;
                    }
                }

                if (nFoundRow != 0)
                    break;
            }

            // the row of row has not been found...
            if (Empty(nFoundRow))
            {
                global::Library.Functions.DebugOutput("ERROR - unable to find row which changed height! - skipping resizing");
                return;
            }

            nRow = nFoundRow;
            nColsCount = ALen(_GetRow(aRows, nRow));

            uint nMaxRowHeight = 0;
            for (nCol = 1; nCol <= nColsCount; nCol++)
            {
                oGUIElem = _GetGUIElement(aRows, nRow, nCol);
                if (oGUIElem != oChangedGUIElem)
                {
                    nMaxRowHeight = (uint)Functions.Max(nMaxRowHeight, oGUIElem.Height);
                }
            }

            
            // if rowheight < changed element height, the row heights only increases if lShrink is true or on element size increase (oChangedY = -oWindow.Height is smaller
            // than oRowHeight and after oChangedY's application rowheight is bigger than oChangedY)
            if (nMaxRowHeight > oChangedGUIElem.Height)
            {
                if (nDiffY <= 0)
                {
                    // Only the part of the shrink that goes below the tallest other element
                    // counts. Example: max height 30, element was 40 and now is 20, diff -20
                    // becomes -20 + (30 - 20) = -10, so the row loses 10, not 20.
                    nDiffY = Math.Min(0, nDiffY + (int)(nMaxRowHeight - oChangedGUIElem.Height));
                }
                else
                {
                    return;
                }
            }


            // if GUIElement WindowHeight is smaller than the maximum GUIElement height, calculate the
            // lower elements and this Windows H
            if (lCacheMoveMessages)
            {
                // move next controls down
                for (nCol = 1; nCol <= nColsCount; nCol++)
                {
                    oGUIElem = _GetGUIElement(aRows, nRow, nCol);
                    if ((oGUIElem != oChangedGUIElem) && !IsInstanceOfUsual(__Usual.op_Implicit(oGUIElem), "GUIELEMENTFIXEDTEXT"))
                    {
                        if (oCacheMoveControlMessages.ContainsKey(oGUIElem))
                        {
                            int nKeyOldVal = oCacheMoveControlMessages[oGUIElem];
                            // Half of each change is added up per element, so repeated resizes
                            // during one load add up to one centring offset.
                            oCacheMoveControlMessages[oGUIElem] = nKeyOldVal + nDiffY / 2;
                        }
                        else
                        {
                            oCacheMoveControlMessages.Add(oGUIElem, nDiffY / 2);
                        }
                    }

                }

                // While move messages are cached, the row's height change is only added to its
                // slot in aCachedMoveMessages; the real moves happen in _CacheMoveMessages(false),
                // so no control moves twice.
                aCachedMoveMessages.__SetElement(aCachedMoveMessages.__GetElement((int)nRow - 1) + nDiffY, (int)nRow - 1);
            }
            else
            {
                // move next controls down
                for (nCol = 1; nCol <= nColsCount; nCol++)
                {
                    oGUIElem = _GetGUIElement(aRows, nRow, nCol);
                    if ((oGUIElem != oChangedGUIElem) && !IsInstanceOfUsual(__Usual.op_Implicit(oGUIElem), "GUIELEMENTFIXEDTEXT"))
                        oGUIElem.MoveY(-nDiffY / 2);
                }
                
                // move the following rows
                for (nRow = nRow + 1; nRow <= nRowsCount; nRow++)
                {
                    nColsCount = ALen(_GetRow(aRows, nRow));
                    for (nCol = 1; nCol <= nColsCount; nCol++)
                    {
                        oGUIElem = _GetGUIElement(aRows, nRow, nCol);
                        // Every later row moves by the full change. This relies on rows being
                        // sorted top to bottom.
                        oGUIElem.MoveY(-nDiffY);
                    }
                }
            }

            // Draw height follows the row change so the flat window gets the new size when it is
            // resized.
            oDrawSize = new Dimension(oDrawSize.Width, oDrawSize.Height + nDiffY);

            // draw flat subwindows new
            if (!lCacheMoveMessages)
            {
                // While caching, ResizeAndMove is left out; it runs once after the load rather
                // than for every field.
                oFlatWin.ResizeAndMove(nPosition);
            }
        }

        /// <summary>
        /// called if add button is pressed
        /// </summary>
        /// <param name="xParams"></param>
        public virtual void AddDynamicField(params __Usual[] xParams)
        {
            oFlatWin.AddGroupElements(new __Usual[] { nPosition });
        }


        // draw flag header
        public virtual bool DrawHeader
        {
            set{ lDrawHeader = value; }
        }


        // button was clicked - check if its a remove button
        public override __Usual ButtonClick(params __Usual[] xParams)
        {
            __Usual xControlEvent = __Usual._NIL;
            if (xParams != null && xParams.Length > 0)
                xControlEvent = xParams[0];

            // The control is taken before the base handler runs, so a remove button is still found
            // after the base class acts.
            Control oControl = Empty(xControlEvent) ? null :
                (Control)__Usual.ToObject(IVarGet(__Usual.ToObject(xControlEvent), "Control"));

            base.ButtonClick(xControlEvent);


            if (IsInstanceOfUsual(oControl, "REMOVEGECBUTTON"))
            {
                RemoveGECButton oButton = (RemoveGECButton)oControl;

                // Resize and notify happen only when the remove was confirmed; a refused dialog or
                // failed save leaves the layout as it was.
                if(__RemoveGroupElementCache(oButton.GroupElementCache))
                {
                    oFlatWin.ResizeAndMove(nPosition);
                    oFlatWin.GroupElementCacheRemoved(oButton.GroupElementCache);
                }
            }

            return __Usual._NIL;
        }


        // draw the button to add dynamic fields
        public virtual bool DrawAddDynamicFieldButton
        {
            set { lDrawAddDynamicFieldButton = value; }
        }


        // draw_all_headers
        public virtual bool DrawAllHeaders
        {
            set { lDrawAllHeaders = value; }
        }



        /// <summary>
        /// draw screen components
        /// </summary>
        public override void DrawControls(params __Usual[] xParams)
        {

            base.DrawControls();

            // if drawall is true - or we have at least one tab -> everything fine
            // if drawall is false and we have at least one tab in the GUIElementCollection -> everything fine
            // if drawall is false and no tabs -> no!
            if (lDrawAllHeaders || (lDrawHeader && ALen(oGUIElementCollection.GUIElements) > 0))
            {
                __DrawFlagHeading();
            }

            // expand text fields if needed
            if (nXOffetOfExpandedGUIElements != 0)
            {
                uint i;
                __Array aRows = oGUIElementCollection.GUIElements;
                GUIElement oTmpElem;
                uint nRows = Functions.ALen(aRows), nCols;
                for (i = 1; i <= nRows; i++)
                {
                    nCols = Functions.ALen(_GetRow(aRows, i));
                    // With remove buttons the text field sits before the last column, otherwise it
                    // is the last column; rows too short for either are skipped.
                    if (oDrawerProperties.GroupDrawerProperties.DrawRemoveButton && nCols > 1)
                        oTmpElem = _GetGUIElement(aRows, i, nCols - 1);
                    else if(!oDrawerProperties.GroupDrawerProperties.DrawRemoveButton && nCols > 0) 
                        oTmpElem = _GetGUIElement(aRows, i, nCols);
                    else
                        oTmpElem = null;

                    if (IsInstanceOfUsual(__Usual.op_Implicit(oTmpElem), "GUIELEMENTMULTILINE") || IsInstanceOfUsual(__Usual.op_Implicit(oTmpElem), "GUIELEMENTTEXT"))
                    {
                        AAdd(aExpandedTextGUIElements, __Usual.op_Implicit(oTmpElem));
                    }
                }
                
            }
        }



        /// <summary>
        /// either resize or scroll to control
        /// </summary>
        public override __Usual EditFocusChange(params __Usual[] xParams)
        {
            __Usual xEFCE = __Usual._NIL;
            if (xParams != null && xParams.Length > 0)
                xEFCE = xParams[0];
            base.EditFocusChange(xEFCE);

            // Only focus gains scroll; losing focus does nothing here.
            if (Empty(xEFCE) ||
                !IVarGet(__Usual.ToObject(xEFCE), "GotFocus")) return __Usual._NIL;

            Control oControl = (Control)__Usual.ToObject(IVarGet(__Usual.ToObject(xEFCE), "Control"));

            if (Empty(oControl)) return __Usual._NIL;

            // tell flatwinwow to always scroll to make the control visible
            oFlatWin.EnsureVisible(nPosition,
                new BoundingBox(oControl.Origin, oControl.Size));

            return __Usual._NIL;
        }

        // set method that GUIelements which are created by text elemments should be expanded by 
        // this amount of space,
        // NOTE: height does not recalculate to textheight and should be done if needed!
        public virtual uint XOffetOfExpandedGUIElements
        {
            set
            {
                nXOffetOfExpandedGUIElements = value;
            }
        }


        // set whether the height of the expanded text GUIElements is expanded too,
        // only possible if XOffetOfExpandedGUIElements has been set
        public virtual bool ExpandTextGUIElementeHeight
        {
            set
            {
                // Height expansion depends on the width offset, so setting it without an offset is
                // refused and the flag keeps its old value.
                if (Empty(nXOffetOfExpandedGUIElements) && value)
                {
                    global::Library.Functions.DebugOutput("ERROR - this can only be set when nXOffetOfExpandedGUIElements is > 0");
                }
                else
                {
                    lExpandTextGUIElementeHeight = value;
                }
            }
        }


        // set the field data manager used to load and save the values of the flag
        public virtual FieldDataManager FieldDataManager
        {
            set
            {
                oFDM = value;
            }
        }

        /// <summary>
        /// load all values of the flag
        /// </summary>
        /// <param name="lForceReload">sometimes, you want
        /// to refresh the values of flags which have been loaded. Set this to true</param>
        /// <returns>true on success false on failure</returns>
        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            // Start caching before the base load so field height changes are gathered and applied
            // in one pass at the end.
            _CacheMoveMessages(true);

            bool lRet = base.Load(oFieldDataManager, lForceReload);
            // Caching always ends, even when the load fails, so aCachedMoveMessages goes back to
            // null.
            _CacheMoveMessages(false);
            return lRet;
        }


        // menu handling
        // switch to origin handling
        public override __Usual MenuInit(params __Usual[] xParams)
        {
            __Usual xME = __Usual._NIL;
            if (xParams != null && xParams.Length > 0)
                xME = xParams[0];

            __InternalSend(Owner, "MenuInit", new __Usual[] { xME });

            return __Usual._NIL;
        }


        // method of referencing saveaway array with all flags which were not inserted till now
        public virtual __Array NotAddedGroupElementCaches
        {
            get { return aNotAddedGroupElementCaches; }
        }
        

        // position as set on creation; before it is calculated in DynamicFlagManager
        public override int Position
        {
            get
            {
                return (int)nPosition;
            }
        
            set
            {
                nPosition = (uint)value;
            }
        }
        
        /// <summary>
        /// allow close (we don't show a window, but the window handle does not support DestroyWindow)
        /// </summary>
        public override __Usual QueryClose(params __Usual[] xParams)
        {
            return true;
        }


        /// <summary>
        /// if a text GUIElement has been created, expand the width/height (by menu settings lExpandTextGUIElementeHeight)
        /// </summary>
        public override __Usual Resize(params __Usual[] xParams)
        {
            __Usual xResizeEvent = __Usual._NIL;
            if (xParams != null && xParams.Length > 0)
                xResizeEvent = xParams[0];
            base.Resize(xResizeEvent);

            if (nXOffetOfExpandedGUIElements != 0)
            {
                uint i;
                GUIElement oTmpElem;
                uint nExpandedTextGUIElementsLen = Functions.ALen(aExpandedTextGUIElements);

                for (i = 1; i <= nExpandedTextGUIElementsLen; i++)
                {
                    oTmpElem = (GUIElement)__Usual.ToObject(aExpandedTextGUIElements.__GetElement((int)i - 1));
                    int nTmpWidth, nTmpHeight, nTmpY;
                    // The width reaches the right canvas edge minus the offset. Example: canvas
                    // 500, X 120, offset 30 gives 350.
                    nTmpWidth = (int)(IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - oTmpElem.Origin.X - nXOffetOfExpandedGUIElements);

                    if (lExpandTextGUIElementeHeight)
                        nTmpY = oTmpElem.Origin.Y - oDrawerProperties.RowSpacing;
                    else
                        nTmpY = 0;

                    nTmpHeight = oTmpElem.Size.Height + nTmpY;

                    // no useful values -> don't draw
                    if (nTmpHeight < 0)
                        return __Usual._NIL;

                    oTmpElem.Size = new Dimension(nTmpWidth, nTmpHeight);

                    if (lExpandTextGUIElementeHeight)
                    {
                        oTmpElem.Origin = new Point(oTmpElem.Origin.X, oTmpElem.Origin.Y - nTmpY);
                    }
                }
            }
            return __Usual._NIL;
        }

        // sets the flag readonly
        public override void SetReadOnly(bool lValue)
        {
            // call ancestor
            base.SetReadOnly(lValue);

            if (!Empty(oAddFieldPB))
            {
                if (lIsReadOnly)
                {
                    oAddFieldPB.Disable();
                }
                else
                {
                    oAddFieldPB.Enable();
                }
            }

            // loop through all edit fields
            if (lIsReadOnly)
            {
                uint i, j;
                __Array aRows = oGUIElementCollection.GUIElements;
                GUIElement oTmpGUIElement;
                uint nRows = Functions.ALen(aRows), nCols;

                for (i = 1; i <= nRows; i++)
                {
                    nCols = Functions.ALen(_GetRow(aRows, i));
                    for (j = 1; j <= nCols; j++)
                    {
                        oTmpGUIElement = _GetGUIElement(aRows, i, j);
                        // In read-only mode every control takes the window background so editable
                        // fields look the same as labels.
                        oTmpGUIElement.Control.Background = this.Background;
                    }
                }
            }
        }

        // sort order of the not added group element caches:
        // inside a group by position, else by column and row of the group
        private sealed class GroupElementCacheSortBlock : Codeblock
        {
            internal GroupElementCacheSortBlock() : base(2)
            {
            }

            public override __Usual Eval(params __Usual[] xParams)
            {
                object oX = __Usual.ToObject(Codeblock._BlockArg(xParams, 0));
                object oY = __Usual.ToObject(Codeblock._BlockArg(xParams, 1));
                __Usual xGroupX = IVarGet(oX, "Group");
                __Usual xGroupY = IVarGet(oY, "Group");

                // Returns true when X sorts before Y: same group by Position, otherwise by group
                // column, then row.
                return xGroupX == xGroupY && IVarGet(oX, "Position") < IVarGet(oY, "Position") ||
                    IVarGet(__Usual.ToObject(xGroupX), "ColumnPosition") < IVarGet(__Usual.ToObject(xGroupY), "ColumnPosition") ||
                    IVarGet(__Usual.ToObject(xGroupX), "ColumnPosition") == IVarGet(__Usual.ToObject(xGroupY), "ColumnPosition") &&
                    IVarGet(__Usual.ToObject(xGroupX), "RowPosition") < IVarGet(__Usual.ToObject(xGroupY), "RowPosition");
            }
        }
    }

}
