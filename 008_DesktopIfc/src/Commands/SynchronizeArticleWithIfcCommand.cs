using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Desktop;
using Languages;

namespace Desktop.Ifc.Commands
{
    /// <summary>
    /// The IFC sync entry for articles. Availability depends only on the first selected article.
    /// </summary>
    public class SynchronizeArticleWithIfcCommand : Common.Commands.DesktopCommand
    {
        private readonly IExternalDataSourceRegistry externalDataSource;

        public SynchronizeArticleWithIfcCommand(Mediator scope, IExternalDataSourceRegistry externalDataSource) : base(scope)
        {
            this.externalDataSource = externalDataSource;
            RefreshCanExecuteWhenSelectionChange<Article>();
            RefreshCanExecuteWhenItemChange<Article>();
        }

        public override string Title => Language.GetLang("LANG_IFC_SYNC");

        protected override bool CanExecuteCore(object parameter)
        {
            // Only the first selected article is checked; any others in the selection are ignored.
            var selected = Scope.For<Article>().Selection.Get().FirstOrDefault();

            // With no selection, or an article not yet saved, the command is disabled.
            if (selected == null || selected.IsNew)
                return false;

            // The comparison relies on the ordering of the PermissionLevel enum.
            return selected.UserPermission <= Domain.PermissionLevel.Write;
        }

        protected override IEnumerable<Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
