/*
 * Shows the article report search dialog for a project and hands back the filter the user built.
 * Start saves the project, then passes BuildWindow to VulcanDialogService.ShowDialog. BuildWindow
 * creates the window from the parent handle and that project and keeps it in oDialog, which
 * DialogResult reads afterwards.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using Vulcan.VO;

public class ArticleReportSearchViewWindowStarter
{
    private Torvoza.Galtenix.Classes.Project oProject;
    private ArticleReportSearchViewWindow oDialog;

    public virtual Tuple<string, string> DialogResult
    {
        get
        {
            Tuple<string, string> res = null;
            // Null unless Result is 1; then Item1 is the where clause text and Item2 its
            // description.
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
        oDialog = new ArticleReportSearchViewWindow(new Vulcan.__Usual[] { oParentPointer, Vulcan.__Usual.op_Implicit(oProject) });
        return oDialog;
    }

    public virtual void Start (Torvoza.Galtenix.Classes.Project oProject)
    {
        this.oProject = oProject;

        VulcanDialogService.ShowDialog(this.BuildWindow);
    }
}
