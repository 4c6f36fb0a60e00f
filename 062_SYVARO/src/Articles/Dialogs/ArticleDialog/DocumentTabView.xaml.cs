using System.Windows.Controls;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    /// <summary>
    ///     Interaction logic for DocumentTabView.xaml
    /// </summary>
    public partial class DocumentTabView : UserControl
    {
        /// <summary>
        /// Creates the view for the document tab from its XAML; all behaviour lives in
        /// DocumentTabViewModel.
        /// </summary>
        public DocumentTabView()
        {
            InitializeComponent();
        }
    }
}
