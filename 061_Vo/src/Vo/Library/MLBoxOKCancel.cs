/*
 * Extends the text box with a Cancel button and puts the keyboard focus on the text when the
 * dialog is shown.
 */
namespace Vo.Library
{
    public class MLBoxOKCancel : MLBoxOK
    {
        /// <summary>VO's Init (owner, caption, text), lost: the text box with a Cancel button (#CANCEL, the dialog's cancel: result 0) beside OK.</summary>
        public MLBoxOKCancel(params Vulcan.__Usual[] args) : base(args)
        {
            // OK moves from x=400 to x=310 so the new Cancel button can take its old place at the
            // right.
            oOK.Origin = new Vulcan.VO.Point(310, 9);
            oCancel = new Vulcan.VO.PushButton(this, 2, new Vulcan.VO.Point(400, 9), new Vulcan.VO.Dimension(80, 20));
            oCancel.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
            oCancel.Show();
        }

        protected Vulcan.VO.PushButton oCancel;

        public override void OK()
        {
            EndDialog((Vulcan.__Usual)1);
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "n" })]
        public override Vulcan.__Usual Show(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual n = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            Vulcan.__Usual RetVal;
            // Focus is set before the base Show runs, so the edit, not a button, has it when the
            // dialog appears.
            SetFocus(new Vulcan.__Usual((object)oML));

            RetVal = base.Show(n);

            return RetVal;
        }
    }
}
