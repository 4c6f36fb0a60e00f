/*
 * Code-behind for a panel control that forwards the IView data context and, in its TextBlock
 * drag-over handler, refuses every drag by setting no effect and marking it handled.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;

namespace SYVARO.Files.Views
{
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

		private void TextBlock_DragOver(object sender, System.Windows.DragEventArgs e)
		{
			e.Effects = System.Windows.DragDropEffects.None;
			e.Handled = true;
		}
	}
}
