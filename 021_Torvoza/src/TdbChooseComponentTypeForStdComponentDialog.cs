/*
 * Chooser for the component type of a standard component. Searches go to the base's component type
 * search, and no suggestions are offered.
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
public class TdbChooseComponentTypeForStdComponentDialog : TdbAbstractChooseTypeAndStandardCompDialog
{
    public TdbChooseComponentTypeForStdComponentDialog(params Vulcan.__Usual[] args) : base(args) { }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoSearch(params __Usual[] args)
    {
        __Array RetVal;
        RetVal = _SearchComponentTypes();
        return RetVal;
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array DoShowSuggestions(params __Usual[] args)
    {
        __Array RetVal;
        // Returns an empty array after a debug warning, so showing suggestions fills the list with
        // nothing.
        Library.Functions.DebugOutput((__Usual)"WARNING: No suggestions for standard components");
        RetVal = new __Array();
        return RetVal;
    }
}
