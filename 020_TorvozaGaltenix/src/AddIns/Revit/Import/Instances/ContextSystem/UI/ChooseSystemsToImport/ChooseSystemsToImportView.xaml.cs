/*
 * Dialog window that forwards IView's DataContext setter and Dispatcher getter to its own WPF
 * members, letting the view-model layer attach data and reach the UI thread through IView alone.
 */
using System.Windows;
using Frontend.WPF.View;
using System.Windows.Threading;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseSystemsToImport
{
    public partial class ChooseSystemsToImportView : Window, IView
    {
        public ChooseSystemsToImportView()
        {
            InitializeComponent();
        }

        #region IView Members

        object IView.DataContext
        {
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
        #endregion
    }
}
