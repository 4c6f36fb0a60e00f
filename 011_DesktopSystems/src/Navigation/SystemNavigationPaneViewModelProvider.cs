using Desktop.Articles.Navigation;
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
    /// The navigation tabs of the system perspective: the item perspective's tabs (the item level
    /// tree first, the default tab; the system list follows its project, level and item
    /// selections, then the hideable tabs that are visible), with one classification tab per
    /// system classification type (the system list follows their types and entries).
    /// </summary>
    public sealed class SystemNavigationPaneViewModelProvider : ArticleNavigationPaneViewModelProvider
    {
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
            : base(scope, hideableNavigationTabProvider, userPermission, itemResolver, itemCache, perspectiveModule,
                dragAndDropManager, contextMenuItemsProvider, asyncHelper, projectService, articleLevelMapper, sqlExecuter)
        {
        }

        protected override bool ShowsClassification(ClassificationType type)
        {
            return type.IsSystemClassification;
        }
    }
}
