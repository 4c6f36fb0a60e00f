/*
 * Extends a single-line edit so that a dispatched event with Message 135 and wParam 13 calls the
 * owner's SEARCH method, passing this control. This happens only when the owner has that method,
 * and otherwise normal dispatch handles the event. On gaining focus the control resets its
 * selection.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class SearchSLE : SingleLineEdit
{
	public SearchSLE(params __Usual[] args) : base(args) { }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual Dispatch(params __Usual[] a) 
    {
        __Usual rest;
        __Usual oEvent = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oEvent = a[0];
        }

        // All three conditions must hold. Any other event, or an owner without SEARCH, falls
        // through to base.Dispatch.
        if (Functions.IVarGet(__Usual.ToObject(oEvent),"Message") == (__Usual)135u && Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)13u && Functions.IsMethod(__Usual.ToObject(this.Owner),"SEARCH"))
        {
            Functions.Send(this.Owner, new __Symbol("SEARCH"),this);
            // Returns 1 in place of the base dispatch result, since the base method is not called
            // for this event.
            rest = 1;
        }
        else
        {
            rest = base.Dispatch(oEvent);
        }
        return rest;
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[] { "oFCE" })]
    public override __Usual FocusChange(params __Usual[] a) 
    {
        __Usual rest;
        __Usual oFCE = default(__Usual);
        if (a != null && a.Length > 0)
        {
            oFCE = a[0];
        }

        if ((bool)Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus"))
        {
            // Each time focus arrives the selection is set to start 0, end -1. Losing focus
            // changes nothing.
            this.Selection = new Selection(0, -1);
        }
        rest = __Usual._NIL;
        return rest;
	}
}
