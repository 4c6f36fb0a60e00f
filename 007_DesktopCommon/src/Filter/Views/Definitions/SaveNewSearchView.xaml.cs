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
    public partial class SaveNewSearchView : IView
    {
        public WeakEvent Ok = new WeakEvent();

        public WeakEvent Cancel = new WeakEvent();

        public SaveNewSearchView()
        {
            InitializeComponent();
        }

        public bool ShowModalDialog(ViewModelBase viewModel)
        {
            return DialogHelper.ShowModalDialog(this, viewModel);
        }

        private void OnOkClick(object sender, RoutedEventArgs e)
        {
            Ok.Fire();
        }

        private void OnCancelClick(object sender, RoutedEventArgs e)
        {
            Cancel.Fire();
        }
    }
}
