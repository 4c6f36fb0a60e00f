using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;

namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// A toggle button of a perspective's views menu that shows the pane TPane, or hides it when it
    /// is shown; it is checked while the pane is shown.
    /// </summary>
    public class TogglePaneButtonViewModel<TPane> : ToolbarToggleButtonViewModel where TPane : IPaneViewModel
    {
        private readonly Desktop.Common.Notification.IViewsHandler views;
        private readonly string title;
        private readonly string shownTitle;

        /// <param name="shownTitle">The caption while the pane is shown; the title when null.</param>
        public TogglePaneButtonViewModel(Mediator scope, IPerspectiveModule module, string title, string shownTitle = null)
            : this(scope, module.Views, title, shownTitle, null)
        {
        }

        /// <summary>
        /// A toggle button of the Midafen window: the pane is shown among the window's own panes
        /// (its scope's views), and the button is hidden by the given rules.
        /// </summary>
        public TogglePaneButtonViewModel(Desktop.Common.Notification.Mediator scope, string title, string shownTitle = null, IVisibilityRules visibilityRules = null)
            : this(null, scope.Views, title, shownTitle, visibilityRules)
        {
        }

        private TogglePaneButtonViewModel(Mediator scope, Desktop.Common.Notification.IViewsHandler views, string title, string shownTitle, IVisibilityRules visibilityRules)
            : base(scope, visibilityRules)
        {
            this.views = views;
            this.title = title;
            this.shownTitle = shownTitle ?? title;
            views.Shown += OnPaneShownOrHidden;
            views.Hidden += OnPaneShownOrHidden;
            Update();
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var shownPane = views.GetIfShown(typeof(TPane));
            if (shownPane != null)
            {
                views.Hide(shownPane);
            }
            else
            {
                views.Show(typeof(TPane));
            }

            Update();
        }

        public override void Unload()
        {
            views.Shown -= OnPaneShownOrHidden;
            views.Hidden -= OnPaneShownOrHidden;
            base.Unload();
        }

        private void OnPaneShownOrHidden(IPaneContainerViewModel<IView> pane)
        {
            Update();
        }

        private void Update()
        {
            IsShown = views.IsVisible(typeof(TPane));
            Title = IsShown ? shownTitle : title;
            OnPropertyChanged(nameof(IsShown));
            OnPropertyChanged(nameof(IsChecked));
        }
    }
}
