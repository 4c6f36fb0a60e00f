/*
 * Code-behind for a WPF user control used as an IView. The explicit interface members forward a
 * set DataContext to the control's own DataContext and expose the control's Dispatcher.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using System.Windows.Threading;

namespace Torvoza.Galtenix.Revit.ArticleSync
{
    /// <summary>
    /// Interaction logic for ArticleSyncConfigurationView.xaml.
    /// </summary>    
    public partial class ArticleSyncConfigurationView : UserControl, IView
    {        
        public ArticleSyncConfigurationView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set { DataContext = value; } }

        Dispatcher IView.Dispatcher { get { return Dispatcher; } }
    }
}
