using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace SYVARO.Toolbar.Views
{
    /// <summary>
    /// The perspective toolbar's view (ToolbarViewModel), laid out in code: no XAML of it is held.
    /// A ribbon over the view model's Tabs, its selected tab bound to CurrentTab.
    /// </summary>
    public class ToolbarView : UserControl, IView
    {
        public ToolbarView()
        {
            var ribbon = new Ribbon();
            ribbon.SetBinding(ItemsControl.ItemsSourceProperty, "Tabs");
            ribbon.SetBinding(Selector.SelectedItemProperty, new Binding("CurrentTab") { Mode = BindingMode.TwoWay });
            Content = ribbon;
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
