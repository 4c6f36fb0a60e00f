/*
 * Code-behind for a search box: Enter or Return in SearchText and the search button both raise
 * SearchChanged with the box's raw text, FocusSearchField lets a view model put keyboard focus
 * there, and the explicit IView members pass DataContext and Dispatcher through to the control.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public partial class InnerSuggestionView : UserControl, IView
    {
        public WeakEvent<string> SearchChanged = new WeakEvent<string>();

        public InnerSuggestionView()
        {
            InitializeComponent();
        }

        public void FocusSearchField()
        {
            Keyboard.Focus(SearchText);
        }

        private void SearchText_OnKeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                SearchChanged.Fire(SearchText.Text);
            }
        }

        private void SearchButtonClick(object sender, System.Windows.RoutedEventArgs e)
        {
            SearchChanged.Fire(SearchText.Text);
        }

        object IView.DataContext { set => DataContext = value; }
        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
    }
}
