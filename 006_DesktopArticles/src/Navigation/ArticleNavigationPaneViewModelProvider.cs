/*
 * Supplies the base provider with the ordered list of navigation tabs for the item perspective.
 * The level tab is a shell around a factory, so its tree view model is only built when the shell
 * calls that factory, and it is then also registered among the perspective module's views. The
 * classification and hideable tabs come from base helpers, and this class decides through a
 * virtual filter which classification types qualify.
 */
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

namespace Desktop.Articles.Navigation
{
    /// <summary>
    /// The navigation tabs of the item perspective (the twin of the room perspective's provider):
    /// the item level tree first (the default tab), then one classification tab per item
    /// classification type (system classifications too for users with system rights of Edit or
    /// more), then the hideable tabs that are visible.
    /// </summary>
    public class ArticleNavigationPaneViewModelProvider : NavigationPaneViewModelProvider
    {
        private readonly IUserPermission userPermission;
        private readonly IPerspectiveModule perspectiveModule;
        /// <summary>
        /// This field and the ones below it are used only as arguments for the level tree view
        /// model.
        /// </summary>
        private readonly IArticleLevelDragAndDropManager dragAndDropManager;
        private readonly ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider;
        private readonly IAsyncHelper asyncHelper;
        private readonly IProjectService projectService;
        private readonly IDbItemMapper<ArticleLevel> articleLevelMapper;
        private readonly ISqlExecuter sqlExecuter;

        public ArticleNavigationPaneViewModelProvider(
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
            this.userPermission = userPermission;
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
            var tabs = new List<INavigationTab>();

            // Each call of this factory builds a new tree view model and adds it to
            // perspectiveModule.Views.
            var articleLevelTab = new NavigationTabShell(ArticleLevelTreeViewModel.PaneTitle, () =>
            {
                var vm = new ArticleLevelTreeViewModel(Scope, dragAndDropManager, contextMenuItemsProvider, asyncHelper, projectService, perspectiveModule, articleLevelMapper, sqlExecuter);
                perspectiveModule.Views.Add(vm);
                return vm;
            }) { IsDefault = true };
            tabs.Add(articleLevelTab);

            // Passing ShowsClassification as a method group lets a subclass change the filter by
            // overriding it.
            tabs.AddRange(CreateClassificationPanes(ShowsClassification));

            // Hideable tabs always come last, after all classification tabs.
            tabs.AddRange(CreateHideableTabs());

            return tabs;
        }

        /// <summary>Whether a classification type gets a tab of its own.</summary>
        protected virtual bool ShowsClassification(ClassificationType type)
        {
            // Example: a system classification that is not an item classification shows only for
            // users whose system rights reach Edit, while an item classification shows for every
            // user.
            return type.IsItemClassification
                || (type.IsSystemClassification && userPermission.SystemRights.HasAtLeast(PermissionLevel.Edit));
        }
    }
}
