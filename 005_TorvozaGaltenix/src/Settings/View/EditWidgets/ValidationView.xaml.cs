/*
 * Code-behind for a validation view that only loads its XAML.
 */
using System.Windows.Controls;
using System.Windows;
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Settings.View.EditWidgets
{
    public partial class ValidationView : UserControl, IView
    {
        public ValidationView()
        {
            InitializeComponent();
        }
    }
}
