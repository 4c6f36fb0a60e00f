/*
 * Code-behind for the components pane. Its explicit IView members write the control's DataContext
 * and return its Dispatcher, so callers holding only an IView can reach both.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Systems.Lists
{
    public partial class ComponentsView : UserControl, IView
    {
        public ComponentsView()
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
