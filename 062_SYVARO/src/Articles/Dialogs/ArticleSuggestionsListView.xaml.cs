/*
 * Code-behind for the suggestion list view: pressing Return in the search box or clicking the
 * button fires SearchChanged with the box's raw text. FocusSearchField lets the view model put the
 * caret back in the box.
 */
using System.Windows.Input;
using Frontend.WPF.View;
using Infrastructure.Notification;


namespace SYVARO.Articles.Dialogs
{
    public partial class ArticleSuggestionsListView : IView
    {
        public WeakEvent<string> SearchChanged = new WeakEvent<string>();

        public ArticleSuggestionsListView()
        {
            InitializeComponent();
        }

        public void FocusSearchField()
        {
            Keyboard.Focus(SearchText);
        }

        private void SearchText_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Return)
            {
                this.SearchChanged.Fire(SearchText.Text);
            }
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.SearchChanged.Fire(SearchText.Text);
        }
    }
}
