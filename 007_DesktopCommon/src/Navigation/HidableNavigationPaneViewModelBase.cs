/*
 * Adds a visibility state to the navigation tab base, driven by an optional IVisibilityRules
 * object. Each VisibilityChanged from the rules updates IsVisible, which notifies only when the
 * value flips. The change is then relayed through TabVisibilityChanged together with this tab.
 * Without rules the tab stays visible.
 */
using IPaneViewModel = Desktop.Common.Panes.IPaneViewModel;
using Desktop.Common.MainViews;
using Desktop.Common.VisibilityRules;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Navigation
{
    public abstract class HideableNavigationTabViewModelBase<TRootNode, TItem, TView> : BaseNavigationTabViewModel<TRootNode, TItem, TView>, IHideableNavigationTabViewModel
        where TView : IView
        where TRootNode : class
        where TItem : class
    {
        private bool isVisible;
        private IVisibilityRules visibilityRules;

        protected HideableNavigationTabViewModelBase(TView view, Mediator scope, TRootNode rootNode, IPerspectiveModule currentPerspective, IVisibilityRules visibilityRules)
            : base(view, scope, rootNode, currentPerspective)
        {
            // The event is created before the rules are attached, so HandleVisibilityChanges finds
            // it set once the rules are hooked.
            TabVisibilityChanged = new WeakEvent<ObjectVisibility, INavigationTab>();
            VisibilityRules = visibilityRules;
            IsVisible = true;
            if (this.visibilityRules != null)
            {
                // Any ObjectVisibility other than Visible counts as hidden.
                IsVisible = this.visibilityRules.Visibility == ObjectVisibility.Visible;
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            private set
            {
                if (isVisible == value)
                {
                    return;
                }

                isVisible = value;
                Notify(() => IsVisible);
            }
        }

        public WeakEvent<ObjectVisibility, INavigationTab> TabVisibilityChanged { get; set; }

        public IVisibilityRules VisibilityRules
        {
            get
            {
                return visibilityRules;
            }

            private set
            {
                // The old rules lose the handler before the new ones get it, so only the current
                // rules drive this tab.
                if (visibilityRules != null)
                {
                    visibilityRules.VisibilityChanged.RemoveHandler(HandleVisibilityChanges);
                }

                visibilityRules = value;
                if (value != null)
                {
                    VisibilityRules.VisibilityChanged += HandleVisibilityChanges;
                }
            }
        }

        protected override bool CanCreateTreeView()
        {
            // Requires the tab to be visible, loaded and selected together, which is stricter than
            // the base rule.
            return IsVisible && IsLoaded && IsSelected;
        }

        private void HandleVisibilityChanges(ObjectVisibility visibility)
        {
            // IsVisible is updated before the event fires, so listeners read the new state.
            IsVisible = visibility == ObjectVisibility.Visible;
            TabVisibilityChanged.Fire(visibility, this);
        }
    }
}
