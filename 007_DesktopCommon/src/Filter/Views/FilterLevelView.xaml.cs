/*
 * Turns the view's two button clicks into the public weak events AddNew and Remove, so listeners
 * subscribe to these instead of to the buttons.
 */
namespace Desktop.Common.Filter.Views
{
    using Frontend.WPF.View;
    using Infrastructure.Notification;
    using System.Windows;

    /// <summary>
    ///     Interaction logic for FilterLevelView.xaml
    /// </summary>
    public partial class FilterLevelView : IView
    {
        public WeakEvent AddNew = new WeakEvent();

        public WeakEvent Remove = new WeakEvent();

        public FilterLevelView()
        {
            this.InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Fires with no arguments, so listeners get no information about which item was
            // clicked.
            AddNew.Fire();
        }

        private void ButtonBase_OnClick1(object sender, RoutedEventArgs e)
        {
            // Fires with no arguments, like AddNew.
            Remove.Fire();
        }
    }
}
