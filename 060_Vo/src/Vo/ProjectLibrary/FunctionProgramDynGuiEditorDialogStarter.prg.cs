/*
 * Opens a flat tab editor for function programs. Start keeps the project in a field and passes
 * BuildWindow to VulcanDialogService, which calls it to create a FlatDynamicTabWindowEditor over a
 * FunctionProgramCacheManager.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;

namespace Vo.ProjectLibrary
{
    public class FunctionProgramDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            oNewDialog =
                new FlatDynamicTabWindowEditor(oParentPointer, oProject,
                    new FunctionProgramCacheManager(new MessageBoxService()));
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public FunctionProgramDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            // This is set first because BuildWindow passes this field to the editor, and
            // BuildWindow gets no project through its own parameters.
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
