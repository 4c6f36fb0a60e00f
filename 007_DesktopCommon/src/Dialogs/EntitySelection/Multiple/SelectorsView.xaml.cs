/*
 * Code-behind for the selectors container, exposing DataContext and Dispatcher through the
 * explicit IView members.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public partial class SelectorsView : UserControl, IView
    {
        public SelectorsView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set => DataContext = value; }
        System.Windows.Threading.Dispatcher IView.Dispatcher => Dispatcher;
    }
}
