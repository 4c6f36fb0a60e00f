/*
 * Code-behind for the template RDS tab view. Whenever the toolbar resizes, the overflow grid in
 * its template is shown only while items overflow. In that case the main panel border also gets an
 * 11-unit right margin, and otherwise no margin.
 */
using System.Windows;
using System.Windows.Controls;

namespace Desktop.Rooms.RoomDialog.RDS
{
	using Frontend.WPF.View;

	public partial class ShowRoomTemplateRdsTabView : UserControl, IView
	{
		public ShowRoomTemplateRdsTabView()
		{
			InitializeComponent();
		}


		private void ToolBar_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			var toolBar = sender as ToolBar;
			if (toolBar != null)
			{
				// Parts are looked up by name in the toolbar's template; any part that is missing
				// is simply left alone.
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
