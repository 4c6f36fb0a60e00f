namespace Vo.Library
{
    /// <summary>
    /// Read-only text box with an OK button; the size can be remembered through ResizableDialog.
    /// </summary>
    public class MLBoxOK : ResizableDialog
    {
        public MLBoxOK(params Vulcan.__Usual[] args) : base(args) { }

        protected Vulcan.VO.PushButton oOK;

        protected Vulcan.VO.MultiLineEdit oML;

        public virtual void OK()
        {
            EndDialog((Vulcan.__Usual)1);
        }

        public virtual Vulcan.VO.MultiLineEdit MLControl
        {
            get
            {
                return oML;
            }
        }

        public virtual string MLText
        {
            get
            {
                // Reads the live control text, so it is only valid while the control exists.
                return (string)oML.TextValue;
            }
        }

        public virtual Vulcan.VO.PushButton OKControl
        {
            get
            {
                return oOK;
            }
        }
    }
}
