/*
 * Code-behind for the home view; it exposes DataContext and Dispatcher through IView for the view
 * framework.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Galtenix.Client.Shell.Home
{
    /// <summary>
    /// Interaction logic for HomeView.xaml
    /// </summary>
    internal partial class HomeView : IView
    {
        public HomeView()
        {
            InitializeComponent();
        }

        object IView.DataContext { set { DataContext = value; } }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
