/*
 * Code-behind for the options window, which only loads its XAML layout.
 */
using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
    public partial class OptionsWindow : Window
    {
        public OptionsWindow()
        {
            InitializeComponent();
        }
    }
}
