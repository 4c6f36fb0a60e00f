/*
 * Code-behind for the toolbar view. It exposes the view through IView so a caller can set its
 * DataContext and reach its Dispatcher. When the view loads, it collapses the first row of the
 * sender's first visual child if that child is a Grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Media;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Galtenix.Client.Toolbar
{
    internal partial class ToolbarView : UserControl, IView
    {
        public ToolbarView()
        {
            InitializeComponent();
        }

        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            var senderAsDependencyObject = sender as DependencyObject;
            // Visual children exist only after the template is applied. The method returns when
            // the sender has none or is not a DependencyObject.
            if (senderAsDependencyObject == null || VisualTreeHelper.GetChildrenCount(senderAsDependencyObject) <= 0)
            {
                return;
            }

            // The Ribbon lacks the ability to hide the title bar properly, so collapse its first row
            var childAsGrid = VisualTreeHelper.GetChild(senderAsDependencyObject, 0) as Grid;
            if (childAsGrid != null)
            {
                // The grid must have at least one row definition; otherwise indexing row 0 throws.
                childAsGrid.RowDefinitions[0].Height = new GridLength(0);
            }
        }

        /// <summary>
        /// IView only sets this value; the setter forwards to FrameworkElement.DataContext.
        /// </summary>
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
