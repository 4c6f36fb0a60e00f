/*
 * Code-behind for the system sync window; it only loads its XAML.
 */
using System.Windows;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.Systems.View
{
    public partial class SystemSyncWindow : Window, IView
    {
        public SystemSyncWindow()
        {
            this.InitializeComponent();
        }
    }
}
