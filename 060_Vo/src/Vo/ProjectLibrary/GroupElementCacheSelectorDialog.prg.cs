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
        public GroupElementCacheSelectorDialog(params Vulcan.__Usual[] args) : base(args) { }

        protected Vulcan.VO.ListBox oListBox;
        protected __Array aSelectedGroupElements;
        protected FlatFlagSubWindow oSelectedSubWin;
        protected Vulcan.VO.ComboBox oCB;

        /// <summary>
        /// Rebuilds the list from the sub-window's not-added elements. Each row is {display text,
        /// GroupElementCache}, so GetItemValue returns the cache object and not the text.
        /// </summary>
        public virtual void __FillListBox(FlatFlagSubWindow oSubWin)
        {
            __Array aNotAddedGroupElementCaches;
            __Array aFillarray;
            uint nLen;
            GroupElementCache oGE;
            string cString;

            aNotAddedGroupElementCaches = oSubWin.NotAddedGroupElementCaches;
            aFillarray = new __Array(new __Usual[0]);

            nLen = VulcanRTFuncs.Functions.ALen(aNotAddedGroupElementCaches);
            for (uint i = 1; i <= nLen; i++)
            {
                oGE = (GroupElementCache)__Usual.ToObject(aNotAddedGroupElementCaches.__GetElement((int)i - 1));
                // The group label is shown as a prefix only for framed groups with a label, e.g.
                // "Walls: Paint". Otherwise the element label appears alone.
                if (oGE.Group.IsFramed && !VulcanRTFuncs.Functions.Empty((__Usual)oGE.Group.Label))
                {
                    cString = oGE.Group.Label + ": ";
                }
                else
                {
                    cString = "";
                }
                VulcanRTFuncs.Functions.AAdd(aFillarray, (__Usual)new __Array(new __Usual[] { cString + oGE.Label, __Usual.op_Implicit(oGE) }));
            }
            oListBox.FillUsing(aFillarray);
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void CancelButton(params __Usual[] paParams)
        {
            this.EndDialog(0);
        }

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
            // An event without a control leaves oControl null, so the comparison below fails and
            // nothing is confirmed.
            if (__Usual.ToObject(oControlEvent) != null)
            {
                oControl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
            }

            base.ListBoxClick(oControlEvent);
            // Clicking the list confirms at once, as if OK had been pressed.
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

            // Changing the sub-window combo refills the list for that sub-window. Earlier
            // selections are dropped with the old rows.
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

            // The result is rebuilt from scratch, so an empty selection yields an empty array and
            // not the previous result.
            aSelectedGroupElements = new __Array(new __Usual[0]);
            oBox = this.oListBox;
            nCount = (int)oBox.SelectedCount;
            nItem = (int)oBox.FirstSelected();
            // Selected items are walked through FirstSelected/NextSelected, with exactly
            // SelectedCount steps.
            for (int i = 1; i <= nCount; i++)
            {
                VulcanRTFuncs.Functions.AAdd(aSelectedGroupElements, oBox.GetItemValue(nItem));
                nItem = (int)oBox.NextSelected();
            }
            oSelectedSubWin = (FlatFlagSubWindow)__Usual.ToObject(((Vulcan.VO.Control)oCB).Value);
            this.EndDialog(1);
        }

        public virtual FlatFlagSubWindow SelectedSubWin
        {
            get { return oSelectedSubWin; }
        }
    }
}
