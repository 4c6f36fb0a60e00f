/*
 * Code-behind for a WPF view that only loads its XAML component.
 */
using Frontend.WPF.View;

namespace Torvoza.Galtenix.Revit.ComponentLinking.Dialog
{
	public partial class LinkOccurrenceView: IView
	{
		public LinkOccurrenceView()
		{
			InitializeComponent();
		}
	}
}
