/*
 * Asks which way to run a rule and reports the answer through Result and lReverse. RunOver and
 * RunUnder both end the dialog with 1, and only RunOver sets lReverse, so
 * IntegrityRuleListWindow.Properties reads both once the dialog ends.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using VulcanVOWin32APILibrary;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
namespace Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RuleRunDialog : DialogWindow
{
	public RuleRunDialog(params Vulcan.__Usual[] args) : base(args) { }
    public bool lReverse;

    [ClipperCallingConvention(new string[] { "oEvent" })]
    public override unsafe __Usual Dispatch(params __Usual[] __ClippArgs)
    {
        __Usual oEvent = ((__ClippArgs != null && __ClippArgs.Length != 0) ? __ClippArgs[0] : default(__Usual));
        // Message 273 with wParam 2 is answered by sending message 16 to this dialog's own window
        // and returning 1, so base Dispatch never sees it; all other events pass through.
        if ((__Usual)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == (__Usual)273u && (__Usual)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == (__Usual)2)
        {
            VulcanVOWin32APILibrary.Functions.SendMessage(((Vulcan.VO.Window)this).hWnd, 16u, 0u, 0);
            return (__Usual)1;
        }
        return base.Dispatch(oEvent);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void RunOver(params __Usual[] a)
    {
        lReverse = true;
        EndDialog((__Usual)1);
    }

    [ClipperCallingConvention(new string[] { })]
    public virtual void RunUnder(params __Usual[] a)
    {
        EndDialog((__Usual)1);
    }
}
