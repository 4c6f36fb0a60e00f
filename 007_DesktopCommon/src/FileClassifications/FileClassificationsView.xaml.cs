/*
 * Code-behind with no behaviour of its own: it only passes its data context setter and dispatcher
 * through IView.
 */
using System.Windows.Controls;
using System.Windows.Threading;
using Frontend.WPF.View;

namespace Desktop.Common.FileClassifications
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

		Dispatcher IView.Dispatcher
		{
			get { return Dispatcher; }
		}
	}
}
