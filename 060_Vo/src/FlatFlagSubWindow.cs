/// <summary>
/// Shows one flag's group element rows as a vertical stack of GUI element rows inside a flat
/// window, and keeps their positions consistent as rows are inserted, removed or change height.
/// __InsertGroupElementCache and __RemoveGroupElementCache do the row placement, and
/// AddGroupElements, ButtonClick and AddDynamicField drive them for the owning FlatFlagWindow,
/// which is told to resize through ResizeAndMove(nPosition). Y values grow toward the top of the
/// canvas, as the first row's origin (canvas height minus top spacing and header) shows, so a
/// negative MoveY pushes a row further down. During Load, height changes are collected by
/// _CacheMoveMessages and _ResizeRowHeight and applied once at the end instead of moving every row
/// on each change. Text and multiline elements can be registered so that Resize stretches them to
/// the canvas width.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class FlatFlagSubWindow : DynamicFlagWindow {
	public FlatFlagSubWindow(params Vulcan.__Usual[] args) : base(args) { }
    /// <summary>
    /// Index of this sub window inside the owning flat window, passed back on every ResizeAndMove
    /// and EnsureVisible call.
    /// </summary>
    protected uint nPosition;
    protected FlatFlagWindow oFlatWin;
    protected bool lDrawHeader;
    protected bool lDrawAllHeaders;
    protected bool lDrawAddDynamicFieldButton;
    /// <summary>
    /// Height of the drawn flag heading; zero until __DrawFlagHeading runs, and subtracted from the
    /// first row's origin so rows start below the heading.
    /// </summary>
    protected uint nHeaderHeight;
    /// <summary>
    /// Collection index of the row most recently inserted by __InsertGroupElementCache;
    /// AddGroupElements reads it after the first insert to find the row to focus.
    /// </summary>
    protected uint nLastInsertedRow;
    protected Vulcan.VO.PushButton oAddFieldPB;
    protected bool lAutoSaveOnRemoveElement;
    /// <summary>
    /// Text and multiline elements that Resize widens to the canvas width; filled by DrawControls
    /// and __InsertGroupElementCache, pruned by __RemoveGroupElementCache.
    /// </summary>
    protected Vulcan.__Array aExpandedTextGUIElements;
    /// <summary>
    /// Right margin kept free when widening registered text elements; zero turns the whole
    /// expansion feature off.
    /// </summary>
    protected uint nXOffetOfExpandedGUIElements;
    protected bool lExpandTextGUIElementeHeight;
    /// <summary>
    /// One accumulated height change per row while caching is active, and null otherwise;
    /// _ResizeRowHeight treats a non-empty value as "caching on".
    /// </summary>
    private Vulcan.__Array aCachedMoveMessages;
    /// <summary>
    /// Per-element vertical offsets collected while caching, used to re-centre the other elements
    /// of a row whose height changed.
    /// </summary>
    private System.Collections.Generic.Dictionary<GUIElement, int> oCacheMoveControlMessages;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual unsafe void __DrawFlagHeading(params Vulcan.__Usual[] a)
    {
        Vulcan.VO.Font oFont;
        Vulcan.VO.FixedText oHeadingFixedText;
        string cText = "";
        // Heading font: size 11, italic and underlined; the same font is used to measure the text
        // so the label fits exactly.
        oFont = new Vulcan.VO.Font(11);
        oFont.Italic = true;
        oFont.Underline = true;
        cText = oFlagCache.Name;
        Vulcan.VO.Dimension oTextSize = ProjectLibrary.Functions.GetDisplayTextSize(cText, oFont);
        // Scrolls the window content by the heading height to free space for the heading before it
        // is drawn.
        VulcanVOWin32APILibrary.Functions.ScrollWindow(this.Handle(), 0, oTextSize.Height, null, null);
        int nLeft = this.oDrawOrigin.X;
        // Places the heading at the current top of the drawn area: origin Y plus drawn height,
        // minus the heading's own height.
        int nTop = (this.oDrawOrigin.Y + oDrawSize.Height) - oTextSize.Height;
        if ((this.lDrawAddDynamicFieldButton == true))
        {
            this.oAddFieldPB = new Vulcan.VO.PushButton(Vulcan.__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeft, nTop), new Vulcan.VO.Dimension(20, 20));
            this.oAddFieldPB.ToolTipText = Torvoza.Galtenix.Language.Language.GetLang("LANG_ADD_TREATMENT");
            // The symbol ADDDYNAMICFIELD matches the AddDynamicField method below, which forwards
            // the request to the flat window.
            this.oAddFieldPB.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("ADDDYNAMICFIELD"), "+", "", "");
            this.oAddFieldPB.Show();
            // Moves the heading text 25 pixels right: the 20 pixel button plus a 5 pixel gap.
            nLeft = nLeft + 25;
        }
        oHeadingFixedText = new Vulcan.VO.FixedText(Vulcan.__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(nLeft, nTop), new Vulcan.VO.Dimension(oTextSize.Width, oTextSize.Height), cText);
        oHeadingFixedText.OwnerAlignment = 1152;
        oHeadingFixedText.ControlFont = oFont;
        oHeadingFixedText.Show();
        // Grows the drawn size to include the heading, so the flat window reserves room for it on
        // the next ResizeAndMove.
        this.oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.Max(this.oDrawSize.Width, oTextSize.Width), this.oDrawSize.Height + oTextSize.Height);
        this.nHeaderHeight = (uint)oTextSize.Height;
    }

    /// <summary>
    /// Draws one group element cache as new rows and slots them into the row collection at the
    /// place its group, column, row and position call for, moving any following rows down. Returns
    /// the size the drawer used, which AddGroupElements adds up.
    /// </summary>
    public override unsafe Vulcan.VO.BoundingBox __InsertGroupElementCache(Torvoza.Galtenix.Classes.GroupElementCache oGEC)
    {
        Vulcan.VO.BoundingBox oReturnBox;
        Vulcan.__Array aGUIElements;
        Vulcan.__Array aGUIElementRow;
        Vulcan.__Array aNewGUIElementRow;
        GUIElementCollection oGECollection;
        // Ends up as the 1-based collection index where the new rows are inserted; during the scan
        // it holds the last non-empty row seen.
        uint nGroupElementCacheID = (uint)0;
        uint i = (uint)0;
        uint j = (uint)0;
        uint nMaxRows = VulcanRTFuncs.Functions.ALen(aGUIElements = this.oGUIElementCollection.GUIElements);
        GUIElement oGUIElem = null;
        GUIElement oPrevSameColGUIElem = null;
        GUIElement oLastGUIElem = null;
        uint nFoundAtRowIndex = (uint)0;
        DynamicGUIDrawer oDynGUIDrawer;
        Vulcan.VO.BoundingBox oDrawSize;
        Vulcan.VO.Point nDrawOrigin;
        bool lInsertNewRow = false;
        bool lFoundPreviousGroup = false;
        // Scans rows in order, judging each by its first element's group, and stops at the first
        // row the new entry must go in front of.
        for (i = (uint)1; (i <= nMaxRows); i = (uint)checked(i + 1))
        {
            if ((VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)i) - 1))) > (uint)0))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)i) - 1, 0 }));
                if ((oGUIElem.GroupElementCache.Group == oGEC.Group))
                {
                    lFoundPreviousGroup = true;
                    // Same group: the new entry goes before the first row of that group with a
                    // higher Position, so entries within a group stay ordered by Position.
                    if ((((Torvoza.Galtenix.Classes.WindowCacheObject)oGEC).Position < ((Torvoza.Galtenix.Classes.WindowCacheObject)oGUIElem.GroupElementCache).Position))
                    {
                        oPrevSameColGUIElem = oGUIElem;
                        nFoundAtRowIndex = i;
                        break;
                    }
                }
                else
                {
                    // A different group after rows of the new entry's group have been passed means
                    // the group's run has ended, so the entry goes at the end of its group.
                    if (lFoundPreviousGroup)
                    {
                        oPrevSameColGUIElem = oGUIElem;
                        nFoundAtRowIndex = i;
                        break;
                    }
                    // Otherwise groups are ordered by column, then by row inside a column; e.g.
                    // new group at column 1 row 3 goes before a row of a group at column 1 row 3
                    // or 4, or at column 2.
                    if (((oGEC.Group.PosColumn < oGUIElem.GroupElementCache.Group.PosColumn) 
                                || ((oGEC.Group.PosColumn == oGUIElem.GroupElementCache.Group.PosColumn) 
                                && (oGEC.Group.PosRow <= oGUIElem.GroupElementCache.Group.PosRow))))
                    {
                        oPrevSameColGUIElem = oGUIElem;
                        nFoundAtRowIndex = i;
                        break;
                    }
                }
                nGroupElementCacheID = i;
                oLastGUIElem = oGUIElem;
            }
        }
        // Insert case: the new rows start at the top edge (origin Y plus height) of the row they
        // displace, which is then moved down below them.
        if ((nFoundAtRowIndex > (uint)0))
        {
            nDrawOrigin = new Vulcan.VO.Point((int)oPrevSameColGUIElem.Origin.X, (int)(oPrevSameColGUIElem.Origin.Y + oPrevSameColGUIElem.Height));
            nGroupElementCacheID = nFoundAtRowIndex;
            lInsertNewRow = true;
        }
        else
        {
            if ((nGroupElementCacheID > (uint)0))
            {
                // Append case: the new rows go one row spacing below the lowest element of the
                // last non-empty row, aligned to that row's first element.
                int nMinY = int.MaxValue;
                j = (uint)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)nGroupElementCacheID) - 1)));
                for (i = (uint)1; (i <= j); i = (uint)checked(i + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)nGroupElementCacheID) - 1, unchecked((int)i) - 1 }));
                    nMinY = (int)VulcanRTFuncs.Functions.Min(nMinY, (int)oGUIElem.Origin.Y);
                }
                nDrawOrigin = new Vulcan.VO.Point((int)oLastGUIElem.Origin.X, (int)(nMinY - oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows));
                // Appended rows go after every existing row, including empty ones at the end.
                nGroupElementCacheID = checked((uint)(nMaxRows + 1));
            }
            else
            {
                // Empty collection: the first row starts at the left margin, below the top spacing
                // and the heading height.
                nDrawOrigin = new Vulcan.VO.Point((int)oDrawerProperties.LeftRightSpacing, (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Height") - (Vulcan.__Usual)oDrawerProperties.TopSpacing) - (Vulcan.__Usual)nHeaderHeight);
                nGroupElementCacheID = (uint)1;
            }
        }
        // A group framed with "F" gets a border labelled with the group's label, unless a header
        // element for the same group already exists. These settings are written into the shared
        // group drawer properties and stay there for later draws until changed.
        if ((VulcanRTFuncs.Functions.__StringEquals(oGEC.Group.Frame, "F") == true))
        {
            oDrawerProperties.GroupDrawerProperties.DrawBorder = true;
            oDrawerProperties.GroupDrawerProperties.BorderLabel = ((Torvoza.Galtenix.Classes.WindowCacheObject)oGEC.Group).Label;
            for (i = (uint)1; (i <= nMaxRows); i = (uint)checked(i + 1))
            {
                if ((VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)i) - 1))) > (uint)0))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)i) - 1, 0 }));
                    if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTHEADER") 
                                && (oGUIElem.GroupElementCache.Group == oGEC.Group)))
                    {
                        oDrawerProperties.GroupDrawerProperties.DrawBorder = false;
                        oDrawerProperties.GroupDrawerProperties.BorderLabel = "";
                        break;
                    }
                }
            }
        }
        oDynGUIDrawer = new DynamicGUIDrawer(this.oDrawerProperties.GroupDrawerProperties);
        oDynGUIDrawer.AddGroupElementCache(oGEC, this);
        // The drawer returns the size it used; its Height is how far following rows have to move
        // when inserting.
        oDrawSize = oDynGUIDrawer.Draw(Vulcan.__Usual.op_Implicit(this), nDrawOrigin, 1, new Vulcan.__Array(new Vulcan.__Usual[] { 2 }));
        aNewGUIElementRow = oDynGUIDrawer.GUIElements;
        // Registers the element before the last in each new row with more than one element, if it
        // is a text or multiline element, so Resize will widen it.
        if ((this.nXOffetOfExpandedGUIElements != (uint)0))
        {
            for (i = (uint)1; (i <= VulcanRTFuncs.Functions.ALen(aNewGUIElementRow)); i = (uint)checked(i + 1))
            {
                if ((VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aNewGUIElementRow.__GetElement(checked(unchecked((int)i) - 1))) > (uint)1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aNewGUIElementRow.__GetElement(new int[] { unchecked((int)i) - 1, checked((int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aNewGUIElementRow.__GetElement(unchecked((int)i) - 1)) - 2) }));
                    if (((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTMULTILINE") == true) 
                                || (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTTEXT") == true)))
                    {
                        VulcanRTFuncs.Functions.AAdd(this.aExpandedTextGUIElements, Vulcan.__Usual.op_Implicit(oGUIElem));
                    }
                }
            }
        }
        if ((lInsertNewRow == true))
        {
            // Repainting of the owner window is held off while many controls move, and released by
            // the null call after the loop.
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Handle"));
            // Every row from the insertion point on moves down by the new block's height plus one
            // row spacing.
            for (i = nFoundAtRowIndex; (i <= nMaxRows); i = (uint)checked(i + 1))
            {
                for (j = (uint)1; (j <= VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)i) - 1)))); j = (uint)checked(j + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                    oGUIElem.MoveY(-(checked((int)oDrawSize.Height + oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows)));
                }
            }
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
        }
        uint nMaxElements = VulcanRTFuncs.Functions.ALen(aNewGUIElementRow);
        for (i = (uint)1; (i <= nMaxElements); i = (uint)checked(i + 1))
        {
            // The new rows take consecutive indices from nGroupElementCacheID on, each inserted
            // before the rows already moved down.
            this.nLastInsertedRow = checked(nGroupElementCacheID + (i - 1));
            this.oGUIElementCollection.InsertGUIElementsRow(checked((int)this.nLastInsertedRow), (Vulcan.__Array)aNewGUIElementRow.__GetElement(checked(unchecked((int)i) - 1)));
            for (j = (uint)1; (j <= VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aNewGUIElementRow.__GetElement(checked(unchecked((int)i) - 1)))); j = (uint)checked(j + 1))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aNewGUIElementRow.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                // Marks each new element as changed so its value counts as modified even though
                // the user has not edited it.
                oGUIElem.ForceChanged = true;
            }
        }
        // A short-lived collection over just the new rows applies the enable/disable rules that
        // link their controls to each other.
        oGECollection = new GUIElementCollection(aNewGUIElementRow);
        oGECollection.UpdateEnableDisableByControls();
        this.ControlValueHasChanged((GUIElement)null);
        oReturnBox = oDrawSize;
        return oReturnBox;
    }

    /// <summary>
    /// Removes the rows of one group element cache after the user confirms, closes the gap by
    /// moving following rows up, and puts the cache back into the not-added list. Returns false if
    /// the user declines or a save fails; returns true without changes when no row belongs to oGEC.
    /// </summary>
    public override unsafe bool __RemoveGroupElementCache(Torvoza.Galtenix.Classes.GroupElementCache oGEC)
    {
        bool lReturn;
        Vulcan.__Array aGUIElements = this.oGUIElementCollection.GUIElements;
        Vulcan.__Array aGUIElementRow;
        uint i = 0;
        uint j = 0;
        uint nMaxRows = VulcanRTFuncs.Functions.ALen(aGUIElements);
        GUIElement oGUIElem = null;
        uint nFoundRow = 0;
        for (i = (uint)1; (i <= nMaxRows); i = (uint)checked(i + 1))
        {
            if ((VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)i) - 1))) > (uint)0))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)i) - 1, 0 }));
                // Rows are matched by the identity of their first element's group element cache;
                // only the first matching row is handled.
                if ((oGUIElem.GroupElementCache == oGEC))
                {
                    nFoundRow = i;
                    break;
                }
            }
        }
        if ((nFoundRow > (uint)0))
        {
            uint nMaxElements;
            if ((VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)nFoundRow) - 1))) > (uint)0))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)nFoundRow) - 1, 0 }));
                // With auto save on and unsaved changes, the user must accept saving before
                // deleting, and the delete is abandoned if that save fails.
                if ((lAutoSaveOnRemoveElement && this.oFlatWin.HasChanged))
                {
                    if ((Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_SAVE"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW_SAVE_FIRST") + oGEC.FullName 
                                    + "\r\n" + Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW"), this) == false))
                    {
                        return false;
                    }
                    if ((this.oFlatWin.Save() == false))
                    {
                        return false;
                    }
                }
                else
                {
                    // Otherwise a plain delete confirmation is asked; answering No leaves
                    // everything as it was.
                    if ((Library.Functions.YesNoWarningBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW_CAPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE") + " " + oGEC.FullName + "\r\n" 
                                            + Torvoza.Galtenix.Language.Language.GetLang("LANG_CONFIRM_DELETE_GROUP_ELEMENT_ROW"), this) == false))
                    {
                        return false;
                    }
                }
            }
            for (j = (uint)1; (j <= VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)nFoundRow) - 1)))); j = (uint)checked(j + 1))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)nFoundRow) - 1, unchecked((int)j) - 1 }));
                // Each element is deleted and hidden, and the change is reported so the window's
                // changed state follows the deletion.
                oGUIElem.Delete();
                oGUIElem.Hide();
                this.ControlValueHasChanged(oGUIElem);
            }
            // The removed row's height is read before the row leaves the collection; it sets both
            // the shift of later rows and the drawn size reduction.
            int nDeletedsortedYPos = oGUIElementCollection.GetRowHeight(nFoundRow);
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate((void*)VulcanRTFuncs.Functions.__InternalSend(this.Owner, "Handle"));
            // Rows below the removed one move up by its height plus one row spacing, the reverse
            // of the insert shift.
            for (i = checked(nFoundRow + 1); (i <= nMaxRows); i = (uint)checked(i + 1))
            {
                nMaxElements = VulcanRTFuncs.Functions.ALen(aGUIElementRow = (Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)i) - 1)));
                for (j = (uint)1; (j <= nMaxElements); j = (uint)checked(j + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                    oGUIElem.MoveY(checked(nDeletedsortedYPos + oDrawerProperties.GroupDrawerProperties.VerticalSpacingBetweenRows));
                }
            }
            VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
            // Drops the removed row's widened text element from the expansion list, picked the
            // same way as when it was registered (the element before the last).
            if ((this.nXOffetOfExpandedGUIElements != (uint)0)
                        && (VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aGUIElements.__GetElement(checked(unchecked((int)nFoundRow) - 1))) > (uint)1))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElements.__GetElement(new int[] { unchecked((int)nFoundRow) - 1, checked((int)VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aGUIElements.__GetElement(unchecked((int)nFoundRow) - 1)) - 2) }));
                if (((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTMULTILINE") == true) 
                            || (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTTEXT") == true)))
                {
                    i = VulcanRTFuncs.Functions.AScan(aExpandedTextGUIElements, Vulcan.__Usual.op_Implicit(oGUIElem));
                    if ((i != (uint)0))
                    {
                        VulcanRTFuncs.Functions.ADel(aExpandedTextGUIElements, i);
                        VulcanRTFuncs.Functions.ASize(aExpandedTextGUIElements, (VulcanRTFuncs.Functions.ALen(aExpandedTextGUIElements) - (uint)1));
                    }
                }
            }
            this.oGUIElementCollection.RemoveGUIElementsRow(checked((int)nFoundRow));
            // The cache becomes available again for AddGroupElements and the not-added list is
            // re-sorted with the au codeblock.
            VulcanRTFuncs.Functions.AAdd(this.aNotAddedGroupElementCaches, oGEC);
            VulcanRTFuncs.Functions.ASort(aNotAddedGroupElementCaches, Vulcan.__Usual._NIL, Vulcan.__Usual._NIL, (Vulcan.Codeblock)new Codeblocks.au());
            // Only the row height is taken off the drawn size, not the row spacing.
            this.oDrawSize = new Vulcan.VO.Dimension(oDrawSize.Width, checked(oDrawSize.Height - nDeletedsortedYPos));
            // Auto save stores the deletion at once and then removes the element from the field
            // data manager as well.
            if ((this.lAutoSaveOnRemoveElement))
            {
                if ((this.oFlatWin.Save() == false))
                {
                    return false;
                }
                this.oFDM.RemoveGroupElement(oGEC);
            }
        }
        lReturn = true;
        return lReturn;
    }

    /// <summary>
    /// Starts (lStart true) or ends a batch of row height changes. Starting sizes the per-row cache
    /// to the current row count, zero-fills it and resets the element offsets; ending applies the
    /// collected moves once and turns caching off.
    /// </summary>
    public virtual void _CacheMoveMessages(bool lStart)
    {
        Vulcan.__Array aRows = oGUIElementCollection.GUIElements;
        if ((lStart))
        {
            aCachedMoveMessages = VulcanRTFuncs.Functions.ArrayCreate(VulcanRTFuncs.Functions.ALen(aRows));
            VulcanRTFuncs.Functions.AFill(aCachedMoveMessages, 0);
            oCacheMoveControlMessages = new System.Collections.Generic.Dictionary<GUIElement, int>();
        }
        else
        {
            uint i;
            uint j;
            uint nMaxRows = VulcanRTFuncs.Functions.ALen(aRows);
            uint nMaxElements;
            GUIElement oGUIElem;
            int nReCalcMove = 0;
            // Each row moves by the sum of the changes cached for the rows above it: the running
            // total is added after moving the row. E.g. cached values [0, 10, 5] move row 1 by 0,
            // row 2 by 0 and row 3 by -10.
            for (i = 1; (i <= nMaxRows); i = checked(i + 1))
            {
                nMaxElements = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)i) - 1)));
                for (j = 1; (j <= nMaxElements); j = checked(j + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                    oGUIElem.MoveY(-(nReCalcMove));
                }
                nReCalcMove = (int)((Vulcan.__Usual)nReCalcMove + aCachedMoveMessages.__GetElement(checked(unchecked((int)i) - 1)));
            }
            // Applies the collected re-centring offsets for elements inside resized rows.
            foreach (System.Collections.Generic.KeyValuePair<GUIElement, int> oKVP in oCacheMoveControlMessages)
            {
                oGUIElem = oKVP.Key;
                oGUIElem.MoveY(-oKVP.Value);
            }
            // Setting the cache to null switches _ResizeRowHeight back to moving controls at once;
            // the dictionary is rebuilt on the next start.
            aCachedMoveMessages = null;
        }
    }

    /// <summary>
    /// Adjusts the layout after oChangedGUIElem changed height by nDiffY. The row's height follows
    /// its tallest element, so the change is limited when other elements in the row are taller; the
    /// other elements are re-centred and the rows below moved, either at once or through the
    /// caches.
    /// </summary>
    public virtual void _ResizeRowHeight(GUIElement oChangedGUIElem, int nDiffY)
    {
        bool isCached = VulcanRTFuncs.Functions.Empty(this.aCachedMoveMessages) == false;
        Vulcan.__Array aRows = oGUIElementCollection.GUIElements;
        uint nMaxRows;
        uint nMaxElements;
        uint i;
        uint j;
        uint nRow = 0;
        GUIElement oGUIElem;
        nMaxRows = VulcanRTFuncs.Functions.ALen(aRows);
        for (i = 1; (i <= nMaxRows); i = checked(i + 1))
        {
            nMaxElements = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)i) - 1)));
            for (j = 1; (j <= nMaxElements); j = checked(j + 1))
            {
                // Rows are searched by element identity; the outer loop stops at the first row
                // holding the changed element.
                if ((Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 })) == (object)oChangedGUIElem))
                {
                    nRow = i;
                    break;
                }
            }
            if ((((nRow == 0) == false)))
            {
                break;
            }
        }
        // An element that is in no row is logged and ignored, leaving the layout untouched.
        if (VulcanRTFuncs.Functions.Empty(nRow))
        {
            Library.Functions.DebugOutput("ERROR - unable to find row which changed height! - skipping resizing");
            return;
        }
        uint nMaxHeight;
        nMaxElements = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)nRow) - 1)));
        nMaxHeight = 0;
        for (i = 1; i <= nMaxElements; i = checked(i + 1))
        {
            oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)nRow) - 1, unchecked((int)i) - 1 }));
            if (((object)oGUIElem != (object)oChangedGUIElem))
            {
                nMaxHeight = (uint)VulcanRTFuncs.Functions.Max(nMaxHeight, oGUIElem.Height);
            }
        }
        // If another element in the row is taller, a growth changes nothing, and a shrink only
        // counts down to that element's height. E.g. others at most 30, changed element now 20 and
        // nDiffY -15: nDiffY becomes min(0, -15 + 10) = -5.
        if (checked((int)nMaxHeight) > oChangedGUIElem.Height)
        {
            if (nDiffY > 0)
            {
                return;
            }
            nDiffY = checked(System.Math.Min(0, nDiffY + ((int)nMaxHeight - oChangedGUIElem.Height)));
        }
        if ((isCached))
        {
            // Caching: the row's change is added to its slot for _CacheMoveMessages to pass on to
            // later rows.
            aCachedMoveMessages.__SetElement(aCachedMoveMessages.__GetElement(checked(unchecked((int)nRow) - 1)) + (Vulcan.__Usual)nDiffY, checked(unchecked((int)nRow) - 1));
            nMaxElements = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)nRow) - 1)));
            for (i = 1; i <= nMaxElements; i = checked(i + 1))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)nRow) - 1, unchecked((int)i) - 1 }));
                if (((object)oGUIElem == (object)oChangedGUIElem))
                {
                    continue;
                }
                // Fixed text labels are left in place; only input elements are re-centred by half
                // the change.
                if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTFIXEDTEXT") == true))
                {
                    continue;
                }
                if ((this.oCacheMoveControlMessages.ContainsKey(oGUIElem) == true))
                {
                    int nCachedMove = oCacheMoveControlMessages[oGUIElem];
                    // Half-change offsets add up per element across several resizes until the
                    // batch ends.
                    this.oCacheMoveControlMessages[oGUIElem] = checked(nCachedMove + (nDiffY / 2));
                }
                else
                {
                    this.oCacheMoveControlMessages.Add(oGUIElem, (nDiffY / 2));
                }
            }
        }
        else
        {
            nMaxElements = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)nRow) - 1)));
            for (i = 1; i <= nMaxElements; i = checked(i + 1))
            {
                oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)nRow) - 1, unchecked((int)i) - 1 }));
                if (((object)oGUIElem == (object)oChangedGUIElem))
                {
                    continue;
                }
                if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTFIXEDTEXT") == true))
                {
                    continue;
                }
                // Moves the other elements by half the change so they stay vertically centred;
                // integer division drops the remainder, e.g. nDiffY 5 gives -2.
                oGUIElem.MoveY((-(nDiffY) / 2));
            }
            // Every row below moves by the whole change.
            for (i = checked(nRow + 1); (i <= nMaxRows); i = checked(i + 1))
            {
                nMaxHeight = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aRows.__GetElement(checked(unchecked((int)i) - 1)));
                for (j = 1; (j <= nMaxHeight); j = checked(j + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aRows.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                    oGUIElem.MoveY(-(nDiffY));
                }
            }
        }
        // The drawn size always follows the change, but the flat window is only resized when not
        // caching; when caching, a caller has to trigger the resize after the batch.
        this.oDrawSize = new Vulcan.VO.Dimension(oDrawSize.Width, checked(oDrawSize.Height + nDiffY));
        if (!isCached)
        {
            oFlatWin.ResizeAndMove(nPosition);
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public virtual void AddDynamicField(params Vulcan.__Usual[] a)
    {
        // Asks the flat window to add elements for this sub window's position; the flat window
        // calls back into AddGroupElements.
        oFlatWin.AddGroupElements(this.nPosition);
    }

    /// <summary>
    /// Inserts each given group element cache through __InsertGroupElementCache, grows the drawn
    /// size by their total height, resizes the flat window and scrolls the first new row into view.
    /// An empty array does nothing.
    /// </summary>
    public virtual void AddGroupElements(Vulcan.__Array aGroupElementCaches)
    {
        if (VulcanRTFuncs.Functions.Empty(aGroupElementCaches))
        {
            return;
        }
        uint nRowID = (uint)0;
        uint nElementCount;
        uint nDrawHeight = (uint)0;
        uint nDrawWidth = (uint)0;
        uint i;
        int nOldHeight = 0;
        Vulcan.VO.BoundingBox oInsertedDrawSize;
        uint nFoundPos;
        bool lAddAdditionalHeaderOffset = false;
        // An empty drawn area is first given its margins, and the heading is drawn after the rows
        // if lDrawHeader is set.
        if ((oDrawSize.Height == 0))
        {
            this.oDrawSize = new Vulcan.VO.Dimension(2 * oDrawerProperties.LeftRightSpacing, 2 * oDrawerProperties.TopSpacing);
            lAddAdditionalHeaderOffset = this.lDrawHeader;
        }
        else if (((this.lDrawAllHeaders == true) 
                    && (VulcanRTFuncs.Functions.ALen(oGUIElementCollection.GUIElements) == (uint)0)))
        {
            // When every heading is drawn and there are no rows yet, the top spacing is added
            // twice on top of the new rows' height.
            nOldHeight = (2 * oDrawerProperties.TopSpacing);
        }
        nDrawWidth = 0;
        nDrawHeight = 0;
        for (i = (uint)1; (i <= VulcanRTFuncs.Functions.ALen(aGroupElementCaches)); i = (uint)checked(i + 1))
        {
            oInsertedDrawSize = __InsertGroupElementCache((Torvoza.Galtenix.Classes.GroupElementCache)Vulcan.__Usual.ToObject(aGroupElementCaches.__GetElement(checked(unchecked((int)i) - 1))));
            nDrawHeight = (uint)((Vulcan.__Usual)nDrawHeight + oInsertedDrawSize.Height);
            nDrawWidth = (uint)VulcanRTFuncs.Functions.Max(nDrawWidth, oInsertedDrawSize.Width);
            if ((i == 1))
            {
                // The first inserted cache's row is remembered for focusing; later inserts do not
                // replace it.
                nRowID = this.nLastInsertedRow;
            }
            // Each added cache leaves the not-added list; a cache missing from it is only logged
            // and stays drawn.
            nFoundPos = VulcanRTFuncs.Functions.AScan(aNotAddedGroupElementCaches, aGroupElementCaches.__GetElement(checked(unchecked((int)i) - 1)));
            if ((nFoundPos != (uint)0))
            {
                VulcanRTFuncs.Functions.ADel(aNotAddedGroupElementCaches, nFoundPos);
                VulcanRTFuncs.Functions.ASize(this.aNotAddedGroupElementCaches, (VulcanRTFuncs.Functions.ALen(aNotAddedGroupElementCaches) - 1));
            }
            else
            {
                Library.Functions.DebugOutput("ERROR: Unable to delete new element - not found");
            }
        }
        // Nothing was drawn, so the flat window is not resized; a drawn size set up above is kept.
        if (nDrawHeight == 0)
        {
            return;
        }
        this.oDrawSize = new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.Max(this.oDrawSize.Width, checked((int)nDrawWidth + 2 * oDrawerProperties.LeftRightSpacing)), oDrawSize.Height + checked(((int)nDrawHeight + nOldHeight)));
        // The window is resized before the heading is drawn so its scroll has room, then resized
        // again after the heading grows the drawn size.
        if ((lAddAdditionalHeaderOffset == true))
        {
            oFlatWin.ResizeAndMove(nPosition);
            __DrawFlagHeading();
        }
        oFlatWin.ResizeAndMove(this.nPosition);
        // If the first new row can take the focus, each of its non-label controls is brought into
        // view in the flat window.
        if ((oGUIElementCollection.SetRowFocus(nRowID) == true))
        {
            nElementCount = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)oGUIElementCollection.GUIElements.__GetElement(checked(unchecked((int)nRowID) - 1)));
            for (i = 1; (i <= nElementCount); i = (uint)checked(i + 1))
            {
                GUIElement oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(oGUIElementCollection.GUIElements.__GetElement(new int[] { unchecked((int)nRowID) - 1, unchecked((int)i) - 1 }));
                if ((VulcanRTFuncs.Functions.IsInstanceOf(oGUIElem, "GUIELEMENTFIXEDTEXT") != true))
                {
                    oFlatWin.EnsureVisible(nPosition, new Vulcan.VO.BoundingBox(oGUIElem.Control.Origin, oGUIElem.Control.Size));
                }
            }
        }
    }

    public virtual bool AutoSaveOnRemoveElement {
        set {
            this.lAutoSaveOnRemoveElement = value;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oControlEvent" })]
    public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual u;
        Vulcan.__Usual oControlEvent = ((a != null) && (a.Length > 0)) ? a[0] : default(Vulcan.__Usual);
        // The clicked control is read from the event's Control property; with no event it stays
        // null.
        Vulcan.VO.Control oThisControl = (Vulcan.VO.Control)((Vulcan.__Usual.ToObject(oControlEvent) == null) ? null : Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")));
        base.ButtonClick(oControlEvent);
        // A remove button deletes its group element cache's rows; only on success is the flat
        // window resized and notified.
        if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(oThisControl, "REMOVEGECBUTTON") == true))
        {
            RemoveGECButton oRemoveButton = (RemoveGECButton)oThisControl;
            if ((this.__RemoveGroupElementCache(oRemoveButton.GroupElementCache) == true))
            {
                this.oFlatWin.ResizeAndMove(this.nPosition);
                this.oFlatWin.GroupElementCacheRemoved(oRemoveButton.GroupElementCache);
            }
        }
        u = Vulcan.__Usual._NIL;
        return u;
    }

    public virtual bool DrawAddDynamicFieldButton {
        set {
            this.lDrawAddDynamicFieldButton = value;
        }
    }

    public virtual bool DrawAllHeaders {
        set {
            this.lDrawAllHeaders = value;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override void DrawControls(params Vulcan.__Usual[] a)
    {
        // Controls are drawn by the base class first; the heading is drawn afterwards because
        // __DrawFlagHeading scrolls existing content to make room.
        base.DrawControls();
        if ((((lDrawAllHeaders == true) 
                    || ((lDrawHeader == true) 
                    && (VulcanRTFuncs.Functions.ALen(oGUIElementCollection.GUIElements) != 0)))))
        {
            __DrawFlagHeading();
        }
        if ((this.nXOffetOfExpandedGUIElements != 0))
        {
            uint nRows;
            uint nCount;
            uint i;
            GUIElement oGUIElem;
            Vulcan.__Array aGUIElemCntr = oGUIElementCollection.GUIElements;
            nRows = VulcanRTFuncs.Functions.ALen(aGUIElemCntr);
            for (i = 1; (i <= nRows); i = checked(i + 1))
            {
                nCount = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aGUIElemCntr.__GetElement(checked(unchecked((int)i) - 1)));
                // The element to widen is the last one in the row, or the one before it when a
                // remove button takes the last place.
                if (((this.oDrawerProperties.GroupDrawerProperties.DrawRemoveButton == true) 
                            && (nCount > 1)))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElemCntr.__GetElement(new int[] { unchecked((int)i) - 1, checked((int)nCount - 2) }));
                }
                else
                {
                    if (((this.oDrawerProperties.GroupDrawerProperties.DrawRemoveButton == false) 
                                && (nCount != 0)))
                    {
                        oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElemCntr.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)nCount) - 1 }));
                    }
                    else
                    {
                        oGUIElem = null;
                    }
                }
                if (((VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTMULTILINE") == true) 
                            || (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oGUIElem), "GUIELEMENTTEXT") == true)))
                {
                    VulcanRTFuncs.Functions.AAdd(this.aExpandedTextGUIElements, Vulcan.__Usual.op_Implicit(oGUIElem));
                }
            }
        }
    }

    public virtual bool DrawHeader {
        set {
            this.lDrawHeader = value;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oEFCE" })]
    public override Vulcan.__Usual EditFocusChange(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual u;
        Vulcan.__Usual oEFCE = ((a != null) && (a.Length > 0)) ? a[0] : default(Vulcan.__Usual);
        // After the base handling, a control that gains focus is scrolled into view in the flat
        // window; losing focus changes nothing here.
        base.EditFocusChange(oEFCE);
        if ((VulcanRTFuncs.Functions.Empty(oEFCE) == false) 
                    && ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEFCE), "GotFocus") == true))
        {
            Vulcan.VO.Control oFocusControl = (Vulcan.VO.Control)Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oEFCE), "Control"));
            if ((VulcanRTFuncs.Functions.Empty(oFocusControl) == false))
            {
                this.oFlatWin.EnsureVisible(this.nPosition, new Vulcan.VO.BoundingBox(oFocusControl.Origin, oFocusControl.Size));
            }
        }
        u = Vulcan.__Usual._NIL;
        return u;
    }

    public virtual bool ExpandTextGUIElementeHeight {
        set {
            // Height expansion can only be turned on after a non-zero XOffetOfExpandedGUIElements,
            // so that offset has to be set first.
            if (((VulcanRTFuncs.Functions.Empty(this.nXOffetOfExpandedGUIElements) == true) 
                        && (value == true)))
            {
                Library.Functions.DebugOutput("ERROR - this can only be set when nXOffetOfExpandedGUIElements is > 0");
            }
            else
            {
                this.lExpandTextGUIElementeHeight = value;
            }
        }
    }

    public virtual Torvoza.Galtenix.Classes.FieldDataManager FieldDataManager {
        set {
            this.oFDM = value;
        }
    }

    public override bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
    {
        bool lReturn;
        // Height changes during loading are collected and applied in one pass when loading ends,
        // instead of moving every row on each change.
        this._CacheMoveMessages(true);
        bool lValue = base.Load(oFieldDataManager, lForceReload);
        this._CacheMoveMessages(false);
        lReturn = lValue;
        return lReturn;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { })]
    public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual u;
        // Always allows closing.
        u = true;
        return u;
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oME" })]
    public override Vulcan.__Usual MenuInit(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual u;
        Vulcan.__Usual oME = ((a != null) && (a.Length > 0)) ? a[0] : default(Vulcan.__Usual);
        // Menu initialisation is passed on to the owner window.
        VulcanRTFuncs.Functions.__InternalSend(this.Owner, "MenuInit", oME);
        u = Vulcan.__Usual._NIL;
        return u;
    }

    /// <summary>
    /// The cached group element caches not currently shown as rows; AddGroupElements removes from
    /// this list and __RemoveGroupElementCache adds back to it.
    /// </summary>
    public virtual Vulcan.__Array NotAddedGroupElementCaches {
        get {
            Vulcan.__Array aReturn;
            aReturn = this.aNotAddedGroupElementCaches;
            return aReturn;
        }
    }

    public override uint Position {
        get {
            uint nReturn;
            nReturn = this.nPosition;
            return nReturn;
        }
        set {
            this.nPosition = value;
        }
    }

    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oResizeEvent" })]
    public override Vulcan.__Usual Resize(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual u;
        Vulcan.__Usual oResizeEvent = ((a != null) && (a.Length > 0)) ? a[0] : default(Vulcan.__Usual);
        base.Resize(oResizeEvent);
        // Widens each registered text element to the canvas width minus its X origin and the
        // configured right margin.
        if ((this.nXOffetOfExpandedGUIElements != 0))
        {
            uint i;
            int nWidth;
            int nYSpace;
            int nHeight;
            uint nMaxElements = VulcanRTFuncs.Functions.ALen(aExpandedTextGUIElements);
            for (i = 1; (i <= nMaxElements); i = checked(i + 1))
            {
                GUIElement oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aExpandedTextGUIElements.__GetElement(checked(unchecked((int)i) - 1)));
                nWidth = (int)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.CanvasArea), "Width") - (Vulcan.__Usual)oGUIElem.Origin.X - (Vulcan.__Usual)this.nXOffetOfExpandedGUIElements);
                if ((this.lExpandTextGUIElementeHeight == true))
                {
                    // With height expansion on, the element also stretches down until its bottom
                    // edge is RowSpacing above the canvas bottom. E.g. origin Y 100, RowSpacing
                    // 10, height 20: nYSpace 90, height 110, origin Y 10.
                    nYSpace = checked((int)oGUIElem.Origin.Y - oDrawerProperties.RowSpacing);
                }
                else
                {
                    nYSpace = 0;
                }
                nHeight = checked((int)oGUIElem.Size.Height + nYSpace);
                // A negative height ends the pass at once, leaving the remaining registered
                // elements unchanged.
                if (nHeight < 0)
                {
                    u = Vulcan.__Usual._NIL;
                    return u;
                }
                oGUIElem.Size = new Vulcan.VO.Dimension(nWidth, nHeight);
                if ((lExpandTextGUIElementeHeight == true))
                {
                    oGUIElem.Origin = new Vulcan.VO.Point((int)oGUIElem.Origin.X, checked((int)oGUIElem.Origin.Y - nYSpace));
                }
            }
        }
        u = Vulcan.__Usual._NIL;
        return u;
    }

    public override void SetReadOnly(bool lValue)
    {
        uint nRow;
        uint nColumn;
        uint i;
        uint j;
        GUIElement oGUIElem;
        Vulcan.__Array aGUIElemCntr = oGUIElementCollection.GUIElements;
        // lIsReadOnly is read after base.SetReadOnly, which sets it; the add button is enabled or
        // disabled to match.
        base.SetReadOnly(lValue);
        if ((VulcanRTFuncs.Functions.Empty(oAddFieldPB) == false))
        {
            if ((lIsReadOnly == true))
            {
                this.oAddFieldPB.Disable();
            }
            else
            {
                this.oAddFieldPB.Enable();
            }
        }
        // In read-only mode every control takes the window's background; switching back to
        // editable does not restore the earlier backgrounds here.
        if ((lIsReadOnly == true))
        {
            nRow = VulcanRTFuncs.Functions.ALen(aGUIElemCntr);
            for (i = 1; (i <= nRow); i = checked(i + 1))
            {
                nColumn = VulcanRTFuncs.Functions.ALen((Vulcan.__Array)aGUIElemCntr.__GetElement(checked(unchecked((int)i) - 1)));
                for (j = 1; (j <= nColumn); j = checked(j + 1))
                {
                    oGUIElem = (GUIElement)Vulcan.__Usual.ToObject(aGUIElemCntr.__GetElement(new int[] { unchecked((int)i) - 1, unchecked((int)j) - 1 }));
                    oGUIElem.Control.Background = this.Background;
                }
            }
        }
    }

    public virtual uint XOffetOfExpandedGUIElements {
        set {
            this.nXOffetOfExpandedGUIElements = value;
        }
    }
}
