/*
 * User control built from its markup that exposes its data context setter and dispatcher through
 * IView. A button click becomes a ChangeSources notification, and subscribers decide what happens
 * next.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace SYVARO.ExcelExport.Views
{
    /// <summary>
    /// Interaction logic for CompositeColumnDetailView.xaml
    /// </summary>
    public partial class CompositeColumnDetailView : UserControl, IView
    {
        public WeakEvent ChangeSources = new WeakEvent();

        public CompositeColumnDetailView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return this.Dispatcher; }
        }

        /// <summary>
        /// Passes neither sender nor event arguments along, so subscribers learn only that the
        /// click happened.
        /// </summary>
        public void ButtonClick(object sender, RoutedEventArgs e)
        {
            ChangeSources.Fire();
        }
    }
}
