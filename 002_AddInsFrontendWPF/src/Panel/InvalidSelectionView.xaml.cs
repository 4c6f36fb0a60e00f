using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace AddIns.Frontend.WPF.Panel
{
    /// <summary>
    /// Pane content shown while the host's selection can't be linked or shown.
    /// </summary>
    public partial class InvalidSelectionView : UserControl, IView
    {
        public InvalidSelectionView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
