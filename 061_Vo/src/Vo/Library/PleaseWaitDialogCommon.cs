/*
 * Base for wait dialogs that show an hourglass icon at the left with a message beside it.
 * DrawContent sizes the window, then places the icon and a FixedText using the resulting canvas
 * size, choosing either a top-aligned multi-line layout or a single-line layout. WaitMessage
 * changes the text later and needs DrawContent to have created oFT first.
 */
namespace Vo.Library
{
    public abstract class PleaseWaitDialogCommon : Vulcan.VO.DialogWindow
    {
        public PleaseWaitDialogCommon(params Vulcan.__Usual[] args) : base(args) { }

        protected Vulcan.VO.FixedText oFT;

        protected virtual void DrawContent(string cText, bool lMultiLine)
        {
            // The size is set first because the icon and text positions below are computed from
            // CanvasArea, which depends on it.
            Size = new Vulcan.__Usual((object)new Vulcan.VO.Dimension((Vulcan.__Usual)250, (Vulcan.__Usual)100));

            // The icon's y is half the canvas height minus 16, which centers the 32-pixel icon
            // vertically: a canvas 60 high gives y=14.
            Vulcan.VO.FixedIcon oFI = new Vulcan.VO.FixedIcon(
                new Vulcan.__Usual((object)this),
                (Vulcan.__Usual)(-1),
                new Vulcan.__Usual((object)new Vulcan.VO.Point((Vulcan.__Usual)10, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") / (Vulcan.__Usual)2 - (Vulcan.__Usual)16)));
            oFI.OwnerAlignment = (Vulcan.__Usual)61568u;
            oFI.SetIcon(new Vulcan.__Usual((object)new Vulcan.VO.Icon(new Vulcan.__Usual((object)new Resource_IDT_HOUR_GLASS()), Vulcan.__Usual._NIL, (Vulcan.__Usual)32, (Vulcan.__Usual)32)));
            oFI.Show();

            // Multi-line text starts 15 down and is 30 shorter than the canvas. Single-line text
            // spans the full height from y=0 and gets two extra draw styles.
            if (lMultiLine)
            {
                // Text goes through EscapeAmpersand before display; text set later through
                // WaitMessage does not.
                oFT = new Vulcan.VO.FixedText(
                    new Vulcan.__Usual((object)this),
                    (Vulcan.__Usual)(-1),
                    new Vulcan.__Usual((object)new Vulcan.VO.Point((Vulcan.__Usual)50, (Vulcan.__Usual)15)),
                    new Vulcan.__Usual((object)new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - (Vulcan.__Usual)50, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height") - (Vulcan.__Usual)30)),
                    (Vulcan.__Usual)global::Library.Functions.EscapeAmpersand(cText));

                oFT.Show();
            }
            else
            {
                oFT = new Vulcan.VO.FixedText(
                    new Vulcan.__Usual((object)this),
                    (Vulcan.__Usual)(-1),
                    new Vulcan.__Usual((object)new Vulcan.VO.Point((Vulcan.__Usual)50, (Vulcan.__Usual)0)),
                    new Vulcan.__Usual((object)new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width") - (Vulcan.__Usual)50, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height"))),
                    (Vulcan.__Usual)global::Library.Functions.EscapeAmpersand(cText));

                oFT.SetDrawStyle((Vulcan.__Usual)32u, (Vulcan.__Usual)true);
                oFT.SetDrawStyle((Vulcan.__Usual)4u, (Vulcan.__Usual)true);
                oFT.Show();
            }

            // Applied to whichever FixedText was created, after both branches.
            oFT.OwnerAlignment = (Vulcan.__Usual)61568u;

            return;
        }

        public virtual string WaitMessage
        {
            set
            {
                oFT.TextValue = (Vulcan.__Usual)value;
            }
        }
    }
}
