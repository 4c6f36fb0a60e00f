using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Property
{
    /// <summary>
    /// The property pane: the view of the properties view model the pane shows for the focused
    /// selection, and the pane's status message.
    /// </summary>
    public partial class PropertiesView : IView
    {
        public PropertiesView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
