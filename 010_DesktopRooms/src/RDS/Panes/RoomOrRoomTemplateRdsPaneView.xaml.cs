/*
 * Builds the pane's XAML content and exposes its DataContext setter and Dispatcher through IView,
 * so the owning view model can bind to it and reach its UI thread.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;
using System.Windows.Threading;

namespace Desktop.Rooms.RDS.Panes
{
	/// <summary>
	/// Interaction logic for RoomOrRoomTemplateRdsPaneView.xaml
	/// </summary>
	public partial class RoomOrRoomTemplateRdsPaneView : IView
	{
		public RoomOrRoomTemplateRdsPaneView()
		{
			InitializeComponent();
		}

	    #region IView implementation

	    object IView.DataContext { set { DataContext = value; } }
	    Dispatcher IView.Dispatcher { get { return Dispatcher; } }

	    #endregion
	}
}
