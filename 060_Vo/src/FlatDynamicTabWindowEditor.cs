/*
 * Overrides the tab refresh so that, when a current flag exists, a FlatFlagPreviewWindow for that
 * flag is built, placed in pane 3, shown, and has its controls drawn; with no flag nothing
 * changes.
 */
using Vulcan;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using System.Windows.Forms;
using Torvoza.Galtenix.ProjectLibrary;

public class FlatDynamicTabWindowEditor : DynamicTabWindowEditor
{
    public FlatDynamicTabWindowEditor(Vulcan.VO.Window oOwner, Project oProject, DynamicCacheManager oCacheManager) : base(oOwner, oProject, oCacheManager)
    { }

    [ClipperCallingConvention(new string[] { })]
    public override void RefreshTab(params __Usual[] ap)
    {
        FlagCache oFlag = this.CurrentFlag;
        if (!Functions.Empty((__Usual)oFlag))
        {
            // Passes the editor, the project and a one-element array holding the flag as the
            // window's arguments.
            __Usual[] args = new __Usual[] { __Usual.op_Implicit(this), __Usual.op_Implicit(oProject), new __Array(new __Usual[] { (__Usual)oFlag }) };
            oPreviewWindow = new FlatFlagPreviewWindow(args);
            this.SetPaneClient(oPreviewWindow, 3);
            oPreviewWindow.Show();
            ((FlatFlagWindow)oPreviewWindow).DrawControls(0);
        }
    }
}
