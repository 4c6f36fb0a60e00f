/*
 * Code-behind for a user control that only loads its XAML and exposes the control through
 * IViewFirstTreeViewWidgetView.
 */
using System.Windows.Controls;

namespace Frontend.Controls.WPF.TreeView
{
    /// <summary>
    /// Interaction logic for ViewFirstTreeViewWidgetView.xaml
    /// </summary>
    public partial class ViewFirstTreeViewWidgetView : UserControl, IViewFirstTreeViewWidgetView
    {
        public ViewFirstTreeViewWidgetView()
        {
            InitializeComponent();
        }
    }
}
