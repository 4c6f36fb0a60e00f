/*
 * Code-behind for a WPF user control that only loads its XAML content.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Rooms.Area
{
	public partial class AreaPaneView : UserControl, IView
	{
		public AreaPaneView()
		{
			InitializeComponent();
		}
	}
}
