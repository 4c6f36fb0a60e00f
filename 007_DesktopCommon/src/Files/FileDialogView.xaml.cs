/*
 * Hosts the file dialog as a window owned by the given window. It exposes its data context and
 * dispatcher through IView, and it fires DialogClosing from the window's Closing event so
 * listeners hear about every close before it completes.
 */
using System.ComponentModel;
using Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.View;
using TaskDialogInterop;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for FileDialogView.xaml
	/// </summary>
	public partial class FileDialogView : DialogWindow, IView
	{
		public WeakEvent DialogClosing { get; set; } = new WeakEvent();

		public FileDialogView(System.Windows.Window owner) : base(owner)
		{
			InitializeComponent();
			Closing += WhenClosing;
		}

		private void WhenClosing(object sender, CancelEventArgs e)
		{
			DialogClosing.Fire();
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
