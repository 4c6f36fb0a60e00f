/*
 * Extends the tab control in three ways: appending a tab also copies its caption to the page,
 * gaining focus passes focus on to the selected page, and tabs can be looked up, renamed and all
 * selected by position. Positions index aPages, whose rows hold each tab's symbol in the first
 * column.
 */
namespace Vo.Library
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Runtime.InteropServices;
    using global::System.Text;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class MyTabControl : Vulcan.VO.TabControl
    {
        public MyTabControl(params Vulcan.__Usual[] args) : base(args) { }

        // Methods
        [ClipperCallingConvention(new string[] { "symTabName", "cCaption", "xPage", "nImage" })]
        public override __Usual AppendTab(params __Usual[] uArgs)
        {
            // Missing arguments become NIL before the base call.
            __Usual symTabName = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            __Usual cCaption = ((uArgs == null || 1 >= uArgs.Length) ? __Usual._NIL : uArgs[1]);
            __Usual xPage = ((uArgs == null || 2 >= uArgs.Length) ? __Usual._NIL : uArgs[2]);
            __Usual nImage = ((uArgs == null || 3 >= uArgs.Length) ? __Usual._NIL : uArgs[3]);
            bool tabpage = (bool) base.AppendTab(new __Usual[] { symTabName, cCaption, xPage, nImage });
            // After the base has added the tab, the page gets cCaption only if it is an object
            // with an assignable Caption.
            if (!Functions.Empty(xPage) && Functions.IsAssign(__Usual.ToObject(xPage), "CAPTION"))
            {
                Functions.IVarPut(__Usual.ToObject(xPage), "Caption", cCaption);
            }
            return (__Usual)tabpage;
        }

        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual FocusChange(params __Usual[] uArgs)
        {
            __Usual oEvent = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            // On gaining focus the selected page is told to take it; the base FocusChange is not
            // called in either case.
            if ((bool)Functions.IVarGet(__Usual.ToObject(oEvent), "GotFocus"))
            {
                Functions.__InternalSend(this.SelectedTabPage, "SetFocus", new __Usual[0]);
            }
            return __Usual._NIL;
        }

        public override __Symbol GetTabPageSymName(int nIndex)
        {
            // nIndex is 1-based. Past the last tab, a symbol built from a null string is returned.
            if (nIndex > (int)Functions.ALen(this.aPages))
            {
                return new __Symbol((string)null);
            }
            return (__Symbol) this.aPages.__GetElement(new int[] { nIndex - 1, 0 });
        }

        /// <summary>
        /// Sets the caption of the tab at nTab, counted from 0 in the order the tabs were appended.
        /// </summary>
        public virtual void ChangeTabCaption(string cCaption, int nTab)
        {
            this.SetCaption(this.GetTabPageSymName(nTab + 1), cCaption);
        }

        public override void SelectAll()
        {
            // Selects tabs 1 to ALen(aPages) in order, using each row's symbol.
            uint tabNumber = 1;
            while (tabNumber <= Functions.ALen(this.aPages))
            {
                this.SelectTab(new __Usual[] { this.aPages.__GetElement(new int[] { (int)tabNumber - 1, 0 }) });
                tabNumber = tabNumber + 1;
            }
        }
    }
}
