/*
 * Start records the project and lets VulcanDialogService call BuildWindow. BuildWindow constructs
 * a FlatDynamicTabWindowEditor for that project under a wait cursor, takes the parent handle from
 * the service and ignores the dialog parameters.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;

namespace Vo.ProjectLibrary
{
    /// <summary>
    /// Opens the flat tab editor backed by MidafenCacheManager.
    /// </summary>
    public class MidafenDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            oNewDialog =
                new FlatDynamicTabWindowEditor(oParentPointer, oProject, new MidafenCacheManager(new MessageBoxService()));
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public MidafenDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            // Assigning the project before the dialog is requested means BuildWindow never reads a
            // null field or the project from an earlier Start.
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
