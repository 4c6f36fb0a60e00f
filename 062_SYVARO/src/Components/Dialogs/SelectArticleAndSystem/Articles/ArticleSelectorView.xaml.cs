/*
 * Code-behind for the article selector's user control; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Components.Dialogs.SelectArticleAndSystem.Articles
{
    public partial class ArticleSelectorView : UserControl, IView
    {
        public ArticleSelectorView()
        {
            InitializeComponent();
        }

    }
}
