/*
 * Text element variant that only replaces Draw: it builds a single-line edit placed oSize.Height
 * above oPoint.Y with its own style flags, sets the tooltip and shows it.
 */
using Vulcan;

public class GUIElementPassword : GUIElementText
{
	public GUIElementPassword(params Vulcan.__Usual[] args) : base(args) { }
    public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
    {
        oCon = new Vulcan.VO.SingleLineEdit(new __Usual[] {
            oOwner,
            -1,
            new Vulcan.VO.Point(new __Usual[] { oPoint.X, oPoint.Y - oSize.Height }),
            oSize,
            65696 });
        oCon.SetStyle(8388608u, false);
        oCon.ToolTipText = cToolTipText;
        oCon.Show();
        PostDraw();
    }
}
