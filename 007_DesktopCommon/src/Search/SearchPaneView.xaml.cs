/*
 * Code-behind for a user control that only loads its markup and marks itself as a view.
 */
namespace Desktop.Common.Search
{
    using System.Windows.Controls;
    using Frontend.WPF.View;

    public partial class SearchPaneView : UserControl, IView
    {
        public SearchPaneView()
        {
            this.InitializeComponent();
        }
    }
}
