/*
 * Lets the user enter a search term and publishes it: pressing Enter in the SearchText box or
 * clicking the button raises SearchChanged with the box's current text. Explicit IView members
 * pass DataContext and Dispatcher through to the UserControl base.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;
using System.Windows.Input;

namespace Desktop.Common.Search
{
    /// <summary>
    /// Interaktionslogik für SearchListView.xaml
    /// </summary>
    public partial class SearchListView : UserControl, IView
    {
        public SearchListView()
        {
            InitializeComponent();
            // Created in the constructor so that it exists before any key or click handler can
            // fire it.
            this.SearchChanged = new WeakEvent<string>();
        }

        public WeakEvent<string> SearchChanged { get; set; }

        public void FocusSearchField()
        {
            Keyboard.Focus(SearchText);
        }

        private void SearchText_OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Enter) || (e.Key == Key.Enter))
            {
                this.SearchChanged.Fire(this.SearchText.Text);
                // Marking the key as handled keeps Enter from also reaching parent elements.
                e.Handled = true;
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SearchChanged.Fire(this.SearchText.Text);
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        System.Windows.Threading.Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }
    }
}
