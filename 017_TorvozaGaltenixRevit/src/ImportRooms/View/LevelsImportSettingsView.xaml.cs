/*
 * Code-behind for the level import settings control; the explicit IView.DataContext setter passes
 * a view model to WPF binding.
 */
using System.Windows.Controls;

using Torvoza.Galtenix.MVVM;

namespace Torvoza.Galtenix.Revit.ImportRooms.View {
	public partial class LevelsImportSettingsView : UserControl, IView {
		public LevelsImportSettingsView() {
			InitializeComponent();
		}

		object IView.DataContext {
			set { this.DataContext = value; }
		}
	}
}
