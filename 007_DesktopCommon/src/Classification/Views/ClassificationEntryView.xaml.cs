/*
 * Code-behind for the classification entry pane, which exposes its DataContext and Dispatcher
 * through IView.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.Classification.Views
{
    /// <summary>
    /// Pane showing the view model's classification tree (TreeView).
    /// </summary>
    public partial class ClassificationEntryView : UserControl, IView
    {
        public ClassificationEntryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only through IView; it forwards to the control's own DataContext, which the
        /// bindings use.
        /// </summary>
        object IView.DataContext
        {
            set => DataContext = value;
        }

        Dispatcher IView.Dispatcher => Dispatcher;
    }
}
