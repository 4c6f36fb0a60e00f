/*
 * Dialog that lets the user pick an NS3420 code from the form's oNS control. OK copies the active
 * code and its XML into public fields, parses the XML into an NS3420CodeItem and closes with
 * result 1, while Cancel closes with 0. SetActiveCode preselects a code.
 */
using System;

using Vulcan;
using VulcanRTFuncs;

namespace Vo.Library
{

    public class NS3420Window : ResizableDialog
    {
        public NS3420Window(params __Usual[] args) : base(args) { }

        protected NS3420Win oForm;
        public string cCode;
        public string cText;
        public NS3420CodeItem oNS3420CodeItem;
        protected Vulcan.ChildWinForm oChild;


        private void OK(object sender, System.EventArgs e)
        {
            this.cCode = oForm.oNS.ActiveCode;
            this.cText = oForm.oNS.GetActiveCodeItem();
            // With empty item text no parse is attempted, so oNS3420CodeItem keeps its earlier
            // value (null if it was never set) and callers must check it.
            if (!Functions.Empty(this.cText))
            {
                oNS3420CodeItem = new NS3420CodeItem(this.cText);
            }
            EndDialog(new Vulcan.__Usual[] { (Vulcan.__Usual)1 });
        }

        private void Cancel(object sender, System.EventArgs e)
        {
            EndDialog((Vulcan.__Usual)0);
        }

        /// <summary>
        /// The three index-database step hooks do nothing and return NIL.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
        public virtual Vulcan.__Usual NS3420IndexDBStep(params Vulcan.__Usual[] a)
        {
            return Vulcan.__Usual._NIL;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{"nSteps"})]
        public virtual Vulcan.__Usual NS3420IndexDBStart(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual res = Vulcan.__Usual._NIL;
            Vulcan.__Usual nSteps = a != null && a.Length>0 ? a[0] : Vulcan.__Usual._NIL;
            return res;
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[]{})]
        public virtual Vulcan.__Usual NS3420IndexDBEnd(params Vulcan.__Usual[] a)
        {
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Needs oForm and its oNS to be in place before it is called.
        /// </summary>
        public virtual void SetActiveCode(string cCode)
        {
            oForm.oNS.ActiveCode = cCode;
        }

    }
}
