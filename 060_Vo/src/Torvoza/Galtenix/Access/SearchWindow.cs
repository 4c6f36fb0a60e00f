/*
 * Single-line edits that start a search in a window when Enter is pressed. SearchSingleLineEdit
 * watches its events for the release of the Enter key and calls ProcessEnter. ProcessEnter sends
 * SEARCH with the current text to the owner, but only if the owner has such a method.
 * OneBandSearchSLE sends it to the object in oOwnerWindow instead. Both return 1 from ProcessEnter
 * whether or not a search was sent.
 */
using Vulcan;

namespace Torvoza.Galtenix.Access
{
    public class OneBandSearchSLE : SearchSingleLineEdit
        {
        	public OneBandSearchSLE(params Vulcan.__Usual[] args) : base(args) { }
            /// <summary>
            /// The object that receives SEARCH in this subclass instead of Owner; if it has no
            /// SEARCH method, nothing is sent.
            /// </summary>
            protected object oOwnerWindow;
            protected uint dwLastMessage;
        
            [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
            public override int ProcessEnter(params __Usual[] args) 
            {
                if (VulcanRTFuncs.Functions.IsMethod(oOwnerWindow, "SEARCH"))
                {
                    __Usual oOwner = __Usual.op_Implicit(oOwnerWindow);
                    VulcanRTFuncs.Functions.Send(new __Usual[] { oOwner, (__Usual) new __Symbol("SEARCH"), this.TextValue });
                }

                return 1;
            }
        }

    public class SearchSingleLineEdit : rightSLE
        {
        	public SearchSingleLineEdit(params Vulcan.__Usual[] args) : base(args) { }
            /// <summary>
            /// Compared with the event's Message and wParam to detect the Enter key being released.
            /// </summary>
            private const uint WM_KEYUP = 0x0101;
            private const uint VK_RETURN = 0x0D;

            [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
            public override __Usual Dispatch(params __Usual[] args)
            {
                __Usual oEvent = default(__Usual);
                if (args != null && args.Length > 0)
                {
                    oEvent = args[0];
                }

                // search when the enter key is released
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual) WM_KEYUP &&
                    VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual) VK_RETURN)
                {
                    // Fires on key-up only, so one press of Enter starts one search.
                    ProcessEnter();
                }

                // The event is always passed on, so normal edit handling still happens after a
                // search.
                return base.Dispatch(oEvent);
            }

            [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
            public override int ProcessEnter(params __Usual[] args)
            {
                // Late-bound call: the owner is checked for a SEARCH method, then called by symbol
                // with the edit's text as its only argument.
                if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "SEARCH"))
                {
                    VulcanRTFuncs.Functions.Send(new __Usual[] { this.Owner, (__Usual) new __Symbol("SEARCH"), this.TextValue });
                }

                return 1;
            }
        }
}
