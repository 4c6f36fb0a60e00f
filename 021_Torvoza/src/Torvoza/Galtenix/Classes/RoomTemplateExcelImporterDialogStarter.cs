/*
 * Opens the room-template Excel importer dialog for a project: Start stores the project, then
 * hands BuildWindow to VulcanDialogService, which creates the dialog with it.
 */
using Desktop.Common.Dialogs.Legacy;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Torvoza.Galtenix.Classes
{
    public class RoomTemplateExcelImporterDialogStarter
    {
        protected Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer,
            IEnumerable<object> oDialogParams)
        {
            var window =  new RoomTemplateExcelImporterDialog(oParentPointer, oProject);
            return window;
        }

        public virtual void Start(Project oProject)
        {
            // Must come before ShowDialog, because BuildWindow reads this field.
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(this.BuildWindow);
        }
    }
}
