/*
 * Dialog window for a room, built for the given view model type. Whenever the toolbar resizes, the
 * overflow grid in its template is shown only while items overflow. In that case the main panel
 * border also gets an 11-unit right margin, and otherwise none.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.Dialogs;

namespace Desktop.Rooms.RoomDialog
{
	public partial class RoomDialogView : DialogWindow
	{
		public RoomDialogView(System.Type viewModelType)
			: base(viewModelType)
		{
			InitializeComponent();
		}

		private void ToolBarSizeChanged(object sender, SizeChangedEventArgs e)
		{
			var toolBar = sender as ToolBar;
			if (toolBar != null)
			{
				// Parts are looked up by name in the toolbar's template, and any part that is
				// missing is skipped without error.
				var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
				if (overflowGrid != null)
				{
					overflowGrid.Visibility = toolBar.HasOverflowItems ? Visibility.Visible : Visibility.Collapsed;
				}

				var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
				if (mainPanelBorder != null)
				{
					Thickness margin = new Thickness(0, 0, 11, 0);
					mainPanelBorder.Margin = toolBar.HasOverflowItems ? margin : new Thickness(0);
				}
			}
		}
	}
}
