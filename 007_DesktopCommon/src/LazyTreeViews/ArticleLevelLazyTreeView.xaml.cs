/*
 * Code-behind for a WPF user control; InitializeComponent loads its markup.
 */
using System.Windows.Controls;


namespace Desktop.Common.LazyTreeViews
{
    public partial class ArticleLevelLazyTreeView : UserControl
    {
        public ArticleLevelLazyTreeView()
        {
            InitializeComponent();
        }
    }
}
