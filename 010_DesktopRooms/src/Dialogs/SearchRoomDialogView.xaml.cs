/*
 * Dialog window used by both room search view models. Its OK and Cancel buttons only fire weak
 * events, and the subscribed view model decides what each one does.
 */
using System.Windows;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Rooms.Dialogs
{
	public partial class SearchRoomDialogView : IView
	{
		public WeakEvent Cancel = new WeakEvent();
		public WeakEvent OK = new WeakEvent();

		public SearchRoomDialogView(Window owner) : base(owner)
		{
			InitializeComponent();
		}

		private void ButtonClick(object sender, RoutedEventArgs e)
		{
			OK.Fire();
		}

		private void CancelClick(object sender, RoutedEventArgs e)
		{
			Cancel.Fire();
		}
	}
}
