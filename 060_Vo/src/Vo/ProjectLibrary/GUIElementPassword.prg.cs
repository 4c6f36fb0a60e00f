/*
 * Provides a password variant of the text element: the constructor passes all arguments to
 * GUIElementText, and Draw creates a SingleLineEdit placed oSize.Height above oPoint, clears one
 * style bit, applies the tooltip, and shows the control before PostDraw.
 */
#pragma warning disable 1591

namespace Vo.ProjectLibrary
{
    using Vulcan;

    public class GUIElementPassword : GUIElementText
    {
    	public GUIElementPassword(params Vulcan.__Usual[] args) : base(args) { }
        public override void Draw(Vulcan.VO.Window oOwner, Vulcan.VO.Point oPoint)
        {
            oCon = new Vulcan.VO.SingleLineEdit(new __Usual[] {
                __Usual.op_Implicit((object)oOwner),
                (__Usual)(-1),
                __Usual.op_Implicit((object)new Vulcan.VO.Point(new __Usual[] { (__Usual)oPoint.X, (__Usual)(oPoint.Y - oSize.Height) })),
                __Usual.op_Implicit((object)oSize),
                (__Usual)65696 });
            oCon.SetStyle(new __Usual[] { (__Usual)8388608u, (__Usual)false });
            oCon.ToolTipText = (__Usual)cToolTipText;
            oCon.Show(new __Usual[0]);
            PostDraw(new __Usual[0]);
        }
    }
}
