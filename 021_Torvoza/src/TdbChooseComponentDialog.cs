/*
 * Component chooser whose search sends the number and name fields' text to the project's
 * TdbManager.SearchComponents, together with the SearchOnlyEditable flag. The other arguments are
 * fixed as empty strings, 0 and false.
 */
using System.Windows;
using Microsoft.VisualBasic;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Midafen;
using Vo.Library;

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseComponentDialog : TdbAbstractChooseComponentOrSystemDialog
{
    public TdbChooseComponentDialog(params Vulcan.__Usual[] args) : base(args) { }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] args)
    {
        __Array RetVal;
        TdbManager oTM;
        oTM = (TdbManager)(oProject.TdbManager);
        RetVal = oTM.SearchComponents((string)oSearchNumberSLE.CurrentText, (string)oSearchNameSLE.CurrentText, "", "", 0, lSearchOnlyEditable, false);
        return RetVal;
    }

}
