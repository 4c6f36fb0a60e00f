/*
 * Shows one user-defined flag as a tab page of generated controls, lays them out, fills them from
 * a field data manager and writes edits back. DrawControls must run first: it builds one drawer
 * per group cache, arranges the groups in columns, replaces the GUI element collection and sets
 * lControlsDrawn. Until then Load and Save return true without doing anything, and focus events
 * are ignored. Load fills the elements while lFillingData is set, so the change events that
 * filling raises are not taken as user edits. Edit, list, date and button events go to
 * ControlValueHasChanged, which sets lHasChanged, marks elements and notifies the owner;
 * QueryClose then either saves or reloads.
 */
namespace Vo.ProjectLibrary
{
    using MarkType = Infrastructure.DynGUI.MarkType;
    using global::Library;
    using global::Infrastructure.DynGUI;
    using global::Integration.Office;
    using global::Languages;
    using global::Torvoza.Galtenix;
    using global::Torvoza.Galtenix.Classes;
    using global::Torvoza.Galtenix.ProjectLibrary;
    using global::Vo.Library;
    using Domain.DynGui;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;
    using VulcanVOWin32APILibrary;
    using static global::VulcanRTFuncs.Functions;
    using __Usual = global::Vulcan.__Usual;
    using __Array = global::Vulcan.__Array;
    using System.Runtime.InteropServices;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class DynamicFlagWindow : TabDialogPage
    {
    	/// <summary>
    	/// VO's Init (owner, project, flag cache[, drawer properties]) as its creators make it: the page of one
    	/// user-defined flag, drawn (DrawControls) with the given drawer properties or the default ones, its
    	/// field data got and saved under the flag's number, buttons appended to an empty list.
    	/// </summary>
    	public DynamicFlagWindow(params Vulcan.__Usual[] args) : base(args)
    	{
    		// args[1] is cast directly, so it must hold a Project; args[2] and args[3] are read
    		// with 'as', so a value of another type becomes null here.
    		this.oProject = (Project)__Usual.ToObject(args[1]);
    		// The Excel option windows pass neither a flag cache nor drawer properties; the report option windows
    		// (ReportViewWindow) pass their report and owner in those places.
    		this.oFlagCache = __Usual.ToObject(args[2]) as FlagCache;
    		// Without a fourth argument, or when it is not drawer properties, default properties
    		// are used, so oDrawerProperties is never null after construction.
    		this.oDrawerProperties = (args.Length > 3 ? __Usual.ToObject(args[3]) as TabWindowDrawerProperties : null) ?? new TabWindowDrawerProperties();
    		this.lNotifySelectedCon = this.oDrawerProperties.NotifySelectedControl;
    		// cFlagNo stays null when no flag cache was passed, and Load and Save then pass null
    		// as the flag number.
    		this.cFlagNo = this.oFlagCache?.FlagNo;
    		this.aButtons = new __Array(new __Usual[0]);
    		this.aNotAddedGroupElementCaches = new __Array(new __Usual[0]);
    	}
        // Methods
        public virtual void AppendButton(HyperLabel oHyperLabel, bool lShow)
        {
            PushButton button;
            // The count of buttons already added picks the slot, so buttons line up leftwards from
            // the right edge, 140 apart, each 120 wide. Example: on a page 800 wide the first
            // button goes to x 660 and the second to 520, both at y 10.
            uint num = ALen(this.aButtons);
            Point point = new Point(
                new __Usual[] { (IVarGet(__Usual.ToObject(this.Size), "Width") - (__Usual)(140 * (num + 1))), 10 });
            Dimension dimension = new Dimension(
                new __Usual[] { 120, 20 });
            button = new PushButton(
                new __Usual[] { this, -1, point, dimension });
            button.HyperLabel = oHyperLabel;
            button.OwnerAlignment = (__Usual)20608u;
            // A button left hidden can be shown later by ShowButton through its hyperlabel's
            // NameSym.
            if (lShow)
            {
                button.Show();
            }
            // Adding last keeps the array length equal to the slot index the next AppendButton
            // call uses.
            AAdd(this.aButtons, button);
        }
        /// <summary>
        /// Edits are ignored while Load or DrawControls fills data, or while the page is read-only.
        /// Otherwise it records lHasChanged and sends EDITED to an owner that has a NOTIFY method.
        /// When a field data manager is loaded and asks for marking, it marks the element as
        /// changed or unchanged. A changed element with a flag number also sends FLAGMARKED with
        /// that number.
        /// </summary>
        public virtual void ControlValueHasChanged(GUIElement oGE)
        {
            DynamicDerivedFieldDataCommon objectToTestObj;
            string flagNo = "";
            bool flag;
            if (!this.lFillingData)
            {
                flag = this.lIsReadOnly;
            }
            else
            {
                flag = true;
            }
            if (!flag)
            {
                this.lHasChanged = true;
                bool flag2;
                if (Empty(this.Owner))
                {
                    flag2 = false;
                }
                else
                {
                    flag2 = true;
                }
                if (flag2 ? IsMethod(__Usual.ToObject(this.Owner), "NOTIFY") : false)
                {
                    Send(
                        new __Usual[] { this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("EDITED") });
                }
                bool flag3;
                if (Empty(__Usual.op_Implicit(this.oFDM)))
                {
                    flag3 = false;
                }
                else
                {
                    flag3 = true;
                }
                // Marking needs a loaded manager with MarkElements set and a non-empty element;
                // without these only lHasChanged and the EDITED notice happen.
                if (((flag3 ? this.oFDM.MarkElements : false) ? !Empty(Vulcan.__Usual.op_Implicit(oGE)) : false))
                {
                    // Derived field data is compared with its standard value: an equal value, or
                    // both values empty, counts as unchanged. So typing the standard value back
                    // clears the mark. Other elements rely on their own HasChanged.
                    if (IsInstanceOfUsual(__Usual.op_Implicit(oGE.DynamicFieldData), "DYNAMICDERIVEDFIELDDATACOMMON"))
                    {
                        objectToTestObj = (DynamicDerivedFieldDataCommon)oGE.DynamicFieldData;
                        if ((objectToTestObj.StdValue == oGE.Value ? true : (Empty((__Usual)objectToTestObj.StdValue) ? Empty((__Usual)oGE.Value) : false)))
                        {
                            oGE._MarkElement(MarkType.None);
                        }
                        else
                        {
                            oGE._MarkElement(MarkType.Changed);
                            // Only a changed element's flag number is kept; an element with an
                            // empty FlagNo sends no FLAGMARKED.
                            flagNo = oGE.FlagNo;
                        }
                    }
                    else if (oGE.HasChanged)
                    {
                        oGE._MarkElement(MarkType.Changed);
                        flagNo = oGE.FlagNo;
                    }
                    else
                    {
                        oGE._MarkElement(MarkType.None);
                    }
                    bool flag5;
                    if (Empty((__Usual)flagNo))
                    {
                        flag5 = false;
                    }
                    else
                    {
                        flag5 = true;
                    }
                    if (flag5)
                    {
                        bool flag8;
                        if (Empty(this.Owner))
                        {
                            flag8 = false;
                        }
                        else
                        {
                            flag8 = true;
                        }
                        if (flag8 ? IsMethod(__Usual.ToObject(this.Owner), "NOTIFY") : false)
                        {
                            Send(
                                new __Usual[] { this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("FLAGMARKED"), (__Usual)flagNo });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Base handling runs first. Nothing is forwarded while data is being filled or when the
        /// event carries no control. Controls of class _RIGHTSLE are forwarded only when
        /// ValueChanged is set and a GUI element is found. Any other control is forwarded on every
        /// change, even when no element matches. The result is always NIL.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oCE" })]
        public override __Usual
            EditChange(params __Usual[] a)
        {
            __Usual p = global::Vulcan.__Usual._NIL;
            __Usual usual = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            base.EditChange(new __Usual[] { usual }
                );
            Control ce = (Control)__Usual.ToObject(IVarGet(__Usual.ToObject(usual), "Control"));
            bool flag;
            if ((this != global::Vulcan.__Usual._NIL) && (!this.lFillingData))
            {
                flag = ce != null;
            }
            else
            {
                flag = false;
            }
            if (flag)
            {
                GUIElement objectToTestObj =
                    this.oGUIElementCollection.GetGUIElementFromControl(ce);
                if (IsInstanceOf((object)ce, "_RIGHTSLE"))
                {
                    if ((bool)ce.ValueChanged)
                    {
                        bool flag2;
                        if (Empty(Vulcan.__Usual.op_Implicit(objectToTestObj)))
                        {
                            flag2 = false;
                        }
                        else
                        {
                            flag2 = true;
                        }
                        if (flag2)
                        {
                            this.ControlValueHasChanged(objectToTestObj);
                        }
                    }
                    return p;
                }
                this.ControlValueHasChanged(objectToTestObj);
            }
            return p;
        }
        /// <summary>
        /// The scrollbar helper exists only after DrawControls ran with lEnableScrollbars. With it
        /// the helper handles the event before the base does; without it the event goes straight to
        /// the base.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public override __Usual VerticalScroll(params __Usual[] a)
        {
            __Usual oScrollEvent = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            ScrollEvent objectToTestObj = (ScrollEvent)__Usual.ToObject(oScrollEvent);
            bool flag;
            if (Empty(Vulcan.__Usual.op_Implicit(this.oScrollBarHelper)))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            if (flag)
            {
                this.oScrollBarHelper.HandleVerticalScrollEvent(objectToTestObj);
            }
            return base.VerticalScroll(new __Usual[] { oScrollEvent });
        }

        /// <summary>
        /// After base handling, an event without a control returns NIL at once. A button that
        /// belongs to a GUI element acts through Click, and only a true result from Click is
        /// reported as a value change.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual
            ButtonClick(params __Usual[] a)
        {
            __Usual p = global::Vulcan.__Usual._NIL;
            __Usual oButtonEvent = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            base.ButtonClick(new __Usual[] { oButtonEvent }
                );
            Control ce = (Control)__Usual.ToObject(IVarGet(__Usual.ToObject(oButtonEvent), "Control"));
            if (Empty((__Usual)ce))
            {
                return global::Vulcan.__Usual._NIL;
            }
            GUIElement objectToTestObj = this.oGUIElementCollection.GetGUIElementFromControl(ce);
            bool flag;
            if (Empty(Vulcan.__Usual.op_Implicit(objectToTestObj)))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            if (flag &&
                objectToTestObj.Click(ce))
            {
                this.ControlValueHasChanged(objectToTestObj);
            }
            return p;
        }
        /// <summary>
        /// Only a control gaining focus counts, and only once controls are drawn, since the element
        /// collection is built by DrawControls. The owner gets SELECTEDCONTROLCHANGED with the
        /// element; losing focus sends nothing, and the base method is not called here.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oControlFocusChangeEvent" })]
        public override __Usual
            ControlFocusChange(params __Usual[] a)
        {
            __Usual p = global::Vulcan.__Usual._NIL;
            Control control2;
            GUIElement objectToTestObj;
            __Usual oControlFocusChangeEvent = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            if (!this.lControlsDrawn)
            {
                return global::Vulcan.__Usual._NIL;
            }
            if (Empty(oControlFocusChangeEvent))
            {
                return global::Vulcan.__Usual._NIL;
            }
            ControlFocusChangeEvent event2 = (ControlFocusChangeEvent)__Usual.ToObject(oControlFocusChangeEvent);
            if (event2.GotFocus)
            {
                control2 = (Control)event2.Control;
                objectToTestObj = this.oGUIElementCollection.GetGUIElementFromControl(control2);
                bool flag2;
                if (Empty(Vulcan.__Usual.op_Implicit(objectToTestObj)))
                {
                    flag2 = false;
                }
                else
                {
                    flag2 = true;
                }
                if (flag2)
                {
                    bool flag3;
                    if (Empty(this.Owner))
                    {
                        flag3 = false;
                    }
                    else
                    {
                        flag3 = true;
                    }
                    if (flag3 ? IsMethod(__Usual.ToObject(this.Owner), "NOTIFY") : false)
                    {
                        Send(
                            new __Usual[] { this.Owner, (__Usual)new __Symbol("NOTIFY"), (__Usual)new __Symbol("SELECTEDCONTROLCHANGED"), Vulcan.__Usual.op_Implicit(objectToTestObj) });
                    }
                }
            }
            return p;
        }

        /// <summary>
        /// Every date/time selection that carries a control is reported as a change; unlike
        /// ListBoxSelect there is no ValueChanged test.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oDE" })]
        public override __Usual DateTimeSelectionChanged(params __Usual[] a)
        {
            __Usual usual = global::Vulcan.__Usual._NIL;
            __Usual oDE = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            base.DateTimeSelectionChanged(new __Usual[] { oDE });
            if (!Empty(oDE) && !Empty(IVarGet(__Usual.ToObject(oDE), "Control")))
            {
                this.ControlValueHasChanged(this.oGUIElementCollection.GetGUIElementFromControl((Control)__Usual.ToObject(IVarGet(__Usual.ToObject(oDE), "Control"))));
            }
            return usual;
        }

        /// <summary>
        /// Reloads only when nothing is loaded yet, the manager is empty, its item differs from the
        /// loaded one, or lForceReload is set; otherwise it returns true at once. Example: two
        /// calls with the same item and false do the work once.
        /// </summary>
        public override unsafe
            bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            if ((Empty(__Usual.op_Implicit(this.oLoadedItem)) ||
                Empty(__Usual.op_Implicit(oFieldDataManager)) ||
                (this.oLoadedItem != oFieldDataManager.Item)) ||
                lForceReload)
            {
                // Before DrawControls there are no elements to fill, so true is returned and
                // nothing is stored; a later call loads the item.
                if (!this.lControlsDrawn)
                {
                    return true;
                }
                if (Empty(__Usual.op_Implicit(oFieldDataManager)))
                {
                    return false;
                }
                // Locking window updates hides the redraw of each control during filling; passing
                // null below releases the lock.
                if (this.lLockWindowDuringLoad)
                {
                    global::Library.Functions.ShowWaitCursor();
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(this.Handle());
                }
                this.oLoadedItem = oFieldDataManager.Item;
                this.oFDM = oFieldDataManager;
                // While lFillingData is set, ControlValueHasChanged ignores the change events that
                // filling raises. lHasChanged is cleared both before and after filling.
                this.lFillingData = true;
                this.oGUIElementCollection.ClearAll();
                this.lHasChanged = false;
                // Field data are fetched under this page's flag number. With a dynamic cache
                // filter set, a failed fill is not reported, and Load returns true either way.
                if (!this.oGUIElementCollection.LoadFromDynamicFieldData(
                    this.oFDM.Get(this.cFlagNo)))
                {
                    if (this.oDynamicCacheFilter == null)
                    {
                        global::Library.Functions.ErrorMsgBox("Unable to fill",
                            "Unable to find GUI element corresponding to data", (Window)this);
                    }
                }
                if (this.lLockWindowDuringLoad)
                {
                    global::Library.Functions.ShowNormalCursor();
                    VulcanVOWin32APILibrary.Functions.LockWindowUpdate(null);
                }
                this.lFillingData = false;
                this.lHasChanged = false;
                return true;
            }
            return true;
        }
        /// <summary>
        /// Lays out every group of the flag cache. Each inner list of Columns forms one column,
        /// drawn downwards from the canvas top, and columns are placed left to right unless
        /// DrawAllInFirstColumn stacks all groups in one. Columns is read directly, so the page
        /// needs a flag cache. A first pass over a column's groups measures them, so that in the
        /// second pass all groups of the column share one label width and one group width.
        /// </summary>
        [ClipperCallingConvention(new string[0])]
        public override void DrawControls(params __Usual[] a)
        {
            int num15 = 0;
            if (this.lLockWindowDuringLoad)
            {
                global::Library.Functions.ShowWaitCursor();
            }
            __Array array = new __Array(new __Usual[0]);
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num6 = 0;
            // num5 is the top y coordinate and num4 the current top. y falls as groups are drawn
            // downwards, and num4 goes back to num5 for each new column.
            int num5 = (int)(IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - (__Usual)this.oDrawerProperties.TopSpacing);
            int num4 = num5;
            int left = this.oDrawerProperties.LeftRightSpacing;
            this.lFillingData = true;
            int count = this.oFlagCache.Columns.Count;
            for (int j = 0; j <= (count - 1); j++)
            {
                // When all groups go into one column, the column height num2 and width num15 are
                // not reset, so they become totals over all groups.
                if (!this.oDrawerProperties.DrawAllInFirstColumn)
                {
                    num2 = 0;
                    num15 = 0;
                }
                int num7 = this.oFlagCache.Columns[j].Count;
                uint num8 = 0;
                uint num9 = 0;
                uint num10 = 0;
                __Array array2 = new __Array(new __Usual[0]);
                DrawerProperties drawerProperties;
                for (int k = 0; k <= (num7 - 1); k++)
                {
                    GroupCache groupCache = this.oFlagCache.Columns[j][k];
                    // Each group gets its own copy of the group drawer properties, so the width
                    // settings made below do not change the shared template.
                    drawerProperties = this.oDrawerProperties.GroupDrawerProperties.Copy();
                    DynamicGUIDrawer drawer = new DynamicGUIDrawer(
                        new __Usual[] { Vulcan.__Usual.op_Implicit(drawerProperties) });
                    // In data-only mode the drawer gets the field data manager, and the group
                    // element caches it left out are collected in aNotAddedGroupElementCaches.
                    if (this.lDrawOnlyData)
                    {
                        drawer.AddGroupCacheOnlyData(groupCache, this.oFDM, this.oDynamicCacheFilter, this);
                        global::Library.Functions.AAppend(this.aNotAddedGroupElementCaches, drawer.NotAddedGroupElementCaches);
                    }
                    else
                    {
                        drawer.AddGroupCache(groupCache, this.oDynamicCacheFilter, this, false, false);
                    }
                    // Over all groups of this column, num8 is the widest label, num9 the widest
                    // element without a label and num10 the widest element beside a label.
                    num8 = (uint)Max((__Usual)num8, (__Usual)drawer.GetMaxLabelWidth(this));
                    num9 = (uint)Max((__Usual)num9, (__Usual)drawer.GetMaxElemsWidthNoLabel(this));
                    num10 = (uint)Max((__Usual)num10, (__Usual)drawer.GetMaxElemsWidthHasLabel(this));
                    AAdd(array2, Vulcan.__Usual.op_Implicit(drawer));
                }
                // The common group width fits a label plus its widest element, or the widest
                // unlabeled element. Example: label 80, labeled element 150, unlabeled element 200
                // give max(230, 200) = 230.
                uint num12 = num8 + num10;
                num12 = (uint)Max((__Usual)num12, (__Usual)num9);
                bool flag = false;
                for (int k = 1; k <= num7; k++)
                {
                    DynamicGUIDrawer objectToTestObj = (DynamicGUIDrawer)__Usual.ToObject(array2.__GetElement(k - 1));
                    // Groups that produced no element are skipped, so they take no space and add
                    // no row spacing.
                    if (ALen(objectToTestObj.GUIElements) != 0)
                    {
                        drawerProperties = objectToTestObj.DrawerProperties;
                        if (this.oDrawerProperties.AlignGroupsToMaxLabel)
                        {
                            // A zero label width leaves ColumnWidth as copied from the template.
                            if (num8 != 0)
                            {
                                drawerProperties.ColumnWidth = new __Array(
                                    new __Usual[] { (__Usual)num8 });
                            }
                            drawerProperties.GroupWidth = (int)num12;
                        }
                        int num13 = left;
                        // A borderless group is moved right by BorderPadding, and flag records
                        // this so the next column can be shifted afterwards.
                        if (!drawerProperties.DrawBorder)
                        {
                            num13 += drawerProperties.BorderPadding;
                            flag = true;
                        }
                        objectToTestObj.DrawerProperties = drawerProperties;
                        BoundingBox box = objectToTestObj.Draw(
                            new __Usual[] { this, new Point(
                                new __Usual[] { num13, num4 }), 1, new __Array(
                                    new __Usual[] { 2 }) });
                        global::Library.Functions.AAppend(array, objectToTestObj.GUIElements);
                        // Only a positive height moves the next group down and counts as a row, by
                        // the height plus RowSpacing. Example: top 592, group 120 high, spacing 5:
                        // the next group starts at 467.
                        num15 = (int)Max((__Usual)num15, box.Width);
                        num2 = (int)((__Usual)num2 + ((box.Height > 0) ? box.Height : (__Usual)0));
                        if (box.Height > 0)
                        {
                            num4 = (int)((__Usual)num4 - (box.Height + this.oDrawerProperties.RowSpacing));
                            num6++;
                        }
                    }
                }
                // If any group in the column was borderless, the next column moves right by twice
                // the template's BorderPadding.
                if (flag)
                {
                    left += this.oDrawerProperties.GroupDrawerProperties.BorderPadding * 2;
                }
                // Example: columns 300 and 250 wide, LeftRightSpacing 10, ColumnSpacing 20, no
                // borderless groups: the first column starts at x 10 and the second at 330.
                if (!this.oDrawerProperties.DrawAllInFirstColumn)
                {
                    left += num15 + this.oDrawerProperties.ColumnSpacing;
                    num += num15;
                    num4 = num5;
                }
                // num3 keeps the height of the tallest column.
                if (num2 > num3)
                {
                    num3 = num2;
                }
            }
            // The total drawn width is the single column width, or the sum of the column widths
            // plus the spacing between them. Example: widths 300 and 250 with spacing 20 give 570.
            num = this.oDrawerProperties.DrawAllInFirstColumn ? num15 : (num + ((count > 1) ? (this.oDrawerProperties.ColumnSpacing * (count - 1)) : 0));

            // The collection is replaced, so elements from an earlier draw are no longer reached
            // through it.
            this.oGUIElementCollection = new GUIElementCollection(array);
            if (num3 == 0)
            {
                this.oDrawSize = new Dimension(new __Usual[] { 0, 0 });
            }
            else
            {
                // The width adds side margins; the height adds top and bottom spacing and one
                // RowSpacing for each counted row after the first, with num6 counted over all
                // columns. Example: width 570 with margins 10 gives 590; height 400, TopSpacing 8,
                // three rows, spacing 5 give 426.
                this.oDrawSize = new Dimension(
                    new __Usual[] { (num + (2 * this.oDrawerProperties.LeftRightSpacing)), ((num3 + (2 * this.oDrawerProperties.TopSpacing)) + ((num6 > 1) ? ((num6 - 1) * this.oDrawerProperties.RowSpacing) : 0)) });
            }
            if (!this.lNotifySelectedCon)
            {
                this.oGUIElementCollection.UpdateEnableDisableByControls();
            }
            // lControlsDrawn is set before the collection gets the read-only state, so a state set
            // by SetReadOnly before drawing is applied here, and later SetReadOnly calls reach the
            // collection directly.
            this.lControlsDrawn = true;
            this.oGUIElementCollection.SetReadOnly(this.lIsReadOnly);
            if (this.lLockWindowDuringLoad)
            {
                global::Library.Functions.ShowNormalCursor();
            }
            this.lFillingData = false;
            // The origin is the lower-left corner of the drawn area, whose y equals the canvas
            // height minus the draw height. Example: canvas 600, TopSpacing 8, height 426 give 592
            // - 426 + 8 = 174.
            this.oDrawOrigin = new Point(
                new __Usual[] { this.oDrawerProperties.LeftRightSpacing, ((num5 - this.oDrawSize.Height) + this.oDrawerProperties.TopSpacing) });
            if (this.lEnableScrollbars)
            {
                // The scrollbars are sized against the full draw size. The scroll and resize
                // handlers act only once this helper exists.
                this.oScrollBarHelper = new ScrollBarHelper(this, this.oDrawSize);
                this.oScrollBarHelper.EnableScrollBars();
            }
        }
        /// <summary>
        /// The writer is cast to WordWriter, and every element of the collection is written under
        /// the page caption with the project. The result is always true.
        /// </summary>
        public override bool DoExport2Word(Vo.Library.WordListWriter oWriter, int nHeaderStyle)
        {
            WordWriter writer = (WordWriter)oWriter;
            writer.WriteGUIElements(this.oGUIElementCollection.GUIElements,
                (string)this.Caption, this.oProject);
            return true;
        }

        /// <summary>
        /// Unlike the scroll handlers, base resizing runs before the helper adjusts the scrollbars;
        /// the result is always NIL.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oResizeEvent" })]
        public override __Usual Resize(params __Usual[] a)
        {
            __Usual p = global::Vulcan.__Usual._NIL;
            __Usual oResizeEvent = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            ResizeEvent objectToTestObj = (ResizeEvent)__Usual.ToObject(oResizeEvent);
            base.Resize(new __Usual[] { oResizeEvent });
            bool flag;
            if (Empty(Vulcan.__Usual.op_Implicit(this.oScrollBarHelper)))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            if (flag)
            {
                this.oScrollBarHelper.HandleReSizeEvent(objectToTestObj);
            }
            return p;
        }

        /// <summary>
        /// Same order as VerticalScroll: the helper first, if the page was drawn with scrollbars,
        /// then the base result is returned.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public override __Usual HorizontalScroll(params __Usual[] a)
        {
            __Usual oScrollEvent = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            ScrollEvent objectToTestObj = (ScrollEvent)__Usual.ToObject(oScrollEvent);
            bool flag;
            if (Empty(Vulcan.__Usual.op_Implicit(this.oScrollBarHelper)))
            {
                flag = false;
            }
            else
            {
                flag = true;
            }
            if (flag)
            {
                this.oScrollBarHelper.HandleHorizontalScrollEvent(objectToTestObj);
            }
            return base.HorizontalScroll(new __Usual[] { oScrollEvent });
        }

        /// <summary>
        /// Never vetoes closing, since the result is always true. With unsaved edits the user is
        /// asked whether to save. A No answer, or an item that is a deleted record, forces a reload
        /// of the item, which drops the edits.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual QueryClose(params __Usual[] a)
        {
            if (this.lHasChanged)
            {
                bool flag;
                if (Empty(__Usual.op_Implicit(this.oFDM)) || Empty(__Usual.op_Implicit(this.oFDM.Item)))
                {
                    flag = false;
                }
                else
                {
                    flag = ((DBRecord)this.oFDM.Item).IsDeleted;
                }
                if (!flag && global::Library.Functions.YesNoBox(Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Language.GetLang("LANG_DATA_CHANGED_DESC"), (Window)this))
                {
                    // The result of Save is not checked, so closing goes on even when saving
                    // fails.
                    this.Save();
                }
                else
                {
                    this.Load(this.oFDM, true);
                }
            }
            return true;
        }

        // Properties
        public virtual bool DrawOnlyElementsWithData { set { this.lDrawOnlyData = value; } }
        /// <summary>
        /// Set by DrawControls, and (0,0) when no group had any height.
        /// </summary>
        public virtual Dimension DrawSize { get { return this.oDrawSize; } set { this.oDrawSize = value; } }
        /// <summary>
        /// The filter is passed to every drawer in DrawControls; when set, it stops Load from
        /// showing its unable-to-fill message.
        /// </summary>
        public virtual IDynamicCacheFilter DynamicCacheFilter { set { this.oDynamicCacheFilter = value; } }
        /// <summary>
        /// Starts a new writer, fills it through DoExport2Excel and shows it only on success; a
        /// failed start or export returns false and nothing is shown.
        /// </summary>
        public override bool Export2Excel()
        {
            ExcelWriter writer = new ExcelWriter();
            if (!writer.Start())
            {
                return false;
            }
            if (!this.DoExport2Excel(writer, 14))
            {
                return false;
            }
            writer.Show();
            return true;
        }

        /// <summary>
        /// An Excel wrapper error is shown to the user in an error box and turned into false; other
        /// exceptions propagate to the caller.
        /// </summary>
        public override bool DoExport2Excel(Vo.Library.ExcelListWriter oWriter, int nHeaderStyle)
        {
            try
            {
                ExcelWriter writer = (ExcelWriter)oWriter;
                writer.WriteGUIElements(
                    this.oGUIElementCollection.GUIElements,
                    (string)this.Caption, this.oProject);
            }
            catch (ExcelWrapperException exception)
            {
                new ErrorBox(new __Usual[] { global::Vulcan.__Usual._NIL, exception.Message }).Show();
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same sequence as Export2Excel with a Word writer: start, export, then show only on
        /// success.
        /// </summary>
        public override bool Export2Word()
        {
            WordWriter writer = new WordWriter();
            if (!writer.Start())
            {
                return false;
            }
            if (!this.DoExport2Word(writer, 0))
            {
                return false;
            }
            writer.Show();
            return true;
        }
        /// <summary>
        /// Null when the page was constructed without a flag cache.
        /// </summary>
        public virtual string FlagNo { get { return this.cFlagNo; } }
        public virtual GUIElementCollection GUIElementCollection { get { return this.oGUIElementCollection; } }
        /// <summary>
        /// True after a user edit; Load and a successful Save clear it.
        /// </summary>
        public override bool HasChanged { get { return this.lHasChanged; } }
        public virtual bool IsReadOnly { get { return this.lIsReadOnly; } }
        /// <summary>
        /// After base handling, only a selection whose control reports ValueChanged is passed on as
        /// an edit.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oCE" })]
        public override __Usual
            ListBoxSelect(params __Usual[] a)
        {
            __Usual p = global::Vulcan.__Usual._NIL;
            __Usual oCE = (a != null && a.Length > 0) ? a[0] : global::Vulcan.__Usual._NIL;
            base.ListBoxSelect(new __Usual[] { oCE });
            if (!Empty(oCE) && !Empty(IVarGet(__Usual.ToObject(oCE), "Control")) &&
                (bool)IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(oCE), "Control")), "ValueChanged"))
            {
                this.ControlValueHasChanged(this.oGUIElementCollection.GetGUIElementFromControl((Control)__Usual.ToObject(IVarGet(__Usual.ToObject(oCE), "Control"))));
            }
            return p;
        }

        /// <summary>
        /// Returns true without writing when nothing is drawn or the page is read-only. Otherwise
        /// the element values go into the manager and are saved under the flag number. lHasChanged
        /// is cleared only on success, so after a failed save QueryClose still prompts.
        /// </summary>
        [ClipperCallingConvention(new string[0])]
        public override bool
            Save(params __Usual[] a)
        {
            int num;
            if (!this.lControlsDrawn)
            {
                num = 1;
            }
            else
            {
                num = 0;
            }
            bool flag;
            if ((num != 0) || this.lIsReadOnly)
            {
                flag = true;
            }
            else if (Empty(__Usual.op_Implicit(this.oFDM)))
            {
                global::Library.Functions.ErrorMsgBox("Save document", "DynamicFlagWindow:Save() - unable to save using empty field data manager.", (Window)this);
                flag = false;
            }
            else
            {
                this.oGUIElementCollection.SaveToManager(this.oFDM);
                flag = this.oFDM.Save(this.cFlagNo);
                if (flag)
                {
                    this.lHasChanged = false;
                }
            }
            return flag;
        }

        /// <summary>
        /// Does nothing when the drawer properties ask to notify the selected control. Otherwise it
        /// uses the collection directly, so DrawControls must have run.
        /// </summary>
        [ClipperCallingConvention(new string[0])]
        public override void SetFirstTabControl(params __Usual[] a)
        {
            if (!this.lNotifySelectedCon)
            {
                this.oGUIElementCollection.SetFirstTabControl(new __Usual[0]);
            }
        }

        /// <summary>
        /// A disabled flag cache forces read-only whatever value is asked for. Before drawing only
        /// the field is set, and DrawControls applies it.
        /// </summary>
        public override void SetReadOnly(bool lValue)
        {
            if (!this.oFlagCache.Enabled)
            {
                lValue = true;
            }
            this.lIsReadOnly = lValue;
            if (this.lControlsDrawn)
            {
                this.oGUIElementCollection.SetReadOnly(lValue);
            }
        }

        /// <summary>
        /// Shows or hides every button whose hyperlabel NameSym equals the symbol. Several matches
        /// are all changed; no match does nothing.
        /// </summary>
        public virtual void ShowButton(__Symbol sButtonSymbol, bool lShow)
        {
            PushButton button;
            uint count = ALen(this.aButtons);
            for (uint i = 1; i <= count; i++)
            {
                button = (PushButton)__Usual.ToObject(this.aButtons.__GetElement((int)i - 1));
                if (IVarGet(__Usual.ToObject(button.HyperLabel), "NameSym") == (__Usual)sButtonSymbol)
                {
                    if (lShow)
                    {
                        button.Show();
                    }
                    else
                    {
                        button.Hide();
                    }
                }
            }
        }

        // Fields
        protected __Array aButtons;
        /// <summary>
        /// Filled only by data-only draws, and each such draw appends to it.
        /// </summary>
        protected __Array aNotAddedGroupElementCaches;
        protected TabWindowDrawerProperties oDrawerProperties;
        protected FieldDataManager oFDM;
        protected FlagCache oFlagCache;
        protected GUIElementCollection oGUIElementCollection;
        protected Dimension oDrawSize;
        protected Point oDrawOrigin;
        /// <summary>
        /// The item of the last load, which Load compares to skip reloading the same item.
        /// </summary>
        protected DBItem oLoadedItem;
        protected Project oProject;
        protected IDynamicCacheFilter oDynamicCacheFilter;
        protected object oMouseControl;
        private ScrollBarHelper oScrollBarHelper;
        protected string cFlagNo;
        /// <summary>
        /// Set through DrawOnlyElementsWithData and read by the next DrawControls.
        /// </summary>
        protected bool lDrawOnlyData;
        /// <summary>
        /// When true, DrawControls creates the scrollbar helper.
        /// </summary>
        protected bool lEnableScrollbars;
        /// <summary>
        /// True while DrawControls or Load sets values, so that change events are not taken as user
        /// edits.
        /// </summary>
        protected bool lFillingData;
        protected bool lHasChanged;
        protected bool lInProgress;
        protected bool lIsReadOnly;
        /// <summary>
        /// Shows a wait cursor while drawing and loading, and locks window updates while loading.
        /// </summary>
        protected bool lLockWindowDuringLoad;
        /// <summary>
        /// Taken from the drawer properties. When true, DrawControls skips the enable/disable
        /// update and SetFirstTabControl does nothing.
        /// </summary>
        protected bool lNotifySelectedCon;
    }
}
