/*
 * Builds a dialog with a row of push buttons labeled from a list of strings, and reports the label
 * of the button the user pressed. Callers add labels with AddButton, then call DrawButtons to
 * create the controls and size the window. A click stores the clicked control's text and ends the
 * dialog. ButtonClicked reads that text back afterwards.
 */
namespace Vo.Library
{
    public class ButtonDialog : Vulcan.VO.DialogWindow
    {
        public ButtonDialog(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Labels queued by AddButton, in the order DrawButtons lays them out from left to right.
        /// </summary>
        protected Vulcan.__Array aButtons;

        /// <summary>
        /// Text of the pressed button; it stays null until ButtonClick runs.
        /// </summary>
        protected string cResult;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "cText" })]
        public virtual void AddButton(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual cText = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            VulcanRTFuncs.Functions.AAdd(aButtons, cText);

            return;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override Vulcan.__Usual ButtonClick(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oControlEvent = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            Vulcan.__Usual RetVal;
            // Takes the event's Control, then that control's TextValue, so the stored result is
            // the button's label.
            cResult = (string)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")), "TextValue");

            EndDialog((Vulcan.__Usual)1);

            RetVal = Vulcan.__Usual._NIL;
            return RetVal;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual string ButtonClicked(params Vulcan.__Usual[] a)
        {
            return cResult;
        }

        public virtual void DrawButtons()
        {
            uint uButtons;
            uint i;
            Vulcan.VO.PushButton oPB = null;
            int xPos = 0;

            uButtons = VulcanRTFuncs.Functions.ALen(aButtons);
            i = 1;

            while (i <= uButtons)
            {
                // Buttons are 80 wide and sit edge to edge starting at x=10: with three labels the
                // x values are 10, 90 and 170.
                xPos = checked(10 + ((int)i - 1) * 80);
                oPB = new Vulcan.VO.PushButton(
                    new Vulcan.__Usual((object)this),
                    (Vulcan.__Usual)(-1),
                    new Vulcan.__Usual((object)new Vulcan.VO.Point((Vulcan.__Usual)xPos, (Vulcan.__Usual)10)),
                    new Vulcan.__Usual((object)new Vulcan.VO.Dimension((Vulcan.__Usual)80, (Vulcan.__Usual)20)),
                    aButtons.__GetElement((int)i - 1),
                    (Vulcan.__Usual)65536u);

                oPB.Show();
                i = checked(i + 1);
            }

            // xPos still holds the last button's left edge, so the width covers that edge plus 80
            // for the button and 10 of margin. Three buttons give 170+90=260 by 70. With no labels
            // the loop never runs and the width is 90.
            Size = new Vulcan.__Usual((object)new Vulcan.VO.Dimension((Vulcan.__Usual)checked(xPos + 90), (Vulcan.__Usual)70));
            global::Library.Functions.DialogWindow_ToggleSysMenu(this);
        }
    }
}
