/// <summary>
/// A vertical spinner that forwards its changes to its client control. When message 1127 arrives
/// with a positive lParam, it calls the client's UpdateFromSpinner with that lParam as the new
/// position. The lIndispatch flag blocks re-entry while that call runs. For a date-typed client it
/// reports the message as handled.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class _VerticalSpinner : Vulcan.VO.VerticalSpinner {
    public _VerticalSpinner(params Vulcan.__Usual[] args) : base(args) { }

    protected int nOldParam;
    protected bool lIndispatch;
    [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oE" })]
    public override Vulcan.__Usual Dispatch(params Vulcan.__Usual[] args) {
        Vulcan.__Usual oE = default;
        if (args != null && args.Length > 0) {
            oE = args[0];
        }
        // Ignored while a forward is already running, so changes the client makes to the spinner
        // during UpdateFromSpinner are not sent back.
        if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "Message") == (Vulcan.__Usual)1127u && !lIndispatch) {
            if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "lParam") > (Vulcan.__Usual)0) {
                if (this.Client != new Vulcan.__Usual((object)null)) {
                    if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Client), "UPDATEFROMSPINNER")) {
                        lIndispatch = true;
                        Vulcan.__Usual[] sendArgs = new Vulcan.__Usual[] { VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oE), "lParam") };
                        VulcanRTFuncs.Functions.__InternalSend(this.Client, "UpdateFromSpinner", sendArgs);
                        lIndispatch = false;
                    }
                    // If the client's value has type code 2, this returns 1 and skips the base
                    // handling.
                    if (VulcanRTFuncs.Functions.UsualType(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Client), "Value")) == 2u) {
                        return (Vulcan.__Usual)1;
                    }
                }
            }
        }
        return base.Dispatch(new Vulcan.__Usual[] { oE });
    }
}
