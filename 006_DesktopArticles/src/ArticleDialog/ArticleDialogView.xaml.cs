using System.Windows.Controls;
using Frontend.WPF.Dialogs;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// The item dialog's window (ArticleDialogViewModel is its data context): properties, specification, pictures and documents
    /// in tabs; a tab change goes to the view model's SelectionChangedCommand, which loads the tab.
    /// </summary>
    public partial class ArticleDialogView : DialogWindow
    {
        public ArticleDialogView()
        {
            InitializeComponent();
            Tabs.SelectionChanged += (s, e) => (DataContext as ArticleDialogViewModel)?.SelectionChangedCommand.Execute(e);
        }
    }
}
