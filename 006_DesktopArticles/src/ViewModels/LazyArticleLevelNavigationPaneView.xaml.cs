/*
 * Code-behind for the lazy article-level navigation pane view; it only loads its XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Articles.ViewModels
{
    public partial class LazyArticleLevelNavigationPaneView : UserControl, IView
    {
        public LazyArticleLevelNavigationPaneView()
        {
            InitializeComponent();
        }
    }
}
