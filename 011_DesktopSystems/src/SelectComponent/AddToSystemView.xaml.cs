/*
 * Code-behind for a dialog window that loads its XAML and exposes the window's data context and
 * dispatcher through IView, so a view model can bind to it and use its UI thread.
 */
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Desktop.Systems.SelectComponent
{
    public partial class AddToSystemView : DialogWindow, IView
    {
        public AddToSystemView (Window owner) : base(owner)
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
