/// <summary>
/// A simple text search dialog.
/// </summary>

using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Vulcan;
using Vulcan.VO;
using Microsoft.Win32;
using Functions = VulcanRTFuncs.Functions;

/// <summary>
/// Shows a modal search box whose text becomes SearchString: Ok, and Search through it, copy the
/// edit text into the field and end the dialog with 1, while Cancel ends it with 0 and leaves
/// SearchString unchanged. Dispatch closes the dialog on a cancel command and takes over WM_CLOSE.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class SimpleSearchDialog : Vulcan.VO.DialogWindow {
    public SimpleSearchDialog(params __Usual[] args) : base(args) { }

    #region Field Section
    protected SearchSLE oSLE;
    /// <summary>
    /// Written only by Ok, so it holds the entered text only after a result of 1.
    /// </summary>
    public string SearchString;
    #endregion
    #region Methods Section
    #region Method Cancel
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual Cancel(params __Usual[] args) {
        this.EndDialog(new Vulcan.__Usual[]{0});
        return __Usual._NIL;
    }
    #endregion
    #region Method Dispatch
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
    public override __Usual Dispatch(params __Usual[] args) {
        Vulcan.__Usual RetVal, oEvent = default(__Usual);
        if (args != null) {
            if (args.Length > 0) {
                oEvent = args[0];
            }
        }
        // Message 273 is WM_COMMAND and wParam 2 is the IDCANCEL id sent for Escape; EndDialog is
        // called here with no result, unlike Cancel.
        if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 273u && Functions.IVarGet(__Usual.ToObject(oEvent), "wParam") == 2) {
            // Escape
            this.EndDialog(new Vulcan.__Usual[0]);
            RetVal = (Vulcan.__Usual)1;
        } else if (Functions.IVarGet(__Usual.ToObject(oEvent), "Message") == 16u) {
            // WM_CLOSE
            base.Dispatch(new Vulcan.__Usual[]{oEvent});
            // The close message is still handled by the base class, but the return value is forced
            // to 1.
            RetVal = (Vulcan.__Usual)1;
        } else {
            RetVal = base.Dispatch(new Vulcan.__Usual[]{oEvent});
        }
        return RetVal;
    }
    #endregion
    #region Method Search
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual Search(params __Usual[] args) {
        this.Ok(new Vulcan.__Usual[0]);
        return __Usual._NIL;
    }
    #endregion
    #region Method Ok
    [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
    public virtual __Usual Ok(params __Usual[] args) {
        // The text is copied before EndDialog so the caller can read SearchString once the modal
        // call returns.
        this.SearchString = (string)this.oSLE.TextValue;
        this.EndDialog(new Vulcan.__Usual[]{1});
        return __Usual._NIL;
    }
    #endregion
    #endregion

}
