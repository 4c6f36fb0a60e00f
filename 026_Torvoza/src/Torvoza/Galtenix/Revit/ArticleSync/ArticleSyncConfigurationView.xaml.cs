/*
 * Code-behind for the article sync configuration view; it only initializes its XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    public partial class ArticleSyncConfigurationView : UserControl, IView
    {
        public ArticleSyncConfigurationView()
        {
            InitializeComponent();
        }
    }
}
