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
        private readonly IPerspectiveModule module;
        private readonly string title;
        private readonly string shownTitle;

        /// <param name="shownTitle">The caption while the pane is shown; the title when null.</param>
        public TogglePaneButtonViewModel(Mediator scope, IPerspectiveModule module, string title, string shownTitle = null)
            : base(scope)
        {
            this.module = module;
            this.title = title;
            this.shownTitle = shownTitle ?? title;
            module.Views.Shown += OnPaneShownOrHidden;
            module.Views.Hidden += OnPaneShownOrHidden;
            Update();
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            var shownPane = module.Views.GetIfShown(typeof(TPane));
            if (shownPane != null)
            {
                module.Views.Hide(shownPane);
            }
            else
            {
                module.Views.Show(typeof(TPane));
            }

            Update();
        }

        public override void Unload()
        {
            module.Views.Shown -= OnPaneShownOrHidden;
            module.Views.Hidden -= OnPaneShownOrHidden;
            base.Unload();
        }

        private void OnPaneShownOrHidden(IPaneContainerViewModel<IView> pane)
        {
            Update();
        }

        private void Update()
        {
            IsShown = module.Views.IsVisible(typeof(TPane));
            Title = IsShown ? shownTitle : title;
            OnPropertyChanged(nameof(IsShown));
            OnPropertyChanged(nameof(IsChecked));
        }
    }
}
