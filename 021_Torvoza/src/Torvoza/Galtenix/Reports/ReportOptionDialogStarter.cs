/*
 * Opens a ReportOptionDialog through VulcanDialogService, using project, report and option values
 * that Start saves in fields. BuildWindow is passed to the service as a callback and reads those
 * fields, so Start must store them before the call. Building the dialog may also pre-set a method
 * result and fill extra options into its option window.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using static VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Reports
{
    public class ReportOptionDialogStarter
    {
        private string cSetMethodResultType = "";
        private string cResText = "";
        private string cResValue = "";
        private string cExtraOptions = "";

        private Project oProject = null;
        private JrxmlReportManager oReportManager = null;
        private Report oReport = null;
        private ReportOptionDialog oDialog = null;

		/// <summary>
		/// Dialog from the most recent BuildWindow, wrapped as __Usual; null before the first
		/// build.
		/// </summary>
		public virtual __Usual ReportOptionDialog
		{
            get { return __Usual.op_Implicit(oDialog); }
		}

		public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
			oDialog = new ReportOptionDialog(oParentPointer, __Usual.op_Implicit(oProject), __Usual.op_Implicit(oReport));

            oDialog.Size = new Dimension(700, 650);
			// An empty result type skips the pre-set, so the dialog opens without a method result.
			if (!Empty(cSetMethodResultType))
			{
				oDialog.SetMethodResult(cSetMethodResultType, cResText, cResValue);
			}
			if (!Empty(cExtraOptions))
            {
                // Requires the option window to be a Vo.ProjectLibrary.DynamicFlagWindow, or the
                // cast throws.
                oReportManager.FillOptionToFlagWindow((Vo.ProjectLibrary.DynamicFlagWindow)oDialog.OptionWindow, cExtraOptions, false);
            }
            return oDialog;
        }

        public virtual void Start(Project oProject, JrxmlReportManager oReportManager, Report oReport, string cSetMethodResultType, string cResText, string cResValue, string cExtraOptions)
        {
            this.oProject = oProject;
            this.oReportManager = oReportManager;
            this.oReport = oReport;
            this.cSetMethodResultType = cSetMethodResultType;
            this.cResText = cResText;
            this.cResValue = cResValue;
            this.cExtraOptions = cExtraOptions;
			// The service calls BuildWindow to create the dialog; the fields set above supply its
			// values.
			VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
