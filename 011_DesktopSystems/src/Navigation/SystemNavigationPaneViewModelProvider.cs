using System.Collections.Generic;
using Desktop.Articles.ViewModels;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Configuration;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Infrastructure.Data;
using Infrastructure.ORM;

namespace Desktop.Systems.Navigation
{
    /// <summary>
    /// The navigation tabs of the system perspective (the twin of the item perspective's provider):
    /// the item level tree first (the default tab; the system list follows its project, level and
    /// item selections), then one classification tab per system classification type (the system
    /// list follows their types and entries), then the hideable tabs that are visible.
    /// </summary>
    public sealed class SystemNavigationPaneViewModelProvider : NavigationPaneViewModelProvider
    {
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IArticleLevelDragAndDropManager dragAndDropManager;
        private readonly ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IAsyncHelper asyncHelper;
        private readonly IProjectService projectService;
        private readonly IDbItemMapper<ArticleLevel> articleLevelMapper;
        private readonly ISqlExecuter sqlExecuter;

        public SystemNavigationPaneViewModelProvider(
            Mediator scope,
            IHideableNavigationTabProvider hideableNavigationTabProvider,
            IUserPermission userPermission,
            IItemResolver<ClassificationTabViewModel, ClassificationType> itemResolver,
            IItemCache itemCache,
            IPerspectiveModule perspectiveModule,
            IArticleLevelDragAndDropManager dragAndDropManager,
            ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider,
            IAsyncHelper asyncHelper,
            IProjectService projectService,
            IDbItemMapper<ArticleLevel> articleLevelMapper,
            ISqlExecuter sqlExecuter)
            : base(scope, hideableNavigationTabProvider, userPermission, itemResolver, itemCache)
        {
            this.perspectiveModule = perspectiveModule;
            this.dragAndDropManager = dragAndDropManager;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.asyncHelper = asyncHelper;
            this.projectService = projectService;
            this.articleLevelMapper = articleLevelMapper;
            this.sqlExecuter = sqlExecuter;
        }

        protected override IEnumerable<INavigationTab> CreatePanes()
        {
            var tabs = new List<INavigationTab>
            {
                new NavigationTabShell(ArticleLevelTreeViewModel.PaneTitle, () =>
                {
                    var vm = new ArticleLevelTreeViewModel(Scope, dragAndDropManager, contextMenuItemsProvider, asyncHelper, projectService, perspectiveModule, articleLevelMapper, sqlExecuter);
                    perspectiveModule.Views.Add(vm);
                    return vm;
                }) { IsDefault = true }
            };

            tabs.AddRange(CreateClassificationPanes(type => type.IsSystemClassification));
            tabs.AddRange(CreateHideableTabs());

            return tabs;
        }
    }
}
