/*
 * Code-behind for a user control whose only logic forwards the IView data context setter to
 * DataContext.
 */
using Frontend.WPF.View;
using System.Windows.Controls;

namespace SYVARO.Files.Views
{
	public partial class FileClassificationsView : UserControl, IView
	{
		public FileClassificationsView()
		{
			InitializeComponent();
		}
		
		object IView.DataContext
		{
			set { DataContext = value; }
		}
	}
}
