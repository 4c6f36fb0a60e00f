/*
 * Hosts the file panel's icon layout as a WPF control, exposing its data context and dispatcher to
 * the view layer through IView.
 */
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for FilePanelIconView.xaml
	/// </summary>
	public partial class FilePanelIconView : UserControl, IView
	{
		public FilePanelIconView()
		{
			InitializeComponent();
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		System.Windows.Threading.Dispatcher IView.Dispatcher
		{
			get { return Dispatcher; }
		}
	}
}
