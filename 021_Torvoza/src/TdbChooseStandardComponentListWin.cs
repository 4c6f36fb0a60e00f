/*
 * A plain DB record list whose only change is in focus handling.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Torvoza.Galtenix.Library;

using System.Runtime.InteropServices;


[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseStandardComponentListWin : DBRecordListWindow
{
	public TdbChooseStandardComponentListWin(params Vulcan.__Usual[] args) : base(args) { }

    [ClipperCallingConvention(new string[] { "oFCE" })]
    public override __Usual FocusChange(params __Usual[] args)
    {
        __Usual RetVal;
        __Usual oFCE = default;
        if (args != null && args.Length > 0)
        {
            oFCE = args[0];
        }

        // When the list gains focus, the owning dialog window is passed to
        // DialogWindow_ChangeDefaultPB with 1, as in TdbChooseComponentListWin. Either way, the
        // event then goes on to the base.
        if (((bool)Functions.IVarGet(__Usual.ToObject(oFCE), "GotFocus")))
        {
            Library.Functions.DialogWindow_ChangeDefaultPB((DialogWindow)(__Usual.ToObject(this.Owner)), 1);
        }
        base.FocusChange(oFCE);
        RetVal = __Usual._NIL;
        return RetVal;
    }
}
