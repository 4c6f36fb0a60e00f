/*
 * Push button that, on Destroy, sends a BUTTONDESTROYED message with itself as argument to the
 * object set through the write-only ObjectToNotify property, then destroys itself through the base
 * class. If no object is set, or it lacks that method, a debug message is written instead and the
 * button is still destroyed.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

public class NotifyDestroyButton : PushButton
{
    protected object oObjectToNotify;

    public NotifyDestroyButton(params __Usual[] args) : base(args)
    {
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual Destroy(params __Usual[] args)
    {
        __Usual usResult;

        if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oObjectToNotify)) || !VulcanRTFuncs.Functions.IsMethod(oObjectToNotify, "BUTTONDESTROYED"))
        {
            Library.Functions.DebugOutput((__Usual)"ERROR - unable to send message. Empty object or no implementation of method 'ButtonDestroyed'", __Usual.op_Implicit((object)this), __Usual.op_Implicit(oObjectToNotify));
            usResult = base.Destroy();
        }
        else
        {
            // The message goes out before base.Destroy runs, so the receiver is called while the
            // button has not yet been destroyed by the base class.
            VulcanRTFuncs.Functions.Send(__Usual.op_Implicit(oObjectToNotify), (__Usual)new __Symbol("BUTTONDESTROYED"), __Usual.op_Implicit((object)this));
            usResult = base.Destroy();
        }

        return usResult;
    }

    public virtual object ObjectToNotify
    {
        set
        {
            oObjectToNotify = value;
        }
    }
}
