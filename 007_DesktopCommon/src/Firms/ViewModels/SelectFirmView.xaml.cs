/*
 * Code-behind for a firm picker window that puts the cursor in the search box when it opens. It
 * reports the user's choice through two weak events: the OK button and a double-click on a list
 * item both fire FirmSelected, and the New button fires FirmWillBeCreated.
 */
using System.Windows;
using System.Windows.Input;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Common.Firms.ViewModels
{
	public partial class SelectFirmView : IView
	{
		public WeakEvent FirmSelected { get; set; } = new WeakEvent();

		public WeakEvent FirmWillBeCreated { get; set; } = new WeakEvent();

		public SelectFirmView(Window owner) : base(owner)
		{
			InitializeComponent();
			SearchBox.Focus();
		}

		/// <summary>
		/// Scrolls the given item into view so a selection made from outside the list stays
		/// visible.
		/// </summary>
		public void SelectionChanged(object item)
		{
			ListBox.ScrollIntoView(item);
		}

		private void ButtonOkClick(object sender, RoutedEventArgs e)
		{
			FirmSelected.Fire();
		}

		private void ListBoxItemMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			FirmSelected.Fire();
		}

		private void ButtonNewClick(object sender, RoutedEventArgs e)
		{
			FirmWillBeCreated.Fire();
		}
	}
}
