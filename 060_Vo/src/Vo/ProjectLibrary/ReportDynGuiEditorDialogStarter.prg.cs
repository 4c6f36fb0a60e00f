/*
 * Opens a tabbed DynamicTabWindowEditor backed by a ReportCacheManager. Start stores the project,
 * then VulcanDialogService calls BuildWindow, which wraps a new cache manager in the editor for
 * that project.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;

namespace Vo.ProjectLibrary
{
    public class ReportDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            // The parent handle passed in by the service becomes the editor's owner, and
            // oDialogParams is not used.
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            oNewDialog =
                new DynamicTabWindowEditor(oParentPointer, oProject, new ReportCacheManager(new MessageBoxService()));
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public ReportDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
