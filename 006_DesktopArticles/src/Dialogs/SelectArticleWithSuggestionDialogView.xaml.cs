using Frontend.WPF.Dialogs;
using Frontend.WPF.View;

namespace Desktop.Articles.Dialogs
{
    /// <summary>
    /// The select-item dialog's window; its view model closes it.
    /// </summary>
    public partial class SelectArticleWithSuggestionDialogView : DialogWindow, IView
    {
        public SelectArticleWithSuggestionDialogView()
        {
            InitializeComponent();
        }
    }
}
