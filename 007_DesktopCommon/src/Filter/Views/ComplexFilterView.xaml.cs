namespace Desktop.Common.Filter.Views
{
    using System.Windows;
    using Frontend.WPF.View;
    using Infrastructure.Notification;

    /// <summary>
    /// The filter view of its view model: its buttons raise the events the view model handles.
    /// </summary>
    public partial class ComplexFilterView : IView
    {
        public WeakEvent AddNew = new WeakEvent();

        /// <summary>
        /// Raised with true when AND, false when OR is chosen.
        /// </summary>
        public WeakEvent<bool> IsAndGroup = new WeakEvent<bool>();

        private bool settingAndOr;

        public ComplexFilterView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the group's AND/OR state without raising IsAndGroup.
        /// </summary>
        public void SetAndOr(bool isAnd)
        {
            settingAndOr = true;
            AndButton.IsChecked = isAnd;
            OrButton.IsChecked = !isAnd;
            settingAndOr = false;
        }

        private void OnAddNewClick(object sender, RoutedEventArgs e)
        {
            AddNew.Fire();
        }

        private void OnAndChecked(object sender, RoutedEventArgs e)
        {
            if (!settingAndOr)
            {
                IsAndGroup.Fire(true);
            }
        }

        private void OnOrChecked(object sender, RoutedEventArgs e)
        {
            if (!settingAndOr)
            {
                IsAndGroup.Fire(false);
            }
        }
    }
}
