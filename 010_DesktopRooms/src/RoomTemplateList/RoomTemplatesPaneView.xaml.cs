using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.RoomTemplateList
{
	public partial class RoomTemplatesPaneView : UserControl, IView
	{
		/// <summary>
		/// Code-behind for the room template pane; it only loads the XAML.
		/// </summary>
		public RoomTemplatesPaneView()
		{
			InitializeComponent();
		}
	}
}
