/*
 * Dialog for adding group elements to one of a flat flag window's panels. The constructor fills a
 * combo box with the FlatFlagSubWindow entries it is given and a multi-select list with the chosen
 * panel's not-yet-added elements. Changing the combo refills the list through __FillListBox.
 * OKButton, or a click in the list, copies the selected elements into GroupElementCaches and the
 * combo's panel into SelectedSubWin, then ends the dialog with 1; CancelButton ends it with 0 and
 * leaves both unset.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using global::System.Runtime.InteropServices;
    using global::Vulcan;
    using global::Vulcan.Internal;
    using global::Domain.DynGui;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class GroupElementCacheSelectorDialog : Vo.Library.ResizableDialog
    {
        /// <summary>
        /// VO's Init(oFlatWin, aSubWindows, nSelectSubWinIndex) as FlatFlagWindow.AddGroupElements makes it: the
        /// flag panels to add to (the heading panel left out), the one at the given place chosen (the first where
        /// none is given), and the list of its elements not yet shown (several can be picked; a click takes one),
        /// with OK and Cancel.
        /// </summary>
        public GroupElementCacheSelectorDialog(params Vulcan.__Usual[] args) : base(args[0], __Usual._NIL, true)
        {
            // args[1] must be an array; entries that are not FlatFlagSubWindow objects, such as a
            // heading panel, are skipped without taking up a combo row.
            __Array aSubWindows = (__Array)args[1];
            __Array aPanels = new __Array(new __Usual[0]);
            int nSelected = 0;
            for (int i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(aSubWindows); i++)
            {
                FlatFlagSubWindow oSubWin = __Usual.ToObject(aSubWindows.__GetElement(i - 1)) as FlatFlagSubWindow;
                if (oSubWin == null)
                {
                    continue;
                }
                VulcanRTFuncs.Functions.AAdd(aPanels, (__Usual)new __Array(new __Usual[] { oSubWin.FlagName, __Usual.op_Implicit(oSubWin) }));
                // The first panel found is chosen, and a numeric args[2] overrides it when it
                // matches the 1-based index in aSubWindows, not in aPanels. For example, for
                // {heading, A, B} and args[2] = 3, A first gets row 1 and then B sets row 2. If
                // args[2] points at a skipped entry, the first panel stays chosen.
                if (nSelected == 0 || (args.Length > 2 && VulcanRTFuncs.Functions.IsNumeric(args[2]) && (int)args[2] == i))
                {
                    nSelected = (int)VulcanRTFuncs.Functions.ALen(aPanels);
                }
            }
            Size = new Vulcan.VO.Dimension(400, 400);
            oCB = new Vulcan.VO.ComboBox(this, 100, new Vulcan.VO.Point(10, 360), new Vulcan.VO.Dimension(380, 200), 3);
            // Each combo row is a {FlagName, panel} pair, so the combo's Value is the panel object
            // itself.
            oCB.FillUsing(aPanels);
            oListBox = new Vulcan.VO.ListBox(this, 101, new Vulcan.VO.Point(10, 40), new Vulcan.VO.Dimension(380, 310), 2048);
            // With no valid panel, the combo and the list both stay empty.
            if (nSelected > 0)
            {
                oCB.SelectItem(nSelected);
                __FillListBox((FlatFlagSubWindow)__Usual.ToObject(((__Array)aPanels.__GetElement(nSelected - 1)).__GetElement(1)));
            }
            Vulcan.VO.PushButton oButton = new Vulcan.VO.PushButton(this, 1, new Vulcan.VO.Point(210, 9), new Vulcan.VO.Dimension(80, 20), "", 65537);
            // The hyperlabel names OKBUTTON and CANCELBUTTON match the OKButton and CancelButton
            // methods below.
            oButton.HyperLabel = new Vulcan.VO.HyperLabel(new __Symbol("OKBUTTON"), Languages.Language.GetLang("LANG_OK"));
            oButton = new Vulcan.VO.PushButton(this, 2, new Vulcan.VO.Point(300, 9), new Vulcan.VO.Dimension(80, 20), "", 65536);
            oButton.HyperLabel = new Vulcan.VO.HyperLabel(new __Symbol("CANCELBUTTON"), Languages.Language.GetLang("LANG_CANCEL"));
        }

        protected Vulcan.VO.ListBox oListBox;
        protected __Array aSelectedGroupElements;
        protected FlatFlagSubWindow oSelectedSubWin;
        protected Vulcan.VO.ComboBox oCB;

        public virtual void __FillListBox(FlatFlagSubWindow oSubWin)
        {
            __Array aNotAddedGroupElementCaches;
            __Array aFillarray;
            uint nLen;
            GroupElementCache oGE;
            string cString;

            // The list shows only elements the panel reports as not yet added, so elements already
            // shown cannot be picked twice.
            aNotAddedGroupElementCaches = oSubWin.NotAddedGroupElementCaches;
            aFillarray = new __Array(new __Usual[0]);

            nLen = VulcanRTFuncs.Functions.ALen(aNotAddedGroupElementCaches);
            for (uint i = 1; i <= nLen; i++)
            {
                oGE = (GroupElementCache)__Usual.ToObject(aNotAddedGroupElementCaches.__GetElement((int)i - 1));
                // A framed group with a label prefixes its elements, giving for example "Address:
                // Street"; other elements show their own label only.
                if (oGE.Group.IsFramed && !VulcanRTFuncs.Functions.Empty((__Usual)oGE.Group.Label))
                {
                    cString = oGE.Group.Label + ": ";
                }
                else
                {
                    cString = "";
                }
                // Each row stores the GroupElementCache as its value, and OKButton collects those
                // values.
                VulcanRTFuncs.Functions.AAdd(aFillarray, (__Usual)new __Array(new __Usual[] { cString + oGE.Label, __Usual.op_Implicit(oGE) }));
            }
            oListBox.FillUsing(aFillarray);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CancelButton(params __Usual[] paParams)
        {
            this.EndDialog(0);
        }

        /// <summary>
        /// Stays unset until OKButton has run.
        /// </summary>
        public virtual __Array GroupElementCaches
        {
            get { return aSelectedGroupElements; }
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxClick(params __Usual[] paParams)
        {
            __Usual oControlEvent = default(__Usual);
            Vulcan.VO.Control oControl = null;

            if (paParams != null && paParams.Length > 0)
            {
                oControlEvent = paParams[0];
            }
            if (__Usual.ToObject(oControlEvent) != null)
            {
                oControl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
            }

            base.ListBoxClick(oControlEvent);
            // A click in the list box, not in the combo, accepts the current selection and closes
            // the dialog at once.
            if ((object)oControl == (object)oListBox)
            {
                OKButton();
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] paParams)
        {
            __Usual oControlEvent = default(__Usual);
            Vulcan.VO.Control oMyControl = null;

            if (paParams != null && paParams.Length > 0)
            {
                oControlEvent = paParams[0];
            }
            if (__Usual.ToObject(oControlEvent) != null)
            {
                oMyControl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
            }

            base.ListBoxSelect(oControlEvent);

            // Only a change of the combo refills the list, which drops any selection made for the
            // previous panel.
            if ((object)oMyControl == (object)oCB)
            {
                __FillListBox((FlatFlagSubWindow)__Usual.ToObject(((Vulcan.VO.Control)oCB).Value));
            }

            return __Usual._NIL;
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void OKButton(params __Usual[] paParams)
        {
            int nCount;
            int nItem;
            Vulcan.VO.ListBox oBox;

            // The array is rebuilt on each OK, so it never holds selections from an earlier press.
            aSelectedGroupElements = new __Array(new __Usual[0]);
            oBox = this.oListBox;
            nCount = (int)oBox.SelectedCount;
            nItem = (int)oBox.FirstSelected();
            // SelectedCount bounds the walk through FirstSelected and NextSelected, so with none
            // selected the array stays empty but the dialog still ends with 1.
            for (int i = 1; i <= nCount; i++)
            {
                VulcanRTFuncs.Functions.AAdd(aSelectedGroupElements, oBox.GetItemValue(nItem));
                nItem = (int)oBox.NextSelected();
            }
            // The panel is read from the combo at OK time, so it matches the panel whose elements
            // were listed.
            oSelectedSubWin = (FlatFlagSubWindow)__Usual.ToObject(((Vulcan.VO.Control)oCB).Value);
            this.EndDialog(1);
        }

        public virtual FlatFlagSubWindow SelectedSubWin
        {
            get { return oSelectedSubWin; }
        }
    }
}
