/*
 * Code-behind for the import rooms window; the constructor only loads the XAML-defined content
 * through InitializeComponent.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.View
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for ImportRoomsWindow.xaml
    /// </summary>
    public partial class ImportRoomsWindow : Window
    {
        public ImportRoomsWindow()
        {
            this.InitializeComponent();
        }
    }
}
