/*
 * Code-behind for the reports view. Close closes its tree view first and then its content view.
 */
using System.Windows.Controls;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Reports
{
    public partial class ReportsView : UserControl, IClosableView
    {
        public ReportsView()
        {
            InitializeComponent();
        }

        public WeakEvent Closing { get; set; }

        public void Close()
        {
            TreeView.Close();
            ContentView.Close();
        }
    }
}
