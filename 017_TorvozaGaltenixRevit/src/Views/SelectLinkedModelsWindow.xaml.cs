/*
 * Code-behind for the linked model selection window, which only loads its XAML-defined components.
 */
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Revit.Views
{
    public partial class SelectLinkedModelsWindow : Window
    {
        public SelectLinkedModelsWindow()
        {
            InitializeComponent();
        }
    }
}
