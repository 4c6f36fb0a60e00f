/*
 * Code-behind for the room import window; it only loads the window's XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using Torvoza.MVVM;
using Torvoza.Wpf;

namespace Torvoza.Galtenix.Revit.Views
{
    /// <summary>
    /// Interaction logic for ImportRoomsWindow.xaml
    /// </summary>
    public partial class ImportRoomsWindow : System.Windows.Window
    {
        public ImportRoomsWindow()
        {
            InitializeComponent();
        }
    }
}
