/*
 * A WPF user control that implements IView explicitly: it forwards an assigned data context to its
 * own DataContext and exposes its Dispatcher.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Linking
{
    public partial class LinkToRevitView : UserControl, IView
    {
        public LinkToRevitView()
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
