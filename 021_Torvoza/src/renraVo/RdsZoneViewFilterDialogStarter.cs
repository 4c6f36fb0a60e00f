/*
 * Start stores the project and then passes BuildWindow to VulcanDialogService.ShowDialog to open
 * an RfpZoneAdminWindow. BuildWindow reads the stored field, so the project must be set first.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Dialogs.Legacy;
using Torvoza.Galtenix.Classes;
using Vo.Library;

namespace renraVo
{
    public class RdsZoneViewFilterDialogStarter
    {
        protected Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            return new RfpZoneAdminWindow(oParentPointer, oProject);
        }

        public virtual void Start(Project oProject)
        {
            // Assigned before ShowDialog because BuildWindow uses this field and not a parameter.
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
