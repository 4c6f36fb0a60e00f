/*
 * Window for the system import dialog; the explicit IView members forward the data context and
 * dispatcher to the underlying Window.
 */
using Frontend.WPF.View;
using System.Windows;
using System.Windows.Threading;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    /// <summary>
    /// Interaction logic for ChooseSystemsToImportView.xaml
    /// </summary>
    public partial class ChooseSystemsToImportView : Window, IView
    {
        public ChooseSystemsToImportView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Write-only through IView; the value becomes the WPF DataContext that bindings use.
        /// </summary>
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
