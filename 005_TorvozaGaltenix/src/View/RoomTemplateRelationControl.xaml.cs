/*
 * Code-behind for a WPF user control that also implements IView. It adds no members here; the
 * constructor only builds the XAML content, leaving the display logic to its markup and to
 * RoomTemplateRelationViewModel.
 */
namespace Torvoza.Galtenix.View {
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Threading;
	using Frontend.Controls.WPF.Interop;
	using Frontend.WPF.ViewModel;
	using Torvoza.Galtenix.ViewModel;
	using Languages;

	/// <summary>
	/// Interaction logic for RoomTemplateRelationControl.xaml
	/// </summary>
	public partial class RoomTemplateRelationControl : UserControl, Frontend.WPF.View.IView {

		public RoomTemplateRelationControl() {
			InitializeComponent();
		}

	}
}
