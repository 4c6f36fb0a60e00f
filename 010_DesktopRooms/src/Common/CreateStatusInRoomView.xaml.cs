/*
 * Code-behind for a WPF user control that only loads its XAML markup.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.Common
{
	public partial class CreateStatusInRoomView : UserControl, IView
	{
		public CreateStatusInRoomView()
		{
			this.InitializeComponent();
		}
	}
}
