using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Galtenix.Client.Shell.FunctionProgram
{
    /// <summary>
    /// Interaction logic for FunctionProgramView.xaml
    /// </summary>
    internal partial class FunctionProgramView : IClosableView
    {
        // The view model is handed in by the container (FunctionProgramConfiguration.ViewType; nothing else created it),
        // as SettingsMenuView and MidafenView take theirs; its host holds the VO function program window.
        public FunctionProgramView(FunctionProgramViewModel viewModel)
        {
            this.InitializeComponent();
            DataContext = viewModel;
            LegacyContentHost.Content = viewModel.LegacyContentHost;
        }

        public WeakEvent Closing { get; set; }

        /// <summary>
        /// Expects the host's content to be a LegacyContentHostView. Any other content makes the
        /// cast throw.
        /// </summary>
        public void Close()
        {
            ((Desktop.Common.Dialogs.Legacy.LegacyContentHostView)(LegacyContentHost.Content)).Unload();
        }

        /// <summary>
        /// The explicit IView members forward to the control's own DataContext and Dispatcher.
        /// </summary>
        object IView.DataContext { set { DataContext = value; } }

        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
    }
}
