/*
 * Shows the RFP report search dialog for a project and returns the filter the user built. Start
 * stores the project and passes BuildWindow to VulcanDialogService.ShowDialog. BuildWindow creates
 * the window from the parent handle and the stored project and keeps it in oDialog for
 * DialogResult to read afterwards.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using Vulcan.VO;

public class RfpReportSearchViewWindowStarter
{
    private Torvoza.Galtenix.Classes.Project oProject;
    private RfpReportSearchViewWindow oDialog;

    public virtual Tuple<string, string> DialogResult
    {
        get
        {
            Tuple<string, string> res = null;
            // Gives null unless Result is 1; otherwise Item1 holds the where clause text and Item2
            // its description.
            if (((DialogWindow)oDialog).Result == (Vulcan.__Usual)1)
            {
                var result = oDialog.SearchBuilderResult;
                res = new Tuple<string, string>(result.WherePartAsText, result.WhereConditionDescription);
            }
            return res;
        }
    }

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        oDialog = new RfpReportSearchViewWindow(new Vulcan.__Usual[] { oParentPointer, Vulcan.__Usual.op_Implicit(oProject) });
        return oDialog;
    }

    public virtual void Start (Torvoza.Galtenix.Classes.Project oProject)
    {
        this.oProject = oProject;

        VulcanDialogService.ShowDialog(this.BuildWindow);
    }
}
