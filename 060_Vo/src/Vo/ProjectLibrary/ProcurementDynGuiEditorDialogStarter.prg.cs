/*
 * Opens a tabbed DynamicTabWindowEditor over a PurchaseAndConsignationCacheManager. Start saves
 * the project, then VulcanDialogService invokes BuildWindow, which creates the editor between
 * showing and resetting the wait cursor.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;

namespace Vo.ProjectLibrary
{
    public class ProcurementDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            // The wait cursor covers only the construction of the editor and its cache manager,
            // and the dialog parameters are not used.
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            oNewDialog =
                new DynamicTabWindowEditor(oParentPointer, oProject, new PurchaseAndConsignationCacheManager(new MessageBoxService()));
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public ProcurementDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
