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
        public FunctionProgramView()
        {
            this.InitializeComponent();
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
