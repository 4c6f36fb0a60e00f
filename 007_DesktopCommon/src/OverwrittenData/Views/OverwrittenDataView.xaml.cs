/*
 * Code-behind for the window; it only loads its XAML layout.
 */
using System.Windows;

namespace Desktop.Common.OverwrittenData.Views
{
    public partial class OverwrittenDataView : Window
    {
        public OverwrittenDataView()
        {
            InitializeComponent();
        }
    }
}
