/*
 * WPF user control that lets a view model set its data context and reach its UI dispatcher through
 * the IView interface.
 */
using Frontend.WPF.View;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Desktop.Common.Search
{
    public partial class MultipleSearchView : UserControl, IView
    {
        public MultipleSearchView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
