/*
 * Code-behind for the article level selection view. Button clicks fire the Ok and Cancel weak
 * events that the dialog view model subscribes to, and the IView members forward the data context
 * and dispatcher to the WPF ones.
 */
using System.Windows;
using System.Windows.Threading;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Dialogs.Articles
{
	public partial class SelectArticleLevelEntryView : IView
	{
		public WeakEvent Ok { get; set; } = new WeakEvent();
		public WeakEvent Cancel { get; set; } = new WeakEvent();

		public SelectArticleLevelEntryView()
		{
			InitializeComponent();
		}

		private void ButtonOkClick(object sender, RoutedEventArgs e)
		{
			Ok.Fire();
		}

		private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
		{
			Cancel.Fire();
		}

		#region View implementation

		object IView.DataContext
		{
			set => DataContext = value;
		}

		Dispatcher IView.Dispatcher => Dispatcher;

		#endregion
	}
}
