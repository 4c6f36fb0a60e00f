/*
 * Chooser for standard components, working through the base's helpers. Searches go to the base's
 * standard component search, and suggestions are the standard components of the base's current
 * component type.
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

using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbChooseStandardComponentDialog : TdbAbstractChooseTypeAndStandardCompDialog
{
    public TdbChooseStandardComponentDialog(params Vulcan.__Usual[] args) : base(args) { }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] args)
    {
        __Array RetVal;
        RetVal = _SearchStandardComponents();
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoShowSuggestions(params __Usual[] args)
    {
        __Array RetVal;
        RetVal = _GetStandardComponentsForComponentType();
        return RetVal;
    }
}
