/*
 * Builds a Close button and a Save button near the right edge of the owner window's canvas and
 * keeps them so callers can later hide or re-show them. The constructor creates and shows both
 * buttons, and the Hide and Show methods act on the two stored instances.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

public class ButtonDrawer
{
    protected PushButton oSaveButton;
    protected PushButton oCloseButton;
    virtual public void HideCloseButton()
    {
        oCloseButton.Hide();
    }
    virtual public void HideSaveButton()
    {
        oSaveButton.Hide();
    }
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oOwner" })]
    public ButtonDrawer(params __Usual[] a) 
    {
        __Usual oOwner = default(__Usual);
        // Only the first argument is read as the owner, and any further arguments are ignored.
        if (a != null && a.Length > 0)
        {
            oOwner = a[0];
        }
        // The x position is the canvas width minus 120, with y 9 and size 100 by 20. For a width
        // of 800 the Close button starts at 680.
        Vulcan.__Usual[] args = {oOwner,-1,new Point(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - 120,9),new Dimension(100,20)};
        oCloseButton = new PushButton(args);
        oCloseButton.HyperLabel = new HyperLabel((__Symbol)"ENDWINDOW",Torvoza.Galtenix.Language.Language.GetLang("LANG_CLOSE"));
        oCloseButton.OwnerAlignment = (__Usual)20608u;
        oCloseButton.Show();
        // The Save button is placed 240 from the right edge. For a width of 800 it spans 560 to
        // 660, which leaves 20 pixels before the Close button.
        Vulcan.__Usual[] args2 = {oOwner,-1,new Point(Functions.IVarGet(__Usual.ToObject(Functions.IVarGet(__Usual.ToObject(oOwner), "CanvasArea")), "Width") - 240,9),new Dimension(100,20)};
        oSaveButton = new PushButton(args2);
        oSaveButton.HyperLabel = new HyperLabel((__Symbol)"SAVE", Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE"));
        oSaveButton.OwnerAlignment = (__Usual)20608u;
        oSaveButton.Show();
        return ;
    }

    virtual public void ShowSaveButton()
    {
        oSaveButton.Show();
    }
}
