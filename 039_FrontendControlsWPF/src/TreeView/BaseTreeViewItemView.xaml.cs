/*
 * Code-behind for the default node view; it only loads its XAML.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Frontend.Controls.WPF.TreeView
{
    public partial class BaseTreeViewItemView : UserControl, IView
    {
        public BaseTreeViewItemView()
        {
            InitializeComponent();
        }
    }
}
