using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure.Notification;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Desktop;
using Infrastructure.Data;
using Frontend.WPF.Services;
using Languages;
using GaltenixException = Frontend.Infrastructure.GaltenixException;

namespace Desktop.Ifc.Commands
{
    /// <summary>
    /// The IFC sync entry for articles. Availability depends only on the first selected article.
    /// </summary>
    public class SynchronizeArticleWithIfcCommand : Common.Commands.DesktopCommand
    {
        private readonly IExternalDataSourceRegistry externalDataSource;
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter executer;
        private readonly IMessageBoxService messageBoxService;

        public SynchronizeArticleWithIfcCommand(Mediator scope, IExternalDataSourceRegistry externalDataSource, IUserPermission userPermission,
            ISqlExecuter executer, IMessageBoxService messageBoxService) : base(scope)
        {
            this.externalDataSource = externalDataSource;
            this.userPermission = userPermission;
            this.executer = executer;
            this.messageBoxService = messageBoxService;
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

        /// <summary>
        /// Brings the selected items in step with the model objects they are linked to, in the
        /// directions the configuration gives each attribute: the items take the model's values and
        /// are saved (the command asks for write rights on the item), and the model takes the
        /// items' values where its objects can be written (049 groups the model objects of one item
        /// read-only). Items without a link in the model are left alone; the changed items are
        /// announced, as the room sync does.
        /// </summary>
        protected override void ExecuteCore(object parameter)
        {
            var articles = Scope.For<Article>().Selection.Get();
            var dataSource = externalDataSource.GetCurrent();
            if (!externalDataSource.IsConnected || dataSource == null || articles == null || !articles.Any())
                return;

            var handler = dataSource.GetObjectHandler<Article, IExternalArticle>();
            var syncManager = new SyncManager<IExternalArticle, Article>(handler.AttributeConfiguration, userPermission, executer, messageBoxService, dataSource.Name);
            var linked = handler.GetMatchResult(articles).Linked;
            try
            {
                // A link holds either one model object or, one to many, several.
                foreach (var link in linked)
                    syncManager.SyncItemData(link.GaltenixItem, link.ExternalElement, link.ExternalElements, true, false, false);
            }
            catch (GaltenixException e)
            {
                messageBoxService.Error(e.Message);
            }

            Scope.For<Article>().Edit.FireAfter(linked.Select(l => l.GaltenixItem));
        }

        protected override IEnumerable<Common.Commands.IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;
    }
}
