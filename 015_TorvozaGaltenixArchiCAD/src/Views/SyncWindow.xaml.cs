/*
 * Code-behind for a window that only loads its XAML-defined content when constructed.
 */
using AddIns;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.ArchiCAD.Classes;
using System.Windows;
using System.Windows.Interop;


namespace Torvoza.Galtenix.ArchiCAD.Views {
	public partial class SyncWindow : Window {

		public SyncWindow() {
			this.InitializeComponent();
		}
	}
}
