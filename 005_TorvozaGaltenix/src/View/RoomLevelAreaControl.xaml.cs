/*
 * Code-behind for a user control deriving from GaltenixUserControl. The only code here is the
 * constructor, which builds the XAML-defined content through InitializeComponent, so any behaviour
 * lives in the markup or the base class.
 */
namespace Torvoza.Galtenix.View {
	using System.Windows;
	using System.Windows.Controls;
	using Domain;
	using Torvoza.Galtenix.ViewModel;
	using Desktop.Common;
	using PGK.Extensions;
	using Frontend.Controls.WPF.GridListView;
	using Languages;
	using Frontend.Controls.WPF.Interop;

	/// <summary>
	/// Interaction logic for RoomLevelAreaControl.xaml
	/// </summary>
	public partial class RoomLevelAreaControl : GaltenixUserControl  {

		public RoomLevelAreaControl() {
			InitializeComponent();
		}

	}

}
