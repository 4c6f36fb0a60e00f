/*
 * Opens the selected item in the web viewer and picks the 2D or 3D variant through a query
 * postfix, which also shows in the title. The command requires read permission on the model store
 * and at least one model linked to an enabled project.
 */
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.ORM;

namespace Desktop.Common.Commands
{
    public class OpenInGaltenixWebViewerCommand<T> : OpenInGaltenixWebCommand<T> where T : DbParametricItem
    {
        private readonly ProjectHasCatendaModelsCheck hasCatendaModelsCheck;
        private readonly IUserPermission userPermission;

        public OpenInGaltenixWebViewerCommand(Mediator scope, IProject project, IWebUriComposer uriComposer, ProjectHasCatendaModelsCheck hasCatendaModelsCheck, IUserPermission userPermission) : base(scope, project, uriComposer)
        {
            this.hasCatendaModelsCheck = hasCatendaModelsCheck;
            this.userPermission = userPermission;
            type = OpenWebViewerType.Viewer3D;
        }

        /// <summary>
        /// Set to Viewer3D by the constructor and changed only by OfType. Any value other than
        /// Viewer2D counts as 3D in both Title and the postfix.
        /// </summary>
        private OpenWebViewerType type;

        public override string Title
        {
            get { return base.Title + " - " + (type == OpenWebViewerType.Viewer2D ? "2D" : "3D"); }
        }

        /// <summary>
        /// Fluent setter. For example, OfType(Viewer2D) sets UriPostfix to ?viewer=2d, makes Title
        /// end in " - 2D" and returns this same instance for chaining.
        /// </summary>
        public OpenInGaltenixWebViewerCommand<T> OfType(OpenWebViewerType type)
        {
            UriPostfix = "?viewer=" + (type == OpenWebViewerType.Viewer2D ? "2d" : "3d");
            this.type = type;
            return this;
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Built anew on each call from two checks: model store read permission and the
            // injected ProjectHasCatendaModelsCheck, whose query runs at most once.
            return new System.Collections.Generic.List<IStaticPermissionCheck>{new StaticRules.HasAtLeastReadModelStorePermission(userPermission), hasCatendaModelsCheck };
        }
    }
}
