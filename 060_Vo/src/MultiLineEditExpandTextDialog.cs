/*
 * A resizable dialog built around a multi-line edit, which the MultiLineEdit property exposes. OK
 * closes it with result 1 and Cancel with result 0, so the caller can tell which one was chosen.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

public class MultiLineEditExpandTextDialog : ResizableDialog
{
    protected ExpandTextDialigMLE oMLE;
    protected PushButton oCancelPB;
    protected PushButton oOKPB;

    [ClipperCallingConvention(new string[] { })]
    public override __Usual Cancel(params __Usual[] a)
    {
        EndDialog(0);
        return __Usual._NIL;
    }

    public override MultiLineEdit MultiLineEdit
    {
        get
        {
            MultiLineEdit oRes;
            oRes = oMLE;
            return oRes;
        }
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Usual OK(params __Usual[] a)
    {
        EndDialog(1);
        return __Usual._NIL;
    }
}
