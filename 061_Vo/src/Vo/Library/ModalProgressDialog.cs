/*
 * Shows a progress bar with a line of description, and keeps the window from closing until the
 * caller allows it. Work code calls ReportProgress for each step, which updates both controls and
 * then lets the application process events so they repaint. ExecModal is overridden to return NIL
 * without running the base version. QueryClose refuses every close until DoClose sets lCanClose
 * and ends the dialog.
 */
using System;

namespace Vo.Library
{
    public class ModalProgressDialog : Vulcan.VO.DialogWindow
    {
        /// <summary>
        /// VO's Init (owner, caption), lost: the step's description above a progress bar (0 to 100 until Range is set).
        /// </summary>
        public ModalProgressDialog(params Vulcan.__Usual[] args) : base(args)
        {
            // The second argument is the caption; without it the caption is empty.
            Caption = args != null && args.Length > 1 ? VulcanRTFuncs.Functions.AsString(args[1]) : "";
            Size = new Vulcan.VO.Dimension(400, 110);
            oDescFT = new Vulcan.VO.FixedText(this, 100, new Vulcan.VO.Point(10, 60), new Vulcan.VO.Dimension(380, 20), "");
            oDescFT.Show();
            oProgressBar = new Vulcan.VO.ProgressBar(this, 101, new Vulcan.VO.Point(10, 30), new Vulcan.VO.Dimension(380, 20));
            oProgressBar.Show();
        }

        protected Vulcan.VO.FixedText oDescFT;

        protected Vulcan.VO.ProgressBar oProgressBar;

        /// <summary>
        /// Stays false until DoClose runs; QueryClose returns it to allow or refuse closing.
        /// </summary>
        protected bool lCanClose;

        public virtual void ReportProgress(int nProgress, string cDesc)
        {
            oDescFT.TextValue = (Vulcan.__Usual)cDesc;
            oProgressBar.Position = (Vulcan.__Usual)nProgress;
            // Hands control to ApplicationExec so pending window messages are handled and the new
            // text and position can appear while the caller keeps working.
            VulcanVOGUIClasses.Functions.ApplicationExec((Vulcan.__Usual)1);

            return;
        }

        public virtual Vulcan.VO.Range Range
        {
            set
            {
                // Replaces the bar's range, so later nProgress values are measured against the new
                // bounds.
                oProgressBar.Range = new Vulcan.__Usual((object)value);
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Usual ExecModal(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual RetVal;
            RetVal = Vulcan.__Usual._NIL;
            return RetVal;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual void DoClose(params Vulcan.__Usual[] a)
        {
            // Set first so the QueryClose check no longer refuses closing.
            lCanClose = true;
            EndDialog((Vulcan.__Usual)1);
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oEvent" })]
        public override Vulcan.__Usual QueryClose(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oEvent = a != null && a.Length > 0 ? a[0] : default(Vulcan.__Usual);
            Vulcan.__Usual RetVal;
            // The base result is discarded; only lCanClose decides whether the window may close.
            base.QueryClose(oEvent);

            RetVal = (Vulcan.__Usual)lCanClose;
            return RetVal;
        }
    }
}
