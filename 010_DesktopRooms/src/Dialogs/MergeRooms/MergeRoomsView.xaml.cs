/*
 * Code-behind that only loads the merge-rooms view's markup.
 */
using System.Windows.Controls;

namespace Desktop.Rooms.Dialogs.MergeRooms
{
	public partial class MergeRoomsView : UserControl
	{
		public MergeRoomsView()
		{
			InitializeComponent();
		}
	}
}
