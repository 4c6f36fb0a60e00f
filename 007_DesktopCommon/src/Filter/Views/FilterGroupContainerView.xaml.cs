namespace Desktop.Common.Filter.Views
{
    using System.Windows;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// The filter view of its view model: its buttons raise the events the view model handles.
    /// </summary>
    public partial class FilterGroupContainerView : IView
    {
        public WeakEvent AddNew = new WeakEvent();

        public WeakEvent Remove = new WeakEvent();

        public FilterGroupContainerView()
        {
            InitializeComponent();
        }

        private void OnAddNewClick(object sender, RoutedEventArgs e)
        {
            AddNew.Fire();
        }

        private void OnRemoveClick(object sender, RoutedEventArgs e)
        {
            Remove.Fire();
        }
    }
}
