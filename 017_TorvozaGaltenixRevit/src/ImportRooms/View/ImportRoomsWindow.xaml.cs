/*
 * Code-behind for the import window; it only loads its XAML layout.
 */
using System.Windows;

namespace Torvoza.Galtenix.Revit.ImportRooms.View {
	public partial class ImportRoomsWindow : Window {
		public ImportRoomsWindow() {
			InitializeComponent();
		}
	}
}
