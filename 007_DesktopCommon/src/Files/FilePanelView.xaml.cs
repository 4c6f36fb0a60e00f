/*
 * Hosts the file panel as a WPF control, exposing its data context and dispatcher through IView,
 * and refuses drops over its text blocks.
 */
using System.Windows;
using System.Windows.Controls;
using Frontend.WPF.View;

namespace Desktop.Common.Files {
	/// <summary>
	/// Interaction logic for FilePanelView.xaml
	/// </summary>
	public partial class FilePanelView : UserControl, IView
	{
		public FilePanelView()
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

		private void TextBlock_DragOver(object sender, DragEventArgs e)
		{
			// Showing no drop effect and marking the event handled stops a drag over this text
			// from being offered to enclosing drop targets.
			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}
	}
}
