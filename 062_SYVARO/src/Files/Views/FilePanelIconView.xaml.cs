/*
 * Code-behind for a user control that raises the parameterless DoubleClick weak event from its
 * mouse double-click handler and forwards the IView data context to DataContext.
 */
using Frontend.WPF.View;
using Infrastructure.Notification;
using System.Windows.Controls;
using System.Windows.Input;

namespace SYVARO.Files.Views
{
	public partial class FilePanelIconView : UserControl, IView
	{
		public WeakEvent DoubleClick = new WeakEvent();

		public FilePanelIconView()
		{
			InitializeComponent();
		}

		object IView.DataContext
		{
			set { DataContext = value; }
		}

		private void FilePanelIconView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			DoubleClick.Fire();
		}
	}
}
