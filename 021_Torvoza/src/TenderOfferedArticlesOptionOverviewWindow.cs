using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vulcan.Runtime;
using Torvoza.Galtenix.SQL;
using Domain;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Vo.ProjectLibrary;
using Languages;
using System.Windows.Forms.Integration;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class TenderOfferedArticlesOptionOverviewWindow : Vulcan.VO.DialogWindow
{
	public TenderOfferedArticlesOptionOverviewWindow(params Vulcan.__Usual[] args) : base(args) { }

    #region Instance variables
    protected TenderOfferedArticlesOverviewWindow oListWin;
    public Vulcan.VO.RadioButtonGroup oRBG;
    #endregion

    /// <summary>
    /// Any button click reloads the overview, so changing the display option takes effect at once.
    /// </summary>
    [ClipperCallingConvention(new string[] { "oCE" })]
    public override __Usual ButtonClick(params Vulcan.__Usual[] a)
    {
        __Usual uButtonClick = default(__Usual);
        Vulcan.__Usual oCE = a == null || a.Length == 0 ? Vulcan.__Usual._NIL : a[0];
        base.ButtonClick(oCE);
        // Skipped when the event is empty or no list window is attached.
        if ((!(VulcanRTFuncs.Functions.Empty(oCE))) && (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListWin)))))
        {
            oListWin.Reload();
        }
        uButtonClick = Vulcan.__Usual._NIL;
        return uButtonClick;
    }
}
