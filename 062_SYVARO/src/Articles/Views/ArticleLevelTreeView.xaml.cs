/*
 * Code-behind for a user control that loads its XAML and marks itself as an IView.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace SYVARO.Articles.Views
{
    public partial class ArticleLevelTreeView : UserControl, IView
    {
        public ArticleLevelTreeView()
        {
            InitializeComponent();
        }
    }
}
