using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Rooms.RDS.Panes
{
	/// <summary>
	/// The rooms perspective's data-sheet pane (the template perspective's twin is
	/// RoomOrRoomTemplateRdsPaneView).
	/// </summary>
	public partial class RoomOrRoomGroupRdsPaneView : IView
	{
		public RoomOrRoomGroupRdsPaneView()
		{
			InitializeComponent();
		}

		object IView.DataContext { set { DataContext = value; } }
		Dispatcher IView.Dispatcher { get { return Dispatcher; } }
	}
}
