/*
 * Hosts report options in a resizable dialog that shows a separate option window, built from its
 * project and report, anchored to it. DrawCache replaces that window each time it runs, so the
 * dialog only ever references the newest one. EndDialog raises DialogClosingEvent with the integer
 * result before the base class closes the dialog.
 */
using System;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;
using static VulcanVOGUIClasses.GUIClasses;
using Desktop.Common.Dialogs.Legacy;
using ReportOptionWindow = Torvoza.Galtenix.SubClasses.ReportOptionWindow;

namespace Torvoza.Galtenix.Reports
{
    public class ReportOptionDialog : ResizableDialog, IVulcanDialog
    {
        public ReportOptionDialog(params Vulcan.__Usual[] args) : base(args) { }

        /// <summary>
        /// Option window from the latest DrawCache call; null until DrawCache first runs.
        /// </summary>
        protected PDFOptionWindow oOptionWindow = null;
        protected Project oProject = null;
        protected Report oReport = null;

        private System.EventHandler<int> eDialogClosingEvent;

		public override System.EventHandler<int> DialogClosingEvent
		{
			get { return eDialogClosingEvent; }
			set { eDialogClosingEvent = value; }
		}

		public virtual void DrawCache(bool lShowOption)
        {
            // An earlier option window is hidden and released first, so two option windows are
            // never left open for this dialog.
            if (!Empty(__Usual.op_Implicit(oOptionWindow)))
            {
                oOptionWindow.Hide();
                oOptionWindow = null;
            }

            oOptionWindow = new PDFOptionWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oReport), __Usual._NIL, lShowOption);

            // Gives the option window a reference back to this dialog under the
            // DialogToCloseAfterGenerate property.
            oOptionWindow.DialogToCloseAfterGenerate = this;
            oOptionWindow.Origin = new Point(-5, -5);
            oOptionWindow.OwnerAlignment = 10;
            oOptionWindow.Show();
        }

        public override void Focus()
        {
            SetFocus();
        }

        public override unsafe IntPtr GetHandle()
        {
            return (IntPtr)Handle();
        }

        public override string GetCaption()
        {
            return Caption;
        }
		public override __Usual EndDialog(params __Usual[] a)
		{
            // With no arguments the result stays the default __Usual, and that value is still
            // converted to int below.
            __Usual nResult = default(__Usual);
            if (a != null && a.Length > 0)
            {
                nResult = a[0];
            }
            int nResultValue = (int)nResult;
            // Subscribers are notified while the dialog is still open, before base.EndDialog
            // closes it.
            if((eDialogClosingEvent != null))
            {
                eDialogClosingEvent(this, nResultValue);
            }
			return base.EndDialog(nResult);
		}
		/// <summary>
		/// Requires the option window to be a ReportOptionWindow; any other PDFOptionWindow type
		/// makes the cast throw, and a null window leaves no object to call.
		/// </summary>
		public virtual void SetMethodResult(string symName, string cText, string cValue)
        {
            ((ReportOptionWindow)oOptionWindow).SetMethodResult((__Symbol)symName, cText, cValue);
        }

        #region Properties
        public virtual PDFOptionWindow OptionWindow
        {
            get { return oOptionWindow; }
        }
        #endregion
    }
}
