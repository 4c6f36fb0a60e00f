/*
 * Code-behind for the log dialog view; it only loads its markup.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.View.LogDialog
{
    public partial class LogDialogView : UserControl, IView
    {
        public LogDialogView()
        {
            InitializeComponent();
        }
    }
}
