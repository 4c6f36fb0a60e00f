using System.Windows.Threading;
using Frontend.WPF.View;
using Galtenix.Client.Shell.Backdoor.ViewModels;

namespace Galtenix.Client.MainViews.Configuration
{
    /// <summary>
    /// The settings module's view (SettingsConfiguration.ViewType; the content factory resolves it
    /// from the container with its view model).
    /// </summary>
    internal partial class SettingsMenuView : IView
    {
        public SettingsMenuView(SettingsMenuViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        object IView.DataContext { set { DataContext = value; } }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
