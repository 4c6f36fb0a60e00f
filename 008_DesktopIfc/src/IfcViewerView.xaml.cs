using Frontend.WPF.View;
using Infrastructure.Notification;

namespace Desktop.Ifc
{
	public partial class IfcViewerView : IView
	{
		public IfcViewerView()
		{
			// Created before InitializeComponent because the XAML Loaded handler fires it.
			ViewerLoaded = new WeakEvent();
			InitializeComponent();
		}

		public WeakEvent ViewerLoaded { get; set; }

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		System.Windows.Threading.Dispatcher IView.Dispatcher
		{
			get { return Dispatcher; }
		}

		private void OnViewerFormLoaded(object sender, System.Windows.RoutedEventArgs e)
		{
			// Raised when the Windows Forms host is loaded, not when the Evrevel viewer reports
			// ready.
			ViewerLoaded.Fire();
		}
	}
}
