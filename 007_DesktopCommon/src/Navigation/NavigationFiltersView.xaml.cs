using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Navigation
{
    /// <summary>
    /// The navigation pane (NavigationFiltersViewModel): its parts' views, one under the other.
    /// </summary>
    public partial class NavigationFiltersView : UserControl, IView
    {
        public NavigationFiltersView()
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
