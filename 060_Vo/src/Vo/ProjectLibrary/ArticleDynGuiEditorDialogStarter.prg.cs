/*
 * Opens the article type editor. Start stores the project and hands BuildWindow to
 * VulcanDialogService. BuildWindow then builds an ArticleDynamicTabWindowEditor from that
 * project's user, its ArticleTypeWindowCache and ElementType.TypeOnly.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;
using Domain;
using Domain.DynGui;

namespace Vo.ProjectLibrary
{
    public class ArticleDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            // The wait cursor covers only the construction of the editor and its cache manager,
            // and it is reset before the dialog is returned.
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            oNewDialog =
                new ArticleDynamicTabWindowEditor(oParentPointer, oProject,
                    new ArticleTypeCacheManager(oProject.User, new MessageBoxService()),
                    oProject.VOAppData.ArticleTypeWindowCache,
                    ElementType.TypeOnly);
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public ArticleDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            // This must be assigned before ShowDialog, because BuildWindow reads oProject.User and
            // oProject.VOAppData from this field.
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
