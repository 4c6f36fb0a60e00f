using System.Collections.Generic;
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Configuration;
using Desktop.Common.MainViews;
using Desktop.Common.Navigation;
using Desktop.Common.Panes;
using Desktop.Common.Views;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Visibility;
using Domain;
using Domain.Services;

namespace Desktop.Rooms.Navigation
{
    /// <summary>
    /// ViewModel provider for navigation panes.
    /// </summary>
    public sealed class RoomNavigationPaneViewModelProvider : NavigationPaneViewModelProvider
    {
        private readonly IProjectService projectService;
        private readonly IAsyncHelper asyncHelper;
        private readonly RoomFunctionTreeViewContextMenu roomFunctionContextMenu;
        private readonly RoomGroupTreeViewContextMenu roomGroupContextMenu;
        private readonly IPerspectiveModule perspectiveModule;
        private readonly IItemCache cache;
        private readonly IRoomLevelDragAndDropManager dragAndDropManager;
        private readonly RoomLevelMapperBuilder roomLevelBuilder;

        /// <summary>
        /// Initializes a new instance of the <see cref="RoomNavigationPaneViewModelProvider"/> class.
        /// </summary>
        /// <param name="scope">
        /// The notification scope.
        /// </param>
        /// <param name="hideableNavigationTabProvider">
        /// The hideable Navigation Tab Provider.
        /// </param>
        /// <param name="userPermission">
        /// The user Permission.
        /// </param>
        /// <param name="projectService">
        /// The project Service.
        /// </param>
        /// <param name="asyncHelper">
        /// The async Helper.
        /// </param>
        /// <param name="itemResolver">
        /// The item resolver.
        /// </param>
        /// <param name="itemCache">
        /// The item cache.
        /// </param>
        public RoomNavigationPaneViewModelProvider(
            Mediator scope,
            IHideableNavigationTabProvider hideableNavigationTabProvider,
            IUserPermission userPermission,
            IProjectService projectService,
            IAsyncHelper asyncHelper,
            RoomFunctionTreeViewContextMenu roomFunctionContextMenu,
            RoomGroupTreeViewContextMenu roomGroupContextMenu,
            IPerspectiveModule perspectiveModule,
            IItemResolver<ClassificationTabViewModel, ClassificationType> itemResolver,
            IItemCache itemCache,
            IRoomLevelDragAndDropManager dragAndDropManager,
            RoomLevelMapperBuilder roomLevelBuilder)
            : base(scope, hideableNavigationTabProvider, userPermission, itemResolver, itemCache)
        {
            cache = itemCache;
            this.projectService = projectService;
            this.asyncHelper = asyncHelper;
            this.roomFunctionContextMenu = roomFunctionContextMenu;
            this.roomGroupContextMenu = roomGroupContextMenu;
            this.perspectiveModule = perspectiveModule;
            this.dragAndDropManager = dragAndDropManager;
            this.roomLevelBuilder = roomLevelBuilder;
        }

        #region Overrides of NavigationPaneViewModelProvider

        ///<summary>
        ///Create all Pane viemodels.
        ///</summary>
        ///<returns>
        ///All Pane viewmodels.
        ///</returns>
        protected override IEnumerable<INavigationTab> CreatePanes()
        {
            var tabs = new List<INavigationTab>();

            // The project entity is read once here and captured by the room function factory
            // below, so that pane is built for the project that was current when the panes were
            // created.
            var projectEntity = this.projectService.GetCurrentProjectEntity();

            // Each shell takes a factory rather than a view model, so the tree is only built when
            // the factory is invoked; IsDefault marks this pane as the default one.
            var roomFunctionTab = new NavigationTabShell(RoomFunctionTreeViewModel.PaneTitle, () =>
            {
                var vm = new RoomFunctionTreeViewModel(new TreeView(), this.Scope, projectEntity, this.asyncHelper, this.roomFunctionContextMenu, this.perspectiveModule, this.dragAndDropManager, this.roomLevelBuilder);
                // Each factory call adds a new view model to the perspective module, so calling it
                // twice registers two views.
                perspectiveModule.Views.Add(vm);
                return vm;
            }) { IsDefault = true };
            tabs.Add(roomFunctionTab);

            var roomGroupShell = new NavigationTabShell(RoomGroupTreeViewModel.PaneTitle, () =>
            {
                var vm = new RoomGroupTreeViewModel(new TreeView(), this.Scope, this.asyncHelper, this.cache, this.roomGroupContextMenu, this.perspectiveModule, this.dragAndDropManager);
                perspectiveModule.Views.Add(vm);
                return vm;
            });

            tabs.Add(roomGroupShell);

            // Only classification types flagged as room classifications get a pane here; the
            // others are left to other providers.
            tabs.AddRange(CreateClassificationPanes(type => type.IsRoomClassification));

            // The hideable tabs visible now (every one reports when it is shown or hidden later).
            tabs.AddRange(CreateHideableTabs());

            return tabs;
        }

        #endregion
    }
}
