/*
 * Code-behind that only loads the copy-rooms view's markup.
 */
using System.Windows.Controls;

namespace Desktop.Rooms.Dialogs.CopyRooms
{
	public partial class CopyRoomsView : UserControl
	{
		public CopyRoomsView()
		{
			InitializeComponent();
		}
	}
}
