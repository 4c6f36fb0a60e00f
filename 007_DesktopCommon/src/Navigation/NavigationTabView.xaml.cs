using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The navigation tabs (NavigationTabViewModel): one tab per visible tab, showing its view.
    /// </summary>
    public partial class NavigationTabView : UserControl, IView
    {
        public NavigationTabView()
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
