/*
 * Push button that, in Destroy, sends BUTTONDESTROYED with itself to the object set through the
 * write-only ObjectToNotify property, then runs the base destruction.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

using Vulcan.Internal;
namespace Vo.ProjectLibrary
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class NotifyDestroyButton : PushButton
    {
    	public NotifyDestroyButton(params Vulcan.__Usual[] args) : base(args) { }
        protected object oObjectToNotify;

        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] a)
        {
            // An empty target or one without a BUTTONDESTROYED method is logged, and the button is
            // still destroyed, so destruction never depends on the target.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oObjectToNotify)) || VulcanRTFuncs.Functions.IsMethod(oObjectToNotify, "BUTTONDESTROYED") == false)
            {
                global::Library.Functions.DebugOutput(new __Usual[] { "ERROR - unable to send message. Empty object or no implementation of method 'ButtonDestroyed'", this, __Usual.op_Implicit(oObjectToNotify) });
                return base.Destroy();
            }
            // The notice goes out before base.Destroy, while the button still exists.
            VulcanRTFuncs.Functions.Send(__Usual.op_Implicit(oObjectToNotify), new __Symbol("BUTTONDESTROYED"), this);
            return base.Destroy();
        }

        public virtual object ObjectToNotify
        {
            set
            {
                oObjectToNotify = value;
            }
        }
    }
}
