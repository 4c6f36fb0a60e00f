/*
 * Builds its filter views once from the provider and binds itself as the view's DataContext. It
 * ties the provider's event subscription to when the pane is shown and closed, and passes focus on
 * to the provider's navigation view model.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Languages;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The navigation pane of a perspective: the parts its INavigationFilterProvider gives (search,
    /// filter groups, navigation tabs), one under the other. The provider's events are subscribed
    /// while the pane is shown.
    /// </summary>
    public class NavigationFiltersViewModel : BasePaneViewModel<NavigationFiltersView>
    {
        private readonly INavigationFilterProvider filterProvider;
        /// <summary>
        /// Prevents subscribing twice when the pane is shown again without being closed, and
        /// prevents unsubscribing when it never subscribed.
        /// </summary>
        private bool subscribed;

        public NavigationFiltersViewModel(Mediator scope, IPerspectiveModule currentPerspective, INavigationFilterProvider filterProvider)
            : base(new NavigationFiltersView(), scope, currentPerspective)
        {
            this.filterProvider = filterProvider;
            CanClosePane = false;
            // Taken once here; filter views the provider offers later are not picked up.
            FilterViews = filterProvider.GetFilterViewModels().Select(vm => vm.View).ToList();
            View.DataContext = this;
        }

        public IReadOnlyList<IView> FilterViews { get; }

        protected override string PaneName => Language.GetLang("LANG_NAVIGATION_PANE");

        protected override void Focused()
        {
            filterProvider.NavigationViewModel.Focus();
        }

        protected override void OnShown()
        {
            base.OnShown();
            if (!subscribed)
            {
                filterProvider.OnSubscribeToEvents();
                subscribed = true;
            }

            // Runs on every show, so the default tab is selected again each time the pane appears.
            filterProvider.NavigationViewModel.SelectDefaultTab();
        }

        protected override void OnClosed()
        {
            if (subscribed)
            {
                filterProvider.OnUnsubscribeFromEvents();
                subscribed = false;
            }

            base.OnClosed();
        }
    }
}
