/*
 * Draws a text field as a single-line edit that scrolls horizontally, takes part in tab order and
 * can be right-aligned, and switches off the edit's border style after creation. RightAlign must
 * be set before Draw, because the alignment style is fixed when the control is created.
 */
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using VRT = VulcanRTFuncs.Functions;

public class GUIElementText : GUIElementAbstractText
{
	public GUIElementText(params Vulcan.__Usual[] args) : base(args) { }
    private const uint ES_AUTOHSCROLL = 0x00000080u;
    private const uint ES_RIGHT = 0x00000002u;
    private const uint WS_TABSTOP = 0x00010000u;
    private const uint WS_BORDER = 0x00800000u;

    protected bool lRightAlign;

    public override void Draw(Window oOwner, Point oPoint)
    {
        uint nTextStyle = ES_AUTOHSCROLL + WS_TABSTOP;
        if (lRightAlign)
        {
            nTextStyle += ES_RIGHT;
        }

        oCon = new SingleLineEdit(oOwner, -1, new Point(oPoint.X, oPoint.Y - oSize.Height), oSize, nTextStyle);
        oCon.SetStyle(WS_BORDER, false);
        // The field spec is applied only when one was set.
        if (!VRT.Empty(oFieldSpec))
        {
            oCon.FieldSpec = oFieldSpec;
        }
        oCon.ToolTipText = cToolTipText;
        oCon.Show();

        PostDraw();
    }

    public virtual bool RightAlign
    {
        set
        {
            lRightAlign = value;
        }
    }
}
