/*
 * Opens a modal window that shows how articles in the connected external data source match the
 * application's own articles. When run, it takes the current data source, gets its article object
 * handler, and reads the external items and attribute configuration from it. From these it builds
 * a sync manager and a result view model, adding the injected builders and factories. The window
 * binds to that view model and blocks until it is closed. The command is enabled only while the
 * registry reports a connection, and that state is re-evaluated on every ConnectionChanged.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Sync;
using Desktop.Common.Dialogs;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Desktop;
using Integration.Ifc;
using Integration.Ifc.Articles;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class ArticleMatchResultCommand : DesktopCommand
    {
        private readonly IUserPermission userPermission;
        private readonly ISqlExecuter executer;
        private readonly DbItemBuilder<Article> articleBuilder;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly Func<IfcExternalArticleAttributeManager> getExternalAttributesManager;
        private readonly IMessageBoxService messageBoxService;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory;
        private readonly Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory;

        public ArticleMatchResultCommand(Mediator scope,
            IUserPermission userPermission,
            ISqlExecuter executer,
            DbItemBuilder<Article> articleBuilder,
            IExternalDataSourceRegistry dataSourceRegistry,
            Func<IfcExternalArticleAttributeManager> getExternalAttributesManager,
            IMessageBoxService messageBoxService,
            Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Article>> articleColumnBuilderFactory,
            Frontend.Infrastructure.IInjectionFactory<IColumnBuilder> externalItemColumnBuilderFactory) : base(scope)
        {
            this.userPermission = userPermission;
            this.executer = executer;
            this.articleBuilder = articleBuilder;
            this.dataSourceRegistry = dataSourceRegistry;
            this.getExternalAttributesManager = getExternalAttributesManager;
            this.messageBoxService = messageBoxService;
            this.articleColumnBuilderFactory = articleColumnBuilderFactory;
            this.externalItemColumnBuilderFactory = externalItemColumnBuilderFactory;

            // Without this subscription the enabled state would stay as computed at construction
            // and would not follow later connects or disconnects.
            RefreshCanExecuteWhen(this.dataSourceRegistry.ConnectionChanged);
        }

        public override string Title => Language.GetLang("LANG_ITEM_MATCH_RESULT");

        protected override bool CanExecuteCore(object parameter)
        {
            return dataSourceRegistry.IsConnected;
        }

        protected override void ExecuteCore(object parameter)
        {
            // This relies on CanExecuteCore having confirmed a connection, because the returned
            // data source is used without a null check.
            var dataSource = dataSourceRegistry.GetCurrent();
            var objectHandler = dataSource.GetObjectHandler<Article, IExternalArticle>();
            var externalItems = objectHandler.GetExternalItems();
            var configuration = objectHandler.AttributeConfiguration;
            // One sync manager instance is used twice: it is passed into the view model and also
            // supplies the linked application name further down.
            var matchManager = new Integration.Desktop.SyncManager<IExternalArticle, Article>(configuration, userPermission, executer, messageBoxService, dataSource.Name);
            // The two lists name fields for each side: plain article fields, and IFC attribute
            // names turned into configuration keys by IfcConfigKey.ToKey. The attribute manager
            // factory is invoked here, at execution time, not in the constructor.
            var viewModel = new SyncFilterResultViewModelBase<IExternalArticle, Article>(configuration,
                                matchManager,
                                externalItems,
                                articleBuilder,
                                new List<string> { "article_func_no", "name" },
                                new List<string> { IfcConfigKey.ToKey("GlobalId"), IfcConfigKey.ToKey("Name"), IfcConfigKey.ToKey("Description") },
                                getExternalAttributesManager.Invoke(),
                                "IfcArticleMatchResult",
                                null,
                                matchManager.ExternalLinkedApplicationName,
                                articleColumnBuilderFactory,
                                externalItemColumnBuilderFactory);

            var window = new SyncFilterResultWindow(OwnerType.MainWindow)
            {
                DataContext = viewModel
            };

            // ShowModalStatic blocks until the window closes, and nothing else runs after it.
            DialogHelper.ShowModalStatic(window);
        }

        /// <summary>
        /// An empty check list means no permission beyond an active connection is needed to run
        /// this command.
        /// </summary>
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return EmptyPermissionChecks;
        }
    }
}
