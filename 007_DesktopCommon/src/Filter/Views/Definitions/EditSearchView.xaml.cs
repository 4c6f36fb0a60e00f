/*
 * Code-behind of the filter edit window. Each button click fires one of four public events, and
 * ShowModalDialog shows the window modally with its view model through DialogHelper.
 */
namespace Desktop.Common.Filter.Views.Definitions
{
    using System.Windows;
    using Frontend.WPF.View;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.ViewModel;
    using Infrastructure.Notification;

    /// <summary>
    /// The filter window of its view model: its buttons raise the events the view model handles.
    /// </summary>
    public partial class EditSearchView : IView
    {
        /// <summary>
        /// Public fields, so the view model can subscribe to each event; nothing in this class
        /// handles them.
        /// </summary>
        public WeakEvent Save = new WeakEvent();

        public WeakEvent Perform = new WeakEvent();

        public WeakEvent Copy = new WeakEvent();

        public WeakEvent Cancel = new WeakEvent();

        public EditSearchView()
        {
            InitializeComponent();
        }

        public bool ShowModalDialog(ViewModelBase viewModel)
        {
            return DialogHelper.ShowModalDialog(this, viewModel);
        }

        /// <summary>
        /// Each click handler only fires its event; what saving, performing, copying or cancelling
        /// does is left to the subscribers.
        /// </summary>
        private void OnSaveClick(object sender, RoutedEventArgs e)
        {
            Save.Fire();
        }

        private void OnPerformClick(object sender, RoutedEventArgs e)
        {
            Perform.Fire();
        }

        private void OnCopyClick(object sender, RoutedEventArgs e)
        {
            Copy.Fire();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }
    }
}
