using Frontend.WPF.Dialogs;

namespace Desktop.Articles.ArticleDialog
{
    /// <summary>
    /// The item dialog's window (ArticleDialogViewModel is its data context).
    /// </summary>
    public partial class ArticleDialogView : DialogWindow
    {
        public ArticleDialogView()
        {
            InitializeComponent();
        }
    }
}
