/*
 * Code-behind for a WPF window with no logic of its own: the constructor only calls
 * InitializeComponent, so the window's content and behaviour come from its XAML and whatever is
 * bound to it.
 */
namespace Torvoza.Galtenix.View {
	using System.Windows;
	using System.Windows.Controls;
	using Classes.Excel;
	using Integration.Office;
	using Torvoza.Galtenix.ViewModel;
	using Desktop.Common;
	using Microsoft.Win32;
	using Frontend.Controls.WPF.Interop;
	using Languages;

	/// <summary>
	/// Interaction logic for NewExcelExportWindow.xaml
	/// </summary>
	public partial class NewExcelExportWindow : Window {

		public NewExcelExportWindow() {
			InitializeComponent();
		}
	}
}
