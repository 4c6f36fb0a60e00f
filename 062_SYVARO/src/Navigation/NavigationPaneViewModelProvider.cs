/*
 * Builds and keeps the list of navigation panes. The article level tree comes first, then one
 * classification pane for each qualifying classification type, then the hidable panes that are
 * visible at start. Consumers see the list only through a read-only wrapper that reflects later
 * changes. Visibility events from every hidable pane add or remove that pane afterwards, and each
 * pane that is shown replaces any pane of the same runtime type.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Frontend.WPF.Visibility;
using Desktop.Common.Navigation;
using Desktop.Common.Notification;
using Domain;
using Torvoza.Galtenix.Classes;
using SYVARO.Articles.ViewModels;
using Desktop.Articles;
using Torvoza.Galtenix.MVVM.Multithreading;
using Torvoza.Galtenix.ORM;
using SYVARO.Navigation;
using SYVARO.Navigation.Ifc;
using IUser = Domain.IUser;

namespace SYVARO.Navigation {
    public class NavigationPaneViewModelProvider : INavigationPaneViewModelProvider
    {
        /// <summary>
        /// This is the only mutable pane list. VisiblePaneViewModels wraps it, so changes here
        /// appear there, while outside code cannot modify it.
        /// </summary>
        private readonly ObservableCollection<IPaneViewModel> internalPaneList;
        private readonly Mediator scope;
        private readonly IHidableNavigationPanes hidablePanelViewModels;
        private readonly IUser user;

        private readonly IArticleLevelDragAndDropManager dragAndDropManager;
        private readonly ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider;

        public NavigationPaneViewModelProvider(Mediator scope, IHidableNavigationPanes hidablePanelViewModels, IUser user, IArticleLevelDragAndDropManager dragAndDropManager, ArticleLevelTreeViewModelContextMenuItemsProvider contextMenuItemsProvider)
        {
            this.scope = scope;
            this.hidablePanelViewModels = hidablePanelViewModels;
            this.user = user;
            this.dragAndDropManager = dragAndDropManager;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            internalPaneList = new ObservableCollection<IPaneViewModel>();

            VisiblePaneViewModels = new ReadOnlyObservableCollection<IPaneViewModel>(internalPaneList);

            CreatePanes();
        }

        public ReadOnlyObservableCollection<IPaneViewModel> VisiblePaneViewModels { get; private set; }

        private void CreatePanes()
        {
            var articleLevelPane = new ArticleLevelTreeViewModel(scope, dragAndDropManager, contextMenuItemsProvider, new AsyncController());
            internalPaneList.Add(articleLevelPane);
            scope.Views.Add(articleLevelPane);
            CreateItemClassificationPanes();

            // Only the first classification pane in the list is added to scope.Views, next to the
            // article level pane; further classification panes are not registered there.
            var classificationPaneViewModel = VisiblePaneViewModels.FirstOrDefault(p => p is ClassificationPaneViewModel);
            if (classificationPaneViewModel != null)
            {
                scope.Views.Add(((ClassificationPaneViewModel)classificationPaneViewModel));
            }
            // Every hidable pane is subscribed, including hidden ones, so a hidden pane can be
            // added later when it becomes visible.
            foreach (var hidablePaneViewModel in hidablePanelViewModels)
            {
                hidablePaneViewModel.PaneVisibilityChanged+=PaneVisibilityChanged;
                if (hidablePaneViewModel.IsVisible)
                {
                    internalPaneList.Add(hidablePaneViewModel);                    
                }   
            }
        }

        private void PaneVisibilityChanged(ObjectVisibility visibility,IPaneViewModel sender)
        {
            // A pane that is shown again moves to the end: all panes of its type, itself included,
            // are removed before it is appended. Hiding removes only the sender and does nothing
            // if it is absent.
            if (visibility == ObjectVisibility.Visible)
            {
                RemoveAnyDuplicates(sender);
                internalPaneList.Add(sender);
            }
            else
            {
                internalPaneList.Remove(sender);
            }
        }

        private void RemoveAnyDuplicates(IPaneViewModel sender)
        {
            var duplicates = internalPaneList.Where(pane => pane.GetType() == sender.GetType());

            if (!duplicates.Any())
            {
                return;
            }

            // ToList takes a snapshot, because removing from the collection while enumerating the
            // lazy Where over it would throw.
            foreach (var paneToBeRemoved in duplicates.ToList())
            {
                internalPaneList.Remove(paneToBeRemoved);
            }
        }

        private void CreateItemClassificationPanes()
        {
            foreach (var type in new DbItemMapperBuilder<ClassificationType>().GetAllItems())
            {
                // A pane is created for every item classification type. A system classification
                // type gets a pane only when the user's SystemRights compare at or below Edit.
                if (type.IsItemClassification ||
                    (type.IsSystemClassification && type.IsItemClassification && type.IsNumberGiving)||
                    (type.IsSystemClassification && user.SystemRights <= SystemRights.Edit))
                {
                    var classificationViewModel = new ClassificationPaneViewModel(type, scope);
                    internalPaneList.Add(classificationViewModel);
                }
            }
        }
    }
}
