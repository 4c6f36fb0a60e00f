/*
 * Places an OK button and a Cancel button at the right of an owner window and lets callers enable
 * or disable them. Both constructors go through DrawButtons. The one-argument form reads the width
 * from the owner's CanvasArea and uses y 9 and alignment 20608.
 */
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;

// Buttons auf ein Window zeichnen
public class OKCancelButtonDrawer
{
    protected PushButton oOKButton;
    protected PushButton oCancelButton;

    public virtual void DisableCancelButton()
    {
        oCancelButton.Disable();
    }

    public virtual void DisableOKButton()
    {
        oOKButton.Disable();
    }

    public virtual void EnableOKButton()
    {
        oOKButton.Enable();
    }

    public OKCancelButtonDrawer(Window oOwner)
    {
        // get window width from attribut canvasarea/width
        this.DrawButtons(oOwner, 20608, (int)Functions.IVarGet(__Usual.ToObject(oOwner.CanvasArea), "Width"), 9);
    }
    public OKCancelButtonDrawer(Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY)
    {
        this.DrawButtons(oOwner, nOwnerAlignment, nWindowWidth, nY);
    }

    private void DrawButtons(Window oOwner, int nOwnerAlignment, int nWindowWidth, int nY)
    {
        int nStyle;
        int nAlignOK;
        int nAlignCA;

        // For a DIALOGWINDOW, OK and Cancel get 1 and 2 as the second PushButton argument, and OK
        // gets a different style value from Cancel. Other windows pass -1 for both buttons.
        if (Functions.IsInstanceOfUsual((__Usual)oOwner, "DIALOGWINDOW"))
        {
            nStyle = 65537;
            nAlignOK = 1;
            nAlignCA = 2;
        }
        else
        {
            nStyle = 65536;
            nAlignOK = -1;
            nAlignCA = -1;
        }

        // The buttons are placed from the given width. For a width of 600, OK starts at 410 and
        // Cancel at 500. Each is 80 wide, leaving 10 pixels between them and 20 at the edge.
        oOKButton = new PushButton(oOwner, nAlignOK, new Point(nWindowWidth - 190, nY), new Dimension(80, 20), "", nStyle);
        oOKButton.HyperLabel = new HyperLabel((__Symbol)"OK", Torvoza.Galtenix.Language.Language.GetLang("LANG_OK"));
        oOKButton.OwnerAlignment = nOwnerAlignment;
        oOKButton.Show();

        // Cancel always uses style 65536, whatever the owner type.
        oCancelButton = new PushButton(oOwner, nAlignCA, new Point(nWindowWidth - 100, nY), new Dimension(80, 20), "", 65536u);
        oCancelButton.HyperLabel = new HyperLabel((__Symbol)"CANCEL",Torvoza.Galtenix.Language.Language.GetLang("LANG_CANCEL"));
        oCancelButton.OwnerAlignment = nOwnerAlignment;
        oCancelButton.Show();
    }
}
