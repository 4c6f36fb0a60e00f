/*
 * Provides the option pane above the offered-articles list: a group of two radio buttons choosing
 * between all data and price times quantity, with all data selected at start. Any button click
 * passes to the base handler and then reloads the owning list, whose Load reads the group's
 * caption to pick the query mode.
 */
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
	/// <summary>
	/// VO's Init(oOwner, oProject) as TenderOfferedArticlesOverviewWindow makes its option pane: the list window
	/// ButtonClick reloads, and the choice its Load reads by caption, full rows (the default) or only price times
	/// quantity.
	/// </summary>
	public TenderOfferedArticlesOptionOverviewWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args[0] must hold the owning list window.
		oListWin = (TenderOfferedArticlesOverviewWindow)__Usual.ToObject(args[0]);
		__Array aButtons = new __Array(new __Usual[] {
			new __Array(new __Usual[] { __Usual.op_Implicit(new Vulcan.VO.RadioButton(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(20, 15), new Vulcan.VO.Dimension(220, 20), Language.GetLang("LANG_SHOW_ALL_DATA"))), 1 }),
			new __Array(new __Usual[] { __Usual.op_Implicit(new Vulcan.VO.RadioButton(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(250, 15), new Vulcan.VO.Dimension(220, 20), Language.GetLang("LANG_SHOW_ONLY_PRICE_X_QUANTITY"))), 2 }) });
		oRBG = new Vulcan.VO.RadioButtonGroup(__Usual.op_Implicit(this), -1, new Vulcan.VO.Point(10, 5), new Vulcan.VO.Dimension(480, 40), Language.GetLang("LANG_SHOW"));
		// Each pair holds a button and the value the group takes when that button is chosen.
		oRBG.FillUsing(aButtons);
		oRBG.Value = 1;
	}

    #region Instance variables
    protected TenderOfferedArticlesOverviewWindow oListWin;
    /// <summary>
    /// This is public because the list window reads its TextValue when loading.
    /// </summary>
    public Vulcan.VO.RadioButtonGroup oRBG;
    #endregion

    [ClipperCallingConvention(new string[] { "oCE" })]
    public override __Usual ButtonClick(params Vulcan.__Usual[] a)
    {
        __Usual uButtonClick = default(__Usual);
        Vulcan.__Usual oCE = a == null || a.Length == 0 ? Vulcan.__Usual._NIL : a[0];
        base.ButtonClick(oCE);
        // A reload needs both a click event and an owning list.
        if ((!(VulcanRTFuncs.Functions.Empty(oCE))) && (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListWin)))))
        {
            oListWin.Reload();
        }
        uButtonClick = Vulcan.__Usual._NIL;
        return uButtonClick;
    }
}
