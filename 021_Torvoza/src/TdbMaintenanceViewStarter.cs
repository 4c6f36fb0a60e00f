/*
 * Opens the project's maintenance view through VulcanDialogService. Start stores the project and
 * passes BuildWindow as a factory, which builds a TdbMaintenanceView from the parent handle and
 * that stored project.
 */
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using System;
using System.Collections.Generic;
using Vulcan;

public class TdbMaintenanceViewStarter
{
    private TdbMaintenanceView oWindow;
    private Project oProject;

    public virtual TdbMaintenanceView TdbMaintenanceView
    {
        get
        {
            TdbMaintenanceView oWindow;
            oWindow = this.oWindow;
            return oWindow;
        }
    }

    public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
    {
        IVulcanDialog oWindow;
        oWindow = new TdbMaintenanceView(new __Usual[] { (__Usual)oParentPointer, new __Usual(this.oProject) });

        return oWindow;
    } // BuildWindow

    public virtual void Start(Project oProject)
    {
        // This must be set before ShowDialog, because BuildWindow reads this.oProject when the
        // service calls it.
        this.oProject = oProject;
        VulcanDialogService.ShowDialog(BuildWindow);
    } // Start
} // TdbMaintenanceViewStarter
