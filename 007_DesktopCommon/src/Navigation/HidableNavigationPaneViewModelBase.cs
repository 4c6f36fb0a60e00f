using IPaneViewModel = Desktop.Common.Panes.IPaneViewModel;
using Desktop.Common.Notification;
using Desktop.Common.VisibilityRules;
using Frontend.WPF.View;
using Frontend.WPF.Visibility;
using Infrastructure.Notification;

namespace Desktop.Common.Navigation
{
    public abstract class HidableNavigationPaneViewModelBase<TRootNode, TItem, TView> : BaseNavigationPaneViewModel<TRootNode, TItem, TView>, IHidableNavigationPaneViewModel
        where TView : IView
    {
        private bool isVisible;
        private IVisibilityRules visibilityRules;

        protected HidableNavigationPaneViewModelBase(TView view, Mediator scope, TRootNode rootNode, IVisibilityRules visibilityRules)
            : base(view, scope, rootNode)
        {
            // Created before VisibilityRules is set, because a visibility change fires this event.
            PaneVisibilityChanged = new WeakEvent<ObjectVisibility, IPaneViewModel>();
            VisibilityRules = visibilityRules;
            // Without rules the pane is visible; with rules their current state wins.
            IsVisible = true;
            if (this.visibilityRules != null)
            {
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

        public WeakEvent<ObjectVisibility, IPaneViewModel> PaneVisibilityChanged { get; set; }

        public IVisibilityRules VisibilityRules
        {
            get
            {
                return visibilityRules;
            }

            private set
            {
                // Detaches from the old rules so that a replaced rule set no longer toggles this
                // pane.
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
            // Unlike the base, a hidden or not yet loaded pane never builds its tree.
            return IsVisible && IsLoaded && IsSelected;
        }

        private void HandleVisibilityChanges(ObjectVisibility visibility)
        {
            IsVisible = visibility == ObjectVisibility.Visible;
            // Fired even when IsVisible did not change, so listeners may get repeated
            // notifications.
            PaneVisibilityChanged.Fire(visibility, this);
        }
    }
}
