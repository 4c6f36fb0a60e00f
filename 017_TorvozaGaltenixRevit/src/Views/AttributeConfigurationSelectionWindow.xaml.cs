/*
 * Code-behind for the attribute configuration selection window, which only loads its XAML-defined
 * components.
 */
using System.Windows;

namespace Torvoza.Galtenix.Revit.Views
{
    public partial class AttributeConfigurationSelectionWindow : Window
    {
        public AttributeConfigurationSelectionWindow()
        {
            InitializeComponent();
        }
    }
}
