namespace Torvoza.Galtenix.View {
	using System.Windows;

	/// <summary>
	/// The legacy room manager's dialog that links rooms to a room template: the template, whether
	/// its name and programmed area are copied, and which data (RDS, finishes, each equipment
	/// list) is created from it. Its state lives in SelectRoomTemplateRelationViewModel.
	/// </summary>
	public partial class SelectRoomTemplateRelationWindow : Window, Frontend.WPF.View.IView {

		public SelectRoomTemplateRelationWindow() {
			InitializeComponent();
		}
	}
}
