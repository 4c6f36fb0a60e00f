/*
 * Hosts the file properties form as a WPF control, exposing its data context and dispatcher
 * through IView.
 */
using System.Windows;
using System.Windows.Controls;
using Domain;
using Frontend;
using Frontend.WPF.View;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for FilePropertyView.xaml
	/// </summary>
	public partial class FilePropertyView : UserControl, IView
	{
		public FilePropertyView()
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
