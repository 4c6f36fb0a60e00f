/*
 * Single-line edit for search fields. A key event with message 0x87 and wParam 13 is routed to the
 * owner's Search method when the owner has one. Gaining focus selects the whole text.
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
    public class SearchSLE : SingleLineEdit
    {
        public SearchSLE(params Vulcan.__Usual[] args) : base(args) { }

        // Methods
        [ClipperCallingConvention(new string[] { "oEvent" })]
        public override __Usual Dispatch(params __Usual[] uArgs)
        {
            __Usual oEvent = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            if (((Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)0x87u) && (Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)13u)) && Functions.IsMethod(__Usual.ToObject(this.Owner), "SEARCH"))
            {
                // The owner receives this control as its argument. Returning 1 skips the base
                // Dispatch, which handles every other event.
                Functions.Send(new __Usual[] { this.Owner, (__Usual)new __Symbol("SEARCH"), this });
                return (__Usual)1;
            }
            return base.Dispatch(new __Usual[] { oEvent });
        }

        [ClipperCallingConvention(new string[] { "oFCE" })]
        public override __Usual FocusChange(params __Usual[] uArgs)
        {
            __Usual oFCE = ((uArgs == null || 0 >= uArgs.Length) ? __Usual._NIL : uArgs[0]);
            // A selection from 0 to -1 covers the whole text; the base FocusChange is not called.
            if ((bool)Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus"))
            {
                ((Edit)this).Selection = (__Usual)new Selection(0, -1);
            }
            return __Usual._NIL;
        }
    }
}
