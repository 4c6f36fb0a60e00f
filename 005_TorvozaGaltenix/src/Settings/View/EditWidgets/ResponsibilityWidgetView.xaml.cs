/*
 * WPF user control that exposes its label's width, plus its data context and dispatcher, through
 * the IWidgetView and IView interfaces.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    /// <summary>
    /// Interaction logic for ResponsibilityWidgetView.xaml
    /// </summary>
    public partial class ResponsibilityWidgetView : UserControl, IWidgetView, IView
    {
        public ResponsibilityWidgetView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reading returns the rendered ActualWidth but writing sets the requested Width, so a read
        /// shows a newly set value only after layout runs.
        /// </summary>
        public double LabelWidth
        {
            get { return label.ActualWidth; }
            set { label.Width = value; }
        }

        public void FocusOnControl()
        {
            
        }

        object IView.DataContext
        {
            set { base.DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return base.Dispatcher; }
        }
    }
}
