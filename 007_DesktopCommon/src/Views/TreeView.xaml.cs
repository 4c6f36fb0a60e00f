/*
 * WPF user control whose code-behind exposes its DataContext setter and Dispatcher explicitly
 * through IView, for callers that hold only that interface.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Views
{
    public partial class TreeView : UserControl, IView
    {
        public TreeView()
        { 
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
