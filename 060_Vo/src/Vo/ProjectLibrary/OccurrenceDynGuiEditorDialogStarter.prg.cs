/*
 * Opens the article instance editor. Start stores the project and passes BuildWindow to
 * VulcanDialogService, which builds an ArticleDynamicTabWindowEditor with an
 * ArticleInstanceCacheManager, the project's ArticleInstanceWindowCache and
 * ElementType.InstanceOnly, so group elements created in it are marked instance-only.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.DynGui.Manager;
using Desktop.Common.Dialogs.Legacy;
using Frontend.WPF.Services;
using Domain.DynGui;

namespace Vo.ProjectLibrary
{
    public class OccurrenceDynGuiEditorDialogStarter
    {
        private Torvoza.Galtenix.Classes.Project oProject;

        public virtual IVulcanDialog BuildWindow(IntPtr oParentPointer, IEnumerable<object> oDialogParams)
        {
            global::Library.Functions.ShowWaitCursor();
            IVulcanDialog oNewDialog;
            // Unlike the type-only article editor, this cache manager takes no user from the
            // project.
            oNewDialog =
                new ArticleDynamicTabWindowEditor(oParentPointer,
                    oProject,
                    new ArticleInstanceCacheManager(new MessageBoxService()),
                    oProject.VOAppData.ArticleInstanceWindowCache,
                    ElementType.InstanceOnly);
            global::Library.Functions.ShowNormalCursor();
            return oNewDialog;
        }

        public OccurrenceDynGuiEditorDialogStarter()
        {
        }

        public virtual void Start(Torvoza.Galtenix.Classes.Project oProject)
        {
            this.oProject = oProject;
            VulcanDialogService.ShowDialog(BuildWindow);
        }
    }
}
