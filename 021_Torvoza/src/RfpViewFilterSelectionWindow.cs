/*
 * A dialog whose combo box selection is passed to the RFP field tree window as a view filter name,
 * which rebuilds the tree. On resize it sets the owner's first pane to the owner canvas width plus
 * 20 and a height of 30.
 */
using Vulcan.VO;
using Vo.ProjectLibrary;
using Desktop.Common.Dialogs.Legacy;


using Torvoza.Galtenix.Classes;
using VulcanRTFuncs;
using Library;
using Vulcan;
using static VulcanRTFuncs.Functions;

public class RfpViewFilterSelectionWindow : DialogWindow
{
	public RfpViewFilterSelectionWindow(params Vulcan.__Usual[] args) : base(args) { }

    private RFPFieldTreeWindow oTreeWindow;
    private ComboBox oComboBox;
    public override __Usual ListBoxSelect(params __Usual[] p)
    {
        var oControlEvent = (__Usual)(p != null && p.Length > 0 ? p[0] : __Usual._NIL);
        ComboBox oC;
        string cViewName = "";

        base.ListBoxSelect(oControlEvent);
        // The combo box is read from the event's Control property, and its Value is taken as the
        // filter name.
        oC = (ComboBox)__Usual.ToObject(IVarGet(__Usual.ToObject(oControlEvent), "Control"));
        cViewName = (string)oC.Value;

        oTreeWindow.SetRfpViewFilter(cViewName);
        return __Usual._NIL;
    }

    public override __Usual Resize(params __Usual[] p)
    {
        var oRE = (__Usual)(p != null && p.Length > 0 ? p[0] : __Usual._NIL);
        base.Resize(oRE);
        __Usual nWidth = IVarGet(__Usual.ToObject(IVarGet(__Usual.ToObject(this.Owner), "CanvasArea")), "Width") + 20;
        __InternalSend(this.Owner, "SetPaneSize", new __Usual[] { new Dimension(nWidth, 30), 1 });

        return __Usual._NIL;
    }
}
