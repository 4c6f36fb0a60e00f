namespace Vo.Library
{
    /// <summary>
    /// Text box variant with both OK and Cancel.
    /// </summary>
    public class MLBoxOKCancel : MLBoxOK
    {
        public MLBoxOKCancel(params Vulcan.__Usual[] args) : base(args) { }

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
            // Focus is set on the text box before the base Show so that it is active when the
            // dialog opens.
            SetFocus(new Vulcan.__Usual((object)oML));

            RetVal = base.Show(n);

            return RetVal;
        }
    }
}
