/*
 * Shows a block of text in a read-only multi-line edit below an OK button, inside a dialog derived
 * from ResizableDialog. The constructor takes the caption from the second argument and the text
 * from the third, and uses empty strings when either is missing. Subclasses use the protected edit
 * and button fields to add buttons or move them.
 */
namespace Vo.Library
{
    public class MLBoxOK : ResizableDialog
    {
        /// <summary>
        /// VO's Init (owner, caption, text), lost: the text, read-only, in a multi-line edit above the OK button
        /// (#OK: OK).
        /// </summary>
        public MLBoxOK(params Vulcan.__Usual[] args) : base(args)
        {
            Caption = args != null && args.Length > 1 ? VulcanRTFuncs.Functions.AsString(args[1]) : "";
            Size = new Vulcan.VO.Dimension(500, 400);
            // The edit starts at y=40 and is 360 high, so it fills the 500 by 400 window below the
            // button row.
            oML = new Vulcan.VO.MultiLineEdit(this, 100, new Vulcan.VO.Point(0, 40), new Vulcan.VO.Dimension(500, 360));
            oML.TextValue = args != null && args.Length > 2 ? (Vulcan.__Usual)VulcanRTFuncs.Functions.AsString(args[2]) : (Vulcan.__Usual)"";
            oML.ReadOnly = true;
            oML.Show();
            oOK = new Vulcan.VO.PushButton(this, 1, new Vulcan.VO.Point(400, 9), new Vulcan.VO.Dimension(80, 20));
            oOK.HyperLabel = new Vulcan.VO.HyperLabel(new Vulcan.__Symbol("OK"), Languages.Language.GetLang("LANG_OK"));
            oOK.Show();
        }

        protected Vulcan.VO.PushButton oOK;

        protected Vulcan.VO.MultiLineEdit oML;

        public virtual void OK()
        {
            // Ends the dialog with 1, the result for OK.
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
                // Reads the edit's current TextValue each time rather than the constructor's
                // argument.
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
