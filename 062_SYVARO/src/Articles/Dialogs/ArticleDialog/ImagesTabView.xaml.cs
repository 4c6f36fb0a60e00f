using System.Windows.Controls;

namespace SYVARO.Articles.Dialogs.ArticleDialog
{
    /// <summary>
    ///     Interaction logic for ImagesTabView.xaml
    /// </summary>
    public partial class ImagesTabView : UserControl
    {
        /// <summary>
        /// Creates the view for the image tab from its XAML; all behaviour lives in
        /// ImagesTabViewModel.
        /// </summary>
        public ImagesTabView()
        {
            InitializeComponent();
        }
    }
}
