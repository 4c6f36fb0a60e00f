using System.Windows;

namespace Torvoza.Galtenix.SYVARO.Views
{
    /// <summary>
    /// The dialog SelectSubArticleCategoriesForArticleLevelCommand opens for an item level: one
    /// check box per sub-item category (SubArticleCategories: Included, Category), OK and Cancel.
    /// </summary>
    public partial class SelectSubArticleCategoriesForArticleLevelView : Window
    {
        public SelectSubArticleCategoriesForArticleLevelView()
        {
            InitializeComponent();
        }
    }
}
