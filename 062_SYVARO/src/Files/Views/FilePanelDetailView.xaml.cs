/*
 * Code-behind for a user control that relays four button clicks, Ok, Cancel, Open and SaveAs, as
 * parameterless weak events for an owner to subscribe to; the IView data context setter assigns
 * the control's DataContext.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows;
using System.Windows.Controls;

namespace SYVARO.Files.Views
{
	public partial class FilePanelDetailView : UserControl, IView
	{
		public WeakEvent Ok = new WeakEvent();
		public WeakEvent Cancel = new WeakEvent();
		public WeakEvent Open = new WeakEvent();
		public WeakEvent SaveAs = new WeakEvent();

		public FilePanelDetailView()
		{
			InitializeComponent();
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		private void OkButtonClick(object sender, RoutedEventArgs e)
		{
			Ok.Fire();
		}

		private void CancelButtonClick(object sender, RoutedEventArgs e)
		{
			Cancel.Fire();
		}

		private void OpenButtonClick(object sender, RoutedEventArgs e)
		{
			Open.Fire();
		}

		private void SaveAsButtonClick(object sender, RoutedEventArgs e)
		{
			SaveAs.Fire();
		}
	}
}
